using com.quaretra.project.ngui;
using UnityEngine;

namespace Quaretra
{
	/// <summary>
	/// The theme bonus popup shown once before the first play of the scene: Open shows it with the
	/// album's theme (rave) bonus level, Play runs its animation as the intro of the play and closes
	/// it when the animation has ended. IngameView waits in its Intro state while it is open.
	/// </summary>
	public class IngameThemeBonus : MonoBehaviour
	{
		/// <summary>The popup's object with its animation; this object unless set.</summary>
		public UICache PopupObj = new UICache();
		public UINumber BonusLevel;

		/// <summary>True until the popup has been opened once.</summary>
		public bool IsFirst { get; private set; } = true;
		public bool IsOpened { get; private set; }
		public bool IsPlaying { get; private set; }

		public int RaveBonus { get; private set; }

		private void Awake()
		{
			PopupObj.Rebuild(PopupObj.gameObject ? PopupObj.gameObject : gameObject, false);
		}

		/// <summary>Shows the popup with the bonus level; a negative level (nothing loaded) shows 0.</summary>
		public void Open(int raveBonus)
		{
			IsFirst = false;
			IsOpened = true;
			IsPlaying = false;

			RaveBonus = raveBonus;
			if (BonusLevel)
			{
				BonusLevel.Value = (uint)Mathf.Max(0, raveBonus);
			}

			PopupObj.gameObject.SetActive(true);
		}

		/// <summary>Plays the popup's animation from its start; the popup closes when it ends.</summary>
		public void Play()
		{
			IsPlaying = true;

			PopupObj.AnimationPlayAndShow(true, true);
		}

		public void Close()
		{
			IsOpened = false;
			IsPlaying = false;

			PopupObj.AnimationPlayAndShow(false, true);
		}

		private void Update()
		{
			if (IsPlaying)
			{
				if (null == PopupObj.animation || !PopupObj.animation.isPlaying)
				{
					Close();
				}
			}
		}
	}
}
