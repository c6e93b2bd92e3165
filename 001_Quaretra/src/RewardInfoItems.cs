/*
 * Fills one row of a ranked reward table: a rank badge chosen by grade, a highlight when the row
 * is the viewer's own, and up to itemCount reward icons with amounts. Refresh resets every badge
 * and picks one. It then starts one CDN texture load per reward. Each load's callback, whether it
 * succeeded or failed, increments itemDoneCount. Through IWaitable, IsDone stays false while an
 * active row has loads outstanding, so a caller can wait until every icon has resolved.
 */
using UnityEngine;
using UnityEngine.UI;

using Ext;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Ext.String;
using Quaretra;

namespace Quaretra
{
	public class RewardInfoItems : View , IWaitable
	{

		/// <summary>
		/// grade is zero-based and is displayed as grade + 1. rewardIconPath and rewardValue need
		/// at least itemCount entries.
		/// </summary>
		public class Param
		{
			public int grade;
			public int index;
			public int indexMe;
			public int itemCount;
			public WWWFile.DownloadPath[] rewardIconPath;
			public int[] rewardValue;
		}


		[SerializeField]
		GameObject[]		rankBase;
		[SerializeField]
		GameObject			lights;
		[SerializeField]
		SpritesComponent	rankSprites;
		[SerializeField]
		Image				rankImage;
		[SerializeField]
		Text				rankText;
		[SerializeField]
		Text				meText;
		[SerializeField]
		GameObject[]		rewardItems;
		[SerializeField]
		RawImage[]			rewardIcons;
		[SerializeField]
		Text[]				rewardValues;
		[SerializeField]
		int					rewardItemWidth;

		int itemCount = 0;
		int itemDoneCount = -1 ; // -1 : never Refresh

        
		public void Refresh(Param p)
		{
			// Every badge and the light are hidden and moved to x = -264 before one is re-enabled,
			// so a reused row keeps nothing from its last data.
			for (int i=0; i < rankBase.Length ; i++)
			{
				rankBase[i].transform.localPosition = Vector3.left * 264f; 
				lights.transform.localPosition = Vector3.left * 264f; 
				rankBase[i].SetActive(false);
				lights.SetActive(false);
			}

			// Grade 0 uses the first badge. Grades 1–2 use a sprite from rankSprites. Any other
			// grade, negatives included, uses the numeric badge: grade 4 shows "5". Grade 0 never
			// lights the viewer highlight.
			if (p.grade == 0)
			{
				rankBase[0].SetActive(true);
			}
			else if (p.grade >= 1 && p.grade <= 2)
			{
				rankBase[1].SetActive(true);
				rankImage.sprite = rankSprites.GetSprite(p.grade);
				if (p.index == p.indexMe)
				{
					lights.SetActive(true);
					meText.text = (p.grade + 1).ToString();
				}
			}
			else
			{
				rankBase[2].SetActive(true);
				rankText.text = (p.grade + 1).ToString();
				if (p.index == p.indexMe)
				{
					lights.SetActive(true);
					meText.text = (p.grade + 1).ToString();
				}
			}


          
			bool isOdd = (p.index % 2) == 0 ? true : false;



			// The counters restart here so that loads for the new data count from zero against the
			// new itemCount.
			itemCount = p.itemCount;
			itemDoneCount = 0;
			if (this.rewardIcons == null || this.rewardValues == null)
				return;

			// itemCount must not exceed the lengths of rewardItems, rewardIcons or rewardValues.
			// Slots from itemCount up to rewardIcons.Length are hidden.
			for (int i = 0; i < p.itemCount; i++)
			{
				rewardItems [i].SetActive (true);
				SetIconPos(i, p.rewardIconPath[i], p.rewardValue[i] );
			}

			for (int i = p.itemCount; i < rewardIcons.Length; ++i)
			{
				rewardItems [i].SetActive (false);
			}
		}

		/// <summary>
		/// Starts an asynchronous texture load for one slot. The callback captures that slot's
		/// icon, text and value, so later slots do not overwrite it.
		/// </summary>
		void SetIconPos(int index , WWWFile.DownloadPath iconPath, int value)
		{
			RawImage rewardIcon = rewardIcons[index];
			Text rewardValue = rewardValues[index];

			URLsControl.SetCdnTexture( rewardIcon, iconPath, null, 
				(bool succeed) =>
				{
					// A failed load hides the icon and value but is still counted, so IsDone can
					// become true while the row is active.
					if( !succeed){
							rewardIcon.gameObject.SetActive(false);
							rewardValue.gameObject.SetActive(false);
							itemDoneCount++;
						return ;
					}
						rewardIcon.gameObject.SetActive(true);
						rewardIcon.SetNativeSize();
				
						// A positive amount is shown with an "X " prefix. Zero or a negative
						// amount hides the text.
						if (value > 0)
						{
							rewardValue.gameObject.SetActive(true);
							rewardValue.text = "X " + value.ToCommaSeparatedStringI(3);
						}
						else
						{
							rewardValue.gameObject.SetActive(false);
						}

						itemDoneCount++;			
				
				}
				, true, true);
		}

		void AlignToCenter(RawImage rewardIcon, Text rewardValue)
		{
			var rewardIconRect = rewardIcon.GetComponent<RectTransform>();
			var rewardValueRect = rewardValue.GetComponent<RectTransform>();

            
			float iconSize = 0f;
			float valueSize = 0f;
			float freeSpace = 0f;
			float alignX;

			iconSize = (rewardIconRect.GetWidth() * rewardIconRect.localScale.x);
			valueSize = (rewardValue.preferredWidth);
			freeSpace = (rewardItemWidth - (iconSize + valueSize));

			alignX = (-rewardItemWidth + iconSize + freeSpace) / 2;
			rewardIconRect.anchoredPosition =  new Vector2(alignX, 0f);

			if (valueSize > 0f)
			{
				alignX = (rewardItemWidth - valueSize - freeSpace) / 2;
				rewardValueRect.anchoredPosition =  new Vector2(alignX, 0f);
			}
		}

		public bool IsDone
		{
			get
			{
				// The bool casts use Unity's destroyed-object check. A destroyed, missing or
				// inactive object counts as done, so a waiter is never held by a row that cannot
				// finish.
				if (((bool)this)&&((bool)gameObject) && gameObject.activeSelf  && itemDoneCount != itemCount)
				{
					return false ;
				}
				return true;
			}
		}
	}
}
