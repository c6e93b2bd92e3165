/*
 * Creates and resizes the log viewer's shared GUI styles, skins and contents from one row size.
 * Each object is built only while its field is null, and the settings made then are kept, while
 * size-dependent values such as font sizes, fixed heights, padding and scrollbar widths are
 * reapplied on every call, so calling Initialize again with a new size rescales everything.
 * Textures come from ReporterParameter.Instance.Images, the three skins are copies of its scroller
 * skin, and characterContentSize measures one glyph in nonStyle for text layout.
 */
using UnityEngine;

namespace UnityLogsViewer
{
	public static class CustomGUIStyle
	{
		public static GUIStyle barStyle;
		public static GUIStyle buttonActiveStyle;
		public static GUIStyle nonStyle;
		public static GUIStyle lowerLeftFontStyle;
		public static GUIStyle backStyle;
		public static GUIStyle evenLogStyle;
		public static GUIStyle oddLogStyle;
		public static GUIStyle logButtonStyle;
		public static GUIStyle selectedLogStyle;
		public static GUIStyle selectedLogFontStyle;
		public static GUIStyle stackLabelStyle;
		public static GUIStyle scrollerStyle;
		public static GUIStyle searchStyle;
		public static GUIStyle sliderBackStyle;
		public static GUIStyle sliderThumbStyle;
		public static GUIStyle buttonStyle;

		public static GUISkin toolbarScrollerSkin;
		public static GUISkin logScrollerSkin;
		public static GUISkin graphScrollerSkin;


		public static GUIContent backContent;
        public static GUIContent closeContent;
		public static GUIContent characterContent;
		public static Vector2 characterContentSize;

		public static GUIStyle sectionHeaderStyle;

		public static void Initialize(float size)
		{
			// Read on every call, so a missing settings asset makes this throw even when every
			// style already exists.
			Images images = ReporterParameter.Instance.Images;
			// Padding is a fifth of the row size, truncated: size 30 gives 6, size 12 gives 2 (2.4
			// truncated).
			int w_margin = (int)(size * 0.2f);
			int h_margin = (int)(size * 0.2f);

			if (nonStyle == null)
			{
				nonStyle = new GUIStyle();
				nonStyle.clipping = TextClipping.Clip;
				nonStyle.border = new RectOffset(0, 0, 0, 0);
				nonStyle.normal.background = null;
				nonStyle.alignment = TextAnchor.MiddleCenter;
			}
			
			// Font size is half the row size, truncated: size 30 gives 15, size 25 gives 12; the
			// same rule recurs below.
			nonStyle.fontSize = (int)(size / 2.0f);
			
			if (lowerLeftFontStyle == null)
			{
				lowerLeftFontStyle = new GUIStyle();
				lowerLeftFontStyle.clipping = TextClipping.Clip;
				lowerLeftFontStyle.border = new RectOffset(0, 0, 0, 0);
				lowerLeftFontStyle.normal.background = null;
				lowerLeftFontStyle.fontStyle = FontStyle.Bold;
				lowerLeftFontStyle.alignment = TextAnchor.LowerLeft;
			}
			
			lowerLeftFontStyle.fontSize = (int)(size / 2.0f);

			
			if (barStyle == null)
			{
				barStyle = new GUIStyle();
				barStyle.border = new RectOffset(1, 1, 1, 1);
				barStyle.normal.background = images.barImage;
				// Pressing swaps the bar texture for the active-button texture, which gives bars
				// visible press feedback.
				barStyle.active.background = images.button_activeImage;
				barStyle.alignment = TextAnchor.MiddleCenter;
				barStyle.margin = new RectOffset(1, 1, 1, 1);
				barStyle.clipping = TextClipping.Clip;
			}
			
			barStyle.fontSize = (int)(size / 2.0f);

			
			
			if (buttonActiveStyle == null)
			{
				buttonActiveStyle = new GUIStyle();
				buttonActiveStyle.border = new RectOffset(1, 1, 1, 1);
				buttonActiveStyle.normal.background = images.button_activeImage;
				buttonActiveStyle.alignment = TextAnchor.MiddleCenter;
				buttonActiveStyle.margin = new RectOffset(1, 1, 1, 1);
			}
			
			buttonActiveStyle.fontSize = (int)(size / 2.0f);

			
			if (backStyle == null)
			{
				backStyle = new GUIStyle();
				// Shares the even-row texture with evenLogStyle.
				backStyle.normal.background = images.even_logImage;
				backStyle.clipping = TextClipping.Clip;
			}
			
			backStyle.fontSize = (int)(size / 2.0f);
			
			if (evenLogStyle == null)
			{
				evenLogStyle = new GUIStyle();
				evenLogStyle.normal.background = images.even_logImage;
				evenLogStyle.clipping = TextClipping.Clip;
				evenLogStyle.alignment = TextAnchor.UpperLeft;
				evenLogStyle.imagePosition = ImagePosition.ImageLeft;
			}
			
			// A fixed height keeps each log row exactly size pixels tall whatever its text.
			evenLogStyle.fixedHeight = size;
			evenLogStyle.fontSize = (int)(size / 2.0f);
			
			if (oddLogStyle == null)
			{
				oddLogStyle = new GUIStyle();
				// Its texture differs from evenLogStyle's, so alternating rows get alternating
				// backgrounds.
				oddLogStyle.normal.background = images.odd_logImage;
				oddLogStyle.clipping = TextClipping.Clip;
				oddLogStyle.alignment = TextAnchor.UpperLeft;
				oddLogStyle.imagePosition = ImagePosition.ImageLeft;
			}
			
			oddLogStyle.fixedHeight = size;
			oddLogStyle.fontSize = (int)(size / 2.0f);

			
			if (logButtonStyle == null)
			{
				// No background is set here, so only the text and its padding show.
				logButtonStyle = new GUIStyle();
				logButtonStyle.clipping = TextClipping.Clip;
				logButtonStyle.alignment = TextAnchor.UpperLeft;
			}

			logButtonStyle.fixedHeight = size;
			logButtonStyle.fontSize = (int)(size / 2.0f);
			logButtonStyle.padding.left = w_margin;
			logButtonStyle.padding.right = w_margin;
			logButtonStyle.padding.top = h_margin;
			logButtonStyle.padding.bottom = h_margin;

			
			if (selectedLogStyle == null)
			{
				selectedLogStyle = new GUIStyle();
				selectedLogStyle.normal.background = images.selectedImage;
				selectedLogStyle.clipping = TextClipping.Clip;
				selectedLogStyle.alignment = TextAnchor.UpperLeft;
				selectedLogStyle.normal.textColor = Color.white;
			}
			
			selectedLogStyle.fixedHeight = size;
			selectedLogStyle.fontSize = (int)(size / 2.0f);

			
			// Same as selectedLogStyle except for the padding applied below, so text drawn with it
			// is inset from the edges.
			if (selectedLogFontStyle == null)
			{
				selectedLogFontStyle = new GUIStyle();
				selectedLogFontStyle.normal.background = images.selectedImage;
				selectedLogFontStyle.clipping = TextClipping.Clip;
				selectedLogFontStyle.alignment = TextAnchor.UpperLeft;
				selectedLogFontStyle.normal.textColor = Color.white;
			}
			
			selectedLogFontStyle.fixedHeight = size;
			selectedLogFontStyle.fontSize = (int)(size / 2.0f);
			selectedLogFontStyle.padding.left = w_margin;
			selectedLogFontStyle.padding.right = w_margin;
			selectedLogFontStyle.padding.top = h_margin;
			selectedLogFontStyle.padding.bottom = h_margin;

			
			if (stackLabelStyle == null)
			{
				// Word wrap with no fixed height lets long stack text grow over several lines.
				stackLabelStyle = new GUIStyle();
				stackLabelStyle.wordWrap = true;
			}
			
			stackLabelStyle.fontSize = (int)(size / 2.0f);
			
			stackLabelStyle.padding.left = w_margin;
			stackLabelStyle.padding.right = w_margin;
			stackLabelStyle.padding.top = h_margin;
			stackLabelStyle.padding.bottom = h_margin;

			
			if (scrollerStyle == null)
			{
				// No size-dependent value is set, so this style is left unchanged by later calls.
				scrollerStyle = new GUIStyle();
				scrollerStyle.normal.background = images.barImage;
			}
			
			
			if (searchStyle == null)
			{
				searchStyle = new GUIStyle();
				searchStyle.clipping = TextClipping.Clip;
				searchStyle.alignment = TextAnchor.LowerLeft;
				searchStyle.wordWrap = true;
			}
			
			searchStyle.fontSize = (int)(size / 2.0f);
			
			
			if (sliderBackStyle == null)
			{
				sliderBackStyle = new GUIStyle();
				sliderBackStyle.normal.background = images.barImage;
				sliderBackStyle.border = new RectOffset(1, 1, 1, 1);
			}
			
			// The slider track height and the thumb width both follow the row size.
			sliderBackStyle.fixedHeight = size;
			
			if (sliderThumbStyle == null)
			{
				sliderThumbStyle = new GUIStyle();
				sliderThumbStyle.normal.background = images.selectedImage;
			}
			
			sliderThumbStyle.fixedWidth = size;

			GUISkin reporterScrollerSkin = images.reporterScrollerSkin;
			
			if (toolbarScrollerSkin == null)
			{
				// Instantiate clones the asset skin, so these edits leave
				// images.reporterScrollerSkin unchanged for the other two copies; zero-sized bars
				// give a toolbar that scrolls with no visible scrollbar.
				toolbarScrollerSkin = GameObject.Instantiate(reporterScrollerSkin) as GUISkin;
				toolbarScrollerSkin.verticalScrollbar.fixedWidth = 0;
				toolbarScrollerSkin.horizontalScrollbar.fixedHeight = 0;
				toolbarScrollerSkin.verticalScrollbarThumb.fixedWidth = 0;
				toolbarScrollerSkin.horizontalScrollbarThumb.fixedHeight = 0;
			}
			
			
			if (logScrollerSkin == null)
			{
				// Only the horizontal bar is hidden; the vertical bar is resized below on every
				// call.
				logScrollerSkin = GameObject.Instantiate(reporterScrollerSkin) as GUISkin;
				logScrollerSkin.horizontalScrollbar.fixedHeight = 0;
				logScrollerSkin.horizontalScrollbarThumb.fixedHeight = 0;
			}
			
			// Scrollbars are twice the row size: size 30 gives a bar 60 wide.
			logScrollerSkin.verticalScrollbar.fixedWidth = size * 2;
			logScrollerSkin.verticalScrollbarThumb.fixedWidth = size * 2;
			
			
			if (graphScrollerSkin == null)
			{
				// Mirror of the log skin: the vertical bar is hidden and the horizontal one is
				// resized on each call.
				graphScrollerSkin = GameObject.Instantiate(reporterScrollerSkin) as GUISkin;
				graphScrollerSkin.verticalScrollbar.fixedWidth = 0;
				graphScrollerSkin.verticalScrollbarThumb.fixedWidth = 0;
			}
				
			graphScrollerSkin.horizontalScrollbar.fixedHeight = size * 2;
			graphScrollerSkin.horizontalScrollbarThumb.fixedHeight = size * 2;
			
			
			if (backContent == null)
			{
				// Built once and never rescaled; these fields are separate from
				// CustomGUIContents.closeContent, which has a different tooltip.
				backContent = new GUIContent(string.Empty, images.backImage, "Back");
			}
			
			if (closeContent == null)
			{
				closeContent = new GUIContent(string.Empty, images.closeImage, "Close");
			}
			
			if (buttonStyle == null)
			{
				// The copy constructor starts from the skin's button style; after that only its
				// font size is changed.
				buttonStyle = new GUIStyle(reporterScrollerSkin.button);
			}
			
			buttonStyle.fontSize = (int)(size / 2.0f);

			
			if (characterContent == null)
			{
				characterContent = new GUIContent("A");
			}
			
			// Must come after nonStyle.fontSize is set above, so the measured glyph matches the
			// current size.
			characterContentSize = nonStyle.CalcSize(characterContent);
			
			if (sectionHeaderStyle == null)
			{
				sectionHeaderStyle = new GUIStyle();
				sectionHeaderStyle.clipping = TextClipping.Clip;
				sectionHeaderStyle.border = new RectOffset(0, 0, 0, 0);
				sectionHeaderStyle.normal.background = null;
				sectionHeaderStyle.fontStyle = FontStyle.Bold;
				sectionHeaderStyle.alignment = TextAnchor.MiddleLeft;
			}
			
			sectionHeaderStyle.fontSize = (int)(size / 2.0f);

		}
	}
}
