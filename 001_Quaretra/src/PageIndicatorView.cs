/*
 * Draws a row of page dots centred on this object. CreateDots replaces any existing dots with new
 * sprite images spaced interval apart. SetIndex records the current page and colours its dot
 * onColor and the rest offColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class PageIndicatorView : View
	{
		[SerializeField] private List<Image> dots;
		[SerializeField] private Sprite dotSprite;
		[SerializeField] private Color32 onColor;
		[SerializeField] private Color32 offColor;
		[SerializeField] private float interval = 18f;

		public int Index { get; private set; }

		public void SetIndex (int index)
		{
			// When the list is unset, nothing changes, not even Index.
			if (dots == null)
			{
				return;
			}
			
			Index = index;
			for(int i = 0; i < dots.Count; i++)
			{
				Image dot = dots [i];
				if (dot == null)
				{
					continue;
				}

				dot.color = (index == i) ? onColor : offColor;
				dot.SetNativeSize ();
			}
		}

		public void CreateDots (int dotCount)
		{
			if (dotCount <= 0)
			{
				return;
			}
			
			ClearDots ();

			// The offsets centre the row on zero; with interval 18, three dots sit at -18, 0 and
			// 18, and four dots at -27, -9, 9 and 27.
			int remainder = dotCount % 2;
			int center = (dotCount >> 1) + remainder;
			float offset = 0;
			for (int i = 0; i < dotCount; i++)
			{
				offset = (i * interval) - (interval * center);
				offset += (remainder == 0) ? (interval * 0.5f) : interval;
				
				GameObject go = new GameObject (i.ToString (), typeof (RectTransform));
				go.transform.SetParent (transform);
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				RectTransform t = go.GetComponent<RectTransform> ();
				t.anchorMin = new Vector2 (0.5f, 0.5f);
				t.anchorMax = new Vector2 (0.5f, 0.5f);
				t.pivot = new Vector2 (0.5f, 0.5f);
				t.offsetMax = new Vector2 (0.5f, 0.5f);
				t.offsetMin = new Vector2 (0.5f, 0.5f);
				t.anchoredPosition = new Vector3 (offset, 0);


				Image image = go.AddComponent <Image> ();
				image.sprite = dotSprite;
				image.SetNativeSize ();
				
				// New dots keep the default Image colour until SetIndex is called.
				dots.Add (image);
			}
		}
		
		public void ClearDots ()
		{
			if (dots == null)
			{
				dots = new List<Image> ();
			}

			for (int i = 0; i < dots.Count; i++)
			{
				Image dot = dots [i];
				if (dot == null)
				{
					continue;
				}
				
				// DestroyImmediate removes the old dots at once, before any new dots are created.
				DestroyImmediate (dot.gameObject);
			}
			
			dots.Clear ();
		}
	}
}
