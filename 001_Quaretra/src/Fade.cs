/*
 * Drives a full-screen colour fade through static state and one scene instance. In sets the fill
 * opaque and fades it to clear, and Out fades from clear to opaque. Both record the start time,
 * length and callback, and set IsActive, which broadcasts a screen-lock flag. Update advances
 * alpha on unscaled time; at the end it runs Complete and, after a fade-in, Close. Close defers
 * hiding the view by two LateUpdate frames.
 */
using UnityEngine;
using Ext.Unity3D;

namespace Quaretra {
	public class Fade : View {
		public enum STATE {
			None,
			FadeIn,
			FadeOut,
		}
		public delegate void OnDoneCallback ();

		[SerializeField] protected SpriteRenderer	fill;


		/// <summary>
		/// Key sent with the IsActive value through BroadcastTunnel on every assignment, even when
		/// the value is unchanged.
		/// </summary>
		public const int	SCREEN_LOCK		= 7772;

		static public bool	IsActive {
			get {
				return isActive_;
			}
			private set {
				isActive_ = value;
				Ext.Event.BroadcastTunnel<int, bool>.Notify( SCREEN_LOCK, value );
			}
		}
		static public bool	IsRunning	{	get { return (Fade.STATE.None != Fade.State);		} }
		static public Fade.STATE	State	{	get; private set;	}
		static public float			TimeStart	{	get; private set;	}
		static public float			TimeLength	{	get; private set;	}
		static public OnDoneCallback		Callback{	get; private set;	}
		static bool	isActive_ = false;

		static private Fade instance = null;

		// Public Func

		static public void Purge(){
			instance = null;
		}

		// Private Func

		private void Awake(){
			instance = this;
		}

		static public void In( Color color, float timeLength, OnDoneCallback callback, float depth = 0.0f )
		{
			// With no instance, the call returns and the callback never runs.
			if( !instance )	return;

			instance.Active();

			// Cancels any hide still pending from a previous Close.
			instance.willHide = false;

			color.a = 1;
			instance.fill.color	= color;
			instance.fill.transform.SetLocalPositionZ(depth);

			TimeStart	= Time.unscaledTime;
			TimeLength	= timeLength;
			Callback	= callback;
			State		= STATE.FadeIn;

			IsActive	= true;
			// Applies the first alpha this frame. With a timeLength of 0 the rate is 1, so the
			// fade completes and the callback runs before In returns.
			instance.Update ();
		}

		static public void Out( Color color, float timeLength, OnDoneCallback callback, float depth = 0.0f )
		{
			if( !instance )	return;

			instance.Active();

			instance.willHide = false;

			color.a = 0;
			instance.fill.color	= color;
			instance.fill.transform.SetLocalPositionZ(depth);

			TimeStart	= Time.unscaledTime;
			TimeLength	= timeLength;
			Callback	= callback;
			State		= STATE.FadeOut;

			IsActive	= true;
			instance.Update ();
		}

		static public void Close()
		{
			if( !instance )
				return;

			instance.willHide = true;
			
			IsActive	= false;
			State		= Fade.STATE.None;
			Callback	= null;
		}

		static public void Complete()
		{
			// State is cleared before the callback so the callback can start a new fade; the
			// callback is cleared before it runs, so one set by that new fade is kept.
			Fade.Stop();
			var callback = Callback;
			Callback = null;
			if( callback != null )
			{
				callback();
			}
		}

		static public void Stop()
		{
			State = Fade.STATE.None;
		}

		void Update ()
		{
			if( !Fade.IsActive || State==STATE.None )
				return;

			// For example, with a TimeLength of 0.5 and 0.25 s elapsed, the rate is 0.5 and a
			// fade-in shows alpha 0.5. A length of 0 or less jumps straight to 1.
			var rate	= 0 < TimeLength ? Mathf.Clamp01( ( Time.unscaledTime - TimeStart ) / TimeLength ) : 1;
			var alpha	= Fade.State==STATE.FadeIn ? 1-rate : rate;

			var color	= fill.color;
			color.a		= alpha;
			fill.color	= color;


			if( rate == 1 ) {
				var state = Fade.State;
				Fade.Complete();
				
				if( state == STATE.FadeIn && Fade.State == STATE.None ) {
					// Skipped when the callback has already started a new fade (State is no longer
					// None), so that fade is not cancelled.
					Fade.Close();
				}
			}
		}

		private bool willHide = false;
		private int hideFrame = 0;
		void LateUpdate() {
			// Counts LateUpdate calls after Close and hides the view on the second one. An In or
			// Out before then clears willHide, and the count is reset.
			if( willHide ) {
				++hideFrame;
				if( hideFrame >= 2 ) {
					willHide = false;
					hideFrame = 0;
					Inactive();
				}
			}
			else if( hideFrame != 0 ) {
				hideFrame = 0;
			}

		}

		static public void SetDepth( float depth)
		{
			// Requires a live instance, because there is no null check here.
			instance.fill.transform.SetLocalPositionZ(depth);
		}



	}

}
