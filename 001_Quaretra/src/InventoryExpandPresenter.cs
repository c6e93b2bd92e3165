/*
 * Sells extra card-inventory slots for diamonds or rubies. OnOpen looks up the expansion offers
 * for the user's current expansion count and keeps one offer per currency family. It then opens
 * the purchase popup, whose wording and full flag depend on the state it was opened from. A buy
 * event runs OnExecute, which calls the store. A success shows the slot count before and after the
 * purchase, while shortage responses hand off to the matching shortage popup. When no offers
 * exist, a notice is shown and the presenter closes with false.
 */
using Ext.String;
using Ext.Unity3D.Cdn;
using Mina.Wrapper;

namespace Quaretra
{
	public class InventoryExpandPresenter : IPresenter
	{
		/// <summary>
		/// Chooses which popup text to use and whether the popup shows the inventory as full.
		/// </summary>
		public enum StateType
		{
			Inventory,
			GameStart,
			CardPack
		}
		
		public class Param : IPresenter.Param
		{
			public StateType type;
		}

		protected override void OnOpen()
		{
			var expandData = CardInvenExpandStoreDataWrapper.GetDatas(UserControl.CardInvenExpandCount);

			if (expandData != null && expandData.Count > 0)
			{
				CardInvenExpandStoreDataWrapper.Data diamondData = null;
				CardInvenExpandStoreDataWrapper.Data emeraldData = null;
				
				for (var i=0; i<expandData.Count; i++)
				{
					var data = expandData[i];

					if (data == null) continue;

					// Paid and free variants of a currency share one slot. If several offers match
					// a family, the last one in the list wins.
					switch (data.PaymentType)
					{
						case ItemCategory.PaidDiamond:
						case ItemCategory.FreeDiamond:
							diamondData = data;
							break;
						case ItemCategory.PaidRuby:
						case ItemCategory.FreeRuby:
							// Ruby offers are stored in the emerald slot and shown as the emerald
							// price.
							emeraldData = data;
							break;
					}
				}
				
				// A Param is required here, since its type is read without a null check.
				var osParam = (Param)paramBuffer;

				switch (osParam.type)
				{
					case StateType.Inventory:
						// Opening from the inventory is the only case that passes isFull as false.
						OpenExpandPopup(5004, diamondData, emeraldData, false);
						break;
					case StateType.GameStart:
						OpenExpandPopup(6049, diamondData, emeraldData, true);
						break;
					case StateType.CardPack:
						OpenExpandPopup(6050, diamondData, emeraldData, true);
						break;
				}
			}
			else
			{
				ViewControl.OpenNotice1BtnPopup(5005, () =>
				{
					Close(false);
				});
			}
		}

		private void OnExecute(Popup popup, int code, CardInvenExpandStoreDataWrapper.Data data)
		{
			// The maximum count is read before buying so the done popup can show the value from
			// before the purchase.
			var prevCount = UserControl.CardInvenMaxCount;

			LoadingIndicator.Active(41);

			StoreControl.BuyCardInvenExpand(data, responseCode =>
			{
				LoadingIndicator.Complete();

				// The purchase popup is dismissed through Ok before any result popup is shown.
				popup.Ok();

				if (responseCode == 1000)
				{
					OpenExpandDonePopup(code, prevCount, UserControl.CardInvenMaxCount);
				}
				else
				{
					// Response codes other than success and these two shortages leave the
					// presenter open.
					switch (responseCode)
					{
						case -6001:
							ViewControl.OpenShortageDiamondPopup((isOk) =>
							{
								// A diamond shortage forwards the user's choice as the close
								// result, while a ruby shortage always closes with false.
								Close(isOk);
							});
							break;
						case -6035:
							ViewControl.OpenShortageRubyPopup(isOk =>
							{
								Close(false);
							});
							break;
					}
				}
			});
		}

		private void OpenExpandPopup(int code,
				CardInvenExpandStoreDataWrapper.Data dataWithDiamond,
				CardInvenExpandStoreDataWrapper.Data dataWithEmerald,
				bool isFull)
		{
			var param = new InventoryExpandPopup.Param();

			param.title = LocaleControl.GetString(code, LocaleType.Title);
			param.btnCancelText = LocaleControl.GetString(code, LocaleType.Button, 1);
			param.message = LocaleControl.GetString(code, LocaleType.Message);
			param.btnBuyText = LocaleControl.GetString(code, LocaleType.Button, 0);
			// Both currency offers must exist, since both prices are read without null checks.
			param.priceDiamond = dataWithDiamond.Price;
			param.priceEmerald = dataWithEmerald.Price;
			param.isFull = isFull;

			Popup.Open("Popup_Inventory_Expand", param,
			           (pop, btn) =>
			           {
				           if (!btn.isOk)
				           {
					           Close(false);
				           }
			           },
			           popup =>
			           {
				           popup.BindEvent(
				           	InventoryExpandPopup.EventType.Diamond,
				           	(evt, arg) =>
				           	{
					           SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
					           OnExecute(popup, code, dataWithDiamond);
				           	});

				           popup.BindEvent(
				           	InventoryExpandPopup.EventType.Emerald,
				           	(evt, arg) =>
				           	{
					           SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
					           OnExecute(popup, code, dataWithEmerald);
				           	});
			           });
		}

		private void OpenExpandDonePopup(int code, int prevCount, int nextCount)
		{
			var param = new MessagePopup.Param();

			param.title = LocaleControl.GetString(code, LocaleType.Title);
			param.btnOkText = LocaleControl.GetString(code, LocaleType.Button, 2);
			param.messages = new string[]
				{
					prevCount.ToCommaSeparatedStringI(),
					nextCount.ToCommaSeparatedStringI()
				};

			SoundFx.Play(AssetPathControl.SOUND_GIFT);

			Popup.Open("Popup_Inventory_Expand_Done", param,
			           (pop, btn) =>
			           {
				           // Any button on the done popup closes with false.
				           Close(false);
			           });
		}
	}
}
