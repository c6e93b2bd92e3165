/*
 * Runs the grade-upgrade flow for one target card and one material card. OnOpen opens the upgrade
 * popup with both card views and a notice flag, and the popup's Execute event calls OnExecute.
 * OnExecute sends the upgrade request and maps each response code to a result refresh, a follow-up
 * popup or the generic error handler.
 */
namespace Quaretra
{
	
	public class CardUpgradePresenter : IPresenter
	{
		public new class Param : IPresenter.Param
		{
			public Card selectedCard;
			public Card materialCard;
		}

		// MARK: - Life Cycle
		
		public CardUpgradePresenter()
		{
		}
		
		// MARK: - IPresenter
		
		protected override void OnOpen()
		{
			Param param = (Param)paramBuffer;
			bool isNotice = false;
			// The notice is shown when the material's grade value is 3 or more or when it is a
			// sign card.
			if(3 <= (int)param.materialCard.Grade) isNotice = true;
			if(param.materialCard.IsSign) isNotice = true;

			CardUpgradePopup.Param popupParam = new CardUpgradePopup.Param();
			popupParam.useBlind = true;
			popupParam.title = LocaleControl.GetString(5600);
			popupParam.btnOkText = LocaleControl.GetString(5600, LocaleType.Button, 0);
			popupParam.btnCancelText = LocaleControl.GetString(5600, LocaleType.Button, 1);
			popupParam.cardParam = ViewControl.GetCardLargeParam(param.selectedCard, true);
			popupParam.materialParam = ViewControl.GetCardLargeParam(param.materialCard, true);
			popupParam.isNotice = isNotice;
			popupParam.noticeText = LocaleControl.GetString(5600, LocaleType.Message, 0);
			// Any button result closes the presenter. Execute is bound when the popup is created,
			// so the request runs while the popup stays open.
			Popup.Open("Popup_Card_Upgrade", popupParam, (Popup popup, Popup.Result btn)=> {
				Close(true);
			}, (Popup popup)=> {
				CardUpgradePopup childPopup = (CardUpgradePopup)popup;
				popup.BindEvent<CardUpgradePopup.EventType>(CardUpgradePopup.EventType.Execute, (evt, arg)=> {
					OnExecute(childPopup, param);
				});
			});
		}
		
		private void OnExecute(CardUpgradePopup popup, Param param)
		{
			// Score and energy are read before the request so the success branch can show the
			// change. For example, Score 1200 before and 1500 after gives deltaScore 300.
			int score_old = param.selectedCard.Score;
			int energy_old = param.selectedCard.Energy;
			LoadingIndicator.Active(24);
			InventoryControl.Upgrade(param.selectedCard, param.materialCard, (responseCode)=> {
				LoadingIndicator.Complete();
				switch(responseCode) {
				case 1000:
					int deltaScore = param.selectedCard.Score - score_old;
					int deltaEnergy = param.selectedCard.Energy - energy_old;
					CardLargeView.Param targetParam = ViewControl.GetCardLargeParam(param.selectedCard, false);
					CardLevelView.Param targetLevelParam = GetCardLevelParam(param.selectedCard);
					CardAbilityView.Param targetAbilityParam = ViewControl.GetCardAbilityParam(param.selectedCard, deltaScore, deltaEnergy);
					Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_EVOLUTION_CARD_INVENTORY);
					// The large view here is built with false as its second argument, while the
					// opening views use true; the card's grade after the upgrade is passed
					// alongside the views.
					popup.RefreshResult(targetParam, targetLevelParam, targetAbilityParam, param.selectedCard.Grade);
					ReproControl.Track(ReproControl.Event.InventoryGradeUpOkFinished);
					break;
				case -6004:
					popup.Hide();
					ViewControl.OpenShortageRhythmPointPopup((isOk)=> {
						if(isOk) {
							// OK in the shortage popup aborts the upgrade popup and opens the
							// Store scene on the RhythmPoint tab; cancel shows the upgrade popup
							// again.
							popup.Abort();
							LoadingIndicator.Active(2018);
							StoreControl.SetStoreTabType(StoreScene.TYPE.RhythmPoint);
							SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store);
						}
						else {
							popup.Show();
						}
					});
					break;
				// -7000, -7007, the -7009/-7008 pair and -7016 each show a one-button notice with
				// its own message id and then show the upgrade popup again. Unlisted codes go to
				// ApiExceptControl.
				case -7000:
						popup.Hide();
						ViewControl.OpenNotice1BtnPopup(5007, ()=> {
							popup.Show();
						});
					break;
				case -7007:
					popup.Hide();
					ViewControl.OpenNotice1BtnPopup(5009, ()=> {
						popup.Show();
					});
					break;
				case -7009:
				case -7008:
					popup.Hide();
					ViewControl.OpenNotice1BtnPopup(5010, ()=> {
						popup.Show();
					});
					break;
				case -7016:
					popup.Hide();
					ViewControl.OpenNotice1BtnPopup(5011, ()=> {
						popup.Show();
					});
					break;
				default:
					ApiExceptControl.Except(responseCode);
					break;
				}
			});
		}

		// MARK: - Convert
		
		private CardLevelView.Param GetCardLevelParam(Card card)
		{
			// Unlike GetCardLevelParam in the level-up presenter, no increase values are set here,
			// so they keep their defaults.
			return new CardLevelView.Param
			{
				levelHeader = LocaleControl.GetString(30000008L),
				level = card.Level,
				maxLevel = card.MaxLevel,
				exp = card.Exp,
				maxExp = card.MaxExp,
				useNumber = true,
				isMaxLevel = card.IsMaxLevel,
				maxLevelString = LocaleControl.GetString(30300018L),
			};
		}
	}
}
