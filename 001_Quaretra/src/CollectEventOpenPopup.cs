/*
 * Opens a collect event box of one of three kinds. The box type chooses which container is shown,
 * the background sprite and which AnimationClips set is used. The popup starts in Idle, and a
 * touch or a back press switches to the Open clip and starts a coroutine. The coroutine waits for
 * the clip to end and then closes the popup through OnBack. Normal boxes skip the idle step and
 * open as soon as they are built, and open sounds come from clip events of the normal and premium
 * animations.
 */
using System.Collections;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;
using Mina.Wrapper;
using Quaretra;

namespace Quaretra
{
	public class CollectEventOpenPopup : Popup
	{
		/// <summary>
		/// The values also serve as sprite keys for the background.
		/// </summary>
		public enum BoxType
		{
			Normal,
			Premium,
			MysteryBox,
		}

		public enum AnimType
		{
			Idle,
			Open,
		}

		public class Param : Popup.Param
		{
			public BoxType boxType;
		
			public string touchText;
		}

		[SerializeField] Image background;
		[SerializeField] SpritesComponent backgroundSprites;
		[SerializeField] RectTransform normalRectTransform;
		[SerializeField] RectTransform premiumRectTransform;
		[SerializeField] RectTransform mysteryBoxRectTransform;
		
		[SerializeField] AnimationClips normalAnim;
		[SerializeField] AnimationClips premiumAnim;
		[SerializeField] AnimationClips mysteryBoxAnim;

		[SerializeField] ExpandButton btnTouch;

		BoxType currentBoxType;
		AnimType currentAnimType;

		protected override void OnBuild()
		{
			base.OnBuild();

			Param param = (Param)paramBuffer;
		
			currentBoxType = param.boxType;
			currentAnimType = AnimType.Idle;

			normalRectTransform.gameObject.SetActive(currentBoxType == BoxType.Normal);
			premiumRectTransform.gameObject.SetActive(currentBoxType == BoxType.Premium);
			mysteryBoxRectTransform.gameObject.SetActive(currentBoxType == BoxType.MysteryBox);
			
			background.sprite = backgroundSprites.GetSprite<BoxType>(currentBoxType);

			GetAnimationClips().SetClip((int)currentAnimType);
			GetAnimationClips().Ani.ForcePlay();
			
			btnTouch.interactable	= true;
			// Normal boxes open at once, so they show no touch prompt.
			btnTouch.Text			= (currentBoxType == CollectEventOpenPopup.BoxType.Normal) ? string.Empty : param.touchText;

			normalAnim.EventListener	+= this.PlaySFX;
			premiumAnim.EventListener	+= this.PlaySFX;

			if(currentBoxType == BoxType.Normal)
			{
				currentAnimType = AnimType.Open;
				
				GetAnimationClips().SetClip((int)currentAnimType);
				GetAnimationClips().Ani.ForcePlay();
			
				CoroutineTaskManager.AddTask(this.OpenAnimationFinishCheck());
			}
		}

		/// <summary>
		/// In Idle, back behaves like a touch and starts opening. Once the open clip has ended,
		/// back removes the sound listeners and closes the popup. While the open clip is still
		/// playing, back does nothing.
		/// </summary>
		public override void OnBack()
		{
			if (currentAnimType == AnimType.Idle)
			{
				this.OnTouch();
			}
			else if (this.IsFinish())
			{
				normalAnim.EventListener -= this.PlaySFX;
				premiumAnim.EventListener -= this.PlaySFX; 	
				
				base.OnBack();
			}
		}

		/// <summary>
		/// The prompt is cleared on every touch. A touch after the open clip has ended closes the
		/// popup through OnBack.
		/// </summary>
		public void OnTouch()
		{
			btnTouch.Text = string.Empty;
			
			if (currentAnimType == AnimType.Idle)
			{
				currentAnimType = AnimType.Open;
				
				GetAnimationClips().SetClip((int)currentAnimType);
				GetAnimationClips().Ani.ForcePlay();

				CoroutineTaskManager.AddTask(this.OpenAnimationFinishCheck());
			}
			else if (this.IsFinish())
			{
				this.OnBack();
			}
		}
		
		/// <summary>
		/// Clip event index 0 plays the normal box sound and 1 the premium one. Other indices play
		/// nothing.
		/// </summary>
		private void PlaySFX(int index)
		{
			if( index == 0 )
				SoundFx.Play(AssetPathControl.SOUND_COLLECT_BOX_NORMAL);
			else if( index == 1 )
				SoundFx.Play(AssetPathControl.SOUND_COLLECT_BOX_PREMIUM);
		}

		private bool IsFinish()
		{
			return currentAnimType == AnimType.Open && !GetAnimationClips().Ani.isPlaying;
		}

		/// <summary>
		/// Returns null for a box type outside the three cases.
		/// </summary>
		private AnimationClips GetAnimationClips()
		{
			switch (currentBoxType)
			{
				case BoxType.Normal:
					return normalAnim;
				case BoxType.Premium:
					return premiumAnim;
				case BoxType.MysteryBox:
					return mysteryBoxAnim;
			}
			
			return null;
		}

		private GameObject GetMainObject()
		{
			return (currentBoxType == BoxType.Normal) ? normalRectTransform.gameObject : premiumRectTransform.gameObject;
		}

		/// <summary>
		/// Waits at least one frame before checking, so a clip just started with ForcePlay is seen
		/// as playing. Stops quietly if the popup is destroyed in the meantime.
		/// </summary>
		private IEnumerator OpenAnimationFinishCheck()
		{	
			var signal = new CancellableSignal((() => (UnityEngine.Object)this == (UnityEngine.Object)null));

			do
			{
				yield return null;
				
				if(CancellableSignal.IsCanceled(signal)) yield break;
			}
			while(GetAnimationClips().Ani.isPlaying);
			
			// At this point IsFinish holds, so OnBack closes the popup.
			OnBack();
		}
	}
}
