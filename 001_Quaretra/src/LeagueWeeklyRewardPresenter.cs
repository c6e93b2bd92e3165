/*
 * Runs the weekly league reward flow. OnOpen closes at once unless LeagueWeeklyControl.IsReward
 * holds for the current time; otherwise it requests the reward and branches on the response. With
 * reward data it chains popups: the ranking list, then a promotion or demotion result only when
 * the league class changed, then the reward receipt through ProvidePresenter. The listed response
 * codes all end in RequestLeagueGetRank, which clears and reloads the league data and closes the
 * presenter only when that reload succeeds.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network;
using Quaretra.Network.Model.Entity;
using Ext;
using Ext.Collection.AntiGC;
using Ext.String;
using Ext.Unity3D;
using UnityEngine;

namespace Quaretra
{
	public class LeagueWeeklyRewardPresenter : IPresenter
	{
		public LeagueWeeklyRewardPresenter() : base()
		{
		}

		protected override void OnOpen()
		{
			DateTime current = TimeControl.CurrentTime;
			
			if (LeagueWeeklyControl.IsReward(current))
			{
				LoadingIndicator.Active(44);
				// IsSpeechBubble is cleared on every response, before the code is checked.
				// Response codes not listed below take no action.
				LeagueWeeklyControl.GetReward((responseCode, reward) =>
				{
					LeagueWeeklyControl.IsSpeechBubble = false;
					LoadingIndicator.Complete();

					switch (responseCode)
					{
						case ResponseCode.OK:
							// A success with no reward data ends in a rank refresh, as the error
							// paths do.
							if (reward != null)
							{
								OpenRankingPopup(reward);
							}
							else
							{
								RequestLeagueGetRank();
							}
							break;
						case ResponseCode.NOT_REWARD_TIMING:
							OpenNotReardTimingPopup(() =>
							{
								RequestLeagueGetRank();
							});
							break;
						case ResponseCode.REWARD_TIME_OVER:
							// 재요청
							RequestLeagueGetRank();
							break;
						case ResponseCode.ALREADY_RECEIVE_REWARD:
							OpenAlreadyReceiveRewardPopup(() =>
							{
								RequestLeagueGetRank();
							});
							break;
					}
				});
			}
			else
			{
				Close(true);
			}
		}

		private void OpenRankingPopup(LeagueWeeklyControl.Reward reward)
		{
			FastArray<LeagueWeeklyControl.RewardRanking> rankingList = reward.RankingList;

			// Count is read once and reused after the preload; both loops skip null entries, so a
			// null ranking is neither preloaded nor listed.
			int count = rankingList.Count;

			for (int i = 0; i < count; ++i)
			{
				LeagueWeeklyControl.RewardRanking item = rankingList[i];
				if (item != null)
				{
					// Preload is called with the "Ranking" group name that PreloadTexture uses
					// next, for both the entry and its favorite card.
					item.Preload("Ranking");
					item.User.FavoriteCard.Preload("Ranking");
				}
			}

			LoadingIndicator.Active(1018);
			PreloadControl.PreloadTexture("Ranking", () =>
			{
				LoadingIndicator.Complete();
				
				LeagueWeeklyRankingPopup.Param param = new LeagueWeeklyRankingPopup.Param();
					
				param.title = LocaleControl.GetString(6060, LocaleType.Title);
				param.btnOkText = LocaleControl.GetString(6060, LocaleType.Button);
	
				short leagueIconIndex = (short) LeagueWeeklyControl.League.LeagueClass;
				param.leagueIconIndex = leagueIconIndex;
				param.leagueText = LeagueWeeklyInfoDataWrapper.GetData(leagueIconIndex).ClassName;
				param.leagueColor = LeagueWeeklyInfoDataWrapper.GetData(leagueIconIndex).ClassColor;
	
				param.itemParams = new List<LeagueWeeklyResultItemView.Param>();
	
				for (int i = 0; i < count; ++i)
				{
					LeagueWeeklyControl.RewardRanking item = rankingList[i];
					if (null != item)
					{
						LeagueWeeklyResultItemView.Param itemParam = GetRankingItemViewParam(item, false);
						param.itemParams.Add(itemParam);
					}
				}
	
				// The popup's button callback leads to the result step.
				Popup.Open("Popup_League_Weekly_Ranking", param, (pop, btn) =>
				{
					OpenResultPopup(reward);
				});
			});
		}

		private void OpenResultPopup(LeagueWeeklyControl.Reward reward)
		{
			LeagueWeeklyControl.RewardRanking ranking = reward.MyRanking;

			if (null != ranking)
			{
				ranking.Preload("Ranking");
				ranking.User.FavoriteCard.Preload("Ranking");
			}
			
			LoadingIndicator.Active(1019);
			PreloadControl.PreloadTexture("Ranking", () =>
			{
				LoadingIndicator.Complete();
				
				// The result popup appears only when the class changed and MyRanking exists;
				// otherwise the flow goes straight to the reward receipt.
				if (reward.LeagueClass != reward.UpdateClass && null != ranking)
				{
					LeagueWeeklyResultPopup.Param param = new LeagueWeeklyResultPopup.Param();
	
					param.title = LocaleControl.GetString(6061, LocaleType.Title);
					param.btnOkText = LocaleControl.GetString(6061, LocaleType.Button);

					param.itemParam = GetRankingItemViewParam(ranking, true);
	
					// A larger numeric UpdateClass than LeagueClass counts as Degrade, so lower
					// class values are higher leagues; any other change counts as Promote.
					param.result = reward.LeagueClass < reward.UpdateClass
						? LeagueWeeklyResultPopup.LeagueResult.Degrade
						: LeagueWeeklyResultPopup.LeagueResult.Promote;
	
					param.currentLeagueParam = GetLeagueViewParam(reward.LeagueClass);
					param.updateLeagueParam = GetLeagueViewParam(reward.UpdateClass);
	
					Popup.Open("Popup_League_Weekly_Result", param, (pop, btn) =>
					{
						OpenRewardReceiptPopup(reward);
					});
				}
				else
				{
					OpenRewardReceiptPopup(reward);
				}
			});
		}

		private void OpenRewardReceiptPopup(LeagueWeeklyControl.Reward reward)
		{
			// 팝업 프레젠터 파라미터 추가
			ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
			
			// 팝업 프레젠터 오픈
			ProvidePresenter.Open(
				() =>
				{
					// When the receipt presenter finishes, league data is reloaded.
					RequestLeagueGetRank();
				}
                , "all", 
				ProvidePresenter.PopupOpenType.General);
		}

		private void RequestLeagueGetRank()
		{
			// 보상 처리 후 정보 갱신이 필요하므로, 손실 줄이기 위해 리셋
			LeagueWeeklyControl.ClearLeague();
			
			LoadingIndicator.Active(45);
			LeagueWeeklyControl.GetRank((responseCode) =>
			{
				LoadingIndicator.Complete();

				// 성공시 리그주간 내부의 체크 플래그가 true가 됨
				switch (responseCode)
				{
					case ResponseCode.OK:
						// The presenter closes only on success; a failed request is reported.
						Close(true);
						break;
					default:
						ApiExceptControl.Except(responseCode);
						break;
				}
			});
		}
		
		//------------------------------------------------------------------------------------------
		//	리그정보 파라미터
		//------------------------------------------------------------------------------------------
		private LeagueView.Param GetLeagueViewParam(LeagueWeeklyClass league)
		{
			LeagueView.Param param = new LeagueView.Param();
			
			short leagueIconIndex = (short) league;
			param.leagueIconIndex = leagueIconIndex;
			param.leagueText = LeagueWeeklyInfoDataWrapper.GetData(leagueIconIndex).ClassName;
			param.leagueColor = LeagueWeeklyInfoDataWrapper.GetData(leagueIconIndex).ClassColor;

			return param;
		}

		private LeagueWeeklyResultItemView.Param GetRankingItemViewParam(LeagueWeeklyControl.RewardRanking ranking, bool isSetRankingImage)
		{
			LeagueWeeklyResultItemView.Param param = new LeagueWeeklyResultItemView.Param();

			// Rank is zero-based: Rank 0 displays as 1.
			param.ranking = (short) (ranking.Rank + 1);
			param.nickname = ranking.Name;
			param.isMe = ranking.IsMe;
			param.score = ranking.Score.ToCommaSeparatedStringI();
			param.isZero = ranking.Score == 0;
			param.profilePath = ranking.ProfileCode < 0 ? null : ProfileDataWrapper.GetData(ranking.ProfileCode).IconImagePath;
			param.nationPath = ranking.NationCode < 0 ? null : NationDataWrapper.GetData((short) ranking.NationCode).IconImagePath;
			param.cardParam = ViewControl.GetCardSmallParam(ranking.User.FavoriteCard, false);
			// Passed as false for the ranking list items and true for the result popup's single
			// item.
			param.isSetRankingImage = isSetRankingImage;
			param.state = LeagueWeeklyControl.GetRankingChangeState(ranking);

			// Up, Freeze and Down map to effect indices 0, 1 and 2; any other state leaves
			// effectIndex unset.
			switch(param.state)
			{
				case LeagueWeeklyControl.RankState.Up:
					param.effectIndex = 0;
					break;
				case LeagueWeeklyControl.RankState.Freeze:
					param.effectIndex = 1;
					break;
				case LeagueWeeklyControl.RankState.Down:
					param.effectIndex = 2;
					break;
			}
			
			return param;
		}
		
		//------------------------------------------------------------------------------------------
		//	메세지 팝업 출력
		//------------------------------------------------------------------------------------------		
		private void OpenNotReardTimingPopup(Action callback)
		{
			MessagePopup.Param param = new MessagePopup.Param();
			
			// Title, button and message all come from key 6065 with
			// LocaleControl.LanguageBuiltInType. The callback runs from the popup's button
			// callback.
			param.title     = LocaleControl.GetString(6065, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.btnOkText = LocaleControl.GetString(6065, LocaleControl.LanguageBuiltInType, LocaleType.Button);
			param.message   = LocaleControl.GetString(6065, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			
			Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				if (callback != null) callback();
			});
		}
		
		private void OpenAlreadyReceiveRewardPopup(Action callback)
		{
			MessagePopup.Param param = new MessagePopup.Param();
			
			// Same layout as the timing notice, using key 6066.
			param.title     = LocaleControl.GetString(6066, LocaleControl.LanguageBuiltInType, LocaleType.Title);
			param.btnOkText = LocaleControl.GetString(6066, LocaleControl.LanguageBuiltInType, LocaleType.Button);
			param.message   = LocaleControl.GetString(6066, LocaleControl.LanguageBuiltInType, LocaleType.Message);
			
			Popup.Open("Popup_Notice_1Btn", param, (popup, btn) =>
			{
				if (callback != null) callback();
			});
		}
	}
}
