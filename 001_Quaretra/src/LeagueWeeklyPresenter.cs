/*
 * Shows the weekly league screen. On open it reloads rank data when LeagueWeeklyControl allows a
 * request, then runs the weekly reward presenter. From that presenter's completion callback it
 * builds the popup parameters from the static LeagueWeeklyControl.League, preloads ranking and
 * album textures under the "LeagueWeekly" group and opens the popup. The popup's buttons are bound
 * to handlers that play a sound and move to another scene or presenter. Tapping a named ranking
 * fetches that user's statistics and opens a name card popup, and the caller's completeCallback
 * runs from the weekly popup's button callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaretra.Network;
using Quaretra.Network.Model.Entity;
using Ext;
using Ext.Collection.AntiGC;
using Ext.String;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;

using Mina.Wrapper;

namespace Quaretra
{
	public class LeagueWeeklyPresenter : IPresenter
	{
		private static SceneControl.OnOpenComplete _onInitComplete;
		private static Func<DateTime> _timeFunc;

		/// <summary>
		/// Number of weekly record slots in the my-info view; GetLeagueMyInfoParam reads exactly
		/// this many entries from MyRanking.RecordList by index, so that list needs at least five.
		/// </summary>
		private readonly int MaxLeagueWeeklyMusicCount = 5;
	
		public LeagueWeeklyPresenter() : base()
		{
		}

		protected override void OnOpen()
		{
			// Both branches below run the reward presenter first, and the weekly popup opens from
			// its callback whatever result it reports, so reward popups always come before the
			// league screen.
			Action callback = () =>
			{
				PresenterFactory.Open(PresenterFactory.Type.LeagueWeeklyReward, null, (result) =>
				{
					OpenLeagueWeeklyPopup();	
				});
			};

			// 요청 불가능
			if (LeagueWeeklyControl.IsRequestGetRank() == false)
			{
				if (callback != null) callback();
			}
			// 요청 가능
			else
			{
				LoadingIndicator.Active(42);
				// The callback runs on any response code, so a failed rank request still goes on
				// with the League data already held.
				LeagueWeeklyControl.GetRank((responseCode) =>
				{
					LoadingIndicator.Complete();
				
					if (callback != null) callback();
				});
			}
		}

		private void OpenLeagueWeeklyPopup()
		{
			// Param
			IPresenter.Param presenterParam = paramBuffer;
			// Parameters are built from League before the texture preload starts, so the popup
			// shows the data as read at this point.
			LeagueWeeklyPopup.Param leagueWeeklyParam = new LeagueWeeklyPopup.Param();
			{ leagueWeeklyParam = GetLeagueWeeklyParam(presenterParam); }

			// Preload is called with the same "LeagueWeekly" group name that PreloadTexture uses
			// below, skipping null entries.
			for (int i = 0; i < LeagueWeeklyControl.League.RankingList.Count; ++i)
			{
				LeagueWeeklyControl.WeeklyRanking weeklyRanking = LeagueWeeklyControl.League.RankingList[i];
				if (weeklyRanking == null)
					continue;

				weeklyRanking.Preload("LeagueWeekly");
			}

			// Preload
			for (int i = 0; i < LeagueWeeklyControl.League.MyRanking.RecordList.Count; ++i)
			{
				RecordInfo recordInfo = LeagueWeeklyControl.League.MyRanking.RecordList[i];
				// MusicID -1 marks an empty record slot, which has no album image to add.
				if (recordInfo.MusicID == -1)
					continue;

				DownloadPath imagePath = MusicDataWrapper.GetData(recordInfo.MusicID).Album.ImageSmallPath;
				PreloadControl.AddDownloadPath("LeagueWeekly", imagePath);
			}
			
			LoadingIndicator.Active(1016);
			PreloadControl.PreloadTexture("LeagueWeekly", () =>
			{
				LoadingIndicator.Complete();
					
				// The second callback binds the popup's events once it is open; the first receives
				// the popup and button and hands resultBuffer to the caller through
				// completeCallback.
				Popup.OpenByScene("Popup_League_Weekly", leagueWeeklyParam, (popup, btn) =>
				{
					if (completeCallback != null)
						completeCallback(resultBuffer);
				},
				(popup) =>
				{
					LoadingIndicator.Complete();
						
					// 홈으로
					popup.BindEvent<LeagueWeeklyPopup.EVENT>(LeagueWeeklyPopup.EVENT.Home, (evt, arg) => OnHome());
						
					// 1등 명함
					popup.BindEvent<LeagueWeeklyPopup.EVENT>(LeagueWeeklyPopup.EVENT.TheFirst, (evt, arg) => OnTheFirst(popup));
						
					// 도움말
					popup.BindEvent<LeagueWeeklyPopup.EVENT>(LeagueWeeklyPopup.EVENT.Help, (evt, arg) => OnHelp());
				
					// 리그 보상 정보
					popup.BindEvent<LeagueWeeklyPopup.EVENT>(LeagueWeeklyPopup.EVENT.RewardInfo, (evt, arg) => OnRewardInfo(popup as LeagueWeeklyPopup));
						
					// 시작 버튼
					popup.BindEvent<LeagueWeeklyPopup.EVENT>(LeagueWeeklyPopup.EVENT.Ready, (evt, arg) => OnReady(popup as LeagueWeeklyPopup, (GameObject) arg));
						
					// 지정곡 선곡
					popup.BindEvent<LeagueWeeklyPopup.EVENT>(LeagueWeeklyPopup.EVENT.Appoint, (evt, arg) => OnAppoint(popup as LeagueWeeklyPopup));
				
					// User and NPC taps come from the nested ranking list view, so the popup is
					// cast to reach LeagueInfoView.RankingListView.
					LeagueWeeklyPopup leagueWeeklyPopup = popup as LeagueWeeklyPopup;

					leagueWeeklyPopup.LeagueInfoView.RankingListView.BindEvent<LeagueWeeklyRankingListView.EVENT>(LeagueWeeklyRankingListView.EVENT.User, (evt, arg) => OnNameCard((GameObject) arg, popup));
					leagueWeeklyPopup.LeagueInfoView.RankingListView.BindEvent<LeagueWeeklyRankingListView.EVENT>(LeagueWeeklyRankingListView.EVENT.NPC, (evt, arg) => OnNpc());
				});
			});
		}
		
		private void OnHome()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			
			LoadingIndicator.Active(2022);
			// The completion callback is empty, so the weekly popup is not closed here as it is on
			// the SelectMusic paths.
			SceneControl.OpenScene
			(
				SceneControl.SCENE_TYPE.Lobby, 
				() =>
				{

				},
				null, 
				false
			);
		}

		private void OnTheFirst(Popup popup)
		{
			// Rank 0 is the first entry of RankingList, the same entry GetRankingViewParam(0)
			// shows in the top cell.
			ShowNameCard((short) 0, popup);
		}
		
		private void OnNameCard(GameObject go, Popup popup)
		{
			// 유저 명함은 1위부터 있음
			short rank = short.Parse(go.name);
			// short.Parse throws if the object's name is not a number. The value is shifted by one
			// to match the index + 1 offset RefreshLeagueWeeklyList applies when filling cells,
			// since RankingList[0] sits in the separate top cell; a name of "2" reads
			// RankingList[3].
			++rank;
			
			ShowNameCard(rank, popup);
		}
	
		private void OnNpc()
		{
			// NPC rows have no name card, so the tap only plays the cancel sound.
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
		}

		private void OnHelp()
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			PresenterFactory.Open(PresenterFactory.Type.Help, new HelpPresenter.Param() { selectCode = 12 }, null);
		}

		private void OnRewardInfo(LeagueWeeklyPopup popup)
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			PresenterFactory.Open(PresenterFactory.Type.LeagueRewardInfo, null, null);
		}

		private void OnAppoint(LeagueWeeklyPopup popup)
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
			
			TrackingControl.TrackEvent("06_league", "04_league_music", null, null, "Quantity", 1L);
				
			// 리그 지정곡 오픈 여부 체크
			if(LeagueWeeklyControl.IsAppointMusicOpen == true)
			{
				// When appointed music is open, the appoint presenter handles selection and the
				// weekly popup closes only if it reports isOk; otherwise the music selection scene
				// opens and the popup closes from that scene's callback.
				PresenterFactory.Open(PresenterFactory.Type.AppointMusic, 
									  new AppointMusicPresenter.Param { popupType = AppointMusicPopup.PopupType.PlayPopup }, 
				                      result =>
				                      {	
				                      	if(result.isOk == true)
					                      	popup.Close();
				                      });
			}
			else
			{
				LoadingIndicator.Active(2023);
				SceneControl.OpenScene
				(
					SceneControl.SCENE_TYPE.SelectMusic, () =>
					{
                        popup.Close();
					},
					null, 
					false
				);
			}
		}
		
		private void OnReady(LeagueWeeklyPopup popup, GameObject go)
		{
			SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

			// go.name must be the numeric record slot index; int.Parse throws otherwise, and the
			// value indexes RecordList directly.
			int recordIndex = int.Parse(go.name);
			
			TrackingControl.TrackEvent("06_league", "04_league_music", null, null, "Quantity", 1L);
			
			short musicID = LeagueWeeklyControl.League.MyRanking.RecordList[recordIndex].MusicID;
			// An empty slot (MusicID -1) stores -1 instead of an album code.
			if(musicID > -1)
				GameControl.ForceSelectedAlbumCode = MusicDataWrapper.GetData(musicID).AlbumCode;
			else
				GameControl.ForceSelectedAlbumCode = -1;
			
			
			LoadingIndicator.Active(2024);
			SceneControl.OpenScene
			(
				SceneControl.SCENE_TYPE.SelectMusic, () =>
				{
					popup.Close();
				},
				null, 
				false
			);
		}

		//------------------------------------------------------------------------------------------
		//	명함 관련 함수
		//------------------------------------------------------------------------------------------
		// 명함 출력
		private void ShowNameCard(short rank, Popup popup)
		{
			// A null result means the rank has no named entry; that tap plays the small button
			// sound and opens nothing.
			LeagueWeeklyControl.WeeklyRanking data = GetRankingData(rank);
			
			if (data != null)
			{
				SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
				
				// 명함팝업 파라미터를 구성하기 위해 필요한 데이터 세팅
				long userObjectId = data.User.ObjectId;

				GetStatistics(rank, data, userObjectId, popup);
			}
			else
			{
				SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
			}
		}

		private LeagueWeeklyControl.WeeklyRanking GetRankingData(short rank)
		{
			LeagueWeeklyControl.WeeklyRanking data = null;
			// An entry with a null Name counts as empty. rank must be a valid index into
			// RankingList.
			if (LeagueWeeklyControl.League.RankingList != null && LeagueWeeklyControl.League.RankingList[rank].Name != null)
			{
				data = LeagueWeeklyControl.League.RankingList[rank];
			}

			return data;
		}
		
		private void GetStatistics(short rank, LeagueWeeklyControl.WeeklyRanking data, long userObjectId, Popup popup)
		{
			LoadingIndicator.Active(43);
			// A null list ends the flow after the indicator is cleared; otherwise each statistic's
			// textures are preloaded under the "NameCard" group before the card is built.
			MusicRankingControl.GetStatistics(userObjectId, (code, list) =>
			{
				LoadingIndicator.Complete();
				if(list == null)
					return;

				for(int i = 0; i < list.Count; ++i)
				{
					NameCardStatistics statistics = list[i];
					if(statistics == null)
						continue;
					
					statistics.Preload("NameCard");
				}

				LoadingIndicator.Active(1017);
				PreloadControl.PreloadTexture("NameCard", () =>
				{
					NameCardPopup.Param popupParam = new NameCardPopup.Param();
					popupParam.nameCardParam = GetNameCardParam(rank, data, list);
					// GetNameCardParam returns null only for null data, which ShowNameCard has
					// already filtered out.
					if (popupParam.nameCardParam == null)
						return;
					
					Popup.OpenByScene("Popup_NameCard", popupParam, (pop, btn) =>
					{
					}, nameCardPopup =>
					{
						// Only in the Lobby scene is the card's local z set to -50; in other
						// scenes its position is left as opened.
						if(SceneControl.IsCurrentScene(SceneControl.SCENE_TYPE.Lobby) == true)
						{
							nameCardPopup.transform.localPosition = new Vector3(0f, 0f, -50f);
						}
						
						LoadingIndicator.Complete();
					});
				});
			});
		}

		private void RefreshLeagueWeeklyList(LeagueWeeklyLeagueInfoView view)
		{
			// List cell index i shows RankingList[i + 1], so MaxCount - 1 cells cover the rest of
			// the list, and the cell's existing Param is passed in to be filled in place.
			int IndexNpc = LeagueWeeklyControl.MaxCount - 1;
            // 1위 뷰를 하나 빼서 리스트 개수 조정.
			view.RankingListView.SetSlot(IndexNpc,
			(LeagueWeeklyRankingCellView cellView, int index) => 
                GetRankingViewParam(index + 1, cellView.GetParam() as LeagueWeeklyRankingCellView.Param));
		}

		private NameCardView.Param GetNameCardParam(short ranking, LeagueWeeklyControl.WeeklyRanking data, List<NameCardStatistics> statisticsList)
		{
			if (data == null)
				return null;
			
			NameCardView.Param param = new NameCardView.Param();

			// 유저 정보
			ProfileDataWrapper.Data profileData = ProfileDataWrapper.GetData(data.ProfileCode);
			// A missing profile leaves the three image fields unset instead of failing.
			if (profileData != null)
			{
				param.profileImage = profileData.IconImagePath;
				param.nameImage = profileData.artistData.NameCardNameImagePath;
				param.signatureImage = profileData.artistData.NameCardSignImagePath;
			}

			param.nickname = data.Name;
			// Level is cast to short and looked up twice, once for the title and once for the star
			// icon.
			param.userTitle = UserLevelDataWrapper.GetData((short) data.User.Level).Title;
			param.condition = data.User.ConditionMessage;
			param.levelIcon = UserLevelDataWrapper.GetData((short) data.User.Level).StarType;
			param.level = (short)data.User.Level;
			NationDataWrapper.Data nationData = NationDataWrapper.GetData((short) data.NationCode);
			if (nationData != null)
			{
				param.nationImage = nationData.IconImagePath;
				param.nation = nationData.Name;
			}

			// Each statistics type fills only its own fields. If the list held two entries of one
			// type, the later one would overwrite the earlier, and types not handled here leave
			// their fields at defaults.
			for (int i = 0; i < statisticsList.Count; ++i)
			{
				if(statisticsList[i] == null)
					continue;
				// 하이라이트 카드 정보
				if(statisticsList[i].Type == StatisticsType.HighestCardLevel)
				{
					if(statisticsList[i].Card != null)
					{
						Card card = statisticsList[i].Card;

						param.card = ViewControl.GetCardLargeParam(card);
						param.bestCardName = card.Data.ArtistData.Name;
						param.bestCardGrade = string.Format(LocaleControl.GetString(30800015), card.Grade.ToString());
					}
					else
					{
						param.card = null;
					}
				}
                // 최고점수 앨범 정보
			    if (statisticsList[i].Type == StatisticsType.BestScore)
			    {
                    // A null AlbumPath means no best-score record; the same placeholder string
                    // then fills both the title and the score.
                    if (statisticsList[i].AlbumPath != null)
                    {
                        param.bestScoreScore = statisticsList[i].Count.ToCommaSeparatedStringI();
                        param.bestScoreAlbumImage = statisticsList[i].AlbumPath;
                        param.bestScoreTitle = statisticsList[i].MusicName;
                    }
                    // 앨범 정보가 없으면 빈칸!! 처리
                    else
                    {
                        param.bestScoreAlbumImage = null;
                        param.bestScoreTitle = LocaleControl.GetString(20403123);
                        // NoEntry 문자열 활용
                        param.bestScoreScore = LocaleControl.GetString(20403123);
                    }
			    }
				// 최다 플레이 앨범 정보
				if(statisticsList[i].Type == StatisticsType.MostPlayedMusic)
				{
					// As with best score, a missing album puts the placeholder string in both
					// title and play count.
					if(statisticsList[i].AlbumPath != null)
					{
						param.mostPlayCount = string.Format(LocaleControl.GetString(30800014), statisticsList[i].Count.ToCommaSeparatedStringI());
						param.mostPlayAlbumImage = statisticsList[i].AlbumPath;
						param.mostPlayTitle = statisticsList[i].MusicName;
					}
					else
					{
						param.mostPlayAlbumImage = null;
						param.mostPlayTitle = LocaleControl.GetString(20403123);
						param.mostPlayCount = LocaleControl.GetString(20403123);
					}
				}
			}

			return param;
		}
		
		//------------------------------------------------------------------------------------------
		//	리그 주간 Param
		//------------------------------------------------------------------------------------------
		private LeagueWeeklyPopup.Param GetLeagueWeeklyParam(IPresenter.Param presenterParam)
		{
			// timeFunc is a closure, so each call reads TimeControl.CurrentTime anew and can be
			// set against leagueEndTime. The list cells are not built here but through
			// rankingListViewRefreshHandler whenever the view asks.
			return new LeagueWeeklyPopup.Param
			{
				title = LocaleControl.GetString(6083, LocaleType.Title),
				btnOkText = LocaleControl.GetString(6083, LocaleType.Button),
				leagueInfoViewParam = GetLeagueInfoParam(),
				topRankingCellViewParam = GetRankingViewParam(0),
				myInfoViewParam = GetLeagueMyInfoParam(),
			
				rankingListViewRefreshHandler = (LeagueWeeklyLeagueInfoView view) =>
				{
					RefreshLeagueWeeklyList(view);
				},
			
				timeFunc = () =>
				{
					return TimeControl.CurrentTime;
				},
				
				leagueEndTime = LeagueWeeklyControl.League.EndTime
			};
		}

		//------------------------------------------------------------------------------------------
		//	리그정보 파라미터
		//------------------------------------------------------------------------------------------
		private LeagueWeeklyLeagueInfoView.Param GetLeagueInfoParam()
		{
			LeagueWeeklyLeagueInfoView.Param param = new LeagueWeeklyLeagueInfoView.Param();
			
			// The league class value serves both as the icon index and as the key into
			// LeagueWeeklyInfoDataWrapper.
			short leagueIconIndex = (short) LeagueWeeklyControl.League.LeagueClass;
			param.leagueIconIndex = leagueIconIndex;
			param.leagueText = LeagueWeeklyInfoDataWrapper.GetData(leagueIconIndex).ClassName;
			param.leagueColor = LeagueWeeklyInfoDataWrapper.GetData(leagueIconIndex).ClassColor;

			return param;
		}
		
		//------------------------------------------------------------------------------------------
		//	랭킹 정보 파라미터
		//------------------------------------------------------------------------------------------
		private LeagueWeeklyRankingCellView.Param GetRankingViewParam(int rankIndex, LeagueWeeklyRankingCellView.Param shared = null)
		{
			// A passed-in Param is overwritten in place; without one, a new one is made, as for
			// the top cell.
			LeagueWeeklyRankingCellView.Param param = (shared != null ? shared : new LeagueWeeklyRankingCellView.Param());

			LeagueWeeklyControl.WeeklyRanking ranking = LeagueWeeklyControl.League.RankingList[rankIndex];
			// Displayed rank is one-based: index 0 shows as 1, and list cell 0 (index 1) shows as
			// 2.
			param.ranking = (short) (rankIndex + 1);
			param.nickname = ranking.Name;
			// An ObjectId of -1 marks a row that is not a user.
			param.isUser = ranking.User.ObjectId != -1 ? true : false;
			param.isMe = ranking.IsMe;
			param.state = LeagueWeeklyControl.GetRankingChangeState(ranking);
			param.score = ranking.Score.ToCommaSeparatedStringI();
			param.isZero = ranking.Score == 0;
			// A negative profile or nation code gives a null path instead of a table lookup.
			param.profilePath = ranking.ProfileCode < 0 ? null : ProfileDataWrapper.GetData(ranking.ProfileCode).IconImagePath;
			param.nationPath = ranking.NationCode < 0 ? null : NationDataWrapper.GetData((short) ranking.NationCode).IconImagePath;
			param.cardParam = ViewControl.GetCardSmallParam(ranking.User.FavoriteCard, false);

			return param;
		}
		
		//------------------------------------------------------------------------------------------
		//	내 랭킹 정보 파라미터
		//------------------------------------------------------------------------------------------
		private LeagueWeeklyMyInfoView.Param GetLeagueMyInfoParam()
		{
			LeagueWeeklyMyInfoView.Param param = new LeagueWeeklyMyInfoView.Param();
			LeagueWeeklyControl.WeeklyRanking myRanking = LeagueWeeklyControl.League.MyRanking;

			param.viewTitle = LocaleControl.GetString(32020000);
			param.totalScoreTitle = LocaleControl.GetString(32020001);
			param.totalScore = LeagueWeeklyControl.League.MyRanking.Score.ToCommaSeparatedStringI();

			// 리그 주간 정보는 항상 5개로 고정
			// 슬롯 별로 값을 세팅
			List<LeagueWeeklyScoreCellView.Param> scoreParams = new List<LeagueWeeklyScoreCellView.Param>();
			// Always exactly MaxLeagueWeeklyMusicCount slots. Empty records (MusicID -1) get a
			// blank title and score, and every slot carries the no-entry text.
			for (int i = 0; i < MaxLeagueWeeklyMusicCount; ++i)
			{
				LeagueWeeklyScoreCellView.Param scoreParam = new LeagueWeeklyScoreCellView.Param();
				RecordInfo info = LeagueWeeklyControl.League.MyRanking.RecordList[i];
				// 기록은 항상 세팅됨
				bool isClear = info.MusicID != -1 ? true : false;
				scoreParam.isClear = isClear;
				
				if (isClear)
				{
					scoreParam.albumPath = MusicDataWrapper.GetData(info.MusicID).Album.ImageSmallPath;
					scoreParam.musicTitle = MusicDataWrapper.GetData(info.MusicID).MusicName;
					scoreParam.score = info.Score.ToCommaSeparatedStringI();
				}
				else
				{
					scoreParam.musicTitle = string.Empty;
					scoreParam.score = string.Empty;
				}
						
				scoreParam.noEntryText = LocaleControl.GetString(30100017);
				scoreParams.Add(scoreParam);
			}

			param.scoreParams = scoreParams;

			// 지정곡은 존재할 수도, 아닐수도 있음
			LeagueWeeklyScoreCellView.Param appointMusicParam = new LeagueWeeklyScoreCellView.Param();
			// The appointed record counts as present when MusicID > -1; when absent it shows a
			// different no-entry string from the regular slots.
			short appointMusicID = LeagueWeeklyControl.League.MyRanking.Record.AppointRecord.MusicID;
			if (LeagueWeeklyControl.League.MyRanking.Record.AppointRecord.MusicID > -1)
			{
				appointMusicParam.albumPath = MusicDataWrapper.GetData(appointMusicID).Album.ImageSmallPath;
				appointMusicParam.musicTitle = MusicDataWrapper.GetData(appointMusicID).MusicName;
				appointMusicParam.score = LeagueWeeklyControl.League.MyRanking.Record.AppointRecord.Score.ToCommaSeparatedStringI();
				appointMusicParam.isClear = true;
			}
			else
			{
				appointMusicParam.noEntryText = LocaleControl.GetString(20403410);
				appointMusicParam.musicTitle = string.Empty;
				appointMusicParam.score = string.Empty;
				appointMusicParam.isClear = false;
			}

			param.appointMusicParams = appointMusicParam;
			
			return param;
		}
	}
}
