/*
 * Drives the profile screen's own controls: button labels, a marker shown for the first nickname
 * change, and a name card rotated and scaled through one Animation component. Reverse and Expand
 * each pick a named clip from that component and run it forward or backward. When the clip is
 * already playing, it continues from its current position. Expand calls back right away when
 * growing, but when shrinking it hands the wait to CoroutineTaskManager and calls back only after
 * the animation stops. Both methods share nameCardAnim, so calling one replaces the clip the other
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class ProfileMainView : View
	{
		public class Param : IDisposable
		{
			// 範囲を決める
			public string profileChangeText;
			public string nicknameChangeText;
			public string conditionChangeText;

			// 初回ニックネーム変更
			public bool isFirstChangeNickname;
			/// <summary>
			/// Read only when isFirstChangeNickname is true.
			/// </summary>
			public string firstChangeNicknameText;

			// 破棄
			public void Dispose()
			{
				this.profileChangeText   = null;
				this.nicknameChangeText  = null;
				this.conditionChangeText = null;
			}
		}

		[SerializeField]
		ExpandButton btnProfileChange;

		[SerializeField]
		ExpandButton btnNicknameChange;

		[SerializeField]
		ExpandButton btnConditionChange;

		// 名刺
		[SerializeField, Space(10)]
		NameCardView nameCardView;

		[SerializeField]
		Animation nameCardAnim;

		// 初回ニックネーム変更
		[SerializeField, Space(10)]
		RectTransform firstChangeNicknameRect;

		[SerializeField]
		Text firstChangeNicknameText;
		[SerializeField]
		Image firstChangeNicknameImage;

		// プロパティ
		#region プロパティ set get

		/// <summary>
		/// カードで回転できるエリア
		/// </summary>
		public NameCardView NameCardView
		{
			get { return this.nameCardView; }
		}

		public Animation NameCardAnim
		{
			get { return this.nameCardAnim; }
		}

		#endregion
		// プロジェクト
		#region プロジェクト

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(Param p)
		{
			// Only the three button labels are set; Initialize reads no other Param fields.
			this.btnProfileChange.Text   = p.profileChangeText;
			this.btnNicknameChange.Text  = p.nicknameChangeText;
			this.btnConditionChange.Text = p.conditionChangeText;
		}

		/// <summary>
		/// ニックネーム変更
		/// </summary>
		public void RefreshNicknameFreeMark(Param p)
		{
			// ニックネーム入力
			if(p.isFirstChangeNickname)
			{
				// The background image is widened to the text's preferred width plus 31; for
				// example, a preferred width of 100 gives 131.
				this.firstChangeNicknameText.text = p.firstChangeNicknameText;

				// 該当ボタンを変形する
				this.firstChangeNicknameImage.rectTransform.SetSizeDeltaWidth(this.firstChangeNicknameText.preferredWidth + 31.0f);
			}

			// The marker's visibility follows the flag, so a false flag hides it without touching
			// the text.
			this.firstChangeNicknameRect.gameObject.SetActive(p.isFirstChangeNickname);
		}

		/// <summary>
		/// 回転
		/// </summary>
		public void Reverse(bool isReverse)
		{
			// The rotation clip is made the component's clip before its state is adjusted.
			this.nameCardAnim.clip = this.nameCardAnim["namecard_rotate"].clip;

			AnimationState animationState = this.nameCardAnim["namecard_rotate"];

			// Forward runs from 0 to 1 and backward from 1 to 0. A state that is already playing
			// keeps its current time, so a flip reversed midway turns back from where it is
			// instead of jumping to an end.
			if (isReverse)
			{
				animationState.speed = 1.0f;
				if (this.nameCardAnim.isPlaying)
				{
					animationState.normalizedTime = animationState.normalizedTime;
				}
				else
				{
					animationState.normalizedTime = 0.0f;
				}
			}
			else
			{
				animationState.speed = -1.0f;
				if (this.nameCardAnim.isPlaying)
				{
					animationState.normalizedTime = animationState.normalizedTime;
				}
				else
				{
					animationState.normalizedTime = 1.0f;
				}
			}

			this.nameCardAnim.ForcePlay(false);
		}

		/// <summary>
		/// 拡大縮小
		/// </summary>
		public void Expand(bool isExpand, System.Action callback)
		{
			this.nameCardAnim.clip = this.nameCardAnim["namecard_scale"].clip;

			// The state is looked up by the clip's name, which resolves to the namecard_scale
			// state just assigned.
			AnimationState animationState = this.nameCardAnim[this.nameCardAnim.clip.name];

			if (isExpand)
			{
                animationState.speed = 1.0f;
                if (this.nameCardAnim.isPlaying)
                {
                    animationState.normalizedTime = animationState.normalizedTime;
                }
                else
                {
                    animationState.normalizedTime = 0.0f;
                }

				// When growing, the callback runs immediately, before the animation has played.
				if (callback != null)
				{
					callback();
				}
			}
			else
			{
                animationState.speed = -1.0f;
                if (this.nameCardAnim.isPlaying)
                {
                    animationState.normalizedTime = animationState.normalizedTime;
                }
                else
                {
                    animationState.normalizedTime = 1.0f;
                }

				// Unity's overloaded == makes this check true once the component is destroyed,
				// which lets the wait stop early.
				var signal = new CancellableSignal(() => this == null);

                // The wait is queued before ForcePlay below. OnTask yields a frame before its
                // first isPlaying check, so it does not test the animation before ForcePlay has
                // run.
                CoroutineTaskManager.AddTask(OnTask(signal, callback));
			}

			this.nameCardAnim.ForcePlay(false);
		}

		/// <summary>
		/// Polls once per frame until nameCardAnim stops playing, then invokes the callback. If the
		/// signal reports cancellation, the coroutine exits and the callback is never called.
		/// </summary>
		private IEnumerator OnTask(CancellableSignal signal, System.Action callback)
		{
			do
			{
				yield return null;

				if (CancellableSignal.IsCanceled(signal))
				{
                    yield break;
				}
			}
			while (this.nameCardAnim.isPlaying);

            if (callback != null)
			{
				callback();
			}
		}

		#endregion
	}
}
