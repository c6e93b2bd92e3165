/*
 * Drives the ranking popup for the selected song. On open it queues the favourite-card, profile
 * and nation images for each entry already in MusicRankingControl.MusicRankingMap and preloads
 * them. It then opens the popup with a parameter object whose lambdas let the popup pull rows, the
 * current difficulty and times whenever it needs them. The presenter holds one piece of shared
 * state, viewDifficult: the difficulty buttons set it, and the refresh handlers, hall-of-fame
 * lookups and musicCount callback all read it. Clicking a row resolves its user, hides the popup,
 * fetches statistics and preloads their textures. It then opens a name-card popup whose close
 * shows the ranking popup again.
 */
namespace Quaretra
{
	using System;
	using System.Collections.Generic;
	using Quaretra.Network.Model.Entity;
	using UnityEngine;
	using Ext.String;
	using Mina.Wrapper;

	public class MusicRankingPresenter : IPresenter
	{
		/// <summary>
		/// Opening parameters; difficult seeds both the difficulty first shown and the fallback
		/// used when a chosen difficulty is not offered by the song.
		/// </summary>
		public class Param : IPresenter.Param
		{
			public Difficult difficult;
		}

		// 최대 표시 순위.
		private readonly int maxRankingCount = 100;

		// 화면에 표시되는 난이도.
		private Difficult viewDifficult;

		// 화면에 처음 표시되었던 난이도.
		private Difficult firstOpenDifficult;

		/// <summary>
		/// Constructor..
		/// </summary>
		public MusicRankingPresenter () { }


		/// <summary>
		/// On Open callback..
		/// </summary>
		protected override void OnOpen ()
		{
			// The indicator raised here is completed in the preload callback, and Complete is
			// called once more when the popup's open callback runs.
			LoadingIndicator.Active (1021);

			// paramBuffer must hold a MusicRankingPresenter.Param, otherwise this cast throws.
			MusicRankingPresenter.Param curParam = (MusicRankingPresenter.Param)(this.paramBuffer);
			// The object created here is replaced by the one GetMusicRankingParam returns.
			MusicRankingPopup.Param popupParam = new MusicRankingPopup.Param ();

			// Both fields start equal; only viewDifficult changes afterwards, so
			// firstOpenDifficult remains the fallback difficulty for the whole life of the popup.
			this.firstOpenDifficult = this.viewDifficult = curParam.difficult;

			// Built after the two difficulty fields are set, because it copies firstOpenDifficult
			// by value while its difficult and musicCount lambdas read viewDifficult on every
			// call.
			popupParam = this.GetMusicRankingParam ();


			// Walks the entries held when the popup opens, by index from 0 to Count - 1.
			for (short i = 0; i < MusicRankingControl.MusicRankingMap.Count; i++) {
				RankingUserInfo rankingUserInfoData = MusicRankingControl.MusicRankingMap [i];
				// Each optional part (favourite card, profile icon, nation icon) is queued only
				// when present, all under the "MusicRanking" preload group.
				if (rankingUserInfoData.favoriteCard != null) {
					Card userCard = new Card (rankingUserInfoData.favoriteCard);
					userCard.Preload ("MusicRanking", false);
				}

				if (rankingUserInfoData.profileCode != null) {
					PreloadControl.AddDownloadPath ("MusicRanking", ProfileDataWrapper.GetData (rankingUserInfoData.profileCode.Value).IconImagePath);
				}

				if (rankingUserInfoData.nationCode != null) {
					PreloadControl.AddDownloadPath ("MusicRanking", NationDataWrapper.GetData (rankingUserInfoData.nationCode.Value).IconImagePath);
				}
			}

			// The popup opens only after the queued textures in the group are preloaded, so the
			// first rows can draw their images at once.
			PreloadControl.PreloadTexture ("MusicRanking", delegate {
				LoadingIndicator.Complete ();

				// Popup 을 엽니다.
				Popup.OpenByScene ("Popup_Music_Ranking", popupParam, delegate(Popup pop, Popup.Result btn) {
					
				}, delegate (Popup popup) {

					LoadingIndicator.Complete ();

					// Each handler casts the generic Popup back to MusicRankingPopup before
					// calling into the presenter.
					popup.BindEvent<MusicRankingPopup.Event> (MusicRankingPopup.Event.TheFirst, delegate(int key, object arg) { this.OnTheFirst ((MusicRankingPopup)popup); });

					// 리프레쉬 이벤트.
					popup.BindEvent<MusicRankingPopup.Event> (MusicRankingPopup.Event.UpdateMusicRanking, delegate(int key, object arg) { this.OnUpdateMusicRanking ((MusicRankingPopup)popup); });
					// The refresh events reload silently, whereas the tab events below play a
					// button sound before running the same reload.
					popup.BindEvent<MusicRankingPopup.Event> (MusicRankingPopup.Event.UpdateHallOfFame, delegate(int key, object arg) { this.OnUpdateHallOfFame ((MusicRankingPopup)popup); });

					// 탭 버튼
					popup.BindEvent<MusicRankingPopup.Event> (MusicRankingPopup.Event.MusicRanking, delegate(int key, object arg) { this.OnMusicRanking ((MusicRankingPopup)popup); });
					popup.BindEvent<MusicRankingPopup.Event> (MusicRankingPopup.Event.HallOfFame, delegate(int key, object arg) { this.OnHallOfFame ((MusicRankingPopup)popup); });

					// 난이도 선택
					popup.BindEvent<MusicRankingPopup.Event> (MusicRankingPopup.Event.Easy, delegate(int key, object arg) { this.OnEasy ((MusicRankingPopup)popup); });
					// Each difficulty button sets viewDifficult and then reloads whichever tab the
					// popup currently shows.
					popup.BindEvent<MusicRankingPopup.Event> (MusicRankingPopup.Event.Normal, delegate(int key, object arg) { this.OnNormal ((MusicRankingPopup)popup); });
					popup.BindEvent<MusicRankingPopup.Event> (MusicRankingPopup.Event.Hard, delegate(int key, object arg) { this.OnHard ((MusicRankingPopup)popup); });

				});
			});
		}

		/// <summary>
		/// Get Music Ranking Param..
		/// </summary>
		private MusicRankingPopup.Param GetMusicRankingParam ()
		{
			// Static texts and the album and title of GameControl.SelectedMusicCode are copied
			// now; values that change while the popup is open are passed as lambdas.
			MusicRankingPopup.Param popupParam = new MusicRankingPopup.Param ();

			MusicDataWrapper.Data currentMusicData = MusicDataWrapper.GetData (GameControl.SelectedMusicCode);

			popupParam.title = LocaleControl.GetString (31300001L);

			popupParam.albumPath = currentMusicData.Album.ImageSmallPath;
			popupParam.musicTitle = currentMusicData.MusicName;

			// A lambda rather than a copy, so the popup sees each change made by the difficulty
			// buttons.
			popupParam.difficult = () => {
				return this.viewDifficult;
			};
			// Unlike difficult, this is a plain value fixed at open time.
			popupParam.firstOpenDifficult = this.firstOpenDifficult;

			popupParam.hallOfFameTitle = LocaleControl.GetString(31300008L);

			popupParam.hallOfFamePopupTitle = LocaleControl.GetString(31300002L);
			popupParam.musicRankingPopupTitle = LocaleControl.GetString(31300001L);


			// The popup passes an int index; it is narrowed to short before the lookup.
			popupParam.musicRankingListener = (int ranking) => { return this.GetMusicRankingData((short)ranking); };
			popupParam.hallOfFameListener = (int code) => { return this.GetHallOfFameData((short)code); };

			// Current time and ranking end time are handed over as functions and read each time
			// the popup calls them.
			popupParam.timeFunc = () => {
				return TimeControl.CurrentTime;
			};

			popupParam.endTimeFunc = () => {
				return MusicRankingControl.RankingEndTime;
			};

			// Caps the ranking list at 100 rows.
			popupParam.rankingCount = this.maxRankingCount;
			// Evaluated on each call against viewDifficult, so the count follows the difficulty
			// currently chosen.
			popupParam.musicCount = () => {
				return MusicDataWrapper.GetMusicDataCount (this.viewDifficult);
			};

			// These flags tell the popup which difficulties the song offers; OnUpdateMusicRanking
			// reads the same flags for its fallback.
			popupParam.isEasy = currentMusicData.IsEasyMusic;
			popupParam.isNormal = currentMusicData.IsNormalMusic;
			popupParam.isHard = currentMusicData.IsHardMusic;

			// Row GameObjects are named by number; short.Parse throws on a name that is not a
			// number. For a row named "4", ShowNameCard receives 5.
			popupParam.itemClickedCallback = (MusicRankingPopup pop, GameObject go) => {
				
				// 1번 부터 표시되기 때문에 1추가.
				short rank = short.Parse (go.name);
				this.ShowNameCard (pop, (short)(rank + 1), MusicRankingPopup.STATE.MusicRanking);
			};

			// Hall-of-fame rows pass their parsed name unchanged, because GetRankingUserInfoData
			// reads it as a display index into the song list for viewDifficult.
			popupParam.hallOfFameClickedCallback = (MusicRankingPopup pop, GameObject go) => {
				short rank = short.Parse (go.name);
				this.ShowNameCard (pop, rank, MusicRankingPopup.STATE.HallOfFame);
			};

			return popupParam;
		}

		/// <summary>
		/// On Update Music Ranking CallBack.
		/// </summary>
		private void OnUpdateMusicRanking (MusicRankingPopup popup)
		{
			// Before the request, a difficulty the song does not offer is replaced by
			// firstOpenDifficult; e.g. with viewDifficult HARD and IsHardMusic false, the request
			// uses the opening difficulty and viewDifficult keeps it.
			MusicDataWrapper.Data currentMusicData = MusicDataWrapper.GetData (GameControl.SelectedMusicCode);

			// 잠금된 난이도를 클릭하였다면 처음에 표기되었던 난이도로 변경.
			bool isEasy = currentMusicData.IsEasyMusic;
			bool isNormal = currentMusicData.IsNormalMusic;
			bool isHard = currentMusicData.IsHardMusic;

			switch (this.viewDifficult) {
			case Difficult.EASY: if (isEasy == false) { viewDifficult = firstOpenDifficult; } break;
			case Difficult.NORMAL: if (isNormal == false) { viewDifficult = firstOpenDifficult; } break;
			case Difficult.HARD: if (isHard == false) { viewDifficult = firstOpenDifficult; } break;
			}

			// Only result 1000 refreshes the popup; any other code just clears the indicator and
			// leaves the rows as they were.
			LoadingIndicator.Active (55);
			// After this request the popup re-reads its rows through musicRankingListener, which
			// indexes MusicRankingControl's data.
			MusicRankingControl.GetRankTopHundred (GameControl.SelectedMusicCode, this.viewDifficult, (int result) => { 

				LoadingIndicator.Complete ();

				if (result != 1000)	{ return; }

				// Refresh
				popup.Refresh ();
			});
		}

		/// <summary>
		/// On Update HallOfFame CallBack.
		/// </summary>
		private void OnUpdateHallOfFame (MusicRankingPopup popup)
		{
			// Requests hall-of-fame data for viewDifficult as it stands, without the fallback
			// check used by OnUpdateMusicRanking; popup.Refresh runs only on result 1000.
			LoadingIndicator.Active (56);
			MusicRankingControl.GetHallOfFame (this.viewDifficult, (int result) => {

				LoadingIndicator.Complete ();

				if (result != 1000) { return; }

				popup.Refresh ();
			});
		}

		/// <summary>
		/// Music Ranking Tab ..
		/// </summary>
		private void OnMusicRanking (MusicRankingPopup popup)
		{
			// Plays the button sound, then reloads through the same path as the refresh event.
			SoundFx.Play (AssetPathControl.SOUND_BUTTON_NORMAL);

			this.OnUpdateMusicRanking (popup);
		}

		/// <summary>
		/// Hall Of Fame Tab ..
		/// </summary>
		private void OnHallOfFame (MusicRankingPopup popup)
		{
			SoundFx.Play (AssetPathControl.SOUND_BUTTON_NORMAL);

			this.OnUpdateHallOfFame (popup);
		}


		/// <summary>
		/// On Easy..
		/// </summary>
		private void OnEasy (MusicRankingPopup popup)
		{
			// Set before the reload so the request uses the new difficulty; the popup's State
			// picks which tab is reloaded.
			this.viewDifficult = Difficult.EASY;

			if (popup.State == MusicRankingPopup.STATE.MusicRanking) {
				OnMusicRanking (popup);
			} else {
				OnHallOfFame (popup);
			}
		}

		/// <summary>
		/// On Normal..
		/// </summary>
		private void OnNormal (MusicRankingPopup popup)
		{
			// Same flow as OnEasy with NORMAL.
			this.viewDifficult = Difficult.NORMAL;

			if (popup.State == MusicRankingPopup.STATE.MusicRanking) {
				OnMusicRanking (popup);
			} else {
				OnHallOfFame (popup);
			}
		}

		/// <summary>
		/// On Hard..
		/// </summary>
		private void OnHard (MusicRankingPopup popup)
		{
			// Same flow as OnEasy with HARD.
			this.viewDifficult = Difficult.HARD;

			if (popup.State == MusicRankingPopup.STATE.MusicRanking) {
				OnMusicRanking (popup);
			} else {
				OnHallOfFame (popup);
			}
		}



		/// <summary>
		/// On MusicRanking Callback : The First Button ..
		/// </summary>
		private void OnTheFirst (MusicRankingPopup popup)
		{
			// Passes slot 0, which GetMusicRankingData labels as rank 1.
			this.ShowNameCard (popup, 0, MusicRankingPopup.STATE.MusicRanking);
		}

		/// <summary>
		/// Linked with the Item..
		/// </summary>
		private void ShowNameCard (MusicRankingPopup popup, short ranking, MusicRankingPopup.STATE state)
		{
			// A found user gets the normal sound and the name-card flow; an empty slot only plays
			// the small sound.
			RankingUserInfo infoData = GetRankingUserInfoData (ranking, state);

			// 명함 보여주기..
			if (infoData != null) {
				SoundFx.Play (AssetPathControl.SOUND_BUTTON_NORMAL);
				long objectId = infoData.objectId;
				// ranking and state are passed on so GetNameCardParam can look the same user up
				// again once the statistics arrive.
				GetStatistics (popup, ranking, state, objectId);
			} else {
				SoundFx.Play (AssetPathControl.SOUND_BUTTON_SMALL);
			}
		}


		/// <summary>
		/// Get Music Ranking Data..
		/// </summary>
		private MusicRankingItemView.Param GetMusicRankingData (short ranking)
		{
			// ranking is zero-based: slot 0 yields a row labelled 1, slot 99 a row labelled 100. A
			// null lookup yields a row with only the rank set and isEntry false.
			RankingUserInfo rankingData = MusicRankingControl.GetMusicRankingData (ranking);
			MusicRankingItemView.Param itemParam = new MusicRankingItemView.Param ();

			// 순위는 0부터 표시되는 정보이기 때문에 1을 추가.
			itemParam.ranking = (short)(ranking + 1);

			if (rankingData != null) {
				// Optional nation and profile codes map to icon paths; an absent code leaves the
				// path null.
				itemParam.nationPath = rankingData.nationCode != null ? NationDataWrapper.GetData (rankingData.nationCode.Value).IconImagePath : null;
				itemParam.profilePath = rankingData.profileCode != null ? ProfileDataWrapper.GetData (rankingData.profileCode.Value).IconImagePath : null;
				itemParam.nickname = rankingData.nickname;
				itemParam.score = rankingData.score.ToCommaSeparatedStringI ();

				// A favourite card whose objectId is 0 is handled like no card, so cardParam stays
				// null.
				if (rankingData.favoriteCard != null && rankingData.favoriteCard.objectId != 0L) {
					Card userCard = new Card (rankingData.favoriteCard);
					itemParam.cardParam = GetSmallCardViewData (userCard, userCard.Data.ArtistCode);
				} else {
					itemParam.cardParam = null;
				}

				itemParam.isEntry = true;	// 랭킹 표시되었는가?
			} else {
				itemParam.isEntry = false;
			}

			return itemParam;
		}

		/// <summary>
		/// Get HallOfFame Data..
		/// </summary>
		private HallOfFameItemView.Param GetHallOfFameData (short code)
		{
			// The display list is rebuilt for viewDifficult before indexing, so code is a position
			// in that list; the song's Code then keys the hall-of-fame record.
			MusicDataWrapper.UpdateDisplayList (this.viewDifficult);

			MusicDataWrapper.Data musicDispData = MusicDataWrapper.GetMusicDataAsDisplayIndex (code);
			HallOfFameInfo hallOfFameData = MusicRankingControl.GetHallOfFameData (musicDispData.Code);

			HallOfFameItemView.Param itemParam = new HallOfFameItemView.Param ();

			if (musicDispData != null) {
				itemParam.albumPath = musicDispData.Album.ImageSmallPath;
				itemParam.musicTitle = musicDispData.MusicName;
			}

			// A row counts as an entry only when the record and its user both exist; album and
			// title are still filled for non-entries.
			if (hallOfFameData != null && hallOfFameData.user != null) {
				itemParam.nationPath = hallOfFameData.user.nationCode != null ? NationDataWrapper.GetData (hallOfFameData.user.nationCode.Value).IconImagePath : null;
				itemParam.profilePath = hallOfFameData.user.profileCode != null ? ProfileDataWrapper.GetData (hallOfFameData.user.profileCode.Value).IconImagePath : null;
				itemParam.nickname = hallOfFameData.user.nickname;
				itemParam.score = hallOfFameData.user.score.ToCommaSeparatedStringI ();

				if (hallOfFameData.user.favoriteCard != null && hallOfFameData.user.favoriteCard.objectId != 0L) {
					Card userCard = new Card (hallOfFameData.user.favoriteCard);
					itemParam.cardParam = GetSmallCardViewData (userCard, userCard.Data.ArtistCode);
				} else {
					itemParam.cardParam = null;
				}

				itemParam.isEntry = true;	// 랭킹 표시되었는가?
			} else {
				itemParam.isEntry = false;
			}

			return itemParam;
		}

		/// <summary>
		/// With no card, builds a placeholder from the artist's empty image, grade N and level 0
		/// without sign, prism or grade images. Otherwise it returns ViewControl.GetCardSmallParam.
		/// </summary>
		private CardSmallView.Param GetSmallCardViewData (Card card, short atristCode)
		{
			if (card == null) {
				CardSmallView.Param cardData = new CardSmallView.Param ();
				ArtistDataWrapper.Data artistData = ArtistDataWrapper.GetData (atristCode);
				cardData.photoPath = artistData.EmptyImagePath;
				cardData.signPath = null;							// 사인 이펙트.
				cardData.prismPath = null;							// 프리즘 이펙트.
				cardData.gradePath = null;							// 카드 등급.
				cardData.useGrade = true;
				cardData.grade = CardGrade.N;
				cardData.level = 0;									// 표시되는 레벨.
				cardData.isPrism = false;								// 프리즘 이펙트가 있는가?
				cardData.isCover = false;							// 반투명 가리기.
				return cardData;
			} else {
				return ViewControl.GetCardSmallParam (card, false);
			}
		}


		/// <summary>
		/// Return Data..
		/// </summary>
		private RankingUserInfo GetRankingUserInfoData (short ranking, MusicRankingPopup.STATE state)
		{
			// For MusicRanking, ranking is the zero-based row slot; for HallOfFame, it is the
			// display index for viewDifficult. Returns null when the record or its user is
			// missing; any other state returns the new empty object.
			RankingUserInfo infoData = new RankingUserInfo ();

			switch (state) {
			case MusicRankingPopup.STATE.MusicRanking:
				infoData = MusicRankingControl.GetMusicRankingData (ranking);
				break;
			case MusicRankingPopup.STATE.HallOfFame:
				{
					// Rebuilt here as well, so the index resolves against the same list
					// GetHallOfFameData used to draw the row.
					MusicDataWrapper.UpdateDisplayList (this.viewDifficult);
					MusicDataWrapper.Data musicDispData = MusicDataWrapper.GetMusicDataAsDisplayIndex (ranking);
					HallOfFameInfo hallOfFameData = MusicRankingControl.GetHallOfFameData (musicDispData.Code);

					if (hallOfFameData != null && hallOfFameData.user != null) {
						infoData = MusicRankingControl.GetHallOfFameData (musicDispData.Code).user;
					} else {
						infoData = null;
					}
				}
				break;
			}

			return infoData;
		}

		/// <summary>
		/// Get NameCard Parameter..
		/// </summary>
		private NameCardView.Param GetNameCardParam (short ranking, MusicRankingPopup.STATE state, List<NameCardStatistics> statisticsList)
		{
			RankingUserInfo infoData = new RankingUserInfo ();

			// Looks the user up again from the current data rather than reusing the object found
			// at click time; a null result makes the name card not open.
			infoData = GetRankingUserInfoData (ranking, state);

			if (infoData == null) {
				return null;
			}

			NameCardView.Param nameCardData = new NameCardView.Param ();

			// 프로필..
			ProfileDataWrapper.Data profileData = infoData.profileCode != null ? ProfileDataWrapper.GetData (infoData.profileCode.Value) : null;

			// Profile, name and signature images stay unset when the user has no profile code.
			if (profileData != null) {
				nameCardData.profileImage = profileData.IconImagePath;
				nameCardData.nameImage = profileData.artistData.NameCardNameImagePath;
				nameCardData.signatureImage = profileData.artistData.NameCardSignImagePath;
			}


			nameCardData.nickname = infoData.nickname;
			// Title and star icon both come from the level table entry for infoData.level.
			nameCardData.userTitle = UserLevelDataWrapper.GetData(infoData.level).Title;
			nameCardData.condition = infoData.conditionMessage;
			nameCardData.levelIcon = UserLevelDataWrapper.GetData (infoData.level).StarType;
			nameCardData.level = infoData.level;

			NationDataWrapper.Data nationData = infoData.nationCode != null ? NationDataWrapper.GetData (infoData.nationCode.Value) : null;

			if (nationData != null) {
				nameCardData.nationImage = nationData.IconImagePath;
				nameCardData.nation = nationData.Name;
			}

			// Each statistic fills only the fields for its Type; null entries are skipped, and a
			// repeated type overwrites the earlier values.
			for (int i = 0; i < statisticsList.Count; i++) {
				NameCardStatistics statistics = statisticsList [i];
				if (statistics == null) {
					continue;
				}

				// 카드
				if (statisticsList [i].Type == StatisticsType.HighestCardLevel) {
					if (statisticsList [i].Card != null) {
						Card card = statisticsList [i].Card;
						nameCardData.card = ViewControl.GetCardLargeParam (card, true);
						nameCardData.bestCardName = card.Data.ArtistData.Name;
						// The card's grade name is inserted into a locale template.
						nameCardData.bestCardGrade = string.Format (LocaleControl.GetString (30800015L), card.Grade.ToString ());
					} else {
						nameCardData.card = null;
					}
				}

				// 최고 점수
				if (statisticsList [i].Type == StatisticsType.BestScore) {
					// Without an AlbumPath, title and score both take the same locale text.
					if (statisticsList [i].AlbumPath != null) {
						nameCardData.bestScoreScore = statisticsList [i].Count.ToCommaSeparatedStringI ();
						nameCardData.bestScoreAlbumImage = statisticsList [i].AlbumPath;
						nameCardData.bestScoreTitle = statisticsList [i].MusicName;
					} else {
						nameCardData.bestScoreAlbumImage = null;
						nameCardData.bestScoreTitle = LocaleControl.GetString (20403123L);
						nameCardData.bestScoreScore = LocaleControl.GetString (20403123L);
					}
				}

				// 플레이가 높은 곡.
				if (statisticsList [i].Type == StatisticsType.MostPlayedMusic) {
					if (statisticsList [i].AlbumPath != null) {
						// The play count gets thousands separators and is inserted into a locale
						// template; e.g. 1234 plays becomes "1,234" within that text.
						nameCardData.mostPlayCount = string.Format (LocaleControl.GetString (30800014L), statisticsList [i].Count.ToCommaSeparatedStringI ());
						nameCardData.mostPlayAlbumImage = statisticsList [i].AlbumPath;
						nameCardData.mostPlayTitle = statisticsList [i].MusicName;
					} else {
						nameCardData.mostPlayAlbumImage = null;
						nameCardData.mostPlayTitle = LocaleControl.GetString (20403123L);
						nameCardData.mostPlayCount = LocaleControl.GetString (20403123L);
					}
				}
			}

			return nameCardData;
		}

		/// <summary>
		/// Statistici NameCard Call..
		/// </summary>
		private void GetStatistics (MusicRankingPopup popup, short ranking, MusicRankingPopup.STATE state, long userObjectId)
		{
			// The ranking popup is hidden while statistics load; a null list shows it again and
			// stops there. Otherwise textures are queued, and the name card opens after
			// preloading.
			LoadingIndicator.Active (57);

			popup.Hide ();

			MusicRankingControl.GetStatistics (userObjectId, (int code, List<NameCardStatistics> list) => {

				LoadingIndicator.Complete ();
				if (list == null) {
					popup.Show ();
					return;
				}

				for (int i = 0; i < list.Count; i++) {
					NameCardStatistics statistics = list [i];
					if (statistics == null) {
						continue;
					}

					statistics.Preload ("MusicRanking");
				}

				LoadingIndicator.Active (1022);

				PreloadControl.PreloadTexture ("MusicRanking", delegate {
					
					NameCardPopup.Param param = new NameCardPopup.Param ();
					param.nameCardParam = GetNameCardParam (ranking, state, list);

					if (param.nameCardParam == null) {
						return;
					}

					// Closing the name card with any button shows the ranking popup again.
					Popup.OpenByScene ("Popup_NameCard", param, delegate(Popup pop, Popup.Result btn) {
						popup.Show ();
					}, delegate (Popup nameCardPopup) {

						// Completes the indicator raised before preloading once the name-card
						// popup has opened.
						LoadingIndicator.Complete ();

					});
				});

			});
		}
	}
}
