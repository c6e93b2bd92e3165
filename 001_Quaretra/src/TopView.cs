/*
 * Drives the top bar: profile, nickname, level, experience, currency counters, a headphone counter
 * with an optional timer label, and an expandable menu. Awake publishes the component through the
 * static Instance, and OnDestroy clears it. Start hides the timer, the menu and the touch lock,
 * then deactivates the view. The Update methods clamp values to their maximum and write formatted
 * text. Most On handlers close the menu and then raise an EventType. PlayConsumeTicket and
 * ConsumeHeadphone run the headphone animation, swap the count at a scale point, and restore the
 * text's pivot and position at the end.
 */
using Ext.Async;
using Ext.String;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using Ext.Unity3D.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class TopView : View
	{	
		public enum EventType
		{
			Info,
			Headphone,
			RhythmPoint,
			Diamond,
			Ruby,
			Expand,
			
			Home,
			Notice,
			Setting,
			Help,
			Select,
			Mileage,
		}
		
		/// <summary>
		/// Each Awake overwrites this, so the most recently awakened TopView is the one reachable;
		/// it becomes null when that one is destroyed.
		/// </summary>
		public static TopView Instance { get; private set; }
		
		/// <summary>
		/// This reads the timer label's active state, which UpdateHeadphone sets.
		/// </summary>
		public bool IsRemaining { get { return remainingTimeBase.gameObject.activeSelf; } }
		
		[SerializeField]
		private RawImage profile = null;
		
		[SerializeField]
		private Text nickname = null;
		
		[SerializeField]
		private UserLevelView level = null;
		
		[SerializeField]
		private Image exp = null;
		
		[SerializeField]
		private Text expNumber = null;
		
		[SerializeField]
		private ExpandButton btnHeadphone = null;
		
		[SerializeField]
		private RectTransform remainingTimeBase = null;
		
		[SerializeField]
		private Text remainingTime = null;
		
		[SerializeField]
		private Animation headphoneAnim = null;
		
		[SerializeField]
		private Text headphoneAnimText = null;

		[SerializeField]
		private ExpandButton btnRhythmPoint = null;
		
		[SerializeField]
		private ExpandButton btnDiamond = null;
		
		[SerializeField]
		private ExpandButton btnRuby = null;
		
		[SerializeField]
		private RectTransform expand = null;
		
		[SerializeField]
		private ExpandButton btnHome = null;
		
		[SerializeField]
		private ExpandButton btnNotice = null;
		
		[SerializeField]
		private ExpandButton btnSetting = null;
		
		[SerializeField]
		private ExpandButton btnHelp = null;
		
		[SerializeField]
		private ExpandButton touchLock = null;
		
		/// <summary>
		/// All entries are toggled together by ActiveEffect and InactiveEffect, and null entries
		/// are skipped.
		/// </summary>
		[SerializeField]
		private RectTransform[] effects = { };
		
		private void Awake()
		{
			Instance = this;
		}
		
		// Use this for initialization
		private void Start()
		{
			remainingTimeBase.gameObject.SetActive(false);
			
			expand.gameObject.SetActive(false);
			touchLock.gameObject.SetActive(false);
			
			Inactive();
			
			// The lookup uses an absolute hierarchy path. If that path does not match, Find
			// returns null and the object stays active.
			var obj = GameObject.Find("/Application/ForegroundSystemCanvas/Padding/Layout/TopView/Info/Mileage");
			
			if(obj != null)
				obj.SetActive(false);
		}
		
		private void OnDestroy()
		{
			Instance = null;
		}
		
		public void ActiveEffect()
		{
			for(int i = 0; i < effects.Length; i++)
			{
				var effect = effects[i];
				
				if(effect == null)
					continue;
					
				effect.gameObject.SetActive(true);
			}
		}
		
		public void InactiveEffect()
		{
			for(int i = 0; i < effects.Length; i++)
			{
				var effect = effects[i];
				
				if(effect == null)
					continue;
					
				effect.gameObject.SetActive(false);
			}
		}
		
		public void Initialize(String noticeText, String settingText, String helpText, String homeText)
		{
			btnNotice.Text = noticeText;
			btnSetting.Text = settingText;
			btnHelp.Text = helpText;
			btnHome.Text = homeText;
		}
		
		public void UpdateProfile(DownloadPath path)
		{
			URLsControl.SetCdnTexture(profile, path);
		}
		
		public void UpdateNickname(String nickname)
		{
			this.nickname.text = nickname;
		}
		
		public void UpdateLevel(Int16 starType, Int16 level, String title)
		{
			this.level.SetData(starType, level, title);
		}
		
		public void UpdateExp(Int32 exp, Int32 maxExp, Boolean isMaxLevel, String maxLevel)
		{
			var currentExp = exp.ToCommaSeparatedStringI();
			var currentMaxExp = maxExp.ToCommaSeparatedStringI();
			
			// Casting to Single before dividing avoids integer division; for example, 250 / 1000
			// gives 0.25 instead of 0.
			this.exp.fillAmount = (Single)exp / maxExp;
			// At max level, the supplied maxLevel text replaces the "exp / max" pair.
			this.expNumber.text = isMaxLevel ? maxLevel : String.Format("{0} / {1}", currentExp, currentMaxExp);
		}
		
		public void UpdateHeadphone(Int32 value, Int32 maxValue, Boolean isRemaining)
		{
			// The clamp applies to both the button and the animated copy; for example, 120 with a
			// max of 99 displays 99.
			if(value > maxValue)
				value = maxValue;
			
			btnHeadphone.Text = value.ToCommaSeparatedStringI();
			
			headphoneAnimText.text = value.ToCommaSeparatedStringI();
			
			remainingTimeBase.gameObject.SetActive(isRemaining);
			
			ResetPosition(IsRemaining);
		}
		
		public void UpdateRemainingTime(DateTime dateTime, Boolean isReamining)
		{
			// Only minutes and seconds are shown, zero-padded, and hours are dropped; for example,
			// 1:05:07 shows as "05:07".
			remainingTime.text = String.Format("{0:D2}:{1:D2}", dateTime.Minute, dateTime.Second);
		}
		
		public void UpdateRhythmPoint(Int32 value, Int32 maxValue)
		{
			if(value > maxValue)
				value = maxValue;
			
			btnRhythmPoint.Text = value.ToCommaSeparatedStringI();
			
			ResetPosition(IsRemaining);
		}
		
		public void UpdateDiamond(Int32 value, Int32 maxValue)
		{
			if(value > maxValue)
				value = maxValue;
			
			btnDiamond.Text = value.ToCommaSeparatedStringI();

			ResetPosition(IsRemaining);
		}
		
		public void UpdateRuby(Int32 value, Int32 maxValue)
		{
			if(value > maxValue)
				value = maxValue;
			
			btnRuby.Text = value.ToCommaSeparatedStringI();
			
			ResetPosition(IsRemaining);
		}
		
		public void UpdateHome(Boolean isHome)
		{
			// The Home button is disabled while the caller reports the home screen is already
			// shown.
			btnHome.interactable = !isHome;
		}
		
		// Events
		public void OnInfo()
		{
			DoEvent(EventType.Info);
		}
		
		public void OnHeadphone()
		{
			DoEvent(EventType.Headphone);
		}
		
		public void OnRhythmPoint()
		{
			DoEvent(EventType.RhythmPoint);
		}
		
		public void OnDiamond()
		{
			DoEvent(EventType.Diamond);
		}
		
		public void OnRuby()
		{
			DoEvent(EventType.Ruby);
		}
		
		public void OnMileage()
		{
		}
		
		public void OnExpand()
		{
			expand.gameObject.SetActive(false);
			
			DoEvent(EventType.Expand);
		}
		
		public void OnHome()
		{
			expand.gameObject.SetActive(false);
			
			DoEvent(EventType.Home);
		}

		public void OnNotice()
		{
			expand.gameObject.SetActive(false);
			
			DoEvent(EventType.Notice);
		}

		public void OnSetting()
		{
			expand.gameObject.SetActive(false);
			
			DoEvent(EventType.Setting);
		}

		public void OnHelp()
		{
			expand.gameObject.SetActive(false);
			
			DoEvent(EventType.Help);
		}

		public void OnSelect()
		{
			// This toggles the menu open or closed, and the Select event is raised either way.
			expand.gameObject.SetActive(!expand.gameObject.activeSelf);
			
			DoEvent(EventType.Select);
		}

		// Functions
		
		public void PlayConsumeTicket(Int32 headphoneCount, Action callback, Action soundCallback)
		{
			// Moving the pivot to the center and shifting left by half the preferred width keeps
			// the text in place while it scales around its center. This assumes the right-edge
			// pivot that ConsumeHeadphone restores.
			var posX = headphoneAnimText.rectTransform.anchoredPosition.x;
			
			headphoneAnimText.rectTransform.pivot = new Vector2(0.5f, 0.5f);
			headphoneAnimText.rectTransform.SetAnchoredPositionX(posX - headphoneAnimText.preferredWidth * 0.5f);
			
			headphoneAnim.ForcePlay(true);
			
			// The button text is cleared while the animated copy stands in for the count.
			btnHeadphone.Text = String.Empty;
			
			var signal = new CancellableSignal(() => { return this == null; });
			
			CoroutineTaskManager.AddTask(ConsumeHeadphone(signal, headphoneCount, callback, soundCallback));
		}
		
		private IEnumerator ConsumeHeadphone(CancellableSignal signal, Int32 headphoneCount, Action callback, Action soundCallback)
		{
			do
			{
				// Polling each frame ties the count swap to the moment the animation scales the
				// text past 1.6.
				yield return null;
				
				if(CancellableSignal.IsCanceled(signal))
					yield break;
				
			} while(headphoneAnimText.rectTransform.localScale.x < 1.6f);
			
			// The count is capped at ViewControl.HeadphoneDisplayMaxCount before display.
			if(headphoneCount > ViewControl.HeadphoneDisplayMaxCount)
				headphoneCount = ViewControl.HeadphoneDisplayMaxCount;
			
			btnHeadphone.Text = headphoneCount.ToCommaSeparatedStringI();
			
			if(soundCallback != null)
				soundCallback();
			
			// 애니메이션 끝나기까지
			do
			{
				yield return null;
				
				if(CancellableSignal.IsCanceled(signal))
					yield break;
				
			} while(headphoneAnim.isPlaying);
			
			// The scale is reset and the pivot moved back to the right edge, shifting right by
			// half the width to undo the earlier offset. The callback runs only after this
			// restore.
			var posX = headphoneAnimText.rectTransform.anchoredPosition.x;
			
			headphoneAnimText.rectTransform.localScale = Vector3.one;
			
			headphoneAnimText.rectTransform.pivot = new Vector2(1.0f, 0.5f);
			headphoneAnimText.rectTransform.SetAnchoredPositionX(posX + headphoneAnimText.preferredWidth * 0.5f);
			
			if(callback != null)
				callback();
		}
		
		public void ShowTouchLock()
		{
			touchLock.gameObject.SetActive(true);
		}
		
		public void HideTouchLock()
		{
			// Clearing the listeners here drops every callback added through AddFunctionTouchLock.
			// Without that, they would pile up across show and hide cycles.
			touchLock.onClick.RemoveAllListeners();
			touchLock.gameObject.SetActive(false);
		}
		
		public void AddFunctionTouchLock(Action callbak)
		{
			touchLock.onClick.AddListener(delegate()
			{
				// callbak is checked for null at click time, not when it is registered.
				if(callbak != null)
					callbak();
			}
			);
		}
		
		private void ResetPosition(Boolean isRemainingTime)
		{
			
		}
	}
}
