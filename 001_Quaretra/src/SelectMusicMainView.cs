/*
 * Draws the album selection header and holds the child views the controlling code drives: album
 * scroll, difficulty views, music list and extra-exp view. Refresh copies a Param of preformatted
 * strings into text fields, tints the star title, picks the star sprite by difficulty and fills
 * the card list. It also toggles the bonus and theme labels against their empty placeholders. When
 * the headphone event is on, a coroutine hides its speech bubble once nowFunc reaches
 * closeTimeFunc. SetScrollArrow dims the left or right arrow by scroll position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using FancyScrollViewExamples;

namespace Quaretra
{
	public class SelectMusicMainView : View
	{
		public class Param : IDisposable
		{
			public string albumTitle = null;
			public string albumMusicCount = null;
			public string ableMusicCountTitle = null;
			public string ableMusicCount = null;
			public string albumStarCountTitle = null;
			public string albumStarCount = null;
			public string unlockTicketCount = null;
			public int difficult = 0;
			public List<SelectMusicCardView.Param> cardParams = null;
			public string bonusScore = null;
			public string themeBonus = null;
			public bool isHeadphoneEvent = false;

			/// <summary>
			/// Both must be set whenever isHeadphoneEvent is true, because RemainingTimeTask calls
			/// them every frame.
			/// </summary>
			public Func<DateTime> nowFunc = null;
			public Func<DateTime> closeTimeFunc = null;

			/// <summary>
			/// Clears the fields for reuse; cardParams is not cleared.
			/// </summary>
			public void Dispose()
			{
				albumTitle = null;
				albumMusicCount = null;
				ableMusicCountTitle = null;
				ableMusicCount = null;
				albumStarCountTitle = null;
				albumStarCount = null;
				unlockTicketCount = null;
				difficult = 0;
				bonusScore = null;
				themeBonus = null;
				isHeadphoneEvent = false;

				nowFunc = null;
				closeTimeFunc = null;
			}
		}

		public enum ScrollState
		{
			None,
			First,
			Middle,
			Last
		}

		public FancyScrollViewExamples.FancyAlbumScrollView ScrollView
		{
			get
			{
				return scrollView;
			}
		}

		public List<SelectMusicDifficultView> DifficultView
		{
			get
			{
				return difficultView;
			}
		}

		public SelectMusicListView MusicListView
		{
			get
			{
				return musicListView;
			}
		}

		public GameEventExtraExpView ExtraExpView
		{
			get
			{
				return extraExpView;
			}
		}

		[SerializeField] private FancyAlbumScrollView scrollView = null;
		[SerializeField] private List<SelectMusicDifficultView> difficultView = null;
		[SerializeField] private SelectMusicListView musicListView = null;
		[SerializeField] private GameEventExtraExpView extraExpView = null;

		[SerializeField] private Color easyTextColor = Color.black;
		[SerializeField] private Color normalTextColor = Color.black;
		[SerializeField] private Color hardTextColor = Color.black;

		[SerializeField] private Text albumTitle = null;
		[SerializeField] private Text albumMusicCount = null;
		[SerializeField] private Text ableMusicCountTitle = null;
		[SerializeField] private Text ableMusicCount = null;
		[SerializeField] private Text albumStarCountTitle = null;
		[SerializeField] private Text albumStarCount = null;
		[SerializeField] private Text unlockTicketCount = null;

		[SerializeField] private Image star = null;

		[SerializeField] private SpritesComponent starSprites = null;

		[SerializeField] private Image arrowLeft = null;
		[SerializeField] private Image arrowRight = null;

		[SerializeField] private List<SelectMusicCardView> cards = null;

		[SerializeField] private Text bonusScore = null;
		[SerializeField] private Image bonusEmpty = null;
		[SerializeField] private Text themeBonus = null;
		[SerializeField] private Image themeEmpty = null;

		[SerializeField] private RectTransform headphoneEventSpeech = null;

		private ScrollState scrollState = ScrollState.None;
		
		public void Refresh( Param p )
		{
			albumTitle.text = p.albumTitle;
			albumMusicCount.text = p.albumMusicCount;
			ableMusicCountTitle.text = p.ableMusicCountTitle;
			ableMusicCount.text = p.ableMusicCount;
			albumStarCountTitle.text = p.albumStarCountTitle;
			albumStarCount.text = p.albumStarCount;
			unlockTicketCount.text = p.unlockTicketCount;

			// Difficulty 0, 1 and 2 map to the easy, normal and hard colors. Any other value keeps
			// the previous color, but the star sprite is still looked up by that value.
			switch( p.difficult )
			{
			case 0:
				albumStarCountTitle.color = easyTextColor;
				break;
			case 1:
				albumStarCountTitle.color = normalTextColor;
				break;
			case 2:
				albumStarCountTitle.color = hardTextColor;
				break;
			}
			star.sprite = starSprites.GetSprite( p.difficult );

			RefreshCard( p.cardParams );

			// A null or empty string hides the label and shows its placeholder image instead.
			if( !string.IsNullOrEmpty( p.bonusScore ) )
			{
				bonusScore.gameObject.SetActive( true );
				bonusScore.text = p.bonusScore;
				bonusEmpty.gameObject.SetActive( false );
			}
			else
			{
				bonusScore.gameObject.SetActive( false );
				bonusEmpty.gameObject.SetActive( true );
			}

			if( !string.IsNullOrEmpty( p.themeBonus ) )
			{
				themeBonus.gameObject.SetActive( true );
				themeBonus.text = p.themeBonus;
				themeEmpty.gameObject.SetActive( false );
			}
			else
			{
				themeBonus.gameObject.SetActive( false );
				themeEmpty.gameObject.SetActive( true );
			}

			headphoneEventSpeech.gameObject.SetActive( p.isHeadphoneEvent );
			// Each Refresh with the event on starts a new timer coroutine. Earlier ones keep
			// running until the close time passes or the view is destroyed.
			if( p.isHeadphoneEvent )
			{
				var signal = new CancellableSignal( () => ( this == null ) );
				CoroutineTaskManager.AddTask( RemainingTimeTask( signal, p ) );
			}
		}

		/// <summary>
		/// Waits at least one frame, then checks at each end of frame until the current time is no
		/// longer before the close time. It stops early if the view is destroyed.
		/// </summary>
		private IEnumerator RemainingTimeTask( CancellableSignal signal, Param param )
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
			while( param.nowFunc() < param.closeTimeFunc() );
			headphoneEventSpeech.gameObject.SetActive( false );
		}

		public void UpdateUnlcokTicket( string text )
		{
			unlockTicketCount.text = text;
		}

		/// <summary>
		/// First dims the left arrow to 0.1, Last dims the right one, and Middle shows both at 0.5;
		/// None changes nothing.
		/// </summary>
		public void SetScrollArrow( ScrollState state )
		{
			if( scrollState != state )
			{
				switch( state )
				{
				case ScrollState.First:
					arrowLeft.SetAlpha( 0.1f );
					arrowRight.SetAlpha( 0.5f );
					break;
				case ScrollState.Middle:
					arrowLeft.SetAlpha( 0.5f );
					arrowRight.SetAlpha( 0.5f );
					break;
				case ScrollState.Last:
					arrowLeft.SetAlpha( 0.5f );
					arrowRight.SetAlpha( 0.1f );
					break;
				}
			}
		}

		/// <summary>
		/// A null or empty list leaves every card unchanged. Cards past the list's count are made
		/// inactive, and a null card or null param is skipped. Example: 4 cards and 2 params
		/// refresh cards 0 and 1 and hide cards 2 and 3.
		/// </summary>
		private void RefreshCard( List<SelectMusicCardView.Param> paramList )
		{
			if( paramList == null || 0 == paramList.Count )
			{
				return;
			}

			for( int i = 0; i < cards.Count; i++ )
			{
				SelectMusicCardView card = cards[i];
				if( card == null )
				{
					continue;
				}
				if( i < paramList.Count )
				{
					SelectMusicCardView.Param param = paramList[i];
					if( param == null )
					{
						continue;
					}
					card.Active();
					card.Refresh( param );
				}
				else
				{
					card.Inactive();
				}
			}
		}
	}
}
