using Ext.Collection.AntiGC;

namespace Quaretra
{
	/// <summary>
	/// The hold state of one long note (a chain of notes from Start to Last), shared by all its
	/// points through Note.LongInfo. IngameView keeps the ones in view in its LongNotes list.
	/// </summary>
	public class LongNoteInfo
	{
		public Note Start;
		public Note Last;

		/// <summary>The point held now: set by each judgement of a point, moved to the next point on release.</summary>
		public Note Current;

		/// <summary>The touch that holds the long note.</summary>
		public IngameTouch Touch;

		/// <summary>Hold time in combo steps (IngameView.ComboDivision) not yet counted, below 1 after each count.</summary>
		public float ComboDuration;

		/// <summary>The last point was missed; a later point judged without a miss clears it.</summary>
		public bool IsMiss;
		public bool IsMissEvenOnce;

		/// <summary>The hold was let go and not taken up again yet.</summary>
		public bool IsReleased;
		public bool IsReleasedEvenOnce;

		/// <summary>
		/// Links the long note that starts at start: follows each point's LongNextId through notes
		/// (a point always links to a later event) and sets LongInfo, LongPrev and LongNext on every
		/// point.
		/// </summary>
		public static LongNoteInfo Create(Note start, FastArray<Note> notes)
		{
			LongNoteInfo info = new LongNoteInfo();
			info.Start = start;

			Note prev = null;
			Note note = start;
			while (null != note)
			{
				note.LongInfo = info;
				note.LongPrev = prev;
				note.LongNext = null;
				if (null != prev)
				{
					prev.LongNext = note;
				}

				info.Last = note;
				prev = note;

				int nextId = note.LongNextId;
				note = (note.Id < nextId && nextId < notes.Count) ? notes[nextId] : null;
			}

			return info;
		}

		/// <summary>Back to the state before play.</summary>
		public void Clear()
		{
			Current = null;
			Touch = null;
			ComboDuration = 0.0f;

			IsMiss = IsMissEvenOnce = false;
			IsReleased = IsReleasedEvenOnce = false;
		}
	}
}
