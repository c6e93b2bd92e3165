/*
 * Finds the music resources that still need downloading and asks the user to confirm when free
 * disk space allows. Once confirmed, it runs the download as a coroutine behind a progress popup.
 * The popup's close button cancels a signal that is handed to AssetControl.DownloadResource. Every
 * progress report writes into one reused ProgressInfo, which is then forwarded to the popup
 * through param.OnProgress. A report is checked for failure first and for completion second;
 * otherwise the progress popup stays open.
 */
using System.Collections.Generic;
using Ext.Unity3D.Cdn;
using UnityEngine;

namespace Quaretra
{
	public class ResourceDownloadPresenter : IPresenter
	{
		public class ProgressInfo
		{
			public bool isSuccess = false;
			public int curStep = 0;
			public int maxStep = 0;
		}

		private ProgressInfo mProgressInfo = new ProgressInfo();

		protected override void OnOpen()
		{
			List<WWWFile.DownloadPath> allResourcesList = MusicDataWrapper.GetNeedDownloadMusicData();

			MessagePopup.Param param = new MessagePopup.Param();

			// An empty list means nothing is left to fetch, so only a one-button notice is shown
			// and no download starts.
			if (allResourcesList.Count == 0)
			{
				param.title = LocaleControl.GetString( 6103, LocaleType.Title );
				param.message = LocaleControl.GetString( 6103, LocaleType.Message );
				param.btnOkText = LocaleControl.GetString( 6103, LocaleType.Button );
				Popup.Open("Popup_Notice_1Btn", param, null);
				return;
			}

			int avaliableSpace = SimpleDiskUtils.DiskUtils.CheckAvailableSpace(true);
			float downloadFileSize = URLsControl.GetFileSize(allResourcesList);

			// Dividing twice by 1024 scales the total down by 1,048,576; for example 52,428,800
			// becomes 50.0. The same value is compared with the free space and also printed with
			// one decimal in the popup text.
			float convertDownloadFileSize = downloadFileSize / 1024 / 1024;

			string downloadFilestrSize = string.Format("{0:f1}", convertDownloadFileSize);
			// The comparison is strict, so free space exactly equal to the download size falls
			// through to the capacity warning.
			if (avaliableSpace > convertDownloadFileSize)
			{
				param.title = LocaleControl.GetString( (int)VirtualTableIndex.Ingame_Resource_Download, LocaleType.Title );
				param.message = string.Format( LocaleControl.GetString( (int)VirtualTableIndex.Ingame_Resource_Download, LocaleType.Message ), downloadFilestrSize );
				param.btnOkText = LocaleControl.GetString( (int)VirtualTableIndex.Ingame_Resource_Download, LocaleType.Button );
				param.btnCancelText = LocaleControl.GetString( (int)VirtualTableIndex.Ingame_Resource_Download, LocaleType.Button, 1 );

				Popup.Open("Popup_Notice_2Btn", param,
					(pop, btn)=>{
						if ( btn.isOk )
						{
							Start_DownloadResource(allResourcesList);
						}
					});
				return;
			}

			param.title = LocaleControl.GetString( (int)VirtualTableIndex.Ingame_Popup_Capacity_Notice, LocaleType.Title );
			param.message = string.Format( LocaleControl.GetString( (int)VirtualTableIndex.Ingame_Popup_Capacity_Notice, LocaleType.Message ), downloadFilestrSize );
			param.btnOkText = LocaleControl.GetString( (int)VirtualTableIndex.Ingame_Popup_Capacity_Notice, LocaleType.Button );

			Popup.Open("Popup_Exception_1Btn", param, null);
		}

		private void Start_DownloadResource(List<WWWFile.DownloadPath> list)
		{
			mProgressInfo.curStep = 0;
			mProgressInfo.maxStep = 0;

			ResourceDownloadPopup.Param param = new ResourceDownloadPopup.Param();
			param.title = LocaleControl.GetString( (int)VirtualTableIndex.Downloading_Popup, LocaleType.Title );
			param.message = LocaleControl.GetString( (int)VirtualTableIndex.Downloading_Popup, LocaleType.Message );

			// The same signal is cancelled by the progress popup's button and passed to
			// AssetControl.DownloadResource.
			var signal = new Ext.Async.CancellableSignal();

			Popup.Open("Popup_Resource_Download", param,
				(pop, btn)=>{
					Ext.Async.CancellableSignal.Cancel(signal);
				},
				(popup) => {
					// download setting finished
					Ext.Unity3D.CoroutineTaskManager.AddTask(
						AssetControl.DownloadResource(
							signal,
							list,
							(bool _isSuccess, int _curStep, int _maxStep)=>{
								mProgressInfo.isSuccess = _isSuccess;
								mProgressInfo.curStep = _curStep;
								mProgressInfo.maxStep = _maxStep;

								// callback event
								if(param.OnProgress != null)
									param.OnProgress(mProgressInfo);

								// Failure is checked before completion, so a failed report closes
								// the progress popup and shows the failure notice even when
								// curStep has reached maxStep.
								if (_isSuccess == false)
								{
									// download failed
									popup.Close();

									MessagePopup.Param infoPopup = new MessagePopup.Param();

									infoPopup.title = LocaleControl.GetString( (int)VirtualTableIndex.Download_Failed_Popup, LocaleType.Title );
									infoPopup.message = LocaleControl.GetString( (int)VirtualTableIndex.Download_Failed_Popup, LocaleType.Message );
									infoPopup.btnOkText = LocaleControl.GetString( (int)VirtualTableIndex.Download_Failed_Popup, LocaleType.Button );

									Popup.Open("Popup_Notice_1Btn", infoPopup, null);
									return;
								}

								// Reaching or passing maxStep counts as finished. A successful
								// report of 12 of 12 closes the progress popup and opens the
								// completion notice, while 11 of 12 leaves it open. A successful
								// report with both values at 0 is also treated as complete.
								if ( _curStep >= _maxStep )
								{
									// completed
									popup.Close();

									MessagePopup.Param infoPopup = new MessagePopup.Param();

									infoPopup.title = LocaleControl.GetString( 6106, LocaleType.Title );
									infoPopup.message = LocaleControl.GetString( 6106, LocaleType.Message );
									infoPopup.btnOkText = LocaleControl.GetString( 6106, LocaleType.Button );

									Popup.Open("Popup_Notice_1Btn", infoPopup, null);
									return;
								}

								// do nothing. continue
							}
						)
					);
				}
			);
		}
	}
}
