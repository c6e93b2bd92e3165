using System;
using SEQ;

namespace Quaretra
{
	public partial class IngameLoadingScene
	{
		/// <summary>
		/// Makes the note of event index from the sequence, with its judgement times synced by
		/// noteSync and cali. Events on the used channels are play notes and are counted in
		/// LoadedPlayNoteCount (the music and other events are not); play notes that are not part of
		/// a long note are also listed in LoadedSingleNotes, where the special notes are picked from.
		/// </summary>
		private unsafe void OnLoading_10_PlayNotes_UnsafeCode_Step2(Boolean[] usedChannels, int index, float noteSync, float cali)
		{
			SEQEvent* e = Datas.LoadedContext.GetEvent(index);

			Note note = new Note(Datas.LoadedContext, index, *e, usedChannels);
			note.Resync(Datas.LoadedContext, noteSync, cali);

			Datas.LoadedNotes[index] = note;

			if (note.IsPlayNote)
			{
				++Datas.LoadedPlayNoteCount;

				if (Note.NOTE_TYPE.Default == note.NoteType)
				{
					Datas.LoadedSingleNotes.Add(note);
				}
			}
		}
	}
}
