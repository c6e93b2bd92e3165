using SEQ;
using UnityEngine;

namespace Quaretra
{
	/// <summary>
	/// One event of the chart in play: a note on a lane (0..12), a point of a long note, or an event
	/// that is not played, such as the music start (channel 31, object 1). Ticks and seconds come
	/// from the sequence; the calibrated times (Cali) are the times at which the player is judged,
	/// moved later by the note sync and the calibration. IngameView judges it and its renderer sets
	/// its position each frame.
	/// </summary>
	public class Note
	{
		/// <summary>
		/// Long notes are chains of points: LongStart first, then Long points (the middle ones and
		/// the end), linked by LongPrev and LongNext.
		/// </summary>
		public enum NOTE_TYPE
		{
			Default = 0,
			Long = 1,
			LongStart = 2
		}

		/// <summary>The event index in the sequence, which is also the index in IngameView.Notes.</summary>
		public int Id;
		public int ObjectId;
		public int ChannelId;

		public int Tick;
		public int TickEnd;
		/// <summary>Tick of SecCali.</summary>
		public int TickCali;
		/// <summary>Sequencer tick at the moment of the judgement.</summary>
		public int JudgeTick;

		/// <summary>Index of the tempo segment the note lies in (IngameView.MappingBPMToNotes).</summary>
		public int tempoId;

		public float Sec;
		public float SecEnd;
		/// <summary>Times as read from the sequence, before any shift.</summary>
		public float SecOrigin;
		public float SecEndOrigin;
		/// <summary>Judgement times: Sec and SecEnd moved by the note sync and the calibration.</summary>
		public float SecCali;
		public float SecCaliEnd;

		/// <summary>Position along the lane, 0 where the note appears and 1 on the judge line, by Tick and by TickCali.</summary>
		public float Pos01;
		public float PosCali01;
		/// <summary>Position and touch area on screen, in NGUI local units.</summary>
		public Vector2 Pos2d;
		public Rect TouchRect2d;

		public NOTE_TYPE NoteType;

		public IngameView.JUDGEMENT Judge = IngameView.JUDGEMENT.None;
		/// <summary>Timing rate of the judgement (see IngameView.GetRate); long-note points take it over from the point before.</summary>
		public float JudgeRate;

		public LongNoteInfo LongInfo;
		public Note LongPrev;
		public Note LongNext;
		/// <summary>Event index of the next point of the same long note as the sequence gives it, -1 when none.</summary>
		public int LongNextId = -1;

		/// <summary>On a lane that the chart's key mode plays; other events are never judged.</summary>
		public bool IsPlayNote;
		/// <summary>Has come into view during this play.</summary>
		public bool IsView;
		public bool IsEnd { get; private set; }

		/// <summary>Member index of a special note, -1 for a plain note.</summary>
		public int SpecialType = -1;

		public Note(SeqContext context, int id, SEQEvent e, bool[] usedChannels)
		{
			Id = id;
			ObjectId = e.objectId;
			ChannelId = e.channel;
			Tick = e.tick;
			TickEnd = e.tickEnd;
			NoteType = (NOTE_TYPE)e.type;
			LongNextId = e.next;

			IsPlayNote = (0 <= ChannelId && ChannelId < usedChannels.Length && usedChannels[ChannelId]);

			Sec = SecOrigin = context.TickToSec(Tick);
			SecEnd = SecEndOrigin = context.TickToSec(TickEnd);

			SecCali = Sec;
			SecCaliEnd = SecEnd;
			TickCali = Tick;
		}

		public bool IsLongNote { get { return NOTE_TYPE.Default != NoteType; } }
		public bool IsLongStart { get { return NOTE_TYPE.LongStart == NoteType; } }
		public bool IsLongMiddle { get { return NOTE_TYPE.Long == NoteType && null != LongNext; } }
		public bool IsLongEnd { get { return NOTE_TYPE.Long == NoteType && null == LongNext; } }

		/// <summary>The point of its long note that is held (or is to be held) now.</summary>
		public bool IsLongCurrent { get { return null != LongInfo && this == LongInfo.Current; } }

		/// <summary>A long-note point on another lane than the point before it: any held lane takes it.</summary>
		public bool IsLongSlide { get { return NOTE_TYPE.Long == NoteType && null != LongPrev && LongPrev.ChannelId != ChannelId; } }

		/// <summary>A line is drawn from this point to the next one of its long note.</summary>
		public bool HasLongLine { get { return null != LongNext; } }

		/// <summary>Not judged yet in this play, so the coming judgement is its first one and scores.</summary>
		public bool IsFirst { get { return IngameView.JUDGEMENT.None == Judge; } }

		public bool IsSpecial { get { return 0 <= SpecialType; } }

		public void SetSpecial(int specialType)
		{
			SpecialType = specialType;
		}

		/// <summary>Finished for this play: the view pass skips it from now on.</summary>
		public void End()
		{
			IsEnd = true;
		}

		/// <summary>
		/// Sets the judgement at the sequencer's tick and counts it in the view's JudgementCount
		/// (play notes only). A long-note point becomes its long note's current point, and a Miss
		/// marks the long note missed. With isEnd the note is finished at once.
		/// </summary>
		public void SetJudgement(IngameView view, float rate, IngameView.JUDGEMENT judge, int tick, bool isEnd)
		{
			Judge = judge;
			JudgeRate = rate;
			JudgeTick = tick;

			if (IsPlayNote && IngameView.JUDGEMENT.None != judge)
			{
				view.JudgementCount[(int)judge]++;
			}

			if (null != LongInfo)
			{
				LongInfo.Current = this;

				if (IngameView.JUDGEMENT.Miss == judge)
				{
					LongInfo.IsMiss = LongInfo.IsMissEvenOnce = true;
				}
			}

			if (isEnd)
			{
				End();
			}
		}

		/// <summary>
		/// Back to the state before play (for a retry). The special type and the times stay; the
		/// start point also clears its long note's hold state.
		/// </summary>
		public void Clear()
		{
			Judge = IngameView.JUDGEMENT.None;
			JudgeRate = 0.0f;
			JudgeTick = 0;

			IsView = false;
			IsEnd = false;

			Pos01 = PosCali01 = 0.0f;
			Pos2d = Vector2.zero;
			TouchRect2d = new Rect();

			if (IsLongStart && null != LongInfo)
			{
				LongInfo.Clear();
			}
		}

		/// <summary>
		/// Recomputes the judgement times from Sec and SecEnd: both move later by noteSyncSec +
		/// caliSec, and TickCali by the same time in ticks of the tempo the note lies in.
		/// </summary>
		public unsafe void Resync(SeqContext context, float noteSyncSec, float caliSec)
		{
			float shiftSec = noteSyncSec + caliSec;

			SecCali = Sec + shiftSec;
			SecCaliEnd = SecEnd + shiftSec;

			double tickPerSec = 0.0;
			for (int i = 0; ; ++i)
			{
				SEQTempo* tempo = context.GetTempo(i);
				if (null == tempo)
				{
					break;
				}

				tickPerSec = tempo->tickPerSec;
				if (Tick < tempo->tickEnd)
				{
					break;
				}
			}

			TickCali = Tick + (int)System.Math.Round(shiftSec * tickPerSec);
		}
	}
}
