using UnityEngine;

namespace Quaretra
{
	/// <summary>
	/// One finger in play, in NGUI local units. Its channel is the note it aims at when auto-aim
	/// has picked one (a note under the finger), otherwise the lane under the finger
	/// (OriginChannelId); -1 means none.
	/// </summary>
	public class IngameTouch
	{
		public int Id;
		public TouchPhase Phase;
		public Vector2 Pos;

		/// <summary>Channel of the lane under the finger, -1 when none.</summary>
		public int OriginChannelId;
		/// <summary>ChannelId of the frame before.</summary>
		public int OldChannelId;

		/// <summary>Set by Reset for a new finger; IngameView clears it once the finger has been handled.</summary>
		public bool IsNew;
		/// <summary>IngameView's mark for touches that were not found again this frame.</summary>
		public bool EraseMask;

		public Note AutoAimNote;
		public int AutoAimChannelId;
		/// <summary>Distance from the finger to AutoAimNote.</summary>
		public float AutoAimDistance;

		public IngameTouch()
		{
			Reset();
		}

		public IngameTouch(int id)
		{
			Reset();

			Id = id;
		}

		public int ChannelId
		{
			get { return (-1 != AutoAimChannelId) ? AutoAimChannelId : OriginChannelId; }
		}

		public bool IsAlreadyAutoAim
		{
			get { return -1 != AutoAimChannelId; }
		}

		public void SetAutoAim(int channelId, float distance, Note note)
		{
			AutoAimChannelId = channelId;
			AutoAimDistance = distance;
			AutoAimNote = note;
		}

		public void ClearAutoAim()
		{
			AutoAimChannelId = -1;
			AutoAimDistance = 0.0f;
			AutoAimNote = null;
		}

		/// <summary>A fresh touch with no id, lane or aim.</summary>
		public void Reset()
		{
			Id = -1;
			Phase = TouchPhase.Began;
			Pos = Vector2.zero;

			OriginChannelId = -1;
			OldChannelId = -1;

			IsNew = true;
			EraseMask = false;

			ClearAutoAim();
		}
	}
}
