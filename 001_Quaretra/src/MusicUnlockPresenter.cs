/*
 * Shows the unlock prompt for a locked song and runs the flow for spending or buying a pass
 * ticket. OnOpen fills the popup from locale entries, the ticket count with a display cap, and the
 * name of the song that must be cleared at GameControl.SelectedDifficult. The UseTicket event
 * branches on UserControl.PassTicket. With tickets, a confirm popup leads to
 * GameControl.UnlockStage. Without, a purchase popup compares diamonds to
 * SelectMusicControl.PassTicketCost and either unlocks or sends the user to the store. Each
 * sub-popup hides the unlock popup while open, and cancelling it shows the unlock popup again.
 */
namespace Quaretra
{
	using UnityEngine;
	using Ext.String;
	
	public class MusicUnlockPresenter : IPresenter
	{
		/// <summary>
		/// selectedCode names the song used for the must-clear lookup and for the unlock request.
		/// </summary>
		public class Param : IPresenter.Param
		{
			public short selectedCode;
		}
		
		/// <summary>
		/// Constructor..
		/// </summary>
		public MusicUnlockPresenter () { }
		
		
		/// <summary>
		/// On Open callback..
		/// </summary>
		protected override void OnOpen ()
		{
			// paramBuffer must hold a MusicUnlockPresenter.Param, otherwise this cast throws.
			MusicUnlockPresenter.Param curParam = (MusicUnlockPresenter.Param)(this.paramBuffer);
			
			// Icon, title, message and cancel text are all read from locale entry 2000 in the
			// built-in language, picked by LocaleType.
			string icon = LocaleControl.GetString (2000L, LocaleControl.LanguageBuiltInType, LocaleType.Icon, 0);
			string title = LocaleControl.GetString (2000L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
			string message = LocaleControl.GetString (2000L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
			string cancel = LocaleControl.GetString (2000L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);

			MusicUnlockPopup.Param popupParam = new MusicUnlockPopup.Param();
			
			popupParam.icon = icon;
			popupParam.title = title;
			popupParam.message = message;
			popupParam.btnCancelText = cancel;
			popupParam.useTitle = LocaleControl.GetString (30100007L);

			// The shown count is capped: if the cap were 99, holding 150 tickets would display 99.
			int num = UserControl.PassTicket > ViewControl.MusicTicketDisplayMaxCount ? ViewControl.MusicTicketDisplayMaxCount : UserControl.PassTicket; 
			popupParam.ticketCount = string.Format(LocaleControl.GetString (30100021L), num.ToCommaSeparatedStringI ());

			MusicDataWrapper.Data currentMusicData = MusicDataWrapper.GetData(curParam.selectedCode);
			// The song that must be cleared is looked up for the currently selected difficulty,
			// and its name fills a locale template.
			string mustClearMusicTitle = GameControl.GetMustClearMusic (currentMusicData, GameControl.SelectedDifficult).MusicName;
			popupParam.nextMusicTitle = string.Format (LocaleControl.GetString (30100008L), mustClearMusicTitle);

			Popup.Open ("Popup_Music_Unlock", popupParam, delegate (Popup popup, Popup.Result btn) {

				// OK only records isOk; on a non-OK result completeCallback is invoked only when
				// the close was not a user action.
				if (btn.isOk) {
					resultBuffer.isOk = true;
				} else {
					resultBuffer.isOk = false;
					if (!btn.isUserAction)
						completeCallback.Invoke (resultBuffer);
				}
				
			}, delegate (Popup popup) {

				// Only the UseTicket and Previous events are bound.
				popup.BindEvent<MusicUnlockPopup.TouchEvent>(MusicUnlockPopup.TouchEvent.UseTicket, delegate(int key, object arg) { this.OnUseTicket((MusicUnlockPopup)popup); });
				popup.BindEvent<MusicUnlockPopup.TouchEvent>(MusicUnlockPopup.TouchEvent.Previous, delegate(int key, object arg) { this.OnPreviousMusic((MusicUnlockPopup)popup); });
				
			});
		}
		
		/// <summary>
		/// Supplies the plain IPresenter.Result used as resultBuffer.
		/// </summary>
		protected override IPresenter.Result AllocResultType ()
		{
			return new IPresenter.Result ();
		}
		
		/// <summary>
		/// call to unlock stage..
		/// </summary>
		private void RequestUnlockStage (MusicUnlockPopup popup)
		{
			// Sends the unlock request for the song in the opening parameter; the callers have
			// already hidden the popup before this runs.
			MusicUnlockPresenter.Param curParam = (MusicUnlockPresenter.Param)(this.paramBuffer);
			
			LoadingIndicator.Active (58);
			GameControl.UnlockStage (curParam.selectedCode, (int responseCode) =>
			                         {
				LoadingIndicator.Complete ();
				
				// Only response code 1000 closes the popup and the presenter; on any other code
				// the loading indicator is cleared and the popup is shown again.
				if (responseCode == 1000)
				{
					popup.Ok ();
					this.Close(true);
				}
				else
				{
					popup.Show ();
				}
			});
		}
		
		/// <summary>
		/// Callback function of clicking a process ticket to click on the next song button..
		/// </summary>
		private void OnPreviousMusic (MusicUnlockPopup popup)
		{
			// Previous only closes the popup; no ticket or request is involved.
			popup.Close ();
		}
		
		/// <summary>
		/// Callback function the process to click choose a process ticket button..
		/// </summary>
		private void OnUseTicket (MusicUnlockPopup popup)
		{
			// Tickets are checked at click time, so the branch follows the current balance rather
			// than the count displayed at open.
			if (UserControl.PassTicket > 0)
			{
				popup.Hide ();
				// 소지한 처리이용권 사용.
				OpenUseUnlockTicketPopup (delegate (bool isOk) {
					if (isOk)
					{
						RequestUnlockStage (popup);
					}
					else
					{
						popup.Show ();
					}
				});
			}
			else
			{
				popup.Hide ();
				// 처리이용권의 쇼핑 작업.
				OpenShortageUnlockTicketPopup (delegate (bool isOk) {
					if (isOk)
					{
						// Diamonds are compared with the ticket cost; e.g. with a cost of 30 and
						// 20 diamonds the shortage popup opens, while 30 or more sends the unlock
						// request.
						if (UserControl.Diamond < SelectMusicControl.PassTicketCost)
						{
							// 다이아 부족 메시지 처리로 이동.
							ViewControl.OpenShortageDiamondPopup (delegate (bool popIsOk) {
								if (popIsOk)
								{
									// Accepting aborts the unlock popup and opens the store on its
									// diamond tab instead of returning to this prompt.
									popup.Abort ();
									LoadingIndicator.Active (2025);
									StoreControl.SetStoreTabType (StoreScene.TYPE.Diamond);
									SceneControl.OpenScene (SceneControl.SCENE_TYPE.Store);
								}
								else
								{
									popup.Show ();
								}
							});
						}
						else
						{
							RequestUnlockStage(popup);
						}
					}
					else
					{
						popup.Show ();
					}
				});
			}
		}
		
		/// <summary>
		/// Purchase prompt from locale entry 2001; its third message line carries the ticket cost
		/// with separators, and the callback receives whether OK was pressed.
		/// </summary>
		private Popup OpenShortageUnlockTicketPopup (System.Action<bool> callback=null)
		{
			MoneyPopup.Param param = new MoneyPopup.Param();
			param.title = LocaleControl.GetString(2001L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
			param.messages = new string[]{
				LocaleControl.GetString(2001L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0),
				string.Empty, 
				SelectMusicControl.PassTicketCost.ToCommaSeparatedStringI ()
			};
			param.isPriceActive = true;
			
			param.btnOkText = LocaleControl.GetString(2001L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			param.btnCancelText = LocaleControl.GetString(2001L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);
			param.type = MoneyPopup.TYPE.UnlockTicket;				
			return Popup.Open ("Popup_Money_2Btn", param, delegate (Popup pop, Popup.Result btn) {
				if (callback != null) { callback (btn.isOk); }
			}, null);
		}
		
		/// <summary>
		/// Confirmation from locale entry 6044; its second message line formats the current ticket
		/// count into a template.
		/// </summary>
		private Popup OpenUseUnlockTicketPopup (System.Action<bool> callback=null)
		{
			MoneyPopup.Param param = new MoneyPopup.Param();
			param.title = LocaleControl.GetString(6044L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
			param.messages = new string[]{
				LocaleControl.GetString (6044L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0), 
				string.Format (LocaleControl.GetString (6044L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 1), UserControl.PassTicket),
				string.Empty
			};
			
			param.btnOkText = LocaleControl.GetString(6044L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			param.btnCancelText = LocaleControl.GetString(6044L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);
			param.type = MoneyPopup.TYPE.UnlockTicket;				
			return Popup.Open ("Popup_Money_2Btn", param, delegate (Popup pop, Popup.Result btn) {
				if (callback != null) { callback (btn.isOk); }
			}, null);
		}
		
		/// <summary>
		/// Single-button notice from locale entry 6042; the callback runs on any close of the
		/// popup.
		/// </summary>
		private Popup OpenAlreadyOpenPopup (System.Action callback)
		{
			MessagePopup.Param param = new MessagePopup.Param();
			
			param.icon    = LocaleControl.GetString (6042L, LocaleControl.LanguageBuiltInType, LocaleType.Icon, 0);
			param.title   = LocaleControl.GetString (6042L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
			param.message = LocaleControl.GetString (6042L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
			param.btnOkText = LocaleControl.GetString(6042L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			
			return Popup.Open ("Popup_Notice_1Btn", param, delegate (Popup pop, Popup.Result btn) {
				if (callback != null) { callback (); }
			}, null);
		}
		
		/// <summary>
		/// Single-button notice from locale entry 6043; the callback runs on any close of the
		/// popup.
		/// </summary>
		private Popup OpenNotExistMusicPopup (System.Action callback)
		{
			MessagePopup.Param param = new MessagePopup.Param();
			
			param.icon    = LocaleControl.GetString (6043L, LocaleControl.LanguageBuiltInType, LocaleType.Icon, 0);
			param.title   = LocaleControl.GetString (6043L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
			param.message = LocaleControl.GetString (6043L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
			param.btnOkText = LocaleControl.GetString(6043L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			
			return Popup.Open ("Popup_Notice_1Btn", param, delegate (Popup pop, Popup.Result btn) {
				if (callback != null) { callback (); }
			}, null);
		}
	}
}
