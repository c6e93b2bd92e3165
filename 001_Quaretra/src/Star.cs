/*
 * Draws a row of star images. The first count stars get the sprite at difficult + 1, full alpha,
 * and their particle effect on, tinted with starColors[difficult]. The rest get the off sprite at
 * 0.1 alpha with their effect off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace Quaretra
{
	public class Star : View
	{
		[SerializeField] private List<Image> stars = null;
		[SerializeField] private SpritesComponent starSprites = null;
		[SerializeField] private ParticleSystem[] starEffects = null;
		[SerializeField] private Color[] starColors = null;
		[SerializeField] private Vector2 starOnSize = Vector2.zero;
		[SerializeField] private Vector2 starOffSize = Vector2.zero;

		private const int STAR_OFF        = 0;
		private const int STAR_ON_BRONZE  = 1;
		private const int STAR_ON_SILVER  = 2;
		private const int STAR_ON_GOLD    = 3;

		/// <summary>
		/// With small set, images take the fixed starOnSize or starOffSize; otherwise each takes
		/// its sprite's native size. Example: count 2 and difficult 1 give stars 0 and 1 sprite 2
		/// and star 2 sprite 0. An effect is touched only where one exists at the same index, and a
		/// color is set only if difficult is within starColors.
		/// </summary>
		public void Refresh( int count, bool small, int difficult )
		{
			if( stars != null )
			{
				for( int i = 0; i < stars.Count; i++ )
				{
					Image star = stars[ i ];
					if( star != null )
					{
						if( ( i + 1 ) <= count )
						{
							int starType = difficult + 1;
							star.sprite = starSprites.GetSprite( starType );
							if( small )
							{
								star.rectTransform.SetSize( starOnSize );
							}
							star.SetAlpha( 1.0f );

							if( starEffects != null && i < starEffects.Length && starEffects[ i ] != null )
							{
								starEffects[ i ].gameObject.SetActive( true );
								if( difficult < starColors.Length )
								{
									var main = starEffects[ i ].main;
									main.startColor = starColors[ difficult ];
								}
							}
						}
						else
						{
							star.sprite = starSprites.GetSprite( STAR_OFF );
							if( small )
							{
								star.rectTransform.SetSize( starOffSize );
							}
							star.SetAlpha( 0.1f );

							if( starEffects != null && i < starEffects.Length && starEffects[ i ] != null )
							{
								starEffects[ i ].gameObject.SetActive( false );
							}
						}
						if( !small )
						{
							star.SetNativeSize();
						}
					}
				}
			}
		}
	}
}
