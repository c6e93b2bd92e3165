/*
 * Confirms and performs a card sale. OnOpen picks one of three warning messages based on the cards
 * being sold and opens a two-button popup. OK calls OnSell, which sends the sale and closes the
 * presenter once the response is handled; cancel closes the presenter at once.
 */
namespace Quaretra
{
	using System.Collections.Generic;
	
	public class CardSellPresenter : IPresenter
	{
		public new class Param : IPresenter.Param
		{
			public List<Card> sellCards;
		}
		
		// MARK: - Life Cycle
		
		public CardSellPresenter()
		{
		}
		
		// MARK: - IPresenter
		
		protected override void OnOpen()
		{
			Param param = (Param)paramBuffer;
			bool isSignOrPrism = false;
			bool isNotice = false;
			// The scan stops at the first non-null card that is Sign or Prism type or has a grade
			// value of 3 or more, so whichever it meets first decides the message. Sign or Prism
			// gives message 0, grade gives message 1, and neither gives message 2.
			for(int i=0; i<param.sellCards.Count; i++)
			{
				Card card = param.sellCards[i];
				if(card == null) continue;
				if(card.Data.Type == CardType.Sign || card.Data.Type == CardType.Prism) { isSignOrPrism = true; break; }
				if(3 <= (int)card.Grade) { isNotice = true; break; }
			}
			
			MessagePopup.Param popupParam = new MessagePopup.Param();
			popupParam.useBlind = true;
			popupParam.title = LocaleControl.GetString(5002);
			popupParam.btnOkText = LocaleControl.GetString(5002, LocaleType.Button, 0);
			popupParam.btnCancelText = LocaleControl.GetString(5002, LocaleType.Button, 1);
			if(isSignOrPrism) popupParam.message = LocaleControl.GetString(5002, LocaleType.Message, 0);
			else if(isNotice) popupParam.message = LocaleControl.GetString(5002, LocaleType.Message, 1);
			else popupParam.message = LocaleControl.GetString(5002, LocaleType.Message, 2);
			
			Popup.Open("Popup_Card_Sell", popupParam, (Popup popup, Popup.Result btn)=> {
				if(btn.isOk) OnSell(param);
				else Close(true);
			});
		}
		
		private void OnSell(Param param)
		{
			LoadingIndicator.Active(23);
			InventoryControl.Sell(param.sellCards, (responseCode)=> {
				LoadingIndicator.Complete();

				switch(responseCode) {
				case 1000:
					Close(true);
					break;
				default:
					// 1000 closes at once, and -7000 shows notice 5007 and closes after it. Every
					// other code goes to ApiExceptControl.Except without calling Close here.
					if(responseCode != -7000)
					{
						ApiExceptControl.Except(responseCode);
					}
					else
					{
						ViewControl.OpenNotice1BtnPopup(5007, ()=> {
							Close(true);
						});
					}
					
					break;
				}
			});
		}
	}
}
