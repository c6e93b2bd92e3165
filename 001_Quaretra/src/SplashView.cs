using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;

namespace Quaretra
{
	/// <summary>
	/// Splash screen view. It plays the fenmevan animation and then the partner animation, and each
	/// object is hidden once its clip finishes.
	/// </summary>
	public class SplashView : SceneView
	{
		[SerializeField]
		Image background;

		[SerializeField]
		Animation fenmevan;

		[SerializeField]
		Animation partner;

		public Image Background
		{
			get
			{
				return background;
			}
		}

		/// <summary>
		/// Reads true while either logo object is active. Setting it to true starts only the
		/// partner animation, and setting it to false does nothing.
		/// </summary>
		public bool Play
		{
			get
			{
				return fenmevan.gameObject.activeSelf || partner.gameObject.activeSelf;
			}
			set
			{
				if (value)
				{
					partner.AnimationPlayAndShow();
				}
			}
		}

		void Awake()
		{
			fenmevan.gameObject.SetActive(false);
			partner.gameObject.SetActive(false);
		}

		/// <summary>
		/// A finished fenmevan animation hands over to partner in the same frame. Partner is
		/// checked only while fenmevan is inactive.
		/// </summary>
		void Update()
		{
			if (fenmevan.gameObject.activeSelf)
			{
				if (!fenmevan.isPlaying)
				{
					fenmevan.AnimationPlayAndShow(false);
					partner.AnimationPlayAndShow();
				}
			}
			else
			{
				if (partner.gameObject.activeSelf)
				{
					if (!partner.isPlaying)
					{
			 			partner.AnimationPlayAndShow(false);
					}
				}
			}
		}
	}
}
