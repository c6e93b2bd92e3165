/*
 * Builds a tabbed settings popup with three panels (setting, game option and support) and a row of
 * three tab buttons, and passes each panel touch on to a callback supplied in Param. OnBuild
 * labels the tabs, binds every panel event to its Param callback and starts on the setting tab.
 * OnRefresh then shows the current tab and refreshes each panel from the Param factory functions.
 * The tab click handlers change the private state and call RefreshView, which activates the chosen
 * panel and marks its tab as selected. Back presses go to the setting panel while it is at its
 * SelectFlatformChannel step.
 */
using Ext.Unity3D;
using Mina.Wrapper;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.String;

namespace Quaretra
{
	public class GameSettingPopup : Popup
	{
		/// <summary>
		/// One tab button drawn as two alternative objects, one for the unselected look and one for
		/// the selected look, each with its own label.
		/// </summary>
		[Serializable]
		public class Menu
		{
			public GameObject normal;
			public GameObject selected;
			public Text normalText;
			public Text selectedText;

			/// <summary>
			/// Write-only. True shows the normal object and hides the selected one, and false does
			/// the opposite, so exactly one of the pair is active after each assignment.
			/// </summary>
			public bool IsNormal
			{
				set
				{
					normal.SetActive(value);
					selected.SetActive(!value);
				}
			}
		}

		/// <summary>
		/// Input supplied by the caller. Any Action field may be left null because each bound event
		/// checks it before invoking. The three Func fields are called without a check in
		/// OnRefresh, so they must be set before the popup refreshes.
		/// </summary>
		public class Param : Popup.Param
		{
			public string settingText;
			public string gameOptionText;
			public string supportText;
			public Action<GameSettingPopup> onCustomer;
			public Action<GameSettingPopup> onTerms;
			public Action<GameSettingPopup> onPrivacy;
			public Action<GameSettingPopup> onManage;
			public Action<GameSettingPopup> onHelp;
			public Action<GameSettingPopup> onCredit;
			public Action<GameSettingPopup> onSwitchAccount;
			public Action<GameSettingPopup, int> onGraphic;
			public Action<GameSettingPopup> onTouchSyncAdjust;
			public Action<GameSettingPopup> onTouchSyncReset;
			public Action<GameSettingPopup> onMusicSyncMinus;
			public Action<GameSettingPopup> onMusicSyncPlus;
			public Action<GameSettingPopup> onNoteScaleMinus;
			public Action<GameSettingPopup> onNoteScalePlus;
			public Action<GameSettingPopup, bool> onNotice;
			public Action<GameSettingPopup, bool> onFreeGotcha;
			public Action<GameSettingPopup, bool> onBGM;
			public Action<GameSettingPopup, bool> onEffectSound;
			public Action<GameSettingPopup, bool> onBluetooth;
			public Action onBluetoothSetting;
			public Action<GameSettingPopup> onLanguage;
			public Action<GameSettingPopup> onCacheDelete;
			public Action<GameSettingPopup> onResourceDownload;
			public Action<GameSettingPopup> onUserCode;
			public Action<GameSettingPopup> onHelpUserCode;
			public Action<GameSettingPopup> onAccount;
			public Action<GameSettingPopup> onDisconnect;
			public Action<GameSettingPopup, SettingView.STATE> onBack;
			public Action<GameSettingPopup> onConnectFacebook;
			public Action<GameSettingPopup> onConnectGoogle;
			public Action<GameSettingPopup, SettingView.STATE> onOk;
			public bool debugIsOn;
			public Func<SupportView, SupportView.Param> supportViewFunc;
			public Func<GameOptionView, GameOptionView.Param> gameOptionViewFunc;
			public Func<SettingView, SettingView.Param> settingViewFunc;
		}

		public enum MenuType
		{
			Setting,
			GameOption,
			Support,
		}

		public enum TouchEvent
		{
			Setting,
			GameOption,
			Support,
			Debug,
		}

		/// <summary>
		/// Tab state of the popup. RefreshView handles only Setting, GameOption and Support; any
		/// other value matches no case and leaves the panels and tabs as they were.
		/// </summary>
		public enum STATE
		{
			Setting,
			SelectFlatformChannel,
			AlreadyFlatformChannel,
			Confirm,

			GameOption,
			Support,
		}

		/// <summary>
		/// Tab buttons in fixed order: index 0 is the setting tab, 1 the game option tab and 2 the
		/// support tab. The list therefore needs at least three entries, or OnBuild and RefreshView
		/// throw on the index.
		/// </summary>
		[SerializeField]
		private List<Menu> menus;
		[SerializeField]
		private SettingView settingView;
		[SerializeField]
		private GameOptionView gameOptionView;
		[SerializeField]
		private SupportView supportView;
		[SerializeField]
		private ToggleController DebugToggle;
		[SerializeField]
		private Color32 activeBackgroundColor;
		[SerializeField]
		private Color32 inActiveBackgroundColor;
		[SerializeField]
		private Color32 activeTextColor;
		[SerializeField]
		private Color32 inActiveTextColor;

		/// <summary>
		/// Tab currently shown. OnBuild sets it to Setting, and after that it changes only through
		/// SetState.
		/// </summary>
		private STATE state;

		public SettingView SettingView
		{
			get { return settingView; }
		}

		protected override void OnBuild()
		{
			base.OnBuild();

			// The lambdas below capture this Param instance and read its callbacks when a touch
			// arrives, not when the event is bound.
			var p = (Param)paramBuffer;

			// Each tab gets the same label in both looks, so switching between normal and selected
			// does not change the text.
			menus[0].normalText.text = p.settingText;
			menus[0].selectedText.text =p.settingText;
			menus[1].normalText.text =p.gameOptionText;
			menus[1].selectedText.text =p.gameOptionText;
			menus[2].normalText.text =p.supportText;
			menus[2].selectedText.text =p.supportText;
			DebugToggle.gameObject.SetActive(false);

			// Support panel events. Each one forwards to its Param callback with this popup as the
			// argument and does nothing when that callback is null.
			supportView.BindEvent(SupportView.TouchEvent.Customer, (evt, arg) =>
			{
				if (p.onCustomer != null)
				{
					p.onCustomer(this);
				}
			});
			supportView.BindEvent(SupportView.TouchEvent.Terms, (evt, arg) =>
			{
				if (p.onTerms != null)
				{
					p.onTerms(this);
				}
			});
			supportView.BindEvent(SupportView.TouchEvent.Privacy, (evt, arg) =>
			{
				if (p.onPrivacy != null)
				{
					p.onPrivacy(this);
				}
			});
			supportView.BindEvent(SupportView.TouchEvent.Manage, (evt, arg) =>
			{
				if (p.onManage != null)
				{
					p.onManage(this);
				}
			});
			supportView.BindEvent(SupportView.TouchEvent.Help, (evt, arg) =>
			{
				if (p.onHelp != null)
				{
					p.onHelp(this);
				}
			});
			supportView.BindEvent(SupportView.TouchEvent.Credit, (evt, arg) =>
			{
				if (p.onCredit != null)
				{
					p.onCredit(this);
				}
			});
			supportView.BindEvent(SupportView.TouchEvent.SwitchAccount, (evt, arg) =>
			{
				if (p.onSwitchAccount != null)
				{
					p.onSwitchAccount(this);
				}
			});

			// The Graphic event argument is unboxed to int. If the panel raises it with any other
			// boxed type, the cast throws InvalidCastException before the callback runs.
			gameOptionView.BindEvent(GameOptionView.TouchEvent.Graphic, (evt, arg) =>
			{
				if (p.onGraphic != null)
				{
					p.onGraphic(this, (int)arg);
				}
			});
			gameOptionView.BindEvent(GameOptionView.TouchEvent.TouchSyncAdjust, (evt, arg) =>
			{
				if (p.onTouchSyncAdjust != null)
				{
					p.onTouchSyncAdjust(this);
				}
			});
			gameOptionView.BindEvent(GameOptionView.TouchEvent.TouchSyncReset, (evt, arg) =>
			{
				if (p.onTouchSyncReset != null)
				{
					p.onTouchSyncReset(this);
				}
			});
			gameOptionView.BindEvent(GameOptionView.TouchEvent.MusicSyncMinus, (evt, arg) =>
			{
				if (p.onMusicSyncMinus != null)
				{
					p.onMusicSyncMinus(this);
				}
			});
			gameOptionView.BindEvent(GameOptionView.TouchEvent.MusicSyncPlus, (evt, arg) =>
			{
				if (p.onMusicSyncPlus != null)
				{
					p.onMusicSyncPlus(this);
				}
			});
			gameOptionView.BindEvent(GameOptionView.TouchEvent.NoteScaleMinus, (evt, arg) =>
			{
				if (p.onNoteScaleMinus != null)
				{
					p.onNoteScaleMinus(this);
				}
			});
			gameOptionView.BindEvent(GameOptionView.TouchEvent.NoteScalePlus, (evt, arg) =>
			{
				if (p.onNoteScalePlus != null)
				{
					p.onNoteScalePlus(this);
				}
			});
			// These toggle events carry a boxed bool, which is unboxed and passed on as the new on
			// or off value.
			gameOptionView.BindEvent(GameOptionView.TouchEvent.Notice, (evt, arg) =>
			{
				if (p.onNotice != null)
				{
					p.onNotice(this, (bool)arg);
				}
			});
			gameOptionView.BindEvent(GameOptionView.TouchEvent.Gotcha, (evt, arg) =>
			{
				if (p.onFreeGotcha != null)
				{
					p.onFreeGotcha(this, (bool)arg);
				}
			});
			gameOptionView.BindEvent(GameOptionView.TouchEvent.BGM, (evt, arg) =>
			{
				if (p.onBGM != null)
				{
					p.onBGM(this, (bool)arg);
				}
			});
			gameOptionView.BindEvent(GameOptionView.TouchEvent.EffectSound, (evt, arg) =>
			{
				if (p.onEffectSound != null)
				{
					p.onEffectSound(this, (bool)arg);
				}
			});

			gameOptionView.BindEvent(GameOptionView.TouchEvent.Bluetooth, (evt, arg) =>
			{
				if (p.onBluetooth != null)
				{
					p.onBluetooth(this, (bool)arg);
				}
			});
			// Unlike the other bindings, this callback takes no arguments, so the popup itself is
			// not passed on.
			gameOptionView.BindEvent(GameOptionView.TouchEvent.BluetoothSetting, (evt, arg) =>
			{
				if (p.onBluetoothSetting != null)
				{
					p.onBluetoothSetting();
				}
			});

			// Setting panel events. Back and Ok also pass on the SettingView.STATE unboxed from
			// the event argument, so that argument must be of that type.
			settingView.BindEvent(SettingView.TouchEvent.Language, (evt, arg) =>
			{
				if (p.onLanguage != null)
				{
					p.onLanguage(this);
				}
			});
			settingView.BindEvent(SettingView.TouchEvent.CacheDelete, (evt, arg) =>
			{
				if (p.onCacheDelete != null)
				{
					p.onCacheDelete(this);
				}
			});
			settingView.BindEvent(SettingView.TouchEvent.ResourceDownload, (evt, arg) =>
			{
				if (p.onResourceDownload != null)
				{
					p.onResourceDownload(this);
				}
			});
			settingView.BindEvent(SettingView.TouchEvent.UserCode, (evt, arg) =>
			{
				if (p.onUserCode != null)
				{
					p.onUserCode(this);
				}
			});
			settingView.BindEvent(SettingView.TouchEvent.HelpUserCode, (evt, arg) =>
			{
				if (p.onHelpUserCode != null)
				{
					p.onHelpUserCode(this);
				}
			});
			settingView.BindEvent(SettingView.TouchEvent.Account, (evt, arg) =>
			{
				if (p.onAccount != null)
				{
					p.onAccount(this);
				}
			});
			settingView.BindEvent(SettingView.TouchEvent.Disconnect, (evt, arg) =>
			{
				if (p.onDisconnect != null)
				{
					p.onDisconnect(this);
				}
			});
			settingView.BindEvent(SettingView.TouchEvent.Back, (evt, arg) =>
			{
				if (p.onBack != null)
				{
					p.onBack(this, (SettingView.STATE)arg);
				}
			});
            settingView.BindEvent(SettingView.TouchEvent.Facebook, (evt, arg) =>
            {
                if (p.onConnectFacebook != null)
                {
                    p.onConnectFacebook(this);
                }
            });
            settingView.BindEvent(SettingView.TouchEvent.Google, (evt, arg) =>
            {
                if (p.onConnectGoogle != null)
                {
                    p.onConnectGoogle(this);
                }
            });
            settingView.BindEvent(SettingView.TouchEvent.Ok, (evt, arg) =>
            {
                if (p.onOk != null)
                {
                    p.onOk(this, (SettingView.STATE)arg);
                }
            });


			// Every build starts on the setting tab, whichever tab was shown before.
			state = STATE.Setting;
		}

		/// <summary>
		/// Shows the current tab first, then rebuilds each panel from the Param returned by calling
		/// the matching factory with that panel. All three panels are refreshed, including the
		/// hidden ones.
		/// </summary>
		protected override void OnRefresh()
		{
			base.OnRefresh();

			var p = (Param)paramBuffer;

			RefreshView();
			supportView.Refresh(p.supportViewFunc(supportView));
			gameOptionView.Refresh(p.gameOptionViewFunc(gameOptionView));
			settingView.Refresh(p.settingViewFunc(settingView));
		}

		/// <summary>
		/// While the setting panel is at its SelectFlatformChannel step, that panel handles back.
		/// In every other case, including the other steps of the setting panel, the base popup's
		/// back handling runs.
		/// </summary>
		public override void OnBack()
		{
			if (settingView.State == SettingView.STATE.SelectFlatformChannel)
			{
				settingView.OnBack();
			}
			else
			{
				base.OnBack();
			}
		}

		/// <summary>
		/// Besides switching tabs, this resets the setting panel to its Main layout, so returning
		/// to the setting tab always starts from the main page rather than the last step shown.
		/// </summary>
		public void OnClickedSetting()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			SetState(STATE.Setting);
			RefreshSettingViewLayout(SettingView.STATE.Main);
			RefreshView();
		}

		public void OnClickedGameOption()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			SetState(STATE.GameOption);
			RefreshView();
		}

		public void OnClickedSupport()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			SetState(STATE.Support);
			RefreshView();
		}

		/// <summary>
		/// Lets callers switch the setting panel's layout directly. It does not change the popup's
		/// tab state or which panel is visible.
		/// </summary>
		public void RefreshSettingViewLayout(SettingView.STATE state)
		{
			settingView.SetLayout(state);
		}

		private void SetState(STATE state)
		{
			this.state = state;
		}

		/// <summary>
		/// Activates the panel of the current tab and deactivates the other two. It also marks that
		/// tab's Menu as selected (IsNormal false) while the other two show their normal look. For
		/// example, in GameOption the game option panel is active and menus[1] shows its selected
		/// object.
		/// </summary>
		private void RefreshView()
		{
			switch (state)
			{
				case STATE.Setting:
					settingView.gameObject.SetActive(true);
					gameOptionView.gameObject.SetActive(false);
					supportView.gameObject.SetActive(false);
					menus[0].IsNormal = false;
					menus[1].IsNormal = true;
					menus[2].IsNormal = true;

					break;

				case STATE.GameOption:
					settingView.gameObject.SetActive(false);
					gameOptionView.gameObject.SetActive(true);
					supportView.gameObject.SetActive(false);
					menus[0].IsNormal = true;
					menus[1].IsNormal = false;
					menus[2].IsNormal = true;
					break;

				case STATE.Support:
					settingView.gameObject.SetActive(false);
					gameOptionView.gameObject.SetActive(false);
					supportView.gameObject.SetActive(true);
					menus[0].IsNormal = true;
					menus[1].IsNormal = true;
					menus[2].IsNormal = false;
					break;
			}
		}
	}
}
