using Ext.Collection.AntiGC;
using Ext.String;
using Mina;
using SEQ;
using UnityEngine;

namespace Quaretra
{
	// SEQUENCE: key mode and touch tracks, tempos, and the test loading without the loading scene.
	public partial class IngameView
	{
		/// <summary>
		/// Sets the key mode and its touch tracks. type is a chart type (104, 107 or 113), or 0 for
		/// the type of the loaded chart (Context). The 4 and 7 key modes play every 4th and every
		/// 2nd of the 13 channels, so TouchTrackStride maps a track index to its channel.
		/// </summary>
		private unsafe void LoadTrackInfo(int type)
		{
			if (0 == type)
			{
				type = Context.Info->type;
			}

			switch (type)
			{
				case (int)MODE._13K:
					Mode = MODE._13K;
					TouchTrackRectsSelected = TouchTrackRects13Key;
					TouchTrackRectsSideSelected = TouchTrackRects13KeySide;
					TouchTrackStride = 1;
					break;

				case (int)MODE._7K:
					Mode = MODE._7K;
					TouchTrackRectsSelected = TouchTrackRects7Key;
					TouchTrackRectsSideSelected = TouchTrackRects7KeySide;
					TouchTrackStride = 2;
					break;

				default:
					Mode = MODE._4K;
					TouchTrackRectsSelected = TouchTrackRects4Key;
					TouchTrackRectsSideSelected = TouchTrackRects4KeySide;
					TouchTrackStride = 4;
					break;
			}

			TouchTrackRects = new Rect[TouchTrackRectsSelected.Length];
			for (int i = 0; i < TouchTrackRects.Length; ++i)
			{
				TouchTrackRects[i] = ToTouchRect(TouchTrackRectsSelected[i]);
			}

			TouchTrackSideRects = new Rect[TouchTrackRectsSideSelected.Length];
			for (int i = 0; i < TouchTrackSideRects.Length; ++i)
			{
				TouchTrackSideRects[i] = ToTouchRect(TouchTrackRectsSideSelected[i]);
			}
		}

		/// <summary>The collider's area in the touch space (the local space of the tracks).</summary>
		private static Rect ToTouchRect(BoxCollider2D collider)
		{
			Transform t = collider.transform;
			Vector3 scale = t.localScale;

			Vector2 size = new Vector2(collider.size.x * scale.x, collider.size.y * scale.y);
			Vector2 center = (Vector2)t.localPosition + new Vector2(collider.offset.x * scale.x, collider.offset.y * scale.y);

			return new Rect(center - (size * 0.5f), size);
		}

		/// <summary>One TempoInfo per tempo of the sequence, in order, with their start ticks.</summary>
		private unsafe void MakeTempoList()
		{
			DynamicTempos.Clear();

			for (int i = 0; ; ++i)
			{
				SEQTempo* tempo = Sequencer.GetTempo(i);
				if (null == tempo)
				{
					break;
				}

				DynamicTempos.Add(new TempoInfo(i, tempo->tickEnd, tempo->beatPerMinute));
			}

			CalculateEndTick_Push();
		}

		/// <summary>Gives each note the index of the tempo it lies in (the last one past the end).</summary>
		private void MappingBPMToNotes()
		{
			for (int i = 0, iend = Notes.Count; i < iend; ++i)
			{
				Note note = Notes[i];

				int tempoId = 0;
				for (int t = 0; t < DynamicTempos.Count; ++t)
				{
					if (DynamicTempos[t].CalculatedStartTick <= note.Tick)
					{
						tempoId = DynamicTempos[t].TempoId;
					}
					else
					{
						break;
					}
				}

				note.tempoId = tempoId;
			}
		}

		/// <summary>
		/// Each tempo starts where the one before it ends: the end ticks are pushed on as the next
		/// start ticks (the first tempo starts at 0). Run again on each tempo change.
		/// </summary>
		private void CalculateEndTick_Push()
		{
			double startTick = 0.0;
			for (int i = 0; i < DynamicTempos.Count; ++i)
			{
				TempoInfo tempo = DynamicTempos[i];
				tempo.CalculatedStartTick = startTick;
				startTick = tempo.TickEnd;
			}
		}

		/// <summary>
		/// Loads a chart without the loading scene: from the tool (a pattern path and a start tick on
		/// the command line), otherwise the test chart and music of TestKey in StreamingAssets/test.
		/// Builds the notes, long notes, score and fever table as the loading scene does, with
		/// cards from CardRandomList (LoadCard) and no album bonus.
		/// </summary>
		private unsafe void LoadSequencer_Test()
		{
			string patternUri;
			string audioUri = null;
			int startTick;

			IsLoadFromTool = LoadFromTool(out patternUri, out startTick);
			if (!IsLoadFromTool)
			{
				LoadTestUnity(out patternUri, out audioUri);
			}

			AudioHandle = -1;
			if (null != audioUri)
			{
				Audio = MiniAudio.OpenOneshot(MakeFileUri.Rebuild(audioUri), false);
			}

			Context = new SeqContext();
			Context.OpenFromUri(MakeFileUri.Rebuild(patternUri));

			Sequencer = new SeqSequencer();
			Sequencer.Open(Context, 0, 256);

			LoadTrackInfo(0);

			SequenceInfo = *Context.Info;
			Tempo = *Context.GetTempo(0);

			if (IsLoadFromTool)
			{
				TestPlayTime = Context.TickToSec(startTick);
			}

			int eventCount = SequenceInfo.eventCount;

			Notes = new FastArray<Note>(eventCount);
			Notes.Resize(eventCount);
			BottomNotes = new CachedList<Note>(eventCount);
			LongNotes = new CachedList<LongNoteInfo>(Mathf.Max(4, eventCount / 2));
			SingleNotes = new FastArray<Note>(eventCount);
			PlayNoteCount = 0;

			bool[] usedChannels = new bool[TRACK_MAX_NUM];
			for (int i = 0; i < usedChannels.Length; i += TouchTrackStride)
			{
				usedChannels[i] = true;
			}

			float noteSyncSec = NoteSyncSec;
			float caliSec = CalibrationSec;

			for (int i = 0; i < eventCount; ++i)
			{
				Note note = new Note(Context, i, *Context.GetEvent(i), usedChannels);
				note.Resync(Context, noteSyncSec, caliSec);

				Notes[i] = note;

				if (note.IsPlayNote)
				{
					++PlayNoteCount;

					if (Note.NOTE_TYPE.Default == note.NoteType)
					{
						SingleNotes.Add(note);
					}
				}
			}

			for (int i = 0; i < eventCount; ++i)
			{
				if (Notes[i].IsLongStart)
				{
					LongNoteInfo.Create(Notes[i], Notes);
				}
			}

			Score = new ScoreData(PlayNoteCount, CardRandomList.Count, Difficult, 0);
			FeverTable = new FeverTableData(PlayNoteCount);
		}
	}
}
