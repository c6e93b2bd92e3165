/*
 * Sizes and shows the edge images that cover the area outside a reference rect when the screen's
 * aspect ratio differs from it. UpdateScreenSize compares the two ratios to choose either the left
 * and right bars or the top and bottom bars. It computes their thickness into bezelMinSize and
 * their length into bezelMaxSize, then calls DoUpdate to apply both to each enabled edge. Awake
 * registers the static Instance and runs this once. CheckBezelImage can instead switch to
 * per-ratio objects, and the getters report how much of each bar is visible.
 */
using UnityEngine;
using Ext.Unity3D.UI;

namespace Quaretra {
	public class Bezel : View {
		[SerializeField] protected	bool			useLeft      = false;
		[SerializeField] protected	bool			useTop       = false;
		[SerializeField] protected	bool			useRight     = false;
		[SerializeField] protected	bool			useBottom    = false;
		[SerializeField] protected	UnityEngine.UI.Image	left =  null;
		[SerializeField] protected	UnityEngine.UI.Image	top =  null;
		[SerializeField] protected	UnityEngine.UI.Image	right =  null;
		[SerializeField] protected	UnityEngine.UI.Image	bottom =  null;
		/// <summary>
		/// Reference screen rect in UI units; the default's yMin is above its yMax, so its height is
		/// negative, and the sizing and the top and bottom edges below do not depend on the sign.
		/// </summary>
		[SerializeField] protected  Rect	screenSize = Rect.MinMaxRect(-320.0f, + 240.0f, +320.0f, -240.0f);
		/// <summary>
		/// Overwritten by UpdateScreenSize with the bar thickness; the serialized value only
		/// matters if DoUpdate runs before that.
		/// </summary>
		[SerializeField] protected	int 	bezelMinSize = 1000;
		/// <summary>
		/// Overwritten by UpdateScreenSize with the bar length, the reference side plus 4.
		/// </summary>
		[SerializeField] protected	int 	bezelMaxSize = 2100;

		[SerializeField] protected	GameObject ratio3v2;
		[SerializeField] protected	GameObject ratio4v3;
		[SerializeField] protected	GameObject ratio16v10;
		[SerializeField] protected	GameObject ratio_horizontal_over;

		static public Bezel Instance {
			get;
			private set;
		}

		/// <summary>
		/// Touches an edge only when its use flag is set and its image is assigned. Vertical bars
		/// get (thickness, length) and horizontal bars get (length, thickness), and each is
		/// attached to the matching edge of screenSize.
		/// </summary>
		public void DoUpdate()
		{
			if( useLeft && left ) {
				var t = left.rectTransform;
				t.SetSize( new Vector2( bezelMinSize, bezelMaxSize ) );
				t.SetRightPosition( new Vector2( screenSize.xMin, 0 ) );
			}
			if( useTop && top ) {
				var t = top.rectTransform;
				t.SetSize( new Vector2( bezelMaxSize, bezelMinSize ) );
				t.SetBottomPosition( new Vector2( 0, Mathf.Max( screenSize.yMin, screenSize.yMax ) ) );
			}
			if( useRight && right ) {
				var t = right.rectTransform;
				t.SetSize( new Vector2( bezelMinSize, bezelMaxSize ) );
				t.SetLeftPosition( new Vector2( screenSize.xMax, 0 ) );
			}
			if( useBottom && bottom ) {
				var t = bottom.rectTransform;
				t.SetSize( new Vector2( bezelMaxSize, bezelMinSize ) );
				t.SetTopPosition( new Vector2( 0, Mathf.Min( screenSize.yMin, screenSize.yMax ) ) );
			}
		}

		// Private Func

		private void Awake() {
			Instance = this;
			// Passes true, so only UpdateScreenSize runs here and the per-ratio objects are left
			// as they are.
			CheckBezelImage( true );
		}

		public void CheckBezelImage( bool isEnableBezel )
		{
			UpdateScreenSize();

			// The per-ratio path runs only when bezels are turned off and
			// ScreenHelper.IsEnableResolution() returns true.
			if( !isEnableBezel && Ext.Unity3D.ScreenHelper.IsEnableResolution() ) {
				SetBezelImage();
			}
		}

		private void SetBezelImage()
		{
			// Disables the Image components rather than their objects, so the SetActive calls in
			// UpdateScreenSize still leave these bars undrawn.
			top.enabled		= false;
			left.enabled	= false;
			bottom.enabled	= false;
			right.enabled	= false;

			var typeRatio = Ext.Unity3D.ScreenHelper.GetScreenRatio();
			ratio3v2.SetActive( typeRatio == Ext.Unity3D.ScreenHelper.ScreenType.Ratio3v2 );
			ratio4v3.SetActive( typeRatio == Ext.Unity3D.ScreenHelper.ScreenType.Ratio4v3 );
			ratio16v10.SetActive( typeRatio == Ext.Unity3D.ScreenHelper.ScreenType.Ratio16v10 );
			// Active for any ScreenType whose integer value is above 4.
			ratio_horizontal_over.SetActive( ( int )typeRatio > 4 ? true : false ); 
		}

		private void OnDestroy() {
			Instance = null;
		}

		//! 베젤의 화면 크기를 업데이트 합니다.
		public void UpdateScreenSize()
		{
			float winSize = Screen.width;
			float hgtSize = Screen.height;
			float refW = Mathf.Abs( this.screenSize.width );
			float refH = Mathf.Abs( this.screenSize.height );
			// Example: a 1920x1080 screen gives winRate 1.78; the default 640 by -480 rect gives
			// refRate 1.33.
			float winRate = winSize / hgtSize;
			float refRate = refW / refH;
			// True when the screen is wider than the reference, which shows the side bars. Equal
			// ratios count as narrower and show the top and bottom bars.
			bool isLease  = refRate < winRate ? true : false;

			if( left ) {
				left.gameObject.SetActive( isLease );
			}
			if( top ) {
				top.gameObject.SetActive( !isLease  );
			}
			if( right ) {
				right.gameObject.SetActive( isLease );
			}
			if( bottom ) {
				bottom.gameObject.SetActive( !isLease  );
			}

			// Switches to height over width, so the same formula below measures the overflow along
			// the vertical axis.
			if( !isLease ) {
				winRate = hgtSize/winSize;
				refRate = refH/refW;
			}

			// With 1920x1080 against 640 by 480, factor is (1.778 - 1.333) * 0.5 = 0.222.
			// Thickness is then 480 * 0.222 + 4, about 110.7, which truncates to 110, and the
			// length is 484.
			float factor = (winRate - refRate)*0.5f;
			// With equal ratios the factor is 0, giving 4, so the clamp raises the thickness to
			// 10.
			bezelMinSize = (int)Mathf.Max( (isLease ? refH : refW)*factor + 4.0f, 10.0f ); 
			bezelMaxSize = (int)(isLease ? refH : refW) + 4;

			DoUpdate();
		}


		/// <summary>
		/// These getters subtract 10, so a bar left at the 10-unit minimum reports 0, and an
		/// inactive bar also reports 0.
		/// </summary>
		public float GetLeftWidth() {
			if( left.gameObject.activeInHierarchy && left.rectTransform.GetWidth() > 10.0f ) {
				return left.rectTransform.GetWidth() - 10.0f;
			}
			else {
				return 0.0f;
			}
		}

		public  float GetTopHeight() {
			if( top.gameObject.activeInHierarchy && top.rectTransform.GetHeight() > 10.0f ) {
				return top.rectTransform.GetHeight() - 10.0f;
			}
			else {
				return 0.0f;
			}
		}

		public float GetRightWidth() {
			if( right.gameObject.activeInHierarchy && right.rectTransform.GetWidth() > 10.0f ) {
				return right.rectTransform.GetWidth() - 10.0f;
			}
			else {
				return 0.0f;
			}
		}

		public float GetBottomHeight() {
			if( bottom.gameObject.activeInHierarchy && bottom.rectTransform.GetHeight() > 10.0f ) {
				return bottom.rectTransform.GetHeight() - 10.0f;
            } else {
                return 0.0f;
            }
        }
    }
}
