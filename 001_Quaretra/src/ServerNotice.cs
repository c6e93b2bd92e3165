/*
 * Shows a server notice banner through one static instance. SwitchNotice arms it. While it is
 * armed and idle, Update shows the message from ServerNoticeControl, but only in allowed scenes
 * and with no popup, loading indicator or web view up. ShowNotice plays the animation, and a
 * coroutine clears isActive when the animation stops. Awake must run before SwitchNotice, since
 * SwitchNotice reads the static instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ext.Async;
using Ext.Unity3D;

namespace Quaretra
{
	public class ServerNotice : View
	{
		static ServerNotice instance = null;
		
		[SerializeField] private Animation anim = null;
		[SerializeField] private Text label = null;
		
		private bool isSetNotice = false;
		private bool isActive = false;
		
		public static void SwitchNotice( bool isOn )
		{
			instance.isSetNotice = isOn;
		}

		#region OVERRIDE

		private void Awake()
		{
			instance = this;
		}
		
		private void Update()
		{
			// isSetNotice is not cleared after showing, so while armed and open the notice can
			// show again once the animation ends.
			if( instance.isSetNotice && instance.isActive == false )
			{
				if( SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame
					|| SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading
					|| SceneControl.SceneId == SceneControl.SCENE_TYPE.None
					|| SceneControl.SceneId == SceneControl.SCENE_TYPE.Splash
					|| SceneControl.SceneId == SceneControl.SCENE_TYPE.Title
					)
				{
					return;
				}

				if( Popup.OpenCount > 0 )
				{
					return;
				}

				if( LoadingIndicator.IsActive )
				{
					return;
				}
				
				if( WebView.Instance.basicWebView != null && WebView.Instance.basicWebView.IsShow )
				{
					return;
				}

				if( WebView.Instance.noticeWebView != null && WebView.Instance.noticeWebView.IsShow )
				{
					return;
				}

				if( ServerNoticeControl.IsOpened )
				{
					string message = ServerNoticeControl.GetServerNotice();
					if( string.IsNullOrEmpty( message ) == false )
					{
						instance.ShowNotice( message );
					}
				}
			}
		}
		
		#endregion

		private void ShowNotice( string text )
		{
			instance.isActive = true;
			instance.label.text = text;
			instance.anim.ForcePlay( true );
			
			var signal = new CancellableSignal( () => ( this == null ) );
			CoroutineTaskManager.AddTask( instance.OnTask( signal ) );
		}
		
		private IEnumerator OnTask( CancellableSignal signal )
		{
			var wfef = new WaitForEndOfFrame();
			do
			{
				yield return wfef;
				if( signal.IsCanceled() )
				{
					yield break;
				}
			}
			while( instance.anim.isPlaying );
			
			instance.isActive = false;
		}
	}
}
