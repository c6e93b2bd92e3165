/*
 * Runs the startup splash as a timed state sequence while assets load in the background. OnOpen
 * starts a coroutine that waits for NetworkControl.IsDone and then sets up basic storage, whose
 * callback raises isAllCompleted. OnLayout enters Ready, which after a short delay moves to Play,
 * where the splash view runs until it stops or a timeout passes. Wait then holds until
 * isAllCompleted is set, and Complete opens the Title scene.
 */
using UnityEngine;
using Ext.Async;
using Ext.Unity3D;
using System.Collections.Generic;

namespace Quaretra
{
	public class SplashScene : Scene
	{
		public enum StateType : int
		{
			Ready,
			Play,
			Wait,
			LiAppStart,
			Complete,
		}
		
		// ----------------------------------------------
		
		private SplashView sceneView;
		/// <summary>
		/// Ready lasts at least this many seconds of Time.time after layout before the view starts
		/// playing.
		/// </summary>
		private const float readyWaitDelayDefault = 0.3f;
		private float readyWaitDelay = readyWaitDelayDefault;
		private float readyStart;
		
		/// <summary>
		/// Play ends after this many seconds even if the view still reports that it is playing.
		/// </summary>
		private const float timeOutDelayDefault = 7.0f;
		private float timeOutDelay = timeOutDelayDefault;
		private float timeOutStart;
		
		/// <summary>
		/// Set only by the SetBasicStorage callback; the Wait state task checks it before moving to
		/// Complete.
		/// </summary>
		private bool isAllCompleted;

		// ----------------------------------------------
		#region Actions.noJira

		public SplashScene() : base() {
		}
		
		protected override void OnOpen() {
			TrackingControl.TrackAdjustEvent (TrackingControl.AdjustEvent.Start);
			SleepTimeoutWrapper.SetNeverSleep ();
			SceneControl.IsEnableBackButton = false;
			
			sceneView = (SplashView)(this.SceneViewComponent);
			
			// The signal reports cancelled once the scene is no longer open, which ends the load
			// coroutine early.
			CoroutineTaskManager.AddTask (LoadBuiltIn (
				new CancellableSignal (
					() => !this.IsOpened
				)
			));
			
			Bezel.Instance.CheckBezelImage (false);
		}

		protected override void OnClose() {
			sceneView = null;
			SceneControl.IsUpdateGC = true;
		}
		
		protected override void OnLayout() {
			base.OnLayout ();
			TopView.Instance.Inactive();
			TopView.Instance.InactiveEffect();
			BackgroundImage.Instance.Inactive ();
			
			this.SetStateReady();
		}
		
		#endregion
		// ----------------------------------------------
		#region Actions.StateReady

		private void SetStateReady() {
			SetState (StateType.Ready);
			readyWaitDelay = readyWaitDelayDefault;
			readyStart = Time.time;
			AddStateTask (() => {
				// Example: with readyStart at 10.0, dt reaches 0.3 at Time.time 10.3 and the scene
				// moves to Play.
				float dt = (Time.time - readyStart);
				if (dt >= readyWaitDelay) {
					this.SetStatePlay ();
				}
			});
		}
		
		#endregion
		// ----------------------------------------------
		#region Actions.StatePlay

		private void SetStatePlay() {
			SetState (StateType.Play);
			timeOutDelay = timeOutDelayDefault;
			timeOutStart = Time.time;
			
			sceneView.Play = true;
			AddStateTask (() => {
				float dt = (Time.time - timeOutStart);
				// Leaves Play either on timeout or when the view has cleared its own Play flag.
				if (dt >= timeOutDelay || false == sceneView.Play) {
					this.SetStateWait ();
				}
			});
		}
		
		#endregion
		// ----------------------------------------------
		#region Actions.StateWait
		
		private void SetStateWait() {
			SetState (StateType.Wait);
			AddStateTask (() => {
				if (isAllCompleted) {
					this.SetStateComplete();
				}
			});
		}
		
		#endregion
		// ----------------------------------------------
		#region Actions.StateLiAppStart
		
		private void SetStateLiAppStart() {
			SetState (StateType.LiAppStart);
			this.SetStateComplete ();
		}
		
		#endregion
		// ----------------------------------------------
		#region Actions.StateComplete
		
		private void SetStateComplete() {
			SetState (StateType.Complete);
			SetStateOpenScene (SceneControl.SCENE_TYPE.Title);
		}
		
		#endregion
		// ----------------------------------------------
		#region etc.

		System.Collections.IEnumerator LoadBuiltIn(CancellableSignal signal) {
			do {
				// Yields before each check, so at least one frame passes even when the network is
				// already done.
				yield return null;
				if (CancellableSignal.IsCanceled (signal)) {
					yield break;
				}
			}
			while (false == NetworkControl.IsDone);

			// The callback sets the flag whatever isSucceed holds, so a failed storage setup still
			// lets the scene reach Title.
			AssetControl.SetBasicStorage ((isSucceed) => {this.isAllCompleted = true;});
		}
		
		#endregion
		// ----------------------------------------------


	}
}
