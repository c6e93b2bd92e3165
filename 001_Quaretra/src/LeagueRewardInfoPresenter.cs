/*
 * Shows the weekly league reward table as tabs. Each tab groups three consecutive league classes,
 * and each class lists as many reward rows as class 0 has entries. OnOpen derives the player's tab
 * and list index from their class and rank, and it fills the shared fields the item callbacks
 * depend on. It then preloads the product images and opens the popup. While opening, it hides or
 * reveals the locked tabs for classes 4 and 5. The popup builds rows and headers through
 * CallbackCreateItem and CallbackCreateHeader, which map a tab and flat row index back to a class
 * and a grade.
 */
using System.Collections.Generic;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Mina.Wrapper;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class LeagueRewardInfoPresenter : IPresenter
	{
		private const int tab_max = 5;
		private const int class_grade_max = 3;

		/// <summary>
		/// Class index of the last item created. CallbackCreateItem uses it to report the first
		/// item of each new class.
		/// </summary>
		private int lastLeagueClass = -1;
		/// <summary>
		/// Number of reward rows per class, taken from class 0 and assumed equal for every class.
		/// </summary>
		private int grade_max = 0;
		private int league_class_me = 0;
		private int league_grade_me = 0;
		/// <summary>
		/// One color per tab, indexed by tab number; the five entries match tab_max.
		/// </summary>
		private List<Color32> classColor;
		
		protected override void OnOpen()
		{
			var datas = LeagueWeeklyRewardDataWrapper.GetClassList( 0 );
			grade_max = datas.Count;
			classColor = new List<Color32>();		
			classColor.Add(new Color32(221,146,28,255));
			classColor.Add(new Color32(214,214,214,255));
			classColor.Add(new Color32(214,214,59,255));
			classColor.Add(new Color32(0,209,248,255));
			classColor.Add(new Color32(154,127,255,255));
			
			league_class_me = (int)LeagueWeeklyControl.League.LeagueClass;
			league_grade_me = LeagueWeeklyControl.League.MyRanking.Rank;
			// With class 7, a 10-row grade_max and rank 4: tab 7/3 = 2, class within the tab 7%3 =
			// 1, and index 1*10+4 = 14.
			int tabIndex = league_class_me / class_grade_max;
			int leag_class = league_class_me % class_grade_max;
			int index = (leag_class * grade_max) + league_grade_me; 
			
			var param = new LeagueRewardInfoPopup.Param();
			param.title = LocaleControl.GetString(20102052);
			param.itemCount = (grade_max * class_grade_max);
			param.selectedTap = tabIndex;
			param.createItemCallback = CallbackCreateItem;
			param.createHeaderCallback = CallbackCreateHeader;
			param.index = index;
			param.classGradeMax = class_grade_max;
			param.leagueListCount = grade_max;

			// Load textures
			var productPaths = LeagueWeeklyRewardDataWrapper.ProductPathList;

			for (var i=0; i<productPaths.Count; i++)
				PreloadControl.AddDownloadPath("Product", productPaths[i]);

			LoadingIndicator.Active(1015);
			PreloadControl.PreloadTexture("Product", () =>
			{
				// Open popup
				Popup.OpenByScene("Popup_League_RewardInfo", param, 
						(pop, btn) => 
						{
							Close(true);
						},
						(popup) => 
						{
							LeagueRewardInfoPopup infoPopup = (LeagueRewardInfoPopup)popup;
							for (int i=0;i<tab_max;++i)
							{
								// Tabs 3 and 4 are swapped for their lock buttons when the
								// matching class lock is set. The tabs and lock buttons are
								// labelled with consecutive locale ids offset by the tab number.
								if(i == 3 && ViewControl.LeagueWeeklyClassLock4 || i == 4 && ViewControl.LeagueWeeklyClassLock5)
								{
									GameObject tab = infoPopup.Toggles[i];
									if(tab != null) tab.SetActive(false);
									
									Button btnLock = infoPopup.TabLocks[i];
									if(btnLock != null)
									{
										btnLock.gameObject.SetActive(true);
										var textName = btnLock.transform.Find("Label");
										var txtText = textName.GetComponent<Text>();
										txtText.text = LocaleControl.GetString(32010000+i);
									}
								}
								else
								{
									GameObject tab = infoPopup.Toggles[i];
									if(tab != null)
									{
										tab.SetActive(true);
										Text[] txtName = tab.GetComponentsInChildren<Text>();
										for (int j=0; j<txtName.Length; j++)
										{
											txtName[j].text = LocaleControl.GetString(32010000+i);
										}
									}
									Button btnLock = infoPopup.TabLocks[i];
									if(btnLock != null) btnLock.gameObject.SetActive(false);
									
									RectTransform[] rectTF = tab.GetComponentsInChildren<RectTransform>();
									// The player's own tab toggles child transforms 1 and 4 the
									// other way round from the other tabs, so the tab's hierarchy
									// must keep at least five RectTransforms in that order.
									if (i == (league_class_me / 3))
									{
										rectTF[1].gameObject.SetActive(false);
										rectTF[4].gameObject.SetActive(true);
									}
									else
									{
										rectTF[1].gameObject.SetActive(true);
										rectTF[4].gameObject.SetActive(false);
									}
								}
							}
							
							popup.BindEvent(LeagueRewardInfoPopup.TouchEvent.ClickTab, (key, arg) =>
							{
								OnClickTab((int)arg);
							});
							
							popup.BindEvent(LeagueRewardInfoPopup.TouchEvent.ClickTabLock, (key, arg) =>
							{
								OnClickTabLock((int)arg);
							});

							// The loading indicator is completed only after the popup's setup
							// callback has run.
							LoadingIndicator.Complete();
						});
			});
		}

		private bool CallbackCreateItem(Popup pop, int tabIndex, int index, GameObject item)
		{
			bool isNotMarked = true;
			// Converts the flat index back to a class and a row. With tab 2, index 14 and
			// grade_max 10, the class is 2*3+14/10 = 7 and the row is 14%10 = 4.
			int i = tabIndex * class_grade_max + (index / grade_max);
			int j = index % grade_max;
			var dataList = LeagueWeeklyRewardDataWrapper.GetClassList((short)i);
			var data = dataList[j];

			var rewardInfoItemsTransform = item.transform.Find("RewardInfoItems");
			var rewardInfoItems = rewardInfoItemsTransform.GetComponent<RewardInfoItems>();
			if (rewardInfoItems != null)
			{
				int league_class_tab = league_class_me / class_grade_max;
				int league_class = league_class_me % class_grade_max;
				int item_index = (league_class * grade_max) + league_grade_me;            
				var rewardInfoItemsData = new RewardInfoItems.Param();
				rewardInfoItemsData.grade = data.Grade;
				rewardInfoItemsData.index = index;
				// The player's own index is passed only for rows in the player's tab; other tabs
				// get -1.
				rewardInfoItemsData.indexMe = (tabIndex == league_class_tab) ? item_index : -1;
				rewardInfoItemsData.itemCount = data.ItemCount;
				rewardInfoItemsData.rewardIconPath = data.IconDownloadPaths;
				rewardInfoItemsData.rewardValue = data.RewardCounts;
				rewardInfoItems.Refresh(rewardInfoItemsData);
			}
			
			// Returns false for the first item of each class seen in sequence, including the very
			// first call. This relies on the popup creating items in order.
			if (i != lastLeagueClass)
			{
				lastLeagueClass = i;
				isNotMarked = false;
			}

			return isNotMarked;
		}

		private void CallbackCreateHeader(Popup pop, int tabIndex, int index, GameObject headerItem)
		{
			// Uses the same class mapping as CallbackCreateItem. The header sprite and label come
			// from the absolute class, while the color comes from the tab.
			int i = tabIndex * class_grade_max + (index / grade_max);
			
			SpritesComponent spriteBorder = headerItem.GetComponent<SpritesComponent>();

			var iconTransform = headerItem.transform.Find("Icon");
			var icon = iconTransform.GetComponent<Image>();
			icon.sprite = spriteBorder.Sprites[i].sprite;

			var labelTransform = headerItem.transform.Find("Label");
			var label = labelTransform.GetComponent<Text>();
			label.text = LocaleControl.GetString(32000000+i);
			label.color = classColor[tabIndex];
		}
		
		private void OnClickTab(int tabIndex)
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
		}
		
		private void OnClickTabLock(int tabIndex)
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
			Toast.Active(LocaleControl.GetString(20403176), ViewControl.ToastTouchable, ViewControl.ToastTime);
		}
	}
}
