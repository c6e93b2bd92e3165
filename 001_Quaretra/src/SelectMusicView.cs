/*
 * Drives the music selection screen: it shows and hides its child views together, switches the
 * touch lock and the layout effects, and turns button callbacks into EVENT values through DoEvent.
 * The chosen difficulty index is stored in difficult. RefreshDifficult writes it, and
 * ShowDifficultEffect reads it to light one entry of menus and dim the rest. Toggle changes raise
 * the Difficult event only after the first RefreshDifficult call has set isInit.
 * ShowDifficultEffect indexes menus up to MenuType.Max, so menus needs at least three entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;

namespace Quaretra
{
	public class SelectMusicView : SceneView
	{
		[SerializeField]
		HeadlineView headlineView;

		[SerializeField]
		SelectMusicMainView selectMusicMain;

		[SerializeField]
		SelectMusicInfoView selectMusicInfo;

		[SerializeField]
		GameObject touchLock;

		[SerializeField]
		ExpandButton btnBack;

		[SerializeField]
		GameObject unlockEffect;

		[SerializeField]
		GameObject startEffect;
		
		[SerializeField]
		List<Menu> menus;

		[SerializeField]
		Animation starFlowEffectAnim;

		[SerializeField]
		Animation starLightEffectAnim;

		[SerializeField]
		Color32[]	difficlutColor;

		[SerializeField]
		LeagueWeeklyButtonView leagueButtonView;
		public LeagueWeeklyButtonView LeagueButtonView
		{
			get
			{
				return leagueButtonView;
			}
		}

		/// <summary>
		/// These names must match clips on starFlowEffectAnim and starLightEffectAnim, because the
		/// indexers below look up animation states by these strings.
		/// </summary>
		const string ANIM_CLIP_NAME_1 = "musiclist_panning";	// 음악리스트 정보 영역 슬라이딩 애니메이션
		const string ANIM_CLIP_NAME_2 = "star_panning";			// 별가루 움직임 애니메이션
		const string ANIM_CLIP_NAME_3 = "effect_star";			// 난이도 선택 이펙트에 들어있는 별 이펙트 애니메이션

		/// <summary>
		/// This stays false until the first RefreshDifficult call, so toggle changes made while the
		/// list is being set up raise no Difficult event.
		/// </summary>
		bool isInit;
		/// <summary>
		/// Index of the chosen difficulty. It starts at 0, so ShowDifficultEffect lights menus[0]
		/// if it runs before any RefreshDifficult call.
		/// </summary>
		int difficult;

		public SelectMusicMainView SelectMusicMain
		{
			get
			{
				return selectMusicMain;
			}
		}

		public SelectMusicInfoView SelectMusicInfo
		{
			get
			{
				return selectMusicInfo;
			}
		}

		public bool IsTouchLockActive
		{
			get
			{
				return touchLock.gameObject.activeSelf;
			}
		}

		public float StarEffectAnimNormalizedTime
		{
			get
			{
				// Returns the position within the effect_star clip. ResetAnimNormalizedTime sets
				// it back to 0.
				return starLightEffectAnim[ANIM_CLIP_NAME_3].normalizedTime;
			}
		}

		public override void Hide()
		{
			base.Hide();
			headlineView.Hide();
			btnBack.gameObject.SetActive(false);
			selectMusicMain.Hide();
			selectMusicInfo.Hide();
			LeagueButtonView.Hide();
		}

		public override void Show()
		{
			base.Show();
			headlineView.Show();
			btnBack.gameObject.SetActive(true);
			selectMusicMain.Show();
			selectMusicInfo.Show();
			LeagueButtonView.Show();
		}

		/// <summary>
		/// OnHideLayout turns off every selected object, so the difficulty highlight is applied
		/// again here from the stored index.
		/// </summary>
		public override void OnShowLayout()
		{
			unlockEffect.gameObject.SetActive(true);
			startEffect.gameObject.SetActive(true);

			// The info view's layout is driven only while that component is active and enabled.
			if (selectMusicInfo.isActiveAndEnabled)
			{
				selectMusicInfo.ShowLayout();
			}

			ShowDifficultEffect();
		}

		/// <summary>
		/// Only the selected objects are switched off; normal and bg keep their state until
		/// ShowDifficultEffect runs again.
		/// </summary>
		public override void OnHideLayout()
		{
			unlockEffect.gameObject.SetActive(false);
			startEffect.gameObject.SetActive(false);

			// 난이도 선택 이펙트
			menus[0].selected.SetActive(false);
			menus[1].selected.SetActive(false);
			menus[2].selected.SetActive(false);

			if (selectMusicInfo.isActiveAndEnabled)
			{
				selectMusicInfo.HideLayout();
			}
		}

		public void ResetAnimNormalizedTime()
		{
			starFlowEffectAnim[ANIM_CLIP_NAME_2].normalizedTime = 0.0F;
			starLightEffectAnim[ANIM_CLIP_NAME_3].normalizedTime = 0.0F;
		}

		public void SetHeadline(string args)
		{
			headlineView.SetHeadline(args);
		}

		public void SetSceneTitle(params string[] args)
		{
			headlineView.SetSubTitle(args);
		}

		public void ShowTouchLock()
		{
			touchLock.gameObject.SetActive(true);
		}

		public void HideTouchLock()
		{
			touchLock.gameObject.SetActive(false);
		}

		public void Initialize()
		{
			// Each slot index is matched against the DIFFICULT enum values. Null slots are
			// skipped, and an index matching none of EASY, NORMAL or HARD gets empty text.
			for (int i=0; i<selectMusicMain.DifficultView.Count; ++i)
			{
				if (selectMusicMain.DifficultView[i] == null)
				{
					continue;
				}

				SelectMusicDifficultView.Param param = new SelectMusicDifficultView.Param();
				switch (i)
				{
					case (int)StageInfoWrapper.Data.DIFFICULT.EASY:
						param.difficultText = LocaleControl.GetString(31300003);
						break;
					case (int)StageInfoWrapper.Data.DIFFICULT.NORMAL:
						param.difficultText = LocaleControl.GetString(31300004);
						break;
					case (int)StageInfoWrapper.Data.DIFFICULT.HARD:
						param.difficultText = LocaleControl.GetString(31300005);
						break;
					default:
						param.difficultText = string.Empty;
						break;
				}

				selectMusicMain.DifficultView[i].Init(param);
			}
		}

		/// <summary>
		/// Example: RefreshDifficult(2) calls Refresh(true) on slot 2 and Refresh(false) on the
		/// other slots, then lights menus[2].
		/// </summary>
		public void RefreshDifficult(int index)
		{
			difficult = index;
			for (int i = 0; i < selectMusicMain.DifficultView.Count; ++i)
			{
				if (selectMusicMain.DifficultView[i] != null)
				{
					selectMusicMain.DifficultView[i].Refresh(i == index);
				}
			}
			ShowDifficultEffect();
			isInit = true;
		}

		/// <summary>
		/// 난이도 별 선택된 메뉴와 선택되지 않은 메뉴의 이펙트 켜짐/꺼짐 처리
		/// </summary>
		public void ShowDifficultEffect()
		{
			// difficult must be a valid index into menus, or this throws before the loop runs.
			menus[difficult].selected.SetActive(true);
			menus[difficult].normal.SetActive(false);
			menus[difficult].bg.SetActive(true);


			// The loop covers indices 0 to 2; entries past MenuType.Max are left untouched.
			for (int i=0; i< (int)MenuType.Max; ++i)
			{
				if (i == difficult)
				{
					continue;
				}

				menus[i].normal.SetActive(true);
				menus[i].selected.SetActive(false);
				menus[i].bg.SetActive(false);
			}
		}

		public void OnValueChanged(Toggle go)
		{
			// Only a toggle switching on raises the event, and only after initialization; the
			// toggle's GameObject is sent as the event argument.
			if (go.isOn && isInit)
			{
				DoEvent(EVENT.Difficult, go.gameObject);
			}
		}

		public void OnBack(GameObject go)
		{
			DoEvent(SystemEvent.Back, go);
		}

		public void OnLeft()
		{
			DoEvent(EVENT.Left);
		}

		public void OnRight()
		{
			DoEvent(EVENT.Right);
		}

		public void OnStart()
		{
			DoEvent(EVENT.Start);
		}

		public void OnUnlock()
		{
			DoEvent(EVENT.Unlock);
		}

		public void OnMusicRanking()
		{
			DoEvent(EVENT.Ranking);
		}

		public void OnInventory()
		{
			DoEvent(EVENT.Inventory);
		}

		public void OnLeagueWeekly()
		{
			DoEvent(EVENT.LeagueWeekly);
		}

		#region InnerClasses
		public enum EVENT
		{
			Left,
			Right,
			Ranking,
			Info,
			Start,
			Unlock,
			Difficult,
			Inventory,
			LeagueWeekly,
		}

		[System.Serializable]
		public class Menu
		{
			public GameObject normal;
			public GameObject selected;
			public GameObject bg;
		}

		/// <summary>
		/// Max equals 3 and serves only as the loop bound in ShowDifficultEffect.
		/// </summary>
		enum MenuType : int
		{
			Easy,
			Normal,
			Hard,
			Max
		}
		#endregion
	}
}
