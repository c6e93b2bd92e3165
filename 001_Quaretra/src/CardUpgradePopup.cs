/*
 * Runs a card upgrade. Before the upgrade it shows the card and its material with an optional
 * notice, and pressing OK in the waiting state raises Execute so the caller can perform the
 * upgrade. The caller then passes the results to RefreshResult, which starts a coroutine. The
 * coroutine plays the Wait clip, swaps the combine view for the result view, plays the Execute
 * clip and finally shows the OK button again. The EventType values also serve as animation clip
 * indices and as the indices the clips report to EventListener.
 */
using System;
using System.Collections;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;
using Quaretra;

namespace Quaretra
{
	public class CardUpgradePopup : Popup
	{	
		public enum EventType { Wait, Execute }

		public class Param : Popup.Param
		{
			public CardLargeView.Param cardParam;
			public CardLargeView.Param materialParam;
			public bool isNotice;
			public string noticeText;
		}

		[SerializeField] AnimationClips animClips;

		[SerializeField] CardLargeView card;

		[SerializeField] RectTransform halo;

		[SerializeField] RectTransform combine;
		[SerializeField] CardLargeView material;

		[SerializeField] RectTransform result;
		[SerializeField] CardLevelView level;
		[SerializeField] CardAbilityView ability;

		[SerializeField] Text notice;

		/// <summary>
		/// Wait until the result sequence starts, then Execute. OK triggers an upgrade only while
		/// this is Wait.
		/// </summary>
		EventType state;


		protected override void OnBuild()
		{
			base.OnBuild();
			
			Param param = (Param)paramBuffer;

			state = EventType.Wait;

			halo.gameObject.SetActive(false);
			
			combine.gameObject.SetActive(true);
			result.gameObject.SetActive(false);

			card.Refresh(param.cardParam);
			material.Refresh(param.materialParam);

			notice.gameObject.SetActive(param.isNotice);
			notice.text = param.noticeText;

			// The listener reads param.cardParam when the event fires. After RefreshResult stores
			// the upgraded card's param, the Wait clip's event therefore shows the upgraded card.
			animClips.EventListener +=
			(int idx) =>
			{
				switch((EventType)idx)
				{
				case EventType.Wait:
					card.Refresh(param.cardParam);
					break;
				case EventType.Execute:
					PlaySound(SoundType.CardLevelupResult);
					break;
				}
			};
		}
		
		protected override bool OnClickOverride(GameObject go)
		{
			Popup.Result ret = retBuffer;
			
			// Requires an OK result, the Wait state and no clip playing. Any other click returns
			// true.
			if(ret.isOk && state == EventType.Wait && !animClips.Ani.isPlaying)
			{
				notice.gameObject.SetActive(false);
				
				DoEvent<EventType>(EventType.Execute, this);

				return false;
			}

			return true;
		}
		
		public void RefreshResult(CardLargeView.Param cardParam, CardLevelView.Param levelParam, CardAbilityView.Param abilityParam, CardGrade grade)
		{
			Param param = (Param)paramBuffer;

			param.cardParam = cardParam;
			level.Refresh(levelParam);
			ability.Refresh(abilityParam);

			// Cancellation is signalled once this popup has been destroyed, because Unity's
			// overloaded equality treats a destroyed object as null. OnTask then stops instead of
			// touching the popup.
			var signal = new CancellableSignal((() => (UnityEngine.Object)this == (UnityEngine.Object)null));

			CoroutineTaskManager.AddTask(OnTask(grade, signal));
		}
		
		private IEnumerator OnTask(CardGrade grade, CancellableSignal signal)
		{
			this.state = EventType.Execute;
			BtnOkVisible = false;
			BtnCancelVisible = false;

			// Back stays locked while the two clips play and is released only when the sequence
			// runs to its end.
			paramBuffer.backBtnLock = true;

			animClips.SetClip((int)EventType.Wait);
			animClips.Ani.ForcePlay();

			do
			{
				yield return null;
				
				if(CancellableSignal.IsCanceled(signal)) yield break;
			}
			while(animClips.Ani.isPlaying);

			combine.gameObject.SetActive(false);
			result.gameObject.SetActive(true);

			animClips.SetClip((int)EventType.Execute);
			animClips.Ani.ForcePlay();
			
			card.ShowAnimation(grade);

			do
			{
				yield return null;
				
				if(CancellableSignal.IsCanceled(signal)) yield break;
			}
			while(animClips.Ani.isPlaying);

			BtnOkVisible = true;
			// Cancel stays hidden, so the OK button is moved to x = 0 of its anchor.
			btnOk.CachedRectTransform.SetAnchoredPositionX(0f);

			paramBuffer.backBtnLock = false;
		}
	}
}
