/*
 * Shows the tutorial help images for a given state once. If the state is already marked completed,
 * the presenter closes at once. Otherwise it downloads the images one by one in a coroutine and
 * shows the ones that loaded in a popup. Closing that popup with any button marks the state
 * completed and closes the presenter; an empty image set closes it without marking.
 */
using Ext.Collection;
using Ext.Unity3D.Cdn;
using Ext.Unity3D;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra {
	public class TutorialHelpPresenter : IPresenter {
		public class Param : IPresenter.Param {
			public TutorialHelpControl.STATE state;
		}

		private TutorialHelpControl.STATE state;
		/// <summary>
		/// Holds each load result from OnTask until the popup closes or no texture loaded; OnTask
		/// creates it before it can call back, so both clearing paths see a non-null list.
		/// </summary>
		private List<WWWFile.Result> imageSaveResult;

		protected override void OnOpen() {
			Param p = (Param)this.paramBuffer;
			this.state = p.state;

			TutorialHelpControl.CheckVersion(state);

			if(TutorialHelpControl.GetCompleted(state)) {
				Close(true);
			} else {
				List<WWWFile.DownloadPath> pathList = TutorialHelpControl.FindFullImages(state, LocaleControl.LanguageBuiltInType) ?? new List<WWWFile.DownloadPath>();
				LoadingIndicator.Active(5009);
				CoroutineTaskManager.AddTask(OnTask(pathList, delegate(List<Texture2D> textures) {
					LoadingIndicator.Complete();
					if(textures.Count == 0) {
						imageSaveResult.Clear();
						imageSaveResult = null;
						Close(true);
						return;
					}
					TutorialHelpPopup.Param p2 = new TutorialHelpPopup.Param();
					p2.btnOkIsImage = true;
					p2.textures = textures;
					Popup.Open("Popup_Tutorial_Help", p2, delegate(Popup pop, Popup.Result btn) {
						imageSaveResult.Clear();
						imageSaveResult = null;

						TutorialHelpControl.SetCompleted(state, true);

						Close(true);
					});
				}));
			}
		}

		private IEnumerator OnTask(List<WWWFile.DownloadPath> pathList, Action<List<Texture2D>> callback) {
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();
			List<Texture2D> textures = new List<Texture2D>();

			imageSaveResult = new List<WWWFile.Result>();

			// Loads run one after another: each iteration waits a frame at a time until the load
			// callback fires. Failed loads are skipped, so there can be fewer textures than paths,
			// but they keep the paths' order.
			foreach(WWWFile.DownloadPath path in pathList) {
				bool isWait = true;

				imageSaveResult.Add(
					WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.TEMP_USER, path.FilePath(), path.Version(), path.Locations(), 0x10, WWWFile.ORDER.TYPE_1,
						delegate(WWWFile.Result ret) {
							if(ret.Value.IsSucceed) {
								textures.Add(ret.Value.Texture);
							}
							isWait = false;
						}
					)
				);

				while(isWait) {
					yield return wfef;
				}
			}

			if(callback != null) {
				callback(textures);
			}
		}
	}
}
