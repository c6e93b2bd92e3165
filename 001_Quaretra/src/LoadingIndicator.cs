/*
 * A single scene instance of this view shows a loading spinner that callers drive through static
 * methods. Active, ActiveWithSmooth and ActiveTwo each set one of two independent request flags,
 * IsOne or IsTwo. If the view is not already showing, they reset the spinner, show it at once or
 * after a wait and fade, and send SCREEN_LOCK true through BroadcastTunnel. Complete and
 * CompleteTwo clear their flag and ask LateUpdate to hide, which happens two frames later only if
 * both flags are clear, and then sends SCREEN_LOCK false. Static calls do nothing until Awake has
 * stored the instance.
 */
using UnityEngine;
using UnityEngine.UI;

using Ext.Event;

namespace Quaretra
{
	public class LoadingIndicator : View
	{
		public enum RENDER
		{
			Wait = 0,
			FadeIn = 1,
			Render = 2,
		}
		
		public RENDER RenderState{
			get;
			private set;
		}

		[SerializeField]private float rotateSpeed = 10.0f;
		[SerializeField]private float waitTime = 0.5f;
		[SerializeField]private float fadeInTime = 0.5f;
	
		[SerializeField]private Image loading = null;
		[SerializeField]private int emblemIndex = 0;
		[SerializeField]private CanvasGroup circleCanvasGroup = null;
		[SerializeField]private CanvasGroup shadowCanvasGroup = null;
		/// <summary>
		/// Fraction of each group's maximum alpha that a fade starts from; 0.5 starts the circle at
		/// 0.5 and the shadow at 0.196.
		/// </summary>
		[SerializeField]private float fadeStartAplha = 0.0f;
		[SerializeField]private float AlphaMax_Shadow = 0.392f;
		private const float AlphaMax_Circle = 1.0f;
		private float rotate = 0.0f;
		private float startTime = 0.0f;
		private float startFadeInCircleAlpha = 0.0f;
		private float startFadeInShadowAlpha = 0.0f;

		private static LoadingIndicator instance = null;

		public static bool IsActive
		{
			// Reports false when no instance is stored, for example after Purge.
			get{ return null != instance ? instance.IsActivate : false; }
		}

		public static void Purge()
		{
			instance = null;
		}

		public const int SCREEN_LOCK = 7773;

		/// <summary>
		/// Codes for Active shared by the collect-event and comeback-attendance presenters; HIDE
		/// shows no code.
		/// </summary>
		public static class STYLE
		{
			public const int HIDE = 0;
			public const int GET = 28;
			public const int POPUP_WAIT = 29;
			public const int PURCHARSE = 30;
		}

		/// <summary>
		/// Codes for Active used by the nickname change.
		/// </summary>
		public static class TYPE
		{
			public const int ValidNickname = 26;
			public const int RequestChangeNickname = 27;
			public const int MoveStoreScene = 2019;
		}

		private void Awake()
		{
			instance = this;
			startFadeInCircleAlpha = fadeStartAplha * AlphaMax_Circle;
			startFadeInShadowAlpha = fadeStartAplha * AlphaMax_Shadow;
			
			// Clears both flags so requests left over from an earlier instance cannot keep this
			// one open.
			IsOne = false;
			IsTwo = false;
		}

		[SerializeField] private Text codeText;
		[SerializeField] private Animation codeAnim;
		private float animWaitTime = 3f;
		private float animTimer = 0f;
		private bool isAnimPlay = false;
		
		private void Update()
		{
			if (!IsActive)
			{
				return;
			}
			
			// Unscaled time, so the code animation still starts while Time.timeScale is zero.
			animTimer += Time.unscaledDeltaTime;
			
			// Plays once for each ShowErrorText reset, about three seconds after a nonzero code is
			// shown.
			if (animWaitTime < animTimer && !isAnimPlay)
			{
				isAnimPlay = true;
				Ext.Unity3D.UnityExtension.ForcePlay(codeAnim, true);
			}
		}
		
		public override void Show()
		{
			base.Active();
		}

		public override void Hide()
		{
			Inactive();
		}

		public static bool IsOne = false;
		public static bool IsTwo = false;

		/// <summary>
		/// The text is replaced on every call, even when IsOne is already set; a code of 0 clears
		/// it.
		/// </summary>
		public static void Active(int errorCode = 0)
		{
			if (null != instance)
			{
				instance.ShowErrorText(errorCode);
				// A repeated call while IsOne is set does not restart the fade, but clearing
				// WillHide still cancels a pending hide.
				if (!IsOne)
				{
					IsOne = true;

					if (!IsActive)
					{
						instance.FireShowIndicator(false);
					}
				}
				instance.WillHide = false;
			}
		}
		public static void ActiveWithSmooth()
		{
			if (null != instance)
			{
				if (!IsOne)
				{
					IsOne = true;

					if (!IsActive)
					{
						instance.FireShowIndicator(true);
					}
				}
				instance.WillHide = false;
			}
		}

		/// <summary>
		/// Uses its own flag, so the indicator stays up until both CompleteTwo and Complete have
		/// matched their calls.
		/// </summary>
		public static void ActiveTwo()
		{
			if (null != instance)
			{
				if (!IsTwo)
				{
					IsTwo = true;

					if (!IsActive)
					{
						instance.FireShowIndicator(true);
					}
				}
				instance.WillHide = false;
			}
		}

		private void FireShowIndicator(bool isSmooth)
		{
			rotate = 0f;
			Quaternion rotation = Quaternion.identity;
			rotation.eulerAngles = new Vector3(0f, 0f, rotate);
			// A Slerp with t of 1 returns the target, so the spinner snaps back to zero rotation.
			loading.transform.rotation = Quaternion.Slerp(loading.transform.rotation, rotation, 1.0f);

			startTime = Time.time;

			if (isSmooth)
			{
				// With waitTime 0.5 the view starts hidden in Wait; with no wait it starts fading;
				// with neither it shows at full alpha.
				if (0 < waitTime)
				{
					this.RenderState = RENDER.Wait;
					HideAlpha();
				}
				else if (0 < fadeInTime)
				{
					this.RenderState = RENDER.FadeIn;
					this.SetAlpha(0.0f);
				}
				else
				{
					this.RenderState = RENDER.Render;
					this.SetAlpha(AlphaMax_Circle);
				}
			}
			else
			{
				this.RenderState = RENDER.Render;
				this.SetAlpha(AlphaMax_Circle);
			}

			this.Show();
			
			BroadcastTunnel<int, bool>.Notify(SCREEN_LOCK, true);
		}

		public void HideAlpha()
		{
			circleCanvasGroup.alpha = 0.0f;
			shadowCanvasGroup.alpha = 0.0f;
		}

		public void SetAlpha(float a)
		{
			// With fadeStartAplha 0 and a of 0.5, the circle gets 0.5 and the shadow 0.196.
			a = Mathf.Clamp01(a);
			circleCanvasGroup.alpha = Mathf.Lerp(startFadeInCircleAlpha, AlphaMax_Circle, a);
			shadowCanvasGroup.alpha = Mathf.Lerp(startFadeInShadowAlpha, AlphaMax_Shadow, a);
		}
		
		public void ShowErrorText(int errorCode)
		{
			codeText.text = string.Empty;
			
			if (0 == errorCode)
			{
				return;
			}
			
			animTimer = 0f;
			// Restarts the timer and makes the text transparent, so Update can play codeAnim
			// again.
			Ext.Unity3D.UI.UIExtension.SetAlpha(codeText, 0f);
			isAnimPlay = false;
			
			codeText.text = errorCode.ToString();	
		}
		
		public static void Complete()
		{
			// Skipped when IsOne is already clear, so an unmatched Complete does not schedule a
			// hide.
			if (null != instance && IsOne)
			{
				IsOne = false;
				instance.WillHide = true;
			}
		}
		public static void CompleteTwo()
		{
			if (null != instance && IsTwo)
			{
				IsTwo = false;
				instance.WillHide = true;
			}
		}

		private bool WillHide = false;

		/// <summary>
		/// Counts LateUpdate frames since a hide was requested.
		/// </summary>
		private int HideFrame = 0;
		
		private void LateUpdate()
		{
			if (WillHide)
			{
				++HideFrame;
				// Acts on the second frame; if either flag was set again in the meantime, the view
				// stays shown and only the request is dropped.
				if (2 <= HideFrame)
				{
					if (!IsOne && !IsTwo)
					{
						Hide();

						BroadcastTunnel<int, bool>.Notify(SCREEN_LOCK, false);
					}

					WillHide = false;
					HideFrame = 0;
				}
			}
			else
			{
				if (HideFrame != 0)
				{
					HideFrame = 0;
				}
			}

			if (this.IsActivate)
			{
				// Measured in scaled Time.time, unlike the code-text timer.
				float diff = Time.time - startTime;
				switch (RenderState)
				{
				case RENDER.Wait:
					{
						if (waitTime <= diff)
						{
							startTime = Time.time;
							if (0.0f < fadeInTime) 
							{
								this.RenderState = RENDER.FadeIn;
								this.SetAlpha(0.0f);
							}
							else
							{
								this.RenderState = RENDER.Render;
								this.SetAlpha(AlphaMax_Circle);
							}
						}
						else
						{
							// Reapplied every frame, so the view stays invisible until waitTime
							// has passed.
							HideAlpha();
						}
					}
					break;
				case RENDER.FadeIn:
					{
						if (fadeInTime <= diff)
						{
							startTime = Time.time;
							this.RenderState = RENDER.Render;
							this.SetAlpha(AlphaMax_Circle);
						}
						else
						{
							// With fadeInTime 0.5, a diff of 0.25 gives a of 0.5.
							float a = diff / fadeInTime;
							this.SetAlpha(a);
						}
					}
					break;
				}
			}
		}
	}
}
