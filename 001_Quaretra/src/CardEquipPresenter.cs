/*
 * Equips a selected card and asks for confirmation only when another card is already equipped.
 * With an equipped card it opens a comparison popup built from two status params and equips on its
 * Equip event; without one it equips at once. OnEquip sends the request, then on success shows a
 * toast and closes either the popup or the presenter, and sends known failure codes to notices.
 */
using Mina.Wrapper;

namespace Quaretra {
    public class CardEquipPresenter : IPresenter {
        /// <summary>
        /// Carries the artist name shown on both status panels, the card currently equipped and the
        /// card to equip.
        /// </summary>
        public class Param : IPresenter.Param {
            public string artistName;
            public Card equippedCard;
            public Card selectedCard;
        }

        public CardEquipPresenter() {
        }

        protected override void OnOpen() {
            Param param = (Param)paramBuffer;

            // A null equippedCard skips the popup and its sound and goes straight to OnEquip
            // without a popup.
            if (param.equippedCard != null) {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
                CardEquipPopup.Param popupParam = new CardEquipPopup.Param();
                popupParam.title = LocaleControl.GetString(5001, LocaleType.Title);
                // From locale entry 5001, button index 1 gives the cancel label and index 0 gives
                // the equip label.
                popupParam.btnCancelText = LocaleControl.GetString(5001, LocaleType.Button, 1);
                popupParam.btnEquipText = LocaleControl.GetString(5001, LocaleType.Button, 0);
                popupParam.equippedCardParam = GetStatusParam(param.equippedCard, param.artistName);
                popupParam.selectedCardParam = GetStatusParam(param.selectedCard, param.artistName);


                // Any button closes the presenter; the Equip event is bound in the open callback
                // and passes this popup so OnEquip can hide and close it.
                Popup.Open("Popup_Card_Equip", popupParam,
                           (popup, btn) => {
                               Close(true);
                           },
                           popup => {
                               popup.BindEvent<CardEquipPopup.EventType>(CardEquipPopup.EventType.Equip, (evt, arg) => OnEquip(param, (CardEquipPopup)popup));
                           });
            }
            else {
                 OnEquip(param);
            }
        }

        /// <summary>
        /// Builds one status panel; a null card gets the fallback theme name, null card and level
        /// params and isEquip false.
        /// </summary>
        private InvenStatusView.Param GetStatusParam(Card card, string artistName) {
            InvenStatusView.Param statusParam = new InvenStatusView.Param();
            statusParam.artistName = artistName;

            if (card != null) {
                statusParam.themeName = card.Data.ThemeData.Name;
                statusParam.cardParam = ViewControl.GetCardLargeParam(card, true);
                statusParam.levelParam = GetCardLevelParam(card);
                statusParam.isEquip = card.IsEquip;
            }
            else {
                statusParam.themeName = LocaleControl.GetString(30300008);
                statusParam.cardParam = null;
                statusParam.levelParam = null;
                statusParam.isEquip = false;
            }

            return statusParam;
        }

        /// <summary>
        /// Copies level and experience from the card and sets every increase field to zero with the
        /// max-level flags off. It has no null check, and GetStatusParam calls it only for a
        /// non-null card.
        /// </summary>
        private CardLevelView.Param GetCardLevelParam(Card card) {
            CardLevelView.Param param = new CardLevelView.Param() {
                levelHeader = LocaleControl.GetString(30000008),
                level = card.Level,
                maxLevel = card.MaxLevel,
                exp = card.Exp,
                maxExp = card.MaxExp,
                useNumber = false,
                isMaxLevel = false,
                maxLevelString = string.Empty,
                increaseLevel = 0,
                increaseExp = 0,
                increaseMaxExp = 0
            };

            return param;
        }

        /// <summary>
        /// Hides the popup rather than closing it while the request runs. On result 1000 it shows a
        /// toast and closes the popup if one was given, or the presenter otherwise; results -7000
        /// and -7001 open notices 5007 and 5008 that close the presenter, and any other code goes
        /// to ApiExceptControl.Except.
        /// </summary>
        private void OnEquip(Param param, CardEquipPopup popup = null) {
            SoundFx.Play(AssetPathControl.SOUND_EQUIP_CARD_INVENTORY);

            if (popup != null) {
                popup.Hide();
            }

            LoadingIndicator.Active(21);
            // The request always uses the param's selectedCard, whether or not the comparison
            // popup was shown.
            InventoryControl.Equip(param.selectedCard,
                                   responseCode => {
                                       LoadingIndicator.Complete();
                                       if (responseCode == 1000) {
                                           Toast.Active(LocaleControl.GetString(20403126), ViewControl.ToastTouchable, ViewControl.ToastTime, null);

                                           if (popup != null) {
                                               popup.Close();
                                           }
                                           else {
                                               Close(true);
                                           }
                                       }
                                       else {
                                           switch (responseCode) {
                                               case -7000:
                                                   ViewControl.OpenNotice1BtnPopup(5007, () => {
                                                       Close(true);
                                                   });
                                                   break;

                                               case -7001:
                                                   ViewControl.OpenNotice1BtnPopup(5008, () => {
                                                       Close(true);
                                                   });
                                                   break;

                                               default:
                                                   ApiExceptControl.Except(responseCode);
                                                   break;
                                           }
                                       }
                                   });
        }
    }
}
