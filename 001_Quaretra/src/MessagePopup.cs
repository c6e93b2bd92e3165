/*
 * Base popup for text messages, with an optional list of Text slots inside a message block. Each
 * build first hides every slot. It then writes either the whole messages array into slots by
 * index, or the single message into slot 0. Each slot is shown only while its text is non-empty,
 * and the block as a whole is hidden when a lone single message is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class MessagePopup : Popup
    {
        public class Param : Popup.Param
        {
            public string message;
            public string[] messages;
        }

        [SerializeField]
        protected RectTransform messageBase;
		[SerializeField]
        protected Text[] messages;

		/// <summary>
		/// Reads and writes slot 0. The setter shows or hides that slot depending on the value.
		/// </summary>
		public string MessageString
		{
			get { return GetMessageString(0); }
			set { SetMessageString(0, value); }
		}

		public int MessageCount
		{
			get { return messages != null ? messages.Length : 0; }
		}

		public bool MessageVisible
		{
			get { return messageBase != null ? messageBase.gameObject.activeSelf : false; }
			set { if (messageBase != null) messageBase.gameObject.SetActive(value); }
		}

		protected override void OnBuild()
        {
            base.OnBuild();

            Param p = paramBuffer as Param;

			ClearMessages();

			// When the array has entries, it wins over the single message. Strings beyond the
			// number of slots are dropped, because SetMessageString ignores out-of-range indices.
			if (p.messages != null && 0 < p.messages.Length)
			{
				for (int i = 0; i < p.messages.Length; ++i)
				{
					SetMessageString(i, p.messages[i]);
				}

				// The block is shown even when every string in the array is empty.
				MessageVisible = true;
			}
            else
            {
                MessageString = p.message;
                MessageVisible = !string.IsNullOrEmpty(MessageString);
            }
        }

		/// <summary>
		/// Returns null for a missing array or an out-of-range index, rather than throwing.
		/// </summary>
		public Text GetMessageText(int index)
		{
			if (messages != null && 0 <= index && index < messages.Length)
			{
				return messages[index];
			}

			return null;
		}

		/// <summary>
		/// Returns an empty string for a missing array, an out-of-range index or a null slot.
		/// </summary>
		public string GetMessageString(int index)
		{
			if (messages != null && 0 <= index && index < messages.Length)
			{
				var msg = messages[index];
				if (msg != null)
				{
					return msg.text;
				}
			}

			return string.Empty;
		}

		public void SetMessageString(int index, string value)
		{
			if (messages != null && 0 <= index && index < messages.Length)
			{
				var msg = messages[index];
				if (msg != null)
				{
					msg.text = value;
					// The visibility follows the text just assigned, so setting null or an empty
					// string hides the slot.
					msg.gameObject.SetActive(!string.IsNullOrEmpty(msg.text));
				}
			}
		}

		public void ClearMessages()
		{
			if (messages != null)
			{
				for (int i = 0; i < messages.Length; ++i)
				{
					var msg = messages[i];
					if (msg != null)
					{
						msg.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
