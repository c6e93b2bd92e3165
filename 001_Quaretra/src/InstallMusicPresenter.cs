/*
 * Ensures the selected music's files are on the device before the caller continues. It closes with
 * true when they are installed and with false when the user gives up. OnOpen first short-circuits
 * when everything is installed and handles a missing network. Otherwise it sums the size of the
 * missing files and then starts the download through SelectMusicControl. Download progress flows
 * through DownloadMusic into the downloadProgress field, and the gauge's progressCallback reads
 * that field when polled. A failed download opens a retry popup, which reruns the download with
 * the gauge popup passed along. Touch lock is released on every completed or short-circuited path.
 */
using System;
using System.Collections.Generic;
using Ext.Async;
using Ext.String;
using Ext.Unity3D.Cdn;
using UnityEngine;

namespace Quaretra
{
	public class InstallMusicPresenter : IPresenter
	{
		/// <summary>
		/// Latest progress reported by the download callback. It is reset to 0 each time the
		/// install popup is prepared.
		/// </summary>
		private float downloadProgress = 0.0f;
		/// <summary>
		/// Size of the missing files in megabytes, set by OnFileSizeCheck.
		/// </summary>
		private float fileSize = 0.0f;
		
		/// <summary>
		/// Polled by the download through isDownloadFunc on each attempt.
		/// </summary>
		private bool isDownload = true;

		protected override void OnOpen()
		{
			var musidData = GameControl.SelectedMusic;

			if (musidData.IsInstalledAll)
			{
				SceneControl.TouchLock(false);
				Close(true);
			}
			else if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				SceneControl.TouchLock(false);
				
				// Choosing OK re-enters OnOpen, so the installed and network checks all run again;
				// any other button closes with false.
				ViewControl.OpenNetworkNotConnectedPopup(
				(pop, btn) =>
				{
					if (btn.isOk)
						OnOpen();
					else
						Close(false);
				});
			}
			else
			{
				OnFileSizeCheck(musidData,
				isSuccess =>
				{
					OpenInstallMusicPopup(musidData, isSuccess);
				});
			}
		}

		private void OpenInstallMusicPopup(MusicDataWrapper.Data md, bool isSuccess)
		{
			downloadProgress = 0.0f;

			// The loading indicator is skipped during the in-game loading scene, both when
			// activating and when completing.
			if (SceneControl.SceneId != SceneControl.SCENE_TYPE.IngameLoading)
				LoadingIndicator.Active(1014);
			
			PreloadControl.PreloadTexture(md.Album.ImageLargePath,
			                              () =>
			                              {
				                              if (SceneControl.SceneId != SceneControl.SCENE_TYPE.IngameLoading)
					                              LoadingIndicator.Complete();

				                              var param = new GaugePopup.Param();

				                              param.title = LocaleControl.GetString(201, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
				                              param.btnOkText = LocaleControl.GetString(201, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
				                              param.btnCancelText = LocaleControl.GetString(201, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);
				                              param.downloadText = LocaleControl.GetString(201, LocaleControl.LanguageBuiltInType, LocaleType.Button, 2);
				                              param.delayTime = 0.0f;
				                              param.displayTerm = ViewControl.LoadingTipTerm;
				                              param.tip = () => ViewControl.GetLoadingTip();
				                              param.albumPath = md.Album.ImageLargePath;
				                              param.albumTitle = md.Album.Name;
				                              param.musicTitle = md.MusicName;
				                              // Returns the shared field rather than a captured
				                              // value, so each poll sees the newest progress
				                              // written by DownloadMusic.
				                              param.progressCallback = pop =>
				                              {
					                              pop.SetPercent(downloadProgress.ToPercentStringF());
					                              return downloadProgress;
												};

												if (isSuccess)
												{
													// Formats the size with one decimal place, so
													// 5,242,880 bytes becomes 5.0 MB and then "5.0".
													var fileSizeString = $"{fileSize:f1}";
													param.downloadSizeText = string.Format(LocaleControl.GetString(116), fileSizeString);
												}
												else
												{
													param.downloadSizeText = string.Empty;
												}

				                              Func<bool> isDownloadFunc = () => isDownload;

				                              // The download's callback reports progress and
				                              // completion without a gauge popup, so a successful
				                              // first attempt closes the presenter with true.
				                              SelectMusicControl.DownloadMusic(md, isDownloadFunc,
				                                                               (progress, isDone, isFailed) =>
				                                                               {
													DownloadMusic(md, progress, isDone, isFailed);
				                                                               });
			                              });
		}

		private void OnDownload()
		{
			isDownload = true;
		}

		private void OnFileSizeCheck(MusicDataWrapper.Data md, Action<bool> callback)
		{
			// Collects only the files whose local copy at that version does not exist: the
			// background image, the easy, normal and hard sequences, and the sound.
			var downloadPath = new List<WWWFile.DownloadPath>();

			if (!WWWFile.FileExists(md.BackgroundImagePath.FilePath(), md.BackgroundImagePath.Version())) downloadPath.Add(md.BackgroundImagePath);
			if (!WWWFile.FileExists(md.SeqDownloadPathEasy.FilePath(), md.SeqDownloadPathEasy.Version())) downloadPath.Add(md.SeqDownloadPathEasy);
			if (!WWWFile.FileExists(md.SeqDownloadPathNormal.FilePath(), md.SeqDownloadPathNormal.Version())) downloadPath.Add(md.SeqDownloadPathNormal);
			if (!WWWFile.FileExists(md.SeqDownloadPathHard.FilePath(), md.SeqDownloadPathHard.Version())) downloadPath.Add(md.SeqDownloadPathHard);
			if (!WWWFile.FileExists(md.SoundDownloadPath.FilePath(), md.SoundDownloadPath.Version())) downloadPath.Add(md.SoundDownloadPath);

			var size = URLsControl.GetFileSize(downloadPath);
			
			// Converts bytes to megabytes in two steps of 1024.
			fileSize = (size / 1024.0f) / 1024.0f;

			// The callback always receives true here.
			if (callback != null)
				callback(true);
		}
		
		private void OpenInstallFailedPopup(MusicDataWrapper.Data md, Popup gaugePopup)
		{
			var param = new MessagePopup.Param();

			param.title = LocaleControl.GetString(202, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
			param.message = LocaleControl.GetString(202, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
			param.btnOkText = LocaleControl.GetString(202, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
			param.btnCancelText = LocaleControl.GetString(202, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);

			Func<bool> isDownloadFunc = () => isDownload;

			Popup.Open("Popup_Gauge_Failed", param,
			           (pop, btn) =>
			           {
				           if (btn.isOk)
				           {
					           LoadingIndicator.Active(10000);

					           // Waits one second before retrying. The retry passes gaugePopup, so
					           // its success path goes through the gauge branch of DownloadMusic
					           // rather than closing directly.
					           Wait.Active(1.0f, true,
					                       data =>
					                       {
						                       LoadingIndicator.Complete();
						        
						                       SelectMusicControl.DownloadMusic(md, isDownloadFunc,
						                                               (progress, isDone, isFailed) =>
						                                               {
							                                               DownloadMusic(md, progress, isDone, isFailed, gaugePopup);
						                                               });
					                       });
				           }
				           else
				           {
					           // Cancelling closes the gauge popup if one was given, cancels the
					           // pending asset signal and closes the presenter with false.
					           if (gaugePopup)
						           gaugePopup.Close();
					           
					           CancellableSignal.Cancel(new CancellableSignal(() => !AssetControl.IsOpened, null, 1));

					           Close(false);
				           }
			           });
		}

		private void DownloadMusic(MusicDataWrapper.Data md, float progress, bool isDone, bool isFailed, Popup gaugePopup = null)
		{
			// Progress is stored on every callback, including the final one, so the gauge reads
			// the last value.
			downloadProgress = progress;
			
			if (isDone)
			{
				SceneControl.TouchLock(false);

				if (isFailed)
				{
					OpenInstallFailedPopup(md, gaugePopup);
				}
				else
				{
					if (gaugePopup)
					{
						// On a retry without streaming mode, nothing further happens here.
						if (LocalConfig.ENABLE_STREAMING_MODE)
						{
							Wait.Active(1.0f, true, date =>
							{
								gaugePopup.Ok();
							});
						}
					}
					else
					{
						Close(true);
					}
				}
			}
		}
	}
}
