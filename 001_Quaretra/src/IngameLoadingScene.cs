using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.String;
using Ext.Collection;
using Ext.Collection.AntiGC;
using Quaretra.Network;
using Quaretra.Network.Model.Entity;
using SEQ;
using DownloadPath = Ext.Unity3D.Cdn.WWWFile.DownloadPath;

namespace Quaretra
{
	/**
	 * IngameScene 을 로딩하는 용도로 사용되는 씬.
	 */
	public partial class IngameLoadingScene : Scene
	{
		#region Enum
		public enum StateType
		{
			Main,
			LoadingAndNetwork,
			GoToIngame,
		}
		#endregion

		#region Global Data
		private IngameLoadingView	sceneView;
		#endregion

		public IngameLoadingScene() {}
		
		#region Scene
		protected override void OnPreload(Action callback) 
		{
			if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.Game)
			{
				PreloadControl.AddDownloadPath("Album", GameControl.SelectedMusic.Album.ImageLargePath);
				PreloadControl.PreloadTexture("Album", delegate() {	if(callback != null) callback();	});
			}
			else
			{
				if(callback != null) callback();
			}
		}
		protected override void OnOpen() 
		{	
			sceneView = (IngameLoadingView)SceneViewComponent;

			SleepTimeoutWrapper.SetNeverSleep();
			WWWFile.RemoveUnusedRamCacheAll();
			System.GC.Collect ();

			Mina.Wrapper.BgmPlayer.StopAll();
			
			if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
			{
				GameControl.SelectedMusicCode = GameControl.AutoSyncMusic;

				IngameView.EnableLeftHud = false;
				IngameView.EnableRightHud = false;
				IngameView.EnableMiss = true;
				IngameView.EnableJudgement = true;
				IngameView.EnableCoolbomb = true;
				IngameView.EnableCoolbombLong = true;
				IngameView.EnableNoteGuide = true;
				IngameView.EnableCardData = false;
				IngameView.EnableCardBonus = false;
				IngameView.EnableCardAction = true;
				IngameView.EnableCardChange = false;
				IngameView.EnableTopScore = false;
				IngameView.EnableMission = false;
				IngameView.EnableRaveAndGauge = false;
				IngameView.EnableRaveFx = false;
				IngameView.EnableRaveParticle = false;
				IngameView.EnableThemeBonus = false;
				IngameView.EnableAnalytics = true;
				IngameView.EnableNetwork = true;
				IngameView.IsSyncMode = true;
				IngameView.IsInvincible = true;
				IngameView.IsCustomMode = true;
				IngameView.IsGameSettingAutoSync = true;
				IngameView.IsLogin = LoginControl.IsLogined;
			}
			else
			{
				IngameView.EnableHud = true;
				IngameView.EnableLeftHud = true;
				IngameView.EnableRightHud = true;
				IngameView.EnableMiss = true;
				IngameView.EnableJudgement = true;
				IngameView.EnableCoolbomb = true;
				IngameView.EnableCoolbombLong = true;
				IngameView.EnableNoteGuide = true;
				IngameView.EnableCardData = true;
				IngameView.EnableCardBonus = true;
				IngameView.EnableCardAction = true;
				IngameView.EnableCardChange = true;
				IngameView.EnableTopScore = true;
				IngameView.EnableMission = true;
				IngameView.EnableRaveAndGauge = true;
				IngameView.EnableRaveFx = true;
				IngameView.EnableRaveParticle = true;
				IngameView.EnableThemeBonus = true;
				IngameView.EnableAnalytics = true;
				IngameView.EnableNetwork = true;
				IngameView.IsSyncMode = false;
				IngameView.IsInvincible = !TutorialControl.IsCompleted;
				IngameView.IsTutorialPlay = !TutorialControl.IsCompleted;
				IngameView.IsCustomMode = false;
				IngameView.IsGameSettingAutoSync = false;
				IngameView.IsLogin = LoginControl.IsLogined;
			}

			GameControl.OpenResults();
		}
		protected override void OnClose() 
		{
			SceneControl.IsUpdateGC = true;
		}
		protected override void OnLayout() 
		{
			LoadingIndicator.Complete();
			Fade.Close();

			TopView.Instance.Inactive();
			TopView.Instance.InactiveEffect();
			BackgroundImage.Instance.Inactive();

			SetStateMain();
		}

		#region State
		private void SetStateMain()
		{
			#region State
			SetState(StateType.Main);
			#endregion
			#region Layout
			if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.Game)
			{
				MusicDataWrapper.Data musicData = GameControl.SelectedMusic;

				IngameLoadingView.Param layoutParam = new IngameLoadingView.Param();
				layoutParam.albumPath = musicData.Album.ImageLargePath;
				layoutParam.albumName = musicData.Album.Name;
				layoutParam.musicName = musicData.MusicName;
				layoutParam.difficultIndex = (int)GameControl.SelectedDifficult;
				layoutParam.backgroundPath = musicData.BackgroundImagePath;
			
				layoutParam.loadingText = "Now Loading...";

				string worldRecordNickname = string.Empty;
				string worldRecordScore = string.Empty;

				RankingUserInfo selectMusicTopInfo = SelectMusicControl.GetSelectMusicTopInfo();
				if(selectMusicTopInfo != null)
				{
					worldRecordNickname = selectMusicTopInfo.nickname;
					worldRecordScore = selectMusicTopInfo.score.ToCommaSeparatedStringI(3); 

					layoutParam.isWorldRecordExist = true;
				}
				else
				{
					worldRecordNickname = LocaleControl.GetString(30100017L);
					worldRecordScore = "-";

					layoutParam.isWorldRecordExist = false;
				}
				layoutParam.worldRecordNickname = worldRecordNickname;
				layoutParam.worldRecordScore = worldRecordScore;

				string myRecordNickname = string.Empty;
				string myRecordScore = string.Empty;

				RankingUserInfo selectMusicMyInfo = SelectMusicControl.GetSelectMusicMyInfo();
				if(selectMusicMyInfo != null)
				{
					myRecordNickname = UserControl.Nickname;
					myRecordScore = selectMusicMyInfo.score.ToCommaSeparatedStringI(3);

					layoutParam.isMyRecordExist = true;
				}
				else
				{
					myRecordNickname = LocaleControl.GetString(30100017L);
					myRecordScore = "-";

					layoutParam.isMyRecordExist = false;
				}
				layoutParam.myRecordNickname = myRecordNickname;
				layoutParam.myRecordScore = myRecordScore;

				sceneView.ShowGeneralLayout(layoutParam);
			}
			else if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
			{
				string comment = string.Empty;

				if(IngameView.IsTutorialPlay == true)
				{
					comment = LocaleControl.GetString(20102040L);
				}
				else
				{
					comment = LocaleControl.GetString(20102041L);
				}

				sceneView.ShowSyncLayout(comment);
			}
			#endregion
			#region Callback
			waitTimer = Time.time;
			AddStateTask
			(
				delegate()
				{
					
					bool timeover = false;
					// 해당 레이아웃 이 전부 생성 되었는지 체크.
					if(sceneView.IsDoneHierarchy == true)
					{
						timeover = true;
					}
					// 해당 시간 이상 경과하면 전환.
					else if(5.0f < Time.time - waitTimer)
					{
						timeover = true;
					}

					if(timeover == true || GameControl.PlayMode != GameControl.PLAYMODE_TYPE.Game)
					{
						Fade.Close();
						LoadingIndicator.Complete();

						SetStateLoadingAndNetwork();
					}
				}
			);
			#endregion
		}
		private void SetStateLoadingAndNetwork()
		{
			#region State
			SetState(StateType.LoadingAndNetwork);
			#endregion
			#region Layout
			ClearProgress();
			sceneView.StartProgress();
			#endregion
			#region Task
			PresenterFactory.Open
			(
				PresenterFactory.Type.InstallMusic,
				null,
				delegate(IPresenter.Result installRes)
				{
					if(installRes.isOk == true)
					{
						#region StageStart
						if(GameControl.PlayMode != GameControl.PLAYMODE_TYPE.Game)
						{
							isNetworkDone = true;
						}
						else
						{
							isNetworkDone = false;

							bool onlyTracePlay = false;
							if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.Game && TutorialControl.IsCompleted == true)
							{
								onlyTracePlay = true;
							}
							GameControl.StageStart
							(
								delegate (int result)
								{
									switch(result)
									{
										case 1000:
											isNetworkDone = true;

											ReproControl.TrackPlay(GameControl.SelectedDifficult);
											break;
										case -9013:
										case -9012:
											{
												OpenHeadphoneEventNotMacthParameterPopup(
													delegate ()
													{
														// IMPORTANT : 직접 임포트 호출.
														// ( 계정 및 보유 코인 임포트 )
														Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.headphone", null);
														Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.store.user.headphone", null);

														LoadingIndicator.Active(2031);
														SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby, false);
													}
												);

											}
											break;
										default:
											ApiExceptControl.Except(0);
											break;
									}
								},
								onlyTracePlay
							);
						}
						#endregion
						#region LoadingAndNetwork Task
						CancellableSignal signal = new CancellableSignal(
							delegate ()
							{
								return SceneControl.SceneId != SceneControl.SCENE_TYPE.IngameLoading;
							},
							null,
							1);
						CoroutineTaskManager.AddTask(OnLoading(signal));
						#endregion
						#region Callback
						AddStateTask
						(
							delegate()
							{
								sceneView.UpdateProgress(Progress);
							}
						);
						#endregion
					}
					else if(installRes.isOk == false)
					{
						// 에셋 없이 돌입했다면 이때 이미 패치가 들어온 상태 입니다.
						// 변화를 바로 설정 시켜 줍니다. 
						if(LocalConfig.ENABLE_STREAMING_MODE == true)
						{
							AssetPathControl.EmptySoundDirectory();
						}

						TopView.Instance.PlayConsumeTicket
						(
							UserControl.Headphone,
							delegate ()
							{
								SceneControl.OpenScene(SceneControl.SCENE_TYPE.SelectMusic);
							},
							delegate ()
							{
							}
						);
					}
				}
			);
			#endregion
		}
		private Popup OpenHeadphoneEventNotMacthParameterPopup(Action callback = null) 
		{
			MessagePopup.Param param = new MessagePopup.Param();
			param.title = LocaleControl.GetString(6100L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
			param.message = LocaleControl.GetString(6100L, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
			param.btnOkText = LocaleControl.GetString(6100L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);

			return Popup.Open("Popup_Notice_1Btn", param, 
				delegate(Popup pop, Popup.Result btn)
				{
					if(callback != null)
					{
						callback();
					}
				}
			);
		}
		#endregion

		#region Data / Task
		private struct LoadingData
		{
			public float 	progressEnd;
			public Func<IEnumerator> func;

			public LoadingData(float p, Func<IEnumerator> f)
			{
				progressEnd = p;
				func = f;
			}
		}
		#region Suport / Progress
		public static IngameLoadingDatas	Datas = new IngameLoadingDatas();

		private float	Progress
		{
			get
			{
				return progressBegin + (progressSubTask * (progressNext - progressBegin));
			}
		}

		private float	progressBegin;
		private float	progressNext;
		// 일반 작업.
		private float	progressSubTask;
		// 네트워크 작업.
		private bool	isNetworkDone;
		// 리소스 로딩 시트 정보값.
		private int		cardTextureStart;
		private int		gradeTextureStart;
		private int		signTextureStart;
		private int		prismTextureStart;


		// 최초 텍스쳐 로딩 시간을 체크, 로딩 레이아웃 생성을 기다립니다.
		private float	waitTimer;


		private void		ClearProgress()
		{
			progressBegin		= 0.0f;
			progressNext		= 0.0f;
			progressSubTask		= 0.0f;
		}
		private void		SetupProgress(float progressNext)
		{
			progressBegin		= Progress;
			this.progressNext	= progressNext;
			progressSubTask		= 0.0f;
		}
		private void		UpdateSubProgress(float subProgress)
		{
			this.progressSubTask	= Mathf.Clamp01(subProgress);
		}
		#endregion
		#region Loading
		private IEnumerator	OnLoading(CancellableSignal signal)
		{
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();

			// 시작전 종료되었는지 확인.
			if(CancellableSignal.IsCanceled(signal) == true)	yield break;
			while(Quaretra.Network.Client.instance.isPaused == true)
			{
				yield return null;
				if(CancellableSignal.IsCanceled(signal) == true)	yield break;
			}

			float time			= Time.time;
			float delayManual	= 4.0f;
			float atsValue		= 0.025f;

			MusicDataWrapper.Data		music	= GameControl.SelectedMusic;
			Album						album	=	GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync 
													?
													InventoryControl.GetAlbum(music.Code)
													:
													SelectMusicControl.GetAlbumData(music.Album, music.Code);

			// 캐시할 텍스쳐를 관리할 리스트.
			List<WWWFile.Result> loadTextureList	= new List<WWWFile.Result>(32);

			// NOTICE : ATS 가속 방식 적용, 로딩 할 리스트를 만들어 동적인 진행 값을 사용합니다.
			LinkedList<LoadingData>	tasks	= new LinkedList<LoadingData>();
			tasks.AddLast(new LoadingData(0.025f,	() => {	return	OnLoading_0_Texture_Request			(wfef, signal, music, album, loadTextureList);	}));
			tasks.AddLast(new LoadingData(0.2f,		() => {	return	OnLoading_1_LoadScene					(wfef, signal);	}));
			tasks.AddLast(new LoadingData(0.35f,	() => {	return	OnLoading_2_Texture_WaitAndBind			(wfef, signal, loadTextureList);	}));
			tasks.AddLast(new LoadingData(0.37f,	() => {	return	OnLoading_ArtistTexture					(wfef, signal, album);	}));
			tasks.AddLast(new LoadingData(0.375f,	() => {	return	OnLoading_3_CardTexture_RandomSorting	(wfef, signal, album);	}));
			tasks.AddLast(new LoadingData(0.6f,		() => {	return	OnLoading_5_SoundFx						(wfef, signal);	}));
			tasks.AddLast(new LoadingData(0.7f,		() => {	return	OnLoading_6_Bgm							(wfef, signal, music);	}));
			tasks.AddLast(new LoadingData(0.725f,	() => {	return	OnLoading_7_SeqContext					(		signal, music);	}));
			tasks.AddLast(new LoadingData(0.75f,	() => {	return	OnLoading_8_SeqSequencer				(		signal);	}));
			tasks.AddLast(new LoadingData(0.76f,	() => {	return	OnLoading_9_NoteCapacity				(		signal);	}));
			tasks.AddLast(new LoadingData(0.775f,	() => {	return	OnLoading_10_PlayNotes					(wfef, signal);	}));
			tasks.AddLast(new LoadingData(0.78f,	() => {	return	OnLoading_10_2_SpecialNotes				(		signal, album);	}));
			tasks.AddLast(new LoadingData(0.79f,	() => {	return	OnLoading_11_LongNotes					(wfef, signal);	}));
			tasks.AddLast(new LoadingData(0.8f,		() => {	return	OnLoading_12_IngameData					(wfef, signal, album);	}));
			tasks.AddLast(new LoadingData(0.85f,	() => {	return	OnLoading_13_AutoSyncObject				(wfef, signal);	}));
			// 로딩 완료 UI 용 타임.
			tasks.AddLast(new LoadingData(0.9f,		() =>	{	return	OnLoading_14_Wait						(wfef, signal);	}));
			// 최종.
			tasks.AddLast(new LoadingData(0.95f,	() =>	{	return	OnLoading_N_FinalCleanup				(wfef, signal, time, delayManual);	}));

			// 리스트를 모두 사용할때까지 반복.
			IEnumerator	task	= null;
			while(0 < tasks.Count)
			{
				LoadingData	data	= tasks.First.Value;
				tasks.RemoveFirst();

				float nextProgressTarget	= data.progressEnd;
				float nextProgressPrev		= atsValue;
				if(tasks.Count == 0)
				{
					nextProgressPrev		= 0.95f;
				}
				atsValue	= MathHelper.CalculateATS(time, delayManual, nextProgressTarget, nextProgressPrev);
				SetupProgress(atsValue);

				task		= data.func();
				while(task.MoveNext() == true)
				{
					yield return task.Current;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					while(Quaretra.Network.Client.instance.isPaused == true)
					{
						yield return null;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
				}

				// 각 로딩 함수별 종료 점검.
				if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				while(Quaretra.Network.Client.instance.isPaused == true)
				{
					yield return null;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
			}

			// NOTE : 목표지점을 0.95 까지 만들어줍니다.
			SetupProgress(0.95f);
			while(isNetworkDone == false)
			{
				yield return null;

				if(CancellableSignal.IsCanceled(signal) == true)	yield break;

				float nextProgressTarget	= 0.99f;
				atsValue	= MathHelper.CalculateATS(time, delayManual, nextProgressTarget, atsValue);
				SetupProgress(atsValue);

				do
				{
					yield return null;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused == true);
			}

			SetupProgress(1.00f);
			yield return null;

			if(CancellableSignal.IsCanceled(signal) == true)	yield break;

			SetStateGoToIngame();
		}
		// Main ( :Load texture : request ).
		private IEnumerator OnLoading_0_Texture_Request(WaitForEndOfFrame wfef, CancellableSignal signal, MusicDataWrapper.Data music, Album album, List<WWWFile.Result> loadTextureList)
		{
			{
				Datas.LoadedMissionValue	= GameControl.GetGoalsValue(music, GameControl.SelectedDifficult);
			}

			// NOTICE:best quality
			{
				DownloadPath	path = null;

				for(int i = 0; i < album.Data.MemberCount; ++i)
				{
					ArtistDataWrapper.Data	data = album.Artists[i];
					path = data.IngameArtistPath;
					loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations()));

					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}
			// NOTICE:best quality
			cardTextureStart	= loadTextureList.Count;
			if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
			{
				for(int i = 0; i < GameControl.AutoSyncCards.Length; ++i)
				{
					short			cardCode	= GameControl.AutoSyncCards[i];
					CardDataWrapper.Data	card	= CardDataWrapper.GetData(cardCode);
					DownloadPath	path		= card != null ? card.SmallImagePath : null;
					loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations()));
				}
			}
			else
			{
				for(int i = 0; i < album.Data.MemberCount; ++i)
				{
					Card card	= album.Cards[i];
					// 카드 비우기 슬롯 용 이미지 대응.
					DownloadPath path	= card != null ? card.Data.SmallImagePath : album.Artists[i].EmptyImagePath;
					loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations()));

					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}

			// NOTICE:best quality
			gradeTextureStart	= loadTextureList.Count;
			if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
			{
				for(int i = 0; i < GameControl.AutoSyncCards.Length; ++i)
				{
					short			cardCode	= GameControl.AutoSyncCards[i];
					CardDataWrapper.Data	card	= CardDataWrapper.GetData(cardCode);
					DownloadPath	path		= card != null ? card.ThemeTypeSmallData.GetImagePath(CardGrade.C) : null;
					loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations()));
				}
			}
			else
			{
				for(int i = 0; i < album.Data.MemberCount; ++i)
				{
					Card card	= album.Cards[i];
					DownloadPath path	= card != null ? card.Data.ThemeTypeSmallData.GetImagePath(card.Grade) : null;
					loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations()));

					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}

			// NOTICE:best quality
			signTextureStart	= loadTextureList.Count;
			{
				for(int i = 0; i < album.Data.MemberCount; ++i)
				{
					Card	card	= album.Cards[i];
					DownloadPath	path	= card != null ? card.Data.BadgeData != null ? card.Data.BadgeData.BadgeImageSmallPath : null : null;
					loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations()));

					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}

			// NOTICE:best quality
			prismTextureStart	= loadTextureList.Count;
			{
				for(int i = 0; i < album.Data.MemberCount; ++i)
				{
					Card card	= album.Cards[i];
					DownloadPath path	= card != null ? card.Data.PrismData != null ? card.Data.PrismData.PrismImageSmallPath : null : null;
					loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations()));

					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}

			// 앨범 : 배경 이미지, 다운로드. ( 별도 사용 )
			if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
			{
				ExtraResourceDataWrapper.Data extraData	= ExtraResourceDataWrapper.GetData(ExtraResourceCodes.AUTO_SYNC);
				DownloadPath	path	= extraData.DownloadPath;
				loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations(), 0));
			}
			else
			{
				DownloadPath	path	= music.BackgroundImagePath;
				loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(path.Type(), path.FilePath(), path.Version(), path.Locations(), 0));
			}

			// NOTICE:best quality
			DownloadPath	icon	= CollectEventControl.GetCollectEventItemIconPath();
			DownloadPath	iconPath = icon != null ? icon : null;
			loadTextureList.Add(WWWFile.LoadFrom_File_or_Location(iconPath.Type(), iconPath.FilePath(), iconPath.Version(), iconPath.Locations()));
		}

		private IEnumerator OnLoading_1_LoadScene(WaitForEndOfFrame wfef, CancellableSignal signal)
		{
			///////////////////////////////////////////////////
			// Task : Asset Setup.
			///////////////////////////////////////////////////
			AsyncOperation asyncOper	= SceneManager.LoadSceneAsync("IngameLoadingAsyncResources", LoadSceneMode.Additive);
			do
			{
				yield return wfef;
				if(CancellableSignal.IsCanceled(signal) == true)	yield break;
			}
			while
			(
				Quaretra.Network.Client.instance.isPaused == true
				||
				asyncOper.isDone == false
			);

			Datas.LoadedIngameResources	= GameObject.Find ("IngameLoadingAsyncResources").GetComponent<IngameLoadingAsyncResources>();
		}

		private IEnumerator OnLoading_2_Texture_WaitAndBind(WaitForEndOfFrame wfef, CancellableSignal signal, List<WWWFile.Result> loadTextureList)
		{
			Int32 curLoadCount	= 0;
			UIAtlas		atlas	= Datas.LoadedIngameResources.IngameAtlas4;

			Texture2D cardAtlasTexture	= atlas.texture as Texture2D;	
			Color32[] atlasPixels		= cardAtlasTexture.GetPixels32();
			Int32 atlasWidth			= cardAtlasTexture.width;
			Int32 atlasHeight			= cardAtlasTexture.height;
			
			Int32 x				= 0;
			Int32 y				= 0;
			// NOTICE Distinguish between songs screen image resolution size.
			Int32 artistW		= 476;
			Int32 artistH		= 155;
			Int32 cardW			= 85;
			Int32 cardH			= 120;
			Int32 gradeW		= 120;
			Int32 gradeH		= 160;
			Int32 signW			= 44;
			Int32 signH			= 37;
			Int32 prismW		= 93;
			Int32 prismH		= 130;
			Int32 collectW		= 131;
			Int32 collectH		= 130;
			
			do
			{
				curLoadCount	= 0;

				for(int i = 0; i < loadTextureList.Count; ++i)
				{
					WWWFile.Result	ret			= loadTextureList[i];
					if(ret == null)
					{
						// 이미 처리 됨.
						++curLoadCount;
						continue;
					}

					if(ret.Value.IsDone == true)
					{
						if(ret.Value.IsSucceed == true)
						{
							Texture2D tex2D	= ret.Value.Texture;

							// 마지막 카운트는 콜렉션 이 되고,
							// NOTICE:best quality
							if(loadTextureList.Count - 1 == i)
							{
								String	sprCollectId	= "collect_icon";
								UIAtlas.Sprite spr		= atlas.GetSprite(sprCollectId);
								Rect collectOuter		= spr.outer;
								x	= Mathf.RoundToInt(collectOuter.xMin);
								y	= atlasHeight - Mathf.RoundToInt(collectOuter.yMax);

								Color32[] texPixels	= tex2D.GetPixels32();
								ImageMerger.SetPixels32_src32(
									atlasPixels, atlasWidth, x, y, collectW, collectH, 
									texPixels, 0, 0, tex2D.width);

							}
							// 다음 카운트는 BG 가되고,
							else if(loadTextureList.Count - 2 == i)
							{
								Datas.LoadedBG		= tex2D;
							}
							// 나머지는 card == 아트웍, signTextureStart : prismTextureStart.
							else if(prismTextureStart <= i)
							{
								String	sprId	= string.Format("p{0:D2}", (i - prismTextureStart));
								UIAtlas.Sprite spr	= atlas.GetSprite(sprId);
								Rect outer			= spr.outer;
								x	= Mathf.RoundToInt(outer.xMin);
								y	= atlasHeight - Mathf.RoundToInt(outer.yMax);

								Color32[] texPixels	= tex2D.GetPixels32();
								ImageMerger.SetPixels32_src32(
									atlasPixels, atlasWidth, x, y, prismW, prismH, 
									texPixels, 0, 0, tex2D.width);
							}

							else if(signTextureStart <= i)
							{
								
								String	sprId	= string.Format("s{0:D2}", (i - signTextureStart));
								UIAtlas.Sprite spr	= atlas.GetSprite(sprId);
								Rect outer			= spr.outer;
								x	= Mathf.RoundToInt(outer.xMin);
								y	= atlasHeight - Mathf.RoundToInt(outer.yMax);

								Color32[] texPixels	= tex2D.GetPixels32();
								ImageMerger.SetPixels32_src32(
									atlasPixels, atlasWidth, x, y, signW, signH, 
									texPixels, 0, 0, tex2D.width);
							}
							else if(gradeTextureStart <= i)
							{

								String	sprId	= string.Format("g{0:D2}", (i - gradeTextureStart));
								UIAtlas.Sprite spr	= atlas.GetSprite(sprId);
								Rect outer			= spr.outer;
								x	= Mathf.RoundToInt(outer.xMin);
								y	= atlasHeight - Mathf.RoundToInt(outer.yMax);

								Color32[] texPixels	= tex2D.GetPixels32();
								ImageMerger.SetPixels32_src32(
									atlasPixels, atlasWidth, x, y, gradeW, gradeH, 
									texPixels, 0, 0, tex2D.width);
							}
							else if(cardTextureStart <= i)
							{
								String	sprId	= string.Format("c{0:D2}", (i - cardTextureStart));
								UIAtlas.Sprite spr	= atlas.GetSprite(sprId);
								Rect outer			= spr.outer;
								x	= Mathf.RoundToInt(outer.xMin);
								y	= atlasHeight - Mathf.RoundToInt(outer.yMax);

								Color32[] texPixels	= tex2D.GetPixels32();
								ImageMerger.SetPixels32_src32(
									atlasPixels, atlasWidth, x, y, cardW, cardH, 
									texPixels, 0, 0, tex2D.width);
							}
							// 나머지는 아티스트 이미지.
							else
							{
								String	sprId	= string.Format("a{0:D2}", i);
								UIAtlas.Sprite spr	= atlas.GetSprite(sprId);
								Rect outer			= spr.outer;
								x	= Mathf.RoundToInt(outer.xMin);
								y	= atlasHeight - Mathf.RoundToInt(outer.yMax);

								Color32[] texPixels	= tex2D.GetPixels32();
								ImageMerger.SetPixels32_src32(
									atlasPixels, atlasWidth, x, y, artistW, artistH, 
									texPixels, 0, 0, tex2D.width);
							}
						}

						// Texture 는 atlas 에 저장 되었습니다, 기존 데이터는 삭제.
						loadTextureList[i].Close();
						loadTextureList[i]	= null;
						++curLoadCount;

						UpdateSubProgress((float)curLoadCount / (float)loadTextureList.Count);
				
						// 텍스쳐 1개당 1프레임 체감 .. ( 의도적 텀 )
						do
						{
							yield return wfef;
							if(CancellableSignal.IsCanceled(signal) == true)	yield break;
						}
						while(Quaretra.Network.Client.instance.isPaused == true);
					}
				}

				UpdateSubProgress((float)curLoadCount / (float)loadTextureList.Count);

				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused == true);
			}
			while(curLoadCount != loadTextureList.Count);

			// Atlas 에 재구성된 텍스쳐를 적용 합니다.
			cardAtlasTexture.SetPixels32(atlasPixels);
			cardAtlasTexture.Apply();

			// 텍스쳐를 모두 사용했으므로, 비우기 합니다.
			loadTextureList.Clear();

			// 메모리 정리.
			UnityExtension.UnloadUnusedAndGC();
		}

		//아티스트 스프라이트 로드
		private IEnumerator OnLoading_ArtistTexture(WaitForEndOfFrame wfef, CancellableSignal signal, Album album)
		{
			Int32 count	= album.Artists.Count;
			Datas.LoadedArtistAtlasSprites.Clear();

			StringBuilder sbCard    = new StringBuilder(16);
			{
				sbCard.Append('a');
			}

			for(int i = 0; i < count; ++i)
			{
				sbCard.Length	 = 1;
				sbCard.Append(i.ToString("D2"));
				String cardSprName	 = sbCard.ToString();

				UIAtlas.Sprite spr		= Datas.LoadedIngameResources.IngameAtlas4.GetSprite(cardSprName);
				Datas.LoadedArtistAtlasSprites.Add(spr);

				UpdateSubProgress((float)i / (float)count);

				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused == true);
			}
		}
		
		private IEnumerator OnLoading_3_CardTexture_RandomSorting(WaitForEndOfFrame wfef, CancellableSignal signal, Album album)
		{
			Int32 cardCount	= 0;

			Datas.LoadedRaveBonus	= album.ThemeLevel;

			{
				Datas.LoadedCardList.Clear();

				cardCount	= album.Data.MemberCount;
				for(int i = 0; i < cardCount; ++i)
				{
					// 실제 카드 데이터만 이전 합니다.
					Card card	= album.Cards[i];
					if(card != null)
					{
						IngameView.IngameCard ingameCard = new IngameView.IngameCard();
						ingameCard.Grade		= (int)card.Grade;
						ingameCard.Level		= card.Level;
						ingameCard.Score		= card.Score;
						ingameCard.Energy		= card.Energy;
						ingameCard.IsPrism		= card.IsPrism;
						ingameCard.IsSign		= card.IsSign;
						ingameCard.IsRaveBonusEffect
												= album.ThemeData != null ? album.ThemeData.Code == card.Data.ThemeData.Code : false;

						Datas.LoadedCardList.Add(ingameCard);
					}
					// 뒤에 카드가 비워져 있을수도 있다.
					else
					{
						Datas.LoadedCardList.Add(null);
					}
				}
			}

			{
				Datas.LoadedCardRandomList.Clear();
				for(int i = 0 ; i < cardCount; ++i)
				{
					Datas.LoadedCardRandomList.Add(i);
				}
				Datas.LoadedCardRandomList.Sort(
					delegate (int l, int r) 
					{
						return UnityEngine.Random.Range(-1, 2);
					}
				);
			}

			{
				StringBuilder sbCard	= new StringBuilder(16);
				{
					sbCard.Append('c');
				}

				Datas.LoadedCardAtlasSprites.Clear();
				for(int i = 0; i < cardCount; ++i)
				{
					sbCard.Length	 = 1;
					sbCard.Append(i.ToString("D2"));

					String cardSprName	 = sbCard.ToString();
					UIAtlas.Sprite spr		= Datas.LoadedIngameResources.IngameAtlas4.GetSprite(cardSprName);
					Datas.LoadedCardAtlasSprites.Add(spr);

					UpdateSubProgress((float)i / (float)cardCount);

					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}
			{
				StringBuilder sbCard	= new StringBuilder(16);
				{
					sbCard.Append('g');
				}	
				
				Datas.LoadedTierAtlasSprites.Clear();
				for(int i = 0; i < cardCount; ++i)
				{
					sbCard.Length	 = 1;
					sbCard.Append(i.ToString("D2"));
					String cardSprName	 = sbCard.ToString();

					UIAtlas.Sprite spr		= Datas.LoadedIngameResources.IngameAtlas4.GetSprite(cardSprName);
					Datas.LoadedTierAtlasSprites.Add(spr);

					UpdateSubProgress((float)i / (float)cardCount);

					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}
			{

				StringBuilder sbCard	= new StringBuilder(16);
				{
					sbCard.Append('s');
				}
				Datas.LoadedSignAtlasSprites.Clear();
				for(int i = 0; i < cardCount; ++i)
				{
					sbCard.Length	 = 1;
					sbCard.Append(i.ToString("D2"));
					String cardSprName	 = sbCard.ToString();

					UIAtlas.Sprite spr		= Datas.LoadedIngameResources.IngameAtlas4.GetSprite(cardSprName);
					Datas.LoadedSignAtlasSprites.Add(spr);

					UpdateSubProgress((float)i / (float)cardCount);

					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}
			{
				StringBuilder sbCard	= new StringBuilder(16);
				{
					sbCard.Append('p');
				}
				Datas.LoadedPrismAtlasSprites.Clear();
				for(int i = 0; i < cardCount; ++i)
				{
					sbCard.Length	 = 1;
					sbCard.Append(i.ToString("D2"));
					String cardSprName	 = sbCard.ToString();

					UIAtlas.Sprite spr		= Datas.LoadedIngameResources.IngameAtlas4.GetSprite(cardSprName);
					Datas.LoadedPrismAtlasSprites.Add(spr);

					UpdateSubProgress((float)i / (float)cardCount);

					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}
		}

		// NOTICE : sound fx base volume 을 0.5 로.
		private void 		OnLoading_5_SoundFx_Func(String	soundId)
		{
			Mina.MiniAudio	sound = Mina.MiniAudio.OpenOneshot(Ext.String.MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX + soundId), false);
			sound.Play(0.0f, 0.5f);

			Datas.LoadedIngameSfxs.Add(sound);
		}
		private IEnumerator OnLoading_5_SoundFx(WaitForEndOfFrame wfef, CancellableSignal signal, params object[] param)
		{
			Datas.LoadedIngameSfxs	= new FastArray<Mina.MiniAudio>(11);

			// 순서는 중요하지 않습니다.
			Action[] funcs	=
			{
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_RAVE_1_INGAME);	},
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_RAVE_2_INGAME);	},
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_RAVE_3_INGAME);	},
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_RAVE_4_INGAME);	},
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_MISS_INGAME);		},
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_PAUSE);					},
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_RESUME_BEEP);		},
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_BUTTON_NORMAL);	},
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_BUTTON_CANCEL);	},
				delegate()	{	OnLoading_5_SoundFx_Func(AssetPathControl.SOUND_GAMEOVER_INGAME);	}
			};

			for(int i = 0 ; i < funcs.Length; ++i)
			{
				funcs[i]();

				UpdateSubProgress((float)(i + 1) / (float)funcs.Length);

				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused == true);
			}
		}
		private IEnumerator OnLoading_6_Bgm(WaitForEndOfFrame wfef, CancellableSignal signal, MusicDataWrapper.Data music)
		{
			// NOTICE : BGM 을 로딩합니다.
			String	audioUri		= GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync
										? Ext.String.MakeFileUri.Rebuild(String.Format("{0}/sync/sync.a.bytes", 
                                                                                   Application.streamingAssetsPath))
										: WWWFile.DownloadPath.GetFileInstalledUri(music.SoundDownloadPath);

			Boolean	isAudioLoadCompleted	= false;
			Exception audioLoadingException	= null;

			Thread thread = new Thread(
				delegate ()
				{
					try
					{
						Datas.LoadedAudio	= Mina.MiniAudio.OpenOneshot(audioUri, false);
						if(LocalConfig.ENABLE_STREAMING_MODE == true)
						{
							AssetPathControl.EmptySoundDirectory();
						}
					}
					catch(Exception ex)
					{
						audioLoadingException	= ex;
					}
					isAudioLoadCompleted	= true;
				}
			);
			thread.Start();

			// 로딩 중에는 시간 기준으로 프로그레스를 진행합니다.
			float audioLoadingStart = Time.time;
			float dummyAudioLoadingTime = 3.0f;
			while(isAudioLoadCompleted == false)
			{
				UpdateSubProgress(Mathf.Clamp01( (Time.time - audioLoadingStart) / dummyAudioLoadingTime) );

				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused == true);
			}

			if(audioLoadingException != null)
			{
				Log.Info("[Error] IngameLoadingScene OnLoading_6_Bgm : Failed: " + audioLoadingException.Message);

				// BGM 없이 게임을 시작하지 않도록 곡 선택으로 돌아갑니다.
				Datas.Clear();
				SceneControl.OpenScene(SceneControl.SCENE_TYPE.SelectMusic);
				while(CancellableSignal.IsCanceled(signal) == false)
				{
					yield return wfef;
				}
				yield break;
			}
		}
		
		private IEnumerator OnLoading_7_SeqContext(CancellableSignal signal, MusicDataWrapper.Data music)
		{
			// SEQ 파일 로딩.
			try
			{
				Datas.LoadedContext		= new SeqContext();

				String	seqFile = GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync
						? Ext.String.MakeFileUri.Rebuild(String.Format("{0}/sync/sync.seq", 
                                                                   UnityEngine.Application.streamingAssetsPath))
						: WWWFile.DownloadPath.GetFileInstalledUri(music.SeqDownloadPath(GameControl.SelectedDifficult));

				Datas.LoadedContext.OpenFromUri(seqFile);
			}
			catch(Exception ex)
			{
				ExceptionControl.Except("AA427B90-EB3E-48B5-A6EC-36B27C509B09", ex);
			}
			yield break;
		}
		private IEnumerator OnLoading_8_SeqSequencer(CancellableSignal signal)
		{
			// SEQ 파일 로딩 (2).
			try
			{

				Datas.LoadedSequencer    = new SeqSequencer();
				Datas.LoadedSequencer.Open(Datas.LoadedContext, 0, 256);

			}
			catch(Exception ex)
			{
				ExceptionControl.Except("2A386E5A-8906-46EA-A15E-C880F8BE8870", ex);
			}
			yield break;
		}

		private unsafe void OnLoading_9_NoteCapacity_UnsafeCode()
		{
			Datas.LoadedSequenceInfo    = *Datas.LoadedContext.Info;
			Datas.LoadedTempo			= *Datas.LoadedContext.GetTempo(0);

			Datas.LoadedNotes			= new FastArray<Note>(Datas.LoadedSequenceInfo.eventCount);
			Datas.LoadedBottomNotes		= new CachedList<Note>(Datas.LoadedSequenceInfo.eventCount);
			Datas.LoadedLongNotes		= new CachedList<LongNoteInfo>(Mathf.Max(4, Datas.LoadedSequenceInfo.eventCount / 2));
			Datas.LoadedSingleNotes		= new FastArray<Note>(Datas.LoadedSequenceInfo.eventCount);

			// Resize
			Datas.LoadedNotes.Resize(Datas.LoadedSequenceInfo.eventCount);

		}
		private IEnumerator OnLoading_9_NoteCapacity(CancellableSignal signal)
		{
			// music event 는 note 에 포함 되지 않음.
			Datas.LoadedPlayNoteCount= 0;
			Datas.NoteScale			= GameControl.NoteScale;

			try
			{
				OnLoading_9_NoteCapacity_UnsafeCode();
			}
			catch(Exception ex)
			{
				ExceptionControl.Except("056FC902-F9F2-4307-B773-B38A567D19B7", ex);
			}

			yield break;
		}


		private void OnLoading_10_PlayNotes_UnsafeCode_Step1(Boolean[] usedChannels)
		{
			if(Datas.LoadedSequenceInfo.type == 113)
			{
				usedChannels[0] = usedChannels[1] = usedChannels[2] = 
					usedChannels[3] = usedChannels[4] = usedChannels[5] = 
					usedChannels[6] = usedChannels[7] = usedChannels[8] =
					usedChannels[9] = usedChannels[10] = usedChannels[11] = usedChannels[12] = true;
			}
			else if(Datas.LoadedSequenceInfo.type == 107)
			{
				usedChannels[0] = usedChannels[2] = usedChannels[4] = 
					usedChannels[6] = usedChannels[8] = usedChannels[10] = usedChannels[12] = true;
			}
			else
			{
				usedChannels[0] = usedChannels[4] = usedChannels[8] =
					usedChannels[12] = true;
			}
		}
		private IEnumerator OnLoading_10_PlayNotes(WaitForEndOfFrame wfef, CancellableSignal signal)
		{
			Boolean[]	usedChannels = new Boolean[13];

			OnLoading_10_PlayNotes_UnsafeCode_Step1(usedChannels);

			float noteSync	= IngameView.NoteSyncSec;
			float cali		= IngameView.CalibrationSec;

			for(int i = 0;	i <  Datas.LoadedSequenceInfo.eventCount; ++i)
			{
				OnLoading_10_PlayNotes_UnsafeCode_Step2(usedChannels, i, noteSync, cali);

				// NOTICE best Quality
				if(i % 20 == 0)
				{
					UpdateSubProgress((float)i / (float)Datas.LoadedSequenceInfo.eventCount);
					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}
		}
		// spec in note
		private IEnumerator OnLoading_10_2_SpecialNotes(CancellableSignal	signal, Album album)
		{
			if(GameControl.PlayMode != GameControl.PLAYMODE_TYPE.AutoSync)
			{
				// 단일 노트에 특수 노트를 설정합니다.
				List<Note> selectedSpecials = new List<Note>();
				int[] specialLengths		= new int[7];
				{
					int[] probabilities	= new int[7];
					for(int i = 0; i < album.MemberCount;   ++i)
					{
						probabilities[i]	= 1;
					}
				
					// 셀렉트해야하는 노트 개수.
					int specialCountTotal	= 0;
					{
						switch(GameControl.SelectedDifficult)
						{
						case Difficult.EASY:
							specialCountTotal	= GameControl.SpecialNoteCountEasy;
							break;
						case Difficult.NORMAL:
							specialCountTotal	= GameControl.SpecialNoteCountNormal;
							break;
						case Difficult.HARD:
							specialCountTotal	= GameControl.SpecialNoteCountHard;
							break;
						}
					}

					// 노트 셀렉트 !
					UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);

					var singleNoteCount		= Datas.LoadedSingleNotes.Count;
					int duplicated = 0;
					for(int i = 0; i < specialCountTotal; ++i)
					{
						// 첫 노트와 마지막 노트는 제외시킨다.
						Int32   rndIndex    = UnityEngine.Random.Range(1, (Int32)singleNoteCount - 1);
						Note	selected	= Datas.LoadedSingleNotes[rndIndex];

						// 중복인경우 다시 뽑도록 시킵니다
						if(selectedSpecials.Contains(selected) == true)
						{
							--i;
							++duplicated;
						}
						else
						{
							selectedSpecials.Add(selected);
						}
					}
                    #if (UNITY_EDITOR)
                            Debug.Log("@@@@@@@@@@@@@ Has duplicated Special notes : " + duplicated);
                    #endif
					
					// 확률 추가.
					Probability probability			= new Probability();
					probability.PushProbability(probabilities);

					// 선택된 노트에 특수 속성을 설정합니다.
					foreach(var note in selectedSpecials)
					{
						int rndResult	= probability.CreateProbability();
						note.SetSpecial(rndResult);
						specialLengths[rndResult]	+= 1;
					}
				}
			}

			yield break;
		}
		//
		private IEnumerator OnLoading_11_LongNotes(WaitForEndOfFrame wfef, CancellableSignal signal)
		{
			// LongNote
			for(int i = 0;	i <  Datas.LoadedNotes.Count; ++i)
			{
				var note	= Datas.LoadedNotes[i];
				if (note.IsLongStart == true)
				{
					LongNoteInfo.Create(note, Datas.LoadedNotes);
				}

				// NOTICE best Quality
				if(i % 10 == 0)
				{
					UpdateSubProgress((float)i / (float)Datas.LoadedNotes.Count);
			
					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
			}
		}

		private IEnumerator OnLoading_12_IngameData(WaitForEndOfFrame wfef, CancellableSignal signal, Album album)
		{
			Int16		memberCount		= album.Data.MemberCount;
			Difficult	difficult		= GameControl.SelectedDifficult;
			int startGradeValue = 0 < album.Bonus ? album.Bonus : 0;

			Datas.LoadedScore    = new ScoreData(Datas.LoadedPlayNoteCount, memberCount, difficult, startGradeValue);

			{
				UpdateSubProgress(0.45f);
				
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused == true);
			}

			// FeverTableData 의 개체는 DisplayScore 를 참조 하므로, 반드시 DisplayScore 를 초기화 한뒤에 초기화 해야 한다.
			Datas.LoadedFeverTable	= new FeverTableData(Datas.LoadedPlayNoteCount);

			{
				UpdateSubProgress(0.85f);
				
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused == true);
			}

		}

		//
		//
		private IEnumerator OnLoading_13_AutoSyncObject(WaitForEndOfFrame wfef, CancellableSignal signal)
		{
			if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.AutoSync)
			{
				///////////////////////////////////////////////////
				// Task : Asset Setup.
				///////////////////////////////////////////////////
				AsyncOperation asyncOper	= SceneManager.LoadSceneAsync("IngameLoadingAsyncAutoSyncObj", LoadSceneMode.Additive);
				do
				{
					UpdateSubProgress(asyncOper.progress);
					
					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal) == true)	yield break;
					}
					while(Quaretra.Network.Client.instance.isPaused == true);
				}
				while(asyncOper.isDone == false);
			
				Datas.LoadedIngameAutoSyncObj							= GameObject.Find("IngameLoadingAsyncAutoSyncObj").GetComponent<IngameLoadingAsyncAutoSyncObj>();
				Datas.LoadedIngameAutoSyncObj.transform.localScale		= Vector3.zero;
				Datas.LoadedIngameAutoSync	= Datas.LoadedIngameAutoSyncObj.Obj;
				Datas.LoadedIngameAutoSync.SetLanguage(LocaleControl.LanguageBuiltInType == Language.Korean ? true : false);
			}
		}

		

		//
		//
		private IEnumerator OnLoading_14_Wait(WaitForEndOfFrame wfef, CancellableSignal signal)
		{
			// NOTICE : 로딩 프로그래스 랜덤 값을 더해줍니다.
			// 게임 일 경우에만 사용합니다.
			if(GameControl.PlayMode == GameControl.PLAYMODE_TYPE.Game)
			{
				float waitTime	= UnityEngine.Random.Range(0.0f, 1.0f);

				UpdateSubProgress(0.90f);

				do
				{
					yield return new WaitForSeconds(waitTime);
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused	== true);
			}
		}
		
		private IEnumerator OnLoading_N_FinalCleanup(WaitForEndOfFrame wfef, CancellableSignal signal, float time, float delayManual)
		{
			///////////////////////////////////////////////////
			// Task : Finalize.
			///////////////////////////////////////////////////
			float	finalCheckTime		= Time.time;
			float	finalDeltaRemain	= Mathf.Max(0.2f, delayManual - (finalCheckTime - time));

			float finalDelta	= 0.0f;
			do
			{
				finalDelta	= Time.time - finalCheckTime;
				UpdateSubProgress(finalDelta / finalDeltaRemain);
					
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused == true);
			}
			while(finalDeltaRemain > finalDelta);

			while(isNetworkDone == false)
			{
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal) == true)	yield break;
				}
				while(Quaretra.Network.Client.instance.isPaused == true);
			}

			yield return wfef;
		}
		#endregion
		private void SetStateGoToIngame()
		{
			SetState(StateType.GoToIngame);
		
			sceneView.HideLoadingText();	
			sceneView.UpdateProgress(1.0f);
			
			Fade.Out(
				Color.black, 
				0.7f, 
				delegate()
				{
					SetStateOpenScene(SceneControl.SCENE_TYPE.Ingame, false, null);
				},
				0.0f
			);
		}
		#endregion
		#endregion
	}
}
