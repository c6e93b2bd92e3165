/*
 * Moves a new user through the first tutorial steps. It reports AutoSync and then Reward to the
 * server, opens the card reward view, and finally marks a card by the profile's artist as favorite
 * before closing. Users whose tutorial is completed, or whose step is past AutoSync, close at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quaretra {
	public class TutorialPresenter : IPresenter {
		protected override void OnOpen() {
			if(TutorialControl.IsCompleted) {
				TutorialControl.isTutorialFisrtLobby = false;
				Close(true);
			} else {
				if(UserControl.TutorialStep <= TutorialStep.None) {
					LoadingIndicator.Active(70);
					// The result code is not checked; the local step becomes AutoSync whatever the
					// server returns.
					TutorialControl.TutorialStepComplete(TutorialStep.AutoSync, delegate (int result) {
						LoadingIndicator.Complete();
						UserControl.TutorialStep = TutorialStep.AutoSync;
						NextStep();
					});
				} else {
					if(UserControl.TutorialStep == TutorialStep.AutoSync) {
						UserControl.TutorialStep = TutorialStep.AutoSync;
						NextStep();
					} else {
						Close(true);
					}
				}
			}
		}

		private void NextStep() {
			LoadingIndicator.Active(71);
			TutorialControl.TutorialStepComplete(TutorialStep.Reward, delegate (int result) {
				LoadingIndicator.Complete();
				UserControl.TutorialStep = TutorialStep.Reward;
				TutorialControl.isTutorialFisrtLobby = true;
				ProvidePresenter.AddParam(ProvidePresenter.ViewType.Card, true, false, false);
				ProvidePresenter.Open(delegate {
					OnFavoriteCard();
				}, "all", ProvidePresenter.PopupOpenType.General);
			});
		}

		private void OnFavoriteCard() {
			Card c = GetCard(UserControl.ProfileData.ArtistCode);
			// With no matching card nothing happens and the presenter stays open. A response other
			// than 1000 goes to ApiExceptControl and also leaves it open.
			if(c != null) {
				LoadingIndicator.Active(72);
				InventoryControl.FavoriteCard(c, delegate(int responseCode) {
					LoadingIndicator.Complete();
					if(responseCode == 1000) {
						Close(true);
					} else {
						ApiExceptControl.Except(responseCode);
					}
				});
			}
		}

		/// <summary>
		/// Returns the first card, in CardMap enumeration order, whose artist code matches, or
		/// null.
		/// </summary>
		private Card GetCard(short code) {
			foreach(KeyValuePair<long, Card> iter in InventoryControl.CardMap) {
				Card c = iter.Value;
				if(c.Data.ArtistCode == code) return c;
			}
			return null;
		}
	}
}
