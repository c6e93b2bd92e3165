/*
 * Extends Unity's Button with a themed background, an optional icon and label, a price tag and a
 * set of follower graphics. DoStateTransition handles the ColorTint transition itself: it
 * cross-fades the target graphic and, in Normal pressed mode, each non-null follower.
 * CheckInteractable then swaps cover images or alpha whenever interactability flips.
 * SetButtonType, SetLayoutType and SetPriceType store the chosen enum and change sprites or
 * visibility; they skip the work when the value is unchanged unless forceUpdate is set.
 * ResetPosition recentres the icon and label side by side after their sprite or text changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using Ext.Unity3D;

namespace Quaretra {

	public class ExpandButton : UnityEngine.UI.Button {

		// Dcl Embedded Type
		public enum ButtonType 
		{
			Blue,
			Gray,
			Pink,
			Purple,
			Cyan,
			Sky,
			LightPurple,
			None,
		};

		public enum LayoutType {
			None,
			Icon,
			Text,
			Both,
		};

		public enum AlignmentType {
			IconAndLabel,
				LabelAndIcon,
		};

		public enum DisabledType {
			Normal,
			Cover,
		};

		public enum PressedType {
			Normal,
			Cover,
		};

		public enum PriceType {
			Headphone,
			RhythmPoint,
			Diamond,
			Ruby,
			None,
		};

		// Private Field

		[SerializeField]	RectTransform	            cachedRectTransform;
		[SerializeField]	ButtonType		            buttonType = ButtonType.Blue;
		[SerializeField]	Image			            basics = null;
		[SerializeField]	SpritesComponent            basicsSprites = null;
		[SerializeField]	LayoutType		            layoutType;
		[SerializeField]	Image			            icon = null;
		[SerializeField]	Text			            label = null;
		[SerializeField]	Color32			            labelNormalColor;
		[SerializeField]	Color32			            labelDisabledColor;
		[SerializeField]	bool			            isAlignment = false;
		[SerializeField]	AlignmentType	            alignmentType = AlignmentType.IconAndLabel;
		[SerializeField]	float			            padding;
		[SerializeField]	PressedType		            pressedType = PressedType.Normal;
		[SerializeField]	Image			            pressed = null;
		[SerializeField]	DisabledType	            disabledType = DisabledType.Normal;
		[SerializeField]	Image			            disabled = null;
		[SerializeField]	PriceType		            priceType = PriceType.Headphone;
		[SerializeField]	Color32			            priceBaseColor;
		[SerializeField]	Image			            priceBase = null;
		[SerializeField]	Image			            priceIcon = null;
		[SerializeField]	SpritesComponent            priceIconSprites = null;
		[SerializeField]	Text			            priceLabel = null;
		[SerializeField]	Transform		            selectEffect;
		[SerializeField]	Graphic[]		            followers;
		/// <summary>
		/// Last interactable state seen by CheckInteractable. It starts false, so a button that
		/// starts non-interactable gets no disabled visuals until it first becomes interactable.
		/// </summary>
		private 			bool			            isEnabled;

        public RectTransform CachedRectTransform { get { return cachedRectTransform == null ? cachedRectTransform = GetComponent<RectTransform>(): cachedRectTransform; } }
		/// <summary>
		/// The getter reads isActiveAndEnabled, while the setter only toggles the game object.
		/// </summary>
		public	bool			BasicsVisible	{	get { return basics!=null ?  basics.isActiveAndEnabled : false;		}			set { if( basics != null )	basics.gameObject.SetActive( value );		}				}
		public	Sprite			BasicsSprite	{																				set	{ if( basics != null ){	basics.sprite = value;	basics.SetNativeSize();		}	}	}
		public	bool			IsIcon			{	get	{ return layoutType==LayoutType.Icon ||	layoutType ==LayoutType.Both;				} }
		/// <summary>
		/// Null unless the layout includes an icon, so every icon property below is a no-op for
		/// text-only layouts.
		/// </summary>
		public	Image			Icon			{	get { return	IsIcon==false ? null : (icon==null ? null : icon);			} }
		public	bool			IconVisible		{	get { return IsIcon==false || Icon==null ? false : Icon.gameObject.activeSelf;	}			set	{ if( IsIcon && Icon != null ) Icon.gameObject.SetActive( value );	}	}
		public	Color32			IconColor		{	get { return Icon == null ? Color.white:Icon.color;						}			set	{ if( Icon != null && Icon.color != value ) Icon.color = value;		}	}
		/// <summary>
		/// Resizes the icon to its sprite, then realigns it, because the icon's width changes the
		/// centring.
		/// </summary>
		public	Sprite			IconSprite		{	get	{ return Icon != null ? Icon.sprite : null;							}			set {	if( Icon != null ) {	Icon.sprite = value;	Icon.MakePixelPerfect();	ResetPosition();	}	}	}
		public	bool			IsText			{	get { return layoutType ==LayoutType.Text ||	layoutType ==LayoutType.Both;				}	}
		public	Text			Label			{	get { return IsText==false ? null : (label==null ? null : label);			}				}
		public	Color32			TextColor		{	get { return Label == null ? Color.white : Label.color;						}			set {	if( Label != null && Label.color != value ) Label.color = value;	}	}
		/// <summary>
		/// Assigns and realigns only when the text actually differs, which avoids layout work on
		/// repeated sets.
		/// </summary>
		public	string			Text			{	get { return Label  != null ? Label.text : string.Empty;						}			set {	if( Label != null && Label.text != value ) {Label.text = value; ResetPosition();};	}}
		public	bool			UsePriceTag		{	get { return !( priceType == PriceType.None ); }}
		public	string			Price			{	get	{ return UsePriceTag==false || priceLabel==null ? string.Empty : priceLabel.text;	}			set {	if( priceLabel != null && UsePriceTag ) priceLabel.text = value;	}	}
		/// <summary>
		/// Gated on the text layout rather than on the price type, so it is null for icon-only
		/// layouts even when a price tag is used.
		/// </summary>
		public	Text			PriceLabel		{	get	{ return IsText==false ? null : (priceLabel==null ? null : priceLabel);	}	}


		/// <summary>
		/// Reads the colour from the ColorBlock, with black for any other state. Nothing happens
		/// while the object is inactive in the hierarchy. ColorTint is handled here; every other
		/// transition goes to Button.
		/// </summary>
		protected override void DoStateTransition(SelectionState state, bool instant)
		{
			Color	color;
			switch (state)
			{
				case SelectionState.Normal:				color = colors.normalColor;			break;
				case SelectionState.Highlighted:		color = colors.highlightedColor;	break;
				case SelectionState.Pressed:			color = colors.pressedColor;		break;
				case SelectionState.Disabled:			color = colors.disabledColor;		break;
				default:								color = Color.black;				break;
			}

			if( gameObject.activeInHierarchy )
			{
				switch (transition)
				{
					case Transition.ColorTint:
						StartColorTween(color * colors.colorMultiplier, instant);
						// Runs after each tint, so cover and alpha visuals follow interactable
						// changes made anywhere.
						CheckInteractable();
						break;

					default:
						base.DoStateTransition(state, instant);
						break;
				}
			}
		}

		// Public Func

		public void SetLayoutType( LayoutType type, bool forceUpdate = false )
		{
			// None hides the icon and label but does not store None, so IsIcon and IsText keep
			// reporting the previous layout.
			if ( type == LayoutType.None) 
			{
				if( icon  != null && icon.isActiveAndEnabled )	icon.gameObject.SetActive( false );
				if( label != null && label.isActiveAndEnabled )	label.gameObject.SetActive( false );
			}
			else if( this.layoutType != type || forceUpdate )
			{
				this.layoutType = type;

				if( this.layoutType == LayoutType.Both ) 
				{
					if( icon  != null ) icon.gameObject.SetActive(true);
					if( label != null ) label.gameObject.SetActive(true);
				}
				else if( this.layoutType == LayoutType.Icon )
				{
					if( icon  != null )				icon.gameObject.SetActive( true );
					if( label != null && label.isActiveAndEnabled )	label.gameObject.SetActive( false );
				}
				else if( this.layoutType == LayoutType.Text )
				{
					if( icon  != null && icon.isActiveAndEnabled )	icon.gameObject.SetActive( false );
					if( label != null )				label.gameObject.SetActive( true );
				}
			}
		}


		/// <summary>
		/// None leaves everything unchanged. Any other type takes its background sprite from
		/// basicsSprites keyed by the enum and shows the select effect only for Cyan.
		/// </summary>
		public void SetButtonType( ButtonType type, bool forceUpdate = false )
		{
			if( type == ButtonType.None ) {
			}
			else if( this.buttonType != type || forceUpdate ) {
				this.buttonType = type;
				if( basics != null && basicsSprites != null ) {
					basics.sprite = basicsSprites.GetSprite<ButtonType>( this.buttonType );
				}
				if( selectEffect != null ) {
					selectEffect.gameObject.SetActive( this.buttonType == ButtonType.Cyan );
				}
			}
		}

	
		/// <summary>
		/// When buttonType is None the price base is hidden whatever type is passed. A None price
		/// type hides the base but keeps the stored priceType, so UsePriceTag is unaffected.
		/// </summary>
		public void SetPriceType( PriceType type, bool forceUpdate = false )
		{

			if( buttonType != ButtonType.None ) {
				if( type == PriceType.None ) {
					if( priceBase != null && priceBase.isActiveAndEnabled )	priceBase.gameObject.SetActive( false );
				}
				else if( this.priceType != type || forceUpdate ) {
					this.priceType = type;
					if( priceBase != null ) {
						priceBase.gameObject.SetActive( true );
						priceBase.color = priceBaseColor;
					}
					if( priceIcon != null && priceIconSprites != null ) {
						priceIcon.sprite = priceIconSprites.GetSprite<PriceType>( this.priceType );
						priceIcon.SetNativeSize();
					}
				}
			}
			else {
				if( priceBase != null && priceBase.isActiveAndEnabled )	priceBase.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// Read by CheckInteractable, so it takes effect at the next interactable change.
		/// </summary>
		public void SetDisabledType( DisabledType type )
		{
			this.disabledType = type;
		}


		/// <summary>
		/// Read by StartColorTween, so it decides whether followers tint on the next transition.
		/// </summary>
		public void SetPressedType( PressedType type)
		{
			this.pressedType = type;
		}

		
		/// <summary>
		/// These two toggle the background object directly and require basics to be assigned.
		/// </summary>
		public void ActiveButtonImage()
		{
			basics.gameObject.SetActive( true );
		}

		public void InActiveButtonImage()
		{
			basics.gameObject.SetActive( false );
		}

		/// <summary>
		/// Fades instantly to transparent. This includes the followers when the pressed type is
		/// Normal.
		/// </summary>
		public void InActiveAlphaPressed()
		{
			StartColorTween( Color.clear, true );
		}


		// Private Func

		private void StartColorTween(Color targetColor, bool instant)
		{
			// With no target graphic, even the followers are not tinted.
			if( targetGraphic == null )
				return;

			// Duration 0 when instant. The fade ignores time scale and includes alpha.
			targetGraphic.CrossFadeColor(targetColor, instant ? 0.0f : this.colors.fadeDuration, true, true);

			if( pressedType == PressedType.Normal && followers != null )
			{
				for (int i = 0, max = followers.Length; i < max ; ++i )
				{
					Graphic follower = followers[i];
					if( follower == null )
						continue;

					follower.CrossFadeColor( targetColor, instant ? 0.0f : this.colors.fadeDuration, true, true );
				}
			}
		}

		/// <summary>
		/// Acts only when interactability differs from the cached state. Cover mode swaps the
		/// background for the disabled image, dims the price base to 0.3 from 0.54 and the price
		/// icon to 0.3 from 1, and hides the price label. Otherwise the background and followers go
		/// to 0.3 alpha or back to 1.
		/// </summary>
		private void CheckInteractable()
		{
			var isEnabled = this.IsInteractable();
			if( isEnabled != this.isEnabled ) {
				this.isEnabled = isEnabled;
				if( disabledType == DisabledType.Cover ) {
					if( basics != null ) basics.gameObject.SetActive( this.isEnabled );
					if( disabled != null ) disabled.gameObject.SetActive( !this.isEnabled  );
					if( layoutType == LayoutType.Text ) {
						if( label != null ) label.color = this.isEnabled ? labelNormalColor : labelNormalColor;
					}
					else if( layoutType == LayoutType.Both ) {
						var labelColor = this.isEnabled ? labelNormalColor : labelNormalColor;
						if( icon != null ) icon.color  = labelColor;
						if( label != null ) label.color = labelColor;
					}
					if( UsePriceTag ) {
						var priceBaseAlpha = this.isEnabled ? 0.54f : 0.3f;
						var priceTextAlhpa = this.isEnabled ? 1.0f : 0.3f;
						if( priceBase != null ) priceBase.SetAlpha( priceBaseAlpha );
						if( priceIcon != null ) priceIcon.SetAlpha( priceTextAlhpa );
						if( priceLabel != null ) priceLabel.gameObject.SetActive( this.isEnabled );
					}
				}
				else {
					var alpha = this.isEnabled ? 1.0f : 0.3f;
					if( basics != null ) basics.SetAlpha( alpha );
					if( followers != null ) {
						for( int i = 0, max = followers.Length; i < max; ++i ) {
							var f = followers[i];
							if( f == null )
								continue;

							f.SetAlpha( alpha );
						}
					}
				}
			}
		}

		private void ResetPosition()
		{
			// Runs only with alignment on, the Both layout and both icon and label assigned.
			if( isAlignment && layoutType == LayoutType.Both && icon != null && label != null ) {
				// workaround. content size fitter 와 fit parent mode
				var csf = label.GetComponent<ContentSizeFitter>();
				// Forces the label's size fitter to recompute now, so the label width used below
				// is current.
				if( csf ) {
					csf.SetLayoutHorizontal();
					csf.SetLayoutVertical();
				}
				
				// workaround end.
				RectTransform	iconRT	= null;
				RectTransform	labelRT	= null;

				if( alignmentType==AlignmentType.IconAndLabel ) {
					iconRT  = icon.rectTransform;
					labelRT = label.rectTransform;
				}
				else {
					// LabelAndIcon swaps roles, so the label takes the left-anchored slot and the
					// icon the right.
					iconRT  = label.rectTransform;
					labelRT = icon.rectTransform;
				}

				// The first rect is anchored at the middle left and the second at the middle
				// right, both centre-pivoted, before positions come from CalculateCenterLeftRight
				// with padding.
				iconRT.SetAnchors( new Vector2( 0, 0.5f ) );	iconRT.pivot = new Vector2( 0.5f, 0.5f );
				labelRT.SetAnchors( new Vector2( 1, 0.5f ) );	labelRT.pivot = new Vector2( 0.5f, 0.5f );

				var centerPositionAB = UIExtension.CalculateCenterLeftRight( iconRT, labelRT, padding );
				iconRT.SetLocalPositionX(  centerPositionAB.posA );
				labelRT.SetLocalPositionX( centerPositionAB.posB );
			}
		}
	}
}
