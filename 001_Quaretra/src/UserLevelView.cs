/*
 * Renders a level badge: a star sprite picked by star type, one number box showing the level, and
 * a colored title to the right of the star. SetData derives one index from the star type and uses
 * it to choose both the visible number box and the title color. It then sizes the view to the star
 * and places the title. ResetIconTextPosition refreshes the title's layout and re-centers the star
 * and title as a pair.
 */
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class UserLevelView : View
	{	
		[SerializeField]
		private RectTransform cachedRectTransform = null;
		
		/// <summary>
		/// This falls back to GetComponent when the field is not assigned in the inspector, and
		/// caches the result after the first call.
		/// </summary>
		public RectTransform CachedRectTransform
		{
			get
			{
				if(cachedRectTransform == null)
					cachedRectTransform = GetComponent<RectTransform>();
				
				return cachedRectTransform;
			}
		}
				
		[SerializeField]
		private Image star = null;
		
		[SerializeField]
		private SpritesComponent starSprites = null;
		
		[SerializeField]
		private List<NumberBox> numbers = new List<NumberBox>();
		
		[SerializeField]
		private Text title = null;
		
		[SerializeField]
		private List<Color32> titleColors = new List<Color32>();
		
		[SerializeField]
		private Single titlePadding = 0.0f;
		
		public void SetData(Int16 starType, Int16 level, String title)
		{
			star.sprite = starSprites.GetSprite(starType);
			
			star.SetNativeSize();
			
			// Integer division pairs star types; for example, types 4 and 5 both give index 2.
			// titleColors needs an entry at that index.
			var starIndex = starType / 2;

			for(int i = 0; i < numbers.Count; i++)
			{
				var number = numbers[i];

				if(number == null)
					continue;
				
				if(starIndex == i)
				{
					number.gameObject.SetActive(true);
					
					number.Value = (UInt32)level;
				}
				else
					number.gameObject.SetActive(false);
			}

			CachedRectTransform.SetSize(star.rectTransform.sizeDelta);
			
			// The title starts after the star plus padding; for example, star x 10, width 40 and
			// padding 6 give 56.
			var posX = star.rectTransform.anchoredPosition.x;
			
			posX += star.rectTransform.sizeDelta.x;
			posX += titlePadding;
			
			this.title.text = title;
			
			this.title.color = titleColors[starIndex];
			this.title.rectTransform.SetAnchoredPositionX(posX);
		}
		
		public void ResetIconTextPosition()
		{
			var contentSizeFitter = title.GetComponent<ContentSizeFitter>();

			if(contentSizeFitter)
			{
				// Forcing the fitter first makes the title's size current before the centering
				// math reads it.
				contentSizeFitter.SetLayoutHorizontal();
				contentSizeFitter.SetLayoutVertical();
			}
			
			var centerPosAB = star.rectTransform.CalculateCenterLeftRight(this.title.rectTransform, this.titlePadding);
			
			star.rectTransform.SetLocalPositionX(centerPosAB.posA);
			title.rectTransform.SetLocalPositionX(centerPosAB.posB);
		}
	}
}
