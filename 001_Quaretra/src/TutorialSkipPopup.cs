/*
 * A message popup variant that shows an artist image loaded from the CDN and a labelled skip
 * button, with a message background whose height follows the first message's text. Pressing skip
 * plays the normal button sound and closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.String;
using Ext.Unity3D.UI;
using Mina.Wrapper;

namespace Quaretra
{
	public class TutorialSkipPopup : MessagePopup
	{
		#region Inner Class

		public class Param : MessagePopup.Param
		{
			public string skipText;
			public WWWFile.DownloadPath artistPath;
			public Action<TutorialSkipPopup> onClickedSkipHandler;
		}
		#endregion

		#region Inspector			
		[SerializeField]	private ExpandButton skipButton;
		[SerializeField]	private RawImage	artist;
		[SerializeField]	private Image		textBackground;	// @ fixed size		
		#endregion

		#region Overrinding Member(s)  
		protected override void OnBuild ()
		{
			base.OnBuild ();

			// Param fields are read after base.OnBuild. The background height is set to
			// messages[0].preferredHeight plus 50, so 120 gives 170, and messages needs at least
			// one entry.
			var p = paramBuffer as Param;
			artist.SetCdnTexture (p.artistPath);

			// @ UI
			skipButton.Text = p.skipText;

			//텍스트가 들어가는만큼 높이 변경
			textBackground.rectTransform.SetHeight(this.messages[0].preferredHeight + 50);
		}

		
		#endregion

		#region On Event Callback(s) @ Menu Buttons
		public void OnClickSkip ()
		{
			SoundFx.Play (AssetPathControl.SOUND_BUTTON_NORMAL);
			Close ();
		}
		#endregion
	}
}
