/*
 * A recycled scroller cell that shows one music entry: its title, lock state, star row, star glow
 * and a row of badges. The owning list calls SetItem, which on first use stores a listener; the
 * listener takes this cell and its dataIndex and returns the Param to draw. Every later SetItem or
 * RefreshCellView asks the listener again and redraws through Refresh. GetParam gives the listener
 * one reusable Param per cell, cleared on each call. PlayAnim runs the unlock animation and hides
 * the lock once it ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
	public class SelectMusicListCellView : EnhancedScrollerCellView
	{
		/// <summary>
		/// Returns the data for the given row; Refresh reads the returned object at once and keeps
		/// no reference to it.
		/// </summary>
		public delegate Param OnEventListener( SelectMusicListCellView view, int dataIndex );

		private OnEventListener onEventListener = null;

		public class Param : IDisposable
		{
			public int index = 0;
			public string title = null;
			public int star = 0;
			public bool isLock = false;
			public bool isAnimPlay = false;
			public bool isEvent = false;
			public bool isDaily = false;
			public bool isWeekly = false;
			public bool isHighQuality = false;
			public bool isSelect = false;
			public bool isPerfect = false;
			public short albumCode = 0;
			public int difficult = 0;
			public float starLightAnimTime = 0;

			/// <summary>
			/// Clears the fields for reuse by GetParam; albumCode and isPerfect are not reset here,
			/// so they keep whatever the previous fill set.
			/// </summary>
			public void Dispose()
			{
				index = 0;
				title = null;
				star = 0;
				isLock = false;
				isAnimPlay = false;
				isEvent = false;
				isDaily = false;
				isWeekly = false;
				isHighQuality = false;
				isSelect = false;
				difficult = 0;
				starLightAnimTime = 0;
			}
		}
		/// <summary>
		/// One instance per cell, handed out again by every GetParam call, so each call wipes the
		/// data from the previous one.
		/// </summary>
		protected Param paramBuffer = null;

		/// <summary>
		/// Reset in Awake; once SetItem has run, the listener and click handler are never replaced.
		/// </summary>
		[SerializeField] private bool isInstantiate = false;
		[SerializeField] private bool isPerfect = false;

		[SerializeField] private Button button = null;
		[SerializeField] private GameObject lockObj = null;
		[SerializeField] private GameObject eventObj = null;
		[SerializeField] private GameObject dailyObj = null;
		[SerializeField] private GameObject weeklyObj = null;
		[SerializeField] private GameObject highQualityObj = null;
		[SerializeField] private Star star = null;
		[SerializeField] private Animation unlockAnim = null;
		[SerializeField] private CanvasGroup lockImage = null;
		[SerializeField] private FlowTitle musicTitle = null;
		[SerializeField] private Animation flowAnim = null;
		[SerializeField] private Animation starAnim = null;
		[SerializeField] private Animation starEffectAnim = null;
		[SerializeField] private GameObject noneStarEffect = null;
		[SerializeField] private SpritesComponent starEffectSprites = null;
		[SerializeField] private Image[] starEffect = null;
		[SerializeField] private RawImage perfectIcon = null;

		private const string ANIM_CLIP_NAME_3 = "effect_star";

		/// <summary>
		/// Local x positions for the badges; a badge's slot depends on how many badges before it
		/// are shown.
		/// </summary>
		private readonly int basicPosX = -202;
		private readonly int doublePosX = -152;
		private readonly int[] weeklyPosX = new int[]{ -199, -150, -99 };
		private readonly int[] highQualityPosX = new int[]{ -202, -152, -103, -47 };

		public Param GetParam()
		{
			if( paramBuffer == null )
			{
				paramBuffer = new Param();
			}
			else
			{
				paramBuffer.Dispose();
			}
			return paramBuffer;
		}

		private void Awake()
		{
			isInstantiate = false;
		}

		/// <summary>
		/// Stops the star glow first so Refresh restarts it from a known state; does nothing until
		/// SetItem has stored a listener.
		/// </summary>
		public override void RefreshCellView()
		{
			if( onEventListener != null )
			{
				starEffectAnim.ForceStop( true );
				Refresh( onEventListener( this, dataIndex ) );
			}
		}

		private void Refresh( Param p )
		{
			// The glow shows only for an unlocked entry with at least one star. Each glow image
			// gets the difficulty sprite, and only the first p.star images are shown. The clip is
			// rewound, played and then moved to the normalized time starLightAnimTime.
			if( p.star > 0 || p.isLock )
			{
				if( p.star > 0 && p.isLock == false )
				{
					starEffectAnim.gameObject.SetActive( true );
					for( int i = 0; i < starEffect.Length; i++ )
					{
						starEffect[i].sprite = starEffectSprites.GetSprite( p.difficult );
						if( i < p.star )
						{
							starEffect[i].gameObject.SetActive( true );
						}
						else
						{
							starEffect[i].gameObject.SetActive( false );
						}
					}
					starEffectAnim.Rewind();
					starEffectAnim.ForcePlay( true );
					starEffectAnim[ANIM_CLIP_NAME_3].normalizedTime = p.starLightAnimTime;
				}
				else
				{
					starEffectAnim.gameObject.SetActive( false );
				}
			}
			else
			{
				starEffectAnim.gameObject.SetActive( false );
			}

			lockImage.alpha = 1;
			musicTitle.SetText( p.title );

			if( p.isLock )
			{
				lockObj.gameObject.SetActive( true );
				star.gameObject.SetActive( false );
			}
			else
			{
				lockObj.gameObject.SetActive( false );
				star.gameObject.SetActive( true );
			}

			eventObj.gameObject.SetActive( p.isEvent );

			// The daily badge moves right to doublePosX when the event badge takes the first slot.
			if( p.isEvent && p.isDaily )
			{
				dailyObj.transform.SetLocalPositionX( doublePosX );
			}
			else
			{
				dailyObj.transform.SetLocalPositionX( basicPosX );
			}

			// Counts badges already shown to pick the next slot. Example: event and weekly on,
			// daily off gives cnt 1, so weekly sits at weeklyPosX[1] = -150. With high quality
			// also on, cnt becomes 2 and it sits at highQualityPosX[2] = -103.
			int cnt = 0;
			if( p.isEvent )
			{
				cnt++;
			}
			if( p.isDaily )
			{
				cnt++;
			}

			weeklyObj.gameObject.SetActive( p.isWeekly );
			if( p.isWeekly )
			{
				weeklyObj.transform.SetLocalPositionX( weeklyPosX[cnt] );
				cnt++;
			}

			highQualityObj.gameObject.SetActive( p.isHighQuality );
			if( p.isHighQuality )
			{
				highQualityObj.transform.SetLocalPositionX( highQualityPosX[cnt] );
			}

			perfectIcon.gameObject.SetActive( p.isPerfect );
			if( p.isPerfect )
			{
				// The perfect icon uses the album's icon path, looked up by albumCode and loaded
				// as a CDN texture.
				var albumData = AlbumDataWrapper.GetData( p.albumCode );
				URLsControl.SetCdnTexture( perfectIcon, albumData.IconPath );
			}

			dailyObj.gameObject.SetActive( p.isDaily );
			star.Refresh( p.star, true, p.difficult );
		}

		/// <summary>
		/// The signal cancels the wait if this cell is destroyed, and the callback is then skipped.
		/// </summary>
		public void PlayAnim( Action callback )
		{
			unlockAnim.ForcePlay( true );
			var signal = new CancellableSignal( () => ( this == null ) );
			CoroutineTaskManager.AddTask( OnAnimPlay( signal, callback ) );
		}

		/// <summary>
		/// Yields at least one frame before checking isPlaying, then polls every frame until the
		/// clip stops. After that it hides the lock and invokes the callback.
		/// </summary>
		private IEnumerator OnAnimPlay( CancellableSignal signal, Action callback )
		{
			do
			{
				yield return null;
				if( signal.IsCanceled() )
				{
					yield break;
				}
			}
			while( unlockAnim.isPlaying );
			lockObj.gameObject.SetActive( false );
			if( callback != null )
			{
				callback();
			}
		}

		/// <summary>
		/// Only the first call stores the handler and binds the button; on click the callback
		/// receives this cell's GameObject. Later calls just redraw and ignore the new handler and
		/// callback.
		/// </summary>
		public void SetItem( OnEventListener handler, Action<GameObject> callback = null )
		{
			if( isInstantiate )
			{
				RefreshCellView();
				return;
			}
			isInstantiate = true;
			onEventListener = handler;
			RefreshCellView();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener
			(
				() =>
				{
					if( callback != null )
					{
						callback( this.gameObject );
					}
				}
			);
		}
	}
}
