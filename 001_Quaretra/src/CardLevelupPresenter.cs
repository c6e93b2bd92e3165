/*
 * Runs the card level-up flow. OnOpen preloads textures for the selected card and each non-null
 * material under the "CardLevelup" group, then opens the level-up popup once loading finishes. The
 * popup's Execute event calls OnExecute, which snapshots the selected card and sends the intensify
 * request. Depending on the response code, OnExecute either refreshes the popup with results or
 * switches to another popup or scene. The Convert helpers turn cards and the server's per-material
 * result codes into view parameters.
 */
namespace Quaretra
{
	using System.Collections.Generic;
	
	
	public class CardLevelupPresenter : IPresenter
	{
		public new class Param : IPresenter.Param
		{
			public Card selectedCard;
			public List<Card> materialCards;
		}

		// MARK: - Life Cycle

		public CardLevelupPresenter()
		{
		}

		// MARK: - IPresenter

		protected override void OnOpen()
		{
			Param param = (Param)paramBuffer;
			// isNotice turns on when any material has a grade value of 3 or more or is a sign
			// card; the popup receives it together with the notice text.
			bool isNotice = false;
			param.selectedCard.Preload("CardLevelup");
			for(int i=0; i<param.materialCards.Count; i++)
			{
				Card card = param.materialCards[i];
				// Null material entries are skipped for both the notice check and the preload.
				if(card == null) continue;
				if(3 <= (int)card.Grade) isNotice = true;
				if(card.IsSign) isNotice = true;
				card.Preload("CardLevelup");
			}
			
			LoadingIndicator.Active(1004);
			// The whole popup is built in this callback, after the textures queued above have
			// loaded; the loading indicator is completed first.
			PreloadControl.PreloadTexture("CardLevelup", ()=> {
				LoadingIndicator.Complete();
				
				CardLevelupPopup.Param popupParam = new CardLevelupPopup.Param();
				popupParam.useBlind = true;
				popupParam.title = LocaleControl.GetString(5601);
				popupParam.btnOkText = LocaleControl.GetString(5601, LocaleType.Button, 0);
				popupParam.btnCancelText = LocaleControl.GetString(5601, LocaleType.Button, 1);
				popupParam.targetCardParam = ViewControl.GetCardLargeParam(param.selectedCard, true);
				// Before the request, the level view shows the current level with an increase of
				// 0.
				popupParam.targetLevelParam = GetCardLevelParam(param.selectedCard, 0);
				popupParam.materialParams = GetMaterialParams(param.materialCards);
				popupParam.isNotice = isNotice;
				popupParam.noticeText = LocaleControl.GetString(5601, LocaleType.Message, 0);
				popupParam.header = LocaleControl.GetString(5601, LocaleType.Message, 1);
				
				// Any button result ends the presenter. The second callback binds Execute to
				// OnExecute when the popup is created, so the request runs while the popup is
				// still open.
				Popup.Open("Popup_Card_Levelup", popupParam, (Popup popup, Popup.Result btn)=> {
					Close(true);
				}, (Popup pop)=> {
					pop.BindEvent<CardLevelupPopup.EventType>(CardLevelupPopup.EventType.Execute, (evt, arg)=> {
						OnExecute((CardLevelupPopup)pop, param);
					});
				});
			});
		}
		
		private void OnExecute(CardLevelupPopup popup, Param param)
		{
			// The snapshots are taken before the request because the success branch computes each
			// delta as the current value minus the old one. For example, Level 10 before and 13
			// after gives deltaLevel 3. card_old is what GetCombineParams replays each material
			// onto.
			Card card_old = param.selectedCard.Copy();
			int level_old = param.selectedCard.Level;
			int score_old = param.selectedCard.Score;
			int energy_old = param.selectedCard.Energy;
			LoadingIndicator.Active(22);
			// list carries one intensify-type code per entry and feeds both the bonus rows and the
			// per-material level steps.
			InventoryControl.Intensify(param.selectedCard, param.materialCards, (responseCode, list)=> {
				LoadingIndicator.Complete();
				switch(responseCode) {
				case 1000:
					int deltaLevel = param.selectedCard.Level - level_old;
					int deltaScore = param.selectedCard.Score - score_old;
					int deltaEnergy = param.selectedCard.Energy - energy_old;
					CardLevelupPopup.Param cloned = popup.GetParam();
					CardLevelView.Param targetLevelParam = GetCardLevelParam(param.selectedCard, deltaLevel);;
					CardAbilityView.Param targetParam = ViewControl.GetCardAbilityParam(param.selectedCard, deltaScore, deltaEnergy);
					cloned.targetCardParam = ViewControl.GetCardLargeParam(param.selectedCard, true);
					cloned.bonusParams = GetCardBonusParam(list);
					cloned.combineParams = GetCombineParams(list, card_old, param.materialCards);
					// The popup receives the new level view with deltaLevel, the ability view with
					// the score and energy deltas, and whether the card is now at max level.
					popup.RefreshResult(targetLevelParam, targetParam, param.selectedCard.IsMaxLevel);
					ReproControl.Track(ReproControl.Event.InventoryPowerUpOkFinished);
					ReproControl.SetUserProfileFlag(ReproControl.Flag.InventoryCardPowerUp, true);
					break;
				// On -6004 the level-up popup is hidden while the shortage popup is up. OK closes
				// it and opens the Store scene on the RhythmPoint tab; any other answer shows it
				// again.
				case -6004:
					popup.Hide();
					ViewControl.OpenShortageRhythmPointPopup((isOk)=> {
						if(isOk) {
							popup.Close();
							LoadingIndicator.Active(2015);
							StoreControl.SetStoreTabType(StoreScene.TYPE.RhythmPoint);
							SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store);
						}
						else {
							popup.Show();
						}
					});
					break;
				// -9013 and -9012 share one path: a one-button notice, after which the level-up
				// popup is closed and the Lobby scene is opened.
				case -9013:
				case -9012:
					popup.Hide();
					OpenIntensifyEventNotMacthParameterPopup(()=> {
						popup.Close();
						LoadingIndicator.Active(2016);
						SceneControl.OpenScene(SceneControl.SCENE_TYPE.Lobby);
					});
					break;
				// -7016 shows notice 5011 and then shows the popup again. Codes not listed in this
				// switch only complete the loading indicator.
				case -7016:
					popup.Hide();
					ViewControl.OpenNotice1BtnPopup(5011, ()=> {
						popup.Show();
					});
					break;
				}
			});
		}
		
		// MARK: - Convert
		
		private List<CardLevelupPopup.CombineParam> GetCombineParams(int[] types, Card target, List<Card> materials)
		{
			// Walks the type codes in step with the materials, adding each material's experience
			// to target under its type and recording the level before and after that step. Types
			// beyond the material count are ignored. For example, with target at level 5, a first
			// material that lifts it to 6 and a second that lifts it to 8, the rows are 5→6 and
			// 6→8.
			List<CardLevelupPopup.CombineParam> cloneds = new List<CardLevelupPopup.CombineParam>();
			for(int i=0; i<types.Length; i++)
			{
				CardIntensifyType type = (CardIntensifyType)types[i];
				if(i < materials.Count)
				{
					CardLevelupPopup.CombineParam cloned = new CardLevelupPopup.CombineParam();
					int oldLevel = target.Level;
					Card material = materials[i];
					target.AddExp(material, type);
					cloned.levelParam = GetCardLevelParam(target, 0);
					cloned.beforeLevel = oldLevel;
					cloned.afterLevel = target.Level;
					cloneds.Add(cloned);
				}
			}
			return cloneds;
		}
		
		private List<CardLevelupBonusView.Param> GetCardBonusParam(int[] result)
		{
			// Builds one bonus row per result code. Only PERFECT and SUPER_PERFECT get text, by
			// formatting string 20403181 with the matching InventoryControl bonus; other types
			// keep an empty string.
			List<CardLevelupBonusView.Param> param = new List<CardLevelupBonusView.Param>();
			for(int i=0; i<result.Length; i++) {
				CardIntensifyType type = (CardIntensifyType)result[i];
				string plusText = string.Empty;
				switch(type) {
				case CardIntensifyType.PERFECT: plusText = string.Format(LocaleControl.GetString(20403181L), InventoryControl.LevelupBonusPerfect); break;
				case CardIntensifyType.SUPER_PERFECT: plusText = string.Format(LocaleControl.GetString(20403181L), InventoryControl.LevelupBonusSPerfect); break;
				}
				
				CardLevelupBonusView.Param p = new CardLevelupBonusView.Param();
				p.type = (CardIntensifyType)result[i];
				p.plusText = plusText;
				param.Add(p);
			}
			return param;
		}
		
		private CardLevelView.Param GetCardLevelParam(Card card, int increaseLevel)
		{
			// increaseLevel comes from the caller; the experience increases are always 0 here.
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
				increaseLevel = increaseLevel,
				increaseExp = 0,
				increaseMaxExp = 0,
			};
		}
		
		private List<CardLargeView.Param> GetMaterialParams(List<Card> cards)
		{
			List<CardLargeView.Param> cloneds = new List<CardLargeView.Param>();
			for(int i=0; i<cards.Count; i++)
			{
				cloneds.Add(ViewControl.GetCardLargeParam(cards[i], true));
			}
			// The material views reach the popup in the reverse of the list order.
			cloneds.Reverse();
			return cloneds;
		}
		
		private Popup OpenIntensifyEventNotMacthParameterPopup(System.Action callback=null)
		{
			MessagePopup.Param param = new MessagePopup.Param();
			// Each lookup for entry 6100 passes LocaleControl.LanguageBuiltInType, unlike the
			// other GetString calls in this class.
			param.title = LocaleControl.GetString(6100L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
			param.message = LocaleControl.GetString(6100L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
			param.btnOkText = LocaleControl.GetString(6100L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			// Whichever button closes the notice, the optional callback runs if one was given.
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn)=> {
				if(callback != null) callback();
			});
		}
	}
}
