/*
 * Displays one nation flag as a toggle. Init joins it to the ToggleGroup on the given object and
 * sets its initial state. UpdateNation loads the flag from the CDN, passing emptyTexture along, or
 * shows the cover when there is no data, and ShowSelectImage toggles the highlight.
 */
using System;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class NationItemView : View
	{
		
		public class Param : IDisposable
		{
			public WWWFile.DownloadPath imagePath;
			public bool selected;
			
			public virtual void Dispose ()
			{
				imagePath = null;
				selected = false;
			}
		}
		
		[SerializeField] private Toggle toggle;
        [SerializeField] private RawImage nationImage;
		[SerializeField] private Image cover;
		[SerializeField] private Texture2D emptyTexture;
		[SerializeField] private Image selectImage;
		
		public RawImage NationImage { get { return nationImage; } }
		
		public void Init(RectTransform maskArea, bool selected)
		{
			toggle.group = maskArea.GetComponent<ToggleGroup>();
			toggle.isOn = selected;
		}
		
		public void UpdateNation (Param p, bool isAutosize)
		{
			if (p != null)
			{
				URLsControl.SetCdnTexture (nationImage, p.imagePath, emptyTexture);
				if (isAutosize)
				{
					nationImage.SetNativeSize ();
				}
			}
			else
			{
				// The cover is only ever switched on here, so a later non-null Param leaves it
				// visible.
				if(cover != null) cover.gameObject.SetActive (true);
			}
		}

		public void ShowSelectImage(bool isShow )
		{
			if(selectImage != null)
				selectImage.gameObject.SetActive(isShow);
		}
	}
}
