/*
 * The settings screen, with four panels: main settings, platform-channel choice, an
 * already-connected panel with a disconnect button, and a confirm dialog. Refresh fills the text
 * of every panel from one Param and shows the single account-state button matching buttonState.
 * SetLayout records the state and activates exactly one panel. The button handlers raise
 * TouchEvents. Back, Disconnect and Ok also pass the current state, because one handler serves
 * several panels. The two confirm states share one panel and differ only in the state they report.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext;
using System;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Mina.Wrapper;
using Quaretra;

namespace Quaretra
{
	public class SettingView : View
	{
		/// <summary>
		/// Each value selects one active panel in SetLayout. PrevisouAccountConfirm and
		/// DisconnectConfirm both show the confirm panel.
		/// </summary>
		public enum STATE
		{
			Main,
			SelectFlatformChannel,
			AlreadyFlatformChannel,
			PrevisouAccountConfirm,
			DisconnectConfirm
		}

		public enum TouchEvent
		{
			Back,
			Language,
			UserCode,
			HelpUserCode,
			Account,
			CacheDelete,
			ResourceDownload,
			Disconnect,
			Facebook,
			Google,
			Ok
		}

		public class LanguageInfo
		{
			public string				language;
			public int					languaugeIndex;
			public int					space;
		}


		/// <summary>
		/// Dispose clears only the account texts, the language title and currentLanguage. Every
		/// other field keeps its previous value until the caller overwrites it.
		/// </summary>
		public class Param : IDisposable
		{
			public string userCodeTitleText;
			public string userCode;
			public string copyText;

			public string accountTitleText;
			public string accountStateText;

			public string languageTitleText;
			public string currentLanguageText;
			public int currentLanguage;

			public string downloadTitleText;
			public string downloadDeleteText;
			public string downloadResourceText;

			public string  backText;
			public string connectTitleText;
			public string facebookText;
			public string googleText;
			public PlatformChannel channel;

			public AccountButtonState buttonState;
			public string alreadyTitleText;
			public string alreadyChannelText;
			public string disconnectingWarningText;

			public string confirmText;
			public string okText;
			public string cancelText;
		

			public void Dispose()
			{
				this.accountTitleText = null;
				this.accountStateText = null;
				this.languageTitleText = null;
				this.currentLanguage = 0;       
			}
		}

		/// <summary>
		/// Besides choosing the visible state button, the Google and Facebook values are the keys
		/// used to pick the disconnect button's sprite.
		/// </summary>
		public enum AccountButtonState
		{
			Google = 0,
			Facebook,
			Guest,
		}

		[SerializeField]
		GameObject mainLayout;
		[SerializeField]
		Text userCodeTitle;
		[SerializeField]
		Text userCodeText;
		[SerializeField]
		ExpandButton btnUserCode;
		[SerializeField]
		Text accountTitle;
		[SerializeField]
		ExpandButton btnGuestState;
		[SerializeField]
		ExpandButton btnFacebookState;
		[SerializeField]
		ExpandButton btnGoogleState;
		[SerializeField]
		Text languageTitle;
		[SerializeField]
		Text downloadTitle;
		[SerializeField]
		Text cacheDeleteText;
		[SerializeField]
		Text resourceDownloadText;
		[SerializeField]
		ExpandButton currentLanguage;
		[SerializeField]
		GameObject connectLayout;
		[SerializeField]
		ExpandButton btnConnectBack;
		[SerializeField]
		Text connectTitle;
		[SerializeField]
		ExpandButton btnFacebook;
		[SerializeField]
		ExpandButton btnGoogle;
		[SerializeField]
		SpritesComponent sprites;

		[SerializeField]
		GameObject alreadyConnectLayout;
		[SerializeField]
		ExpandButton btnAlreadyBack;
		[SerializeField]
		Text alreadyTitle;
		[SerializeField]
		Text disconnectingWarning;
		[SerializeField]
		SpritesComponent btnDisconnectSprites;
		[SerializeField]
		ExpandButton btnDisconnect;

		[SerializeField]
		GameObject confirmLayout;
		[SerializeField]
		Text confirmTitle;
		[SerializeField]
		ExpandButton btnConfirmOK;
		[SerializeField]
		ExpandButton btnConfirmCancel;


		bool isInitialize;
		STATE state;

		public STATE State
		{
			get
			{
				return state;
			}
		}
		public SettingView()
		{
		}

		#region Param
		Param paramBuffer;

		/// <summary>
		/// The first call returns a fresh instance without clearing it. Later calls partly clear
		/// and return the same object, so every caller shares one buffer.
		/// </summary>
		public Param GetParam()
		{
			if (null == this.paramBuffer) {
				return this.paramBuffer = new Param();
			}

			this.paramBuffer.Dispose();
			return this.paramBuffer;
		}

		public void Refresh(Param p)
		{
			this.userCodeTitle.text = p.userCodeTitleText;
			this.userCodeText.text = p.userCode;
			this.btnUserCode.Text = p.copyText;
			this.accountTitle.text = p.accountTitleText;
			this.downloadTitle.text = p.downloadTitleText;
			this.cacheDeleteText.text = p.downloadDeleteText;
			this.resourceDownloadText.text = p.downloadResourceText;

          
			// accountStateText appears only on the guest button. Refresh does not set the Google
			// and Facebook state buttons' labels.
			this.btnGuestState.Text = p.accountStateText;
			this.languageTitle.text = p.languageTitleText;
			this.currentLanguage.Text = p.currentLanguageText;

			// Exactly one of the three state buttons stays visible. Guest leaves the disconnect
			// sprite as it was. A value outside the three cases changes no button.
			switch (p.buttonState)
			{
				case AccountButtonState.Google:
					btnGoogleState.gameObject.SetActive(true);
					btnFacebookState.gameObject.SetActive(false);
					btnGuestState.gameObject.SetActive(false);
					btnDisconnect.BasicsSprite = btnDisconnectSprites.GetSprite<AccountButtonState>(AccountButtonState.Google);
					break;
				case AccountButtonState.Facebook:
					btnGoogleState.gameObject.SetActive(false);
					btnFacebookState.gameObject.SetActive(true);
					btnGuestState.gameObject.SetActive(false);
					btnDisconnect.BasicsSprite = btnDisconnectSprites.GetSprite<AccountButtonState>(AccountButtonState.Facebook);
					break;
				case AccountButtonState.Guest:
					btnGoogleState.gameObject.SetActive(false);
					btnFacebookState.gameObject.SetActive(false);
					btnGuestState.gameObject.SetActive(true);
					break;
			}

			if (!isInitialize)
			{
				isInitialize = true;
			}

			btnConnectBack.Text = p.backText;
			connectTitle.text = p.connectTitleText;
			btnFacebook.Text = p.facebookText;
			btnGoogle.Text = p.googleText;

			// backText labels the back buttons of both the connect panel and the already-connected
			// panel.
			btnAlreadyBack.Text = p.backText;
			alreadyTitle.text = p.alreadyTitleText;
			disconnectingWarning.text = p.disconnectingWarningText;
			// The disconnect button's label comes from alreadyChannelText, shown on the
			// already-connected panel.
			btnDisconnect.Text = p.alreadyChannelText;

			confirmTitle.text = p.confirmText;
			btnConfirmOK.Text = p.okText;
			btnConfirmCancel.Text = p.cancelText;
		}
		#endregion
		#region Event
		/// <summary>
		/// The state is stored before the switch, so even a value with no case updates State and
		/// what the handlers report, while the panels stay as they were.
		/// </summary>
		public void SetLayout(STATE state)
		{
			this.state = state;
			switch (state)
			{
				case STATE.Main:
					mainLayout.SetActive(true);
					connectLayout.SetActive(false);
					alreadyConnectLayout.SetActive(false);
					confirmLayout.SetActive(false);
		
					break;
				case STATE.SelectFlatformChannel:
					mainLayout.SetActive(false);
					connectLayout.SetActive(true);
					alreadyConnectLayout.SetActive(false);
					confirmLayout.SetActive(false);
					break;

				case STATE.AlreadyFlatformChannel:
					mainLayout.SetActive(false);
					connectLayout.SetActive(false);
					alreadyConnectLayout.SetActive(true);
					confirmLayout.SetActive(false);
					break;
				case STATE.PrevisouAccountConfirm:
				case STATE.DisconnectConfirm:
					mainLayout.SetActive(false);
					connectLayout.SetActive(false);
					alreadyConnectLayout.SetActive(false);
					confirmLayout.SetActive(true);
					break;
			}
		}
		public void OnChangeLanguage()
		{
			DoEvent(TouchEvent.Language);
		}

		public void OnCacheDelete()
		{
			DoEvent(TouchEvent.CacheDelete);
		}

		public void OnResourceDownload()
		{
			DoEvent(TouchEvent.ResourceDownload);
		}

		public void OnAccount()
		{
			DoEvent(TouchEvent.Account);
		}
		public void OnUserCode()
		{
			DoEvent(TouchEvent.UserCode);
		}

		public void OnHelpUserCode()
		{
			DoEvent(TouchEvent.HelpUserCode);
		}
		public void OnDisconnect()
		{
			// Reports the panel showing at the moment of the tap, so the receiver can choose
			// between starting disconnect and confirming it.
			DoEvent(TouchEvent.Disconnect, state);
		}
		public void OnBack()
		{
			// Both back buttons call this; the state tells the receiver which panel was showing.
			DoEvent(TouchEvent.Back, state);
		}

		public void OnConnectFacebook()
		{
			DoEvent(TouchEvent.Facebook);
		}
		public void OnConnectGoogle()
		{
			DoEvent(TouchEvent.Google);
		}
			
		public void OnOk()
		{
			// One OK button serves both confirm states. The state reported is what separates a
			// previous-account confirmation from a disconnect confirmation.
			DoEvent(TouchEvent.Ok, state);
		}
		/// <summary>
		/// Button sounds, kept separate from the event handlers so each button can pick its own
		/// size of click.
		/// </summary>
		public void PlaySoundNormal()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
		}
		public void PlaySoundSmall()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
		}
		#endregion
	}
}
