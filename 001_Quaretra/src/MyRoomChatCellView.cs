/*
 * Lays out one chat line in a scrolling list, either as a notice or as a speech bubble, and
 * resizes its own RectTransform to fit the text; SetData returns the resulting height so the
 * caller can size the cell.
 */
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class MyRoomChatCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
	{

		public RectTransform CachedRectTransform
		{
			get
			{
				if (!cachedRectTransform)
				{
					cachedRectTransform = GetComponent<RectTransform> ();
				}
				
				return cachedRectTransform;
			}
		}

		[SerializeField] private RectTransform cachedRectTransform;
		[SerializeField] private Text notice;
		[SerializeField] private ContentSizeFitter noticeFitter;
		[SerializeField] private Image speechBubble;
		[SerializeField] private Text speech;
		[SerializeField] private ContentSizeFitter speechFitter;
		[SerializeField] private float width;

		public float SetData(ChatType speechType, string speechString)
		{
			if (speechType == ChatType.Notice)
			{
				notice.gameObject.SetActive (true);
				speechBubble.gameObject.SetActive (false);
				notice.text = speechString;
				noticeFitter.SetLayoutVertical ();
				// The cell is the notice text's preferred height plus 10 units of padding.
				CachedRectTransform.SetHeight (notice.preferredHeight + 10);
			}
			else
			{
				notice.gameObject.SetActive (false);
				speechBubble.gameObject.SetActive (true);
				speech.text = speechString;
				speechFitter.SetLayoutVertical ();
				ResetSize ();
			}

			return CachedRectTransform.sizeDelta.y;
		}

		private void ResetSize ()
		{
			Vector2	size = speechBubble.rectTransform.sizeDelta;
			float w = speech.preferredWidth;
            float h = speech.preferredHeight;
			
			// A message narrower than the text area gets a bubble 38 units wider than its text,
			// while longer text uses the fixed width field. The height is always text height plus
			// 23, and the cell height matches the bubble.
			if (speech.rectTransform.sizeDelta.x > w)
			{
				size.x = w + 38;
				size.y = h + 23;
			} 
			else
			{
				size.x = width;
				size.y = h + 23;
			} 
			speechBubble.rectTransform.sizeDelta = size;
			CachedRectTransform.SetHeight (size.y);
		}
	}
}
