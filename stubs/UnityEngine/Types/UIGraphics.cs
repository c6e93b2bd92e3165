// Stand-in for the Unity engine's UI graphics (no Unity here): Graphic, MaskableGraphic, Text, Image, RawImage and the
// CanvasRenderer. They hold their state and draw nothing; marking a graphic dirty runs its geometry update at once.
// Text sizes come from a plain glyph estimate (see Font).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1,
    }

    // The result of laying out a text: how many lines it takes.
    public sealed class TextGenerator
    {
        public TextGenerator() { }
        internal TextGenerator(int lineCount, int characterCount) { this.lineCount = lineCount; this.characterCount = characterCount; }

        public int lineCount { get; private set; }
        public int characterCount { get; private set; }
    }

    // The per-graphic render state: the colour that cross-fades act on (multiplied with the graphic's own colour).
    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() => m_Color;
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() => m_Color.a;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        CanvasRenderer m_CanvasRenderer;

        public static Material defaultGraphicMaterial => s_DefaultUI ?? (s_DefaultUI = new Material((Shader)null) { name = "Default UI Material" });

        public virtual Material defaultMaterial => defaultGraphicMaterial;

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }

        public virtual Color color
        {
            get { return m_Color; }
            // Color == counts colours whose squared channel difference is under about 1e-10 as
            // equal and skips the update, where Unity's graphic compares each channel exactly.
            set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); }
        }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        /// <summary>
        /// With no material texture this gives null, where Unity's graphic falls back to a built-in
        /// white texture.
        /// </summary>
        public virtual Texture mainTexture => material != null ? material.mainTexture : null;

        public RectTransform rectTransform => GetComponent<RectTransform>();

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// An empty body in this stub; Unity marks the layout for rebuild here.
        /// </summary>
        public virtual void SetLayoutDirty() { }

        // There is no canvas rebuild pass here: an active graphic updates its geometry at once.
        public virtual void SetVerticesDirty()
        {
            if (IsActive())
                UpdateGeometry();
        }

        /// <summary>
        /// An empty body in this stub; Unity registers the graphic for a material rebuild here.
        /// </summary>
        public virtual void SetMaterialDirty() { }

        protected virtual void UpdateGeometry() { }

        public virtual void SetNativeSize() { }

        // No pixel snapping here: the rect as it is.
        public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : Rect.zero;

        // Cross-fades finish at once (there is no tween here).
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha)
                return;
            Color current = canvasRenderer.GetColor();
            if (!useRGB)
                targetColor = new Color(current.r, current.g, current.b, targetColor.a);
            else if (!useAlpha)
                targetColor = new Color(targetColor.r, targetColor.g, targetColor.b, current.a);
            canvasRenderer.SetColor(targetColor);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        static readonly Regex RichTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.Compiled);

        [SerializeField] protected string m_Text = string.Empty;
        Font m_Font;
        int m_FontSize = 14;
        FontStyle m_FontStyle = FontStyle.Normal;
        float m_LineSpacing = 1f;

        public Font font
        {
            get { return m_Font; }
            set { if (m_Font == value) return; m_Font = value; SetAllDirty(); }
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text))
                        return;
                    m_Text = string.Empty;
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { if (m_FontStyle == value) return; m_FontStyle = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { if (m_LineSpacing == value) return; m_LineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        /// <summary>
        /// These three setters mark nothing dirty in this stub, unlike Unity, where a change
        /// rebuilds the text's vertices and layout.
        /// </summary>
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool supportRichText { get; set; } = true;
        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;

        /// <summary>
        /// Always null in this stub; Unity's Text gives its font material's texture.
        /// </summary>
        public override Texture mainTexture => null;

        // The text as laid out: one entry per line, each the width of its characters. With a wrap width, lines break
        // between words (a word wider than the line breaks between characters; wide-script characters break anywhere).
        List<float> LineWidths(float wrapWidth)
        {
            string shown = supportRichText ? RichTextTag.Replace(m_Text ?? string.Empty, string.Empty) : (m_Text ?? string.Empty);
            var widths = new List<float>();
            float line = 0f;
            int i = 0;
            while (i <= shown.Length)
            {
                if (i == shown.Length || shown[i] == '\n')
                {
                    widths.Add(line);
                    line = 0f;
                    i++;
                    continue;
                }
                // The next word: a run of characters up to a space, a line break or a wide character.
                int end = i;
                float word = 0f;
                do
                {
                    word += Font.Advance(shown[end], m_FontSize);
                    end++;
                }
                while (end < shown.Length && shown[end] != ' ' && shown[end] != '\n' && Font.Advance(shown[end - 1], m_FontSize) < m_FontSize && Font.Advance(shown[end], m_FontSize) < m_FontSize);
                if (wrapWidth > 0f && line > 0f && line + word > wrapWidth)
                {
                    widths.Add(line);
                    line = 0f;
                    if (shown[i] == ' ')
                    {
                        // The space at a break is dropped.
                        word -= Font.Advance(' ', m_FontSize);
                    }
                }
                if (wrapWidth > 0f && word > wrapWidth)
                {
                    for (int c = i; c < end; c++)
                    {
                        float advance = Font.Advance(shown[c], m_FontSize);
                        if (line > 0f && line + advance > wrapWidth)
                        {
                            widths.Add(line);
                            line = 0f;
                        }
                        line += advance;
                    }
                }
                else
                {
                    line += word;
                }
                i = end;
            }
            return widths;
        }

        float WrapWidth => horizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null ? rectTransform.rect.width : 0f;

        // Laid out at the rect's width (wrapping when horizontalOverflow is Wrap).
        public TextGenerator cachedTextGenerator => new TextGenerator(string.IsNullOrEmpty(m_Text) ? 0 : LineWidths(WrapWidth).Count, (m_Text ?? string.Empty).Length);
        public TextGenerator cachedTextGeneratorForLayout => cachedTextGenerator;

        public virtual float preferredWidth
        {
            get
            {
                float max = 0f;
                foreach (float width in LineWidths(0f))
                    if (width > max)
                        max = width;
                return max;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                if (string.IsNullOrEmpty(m_Text))
                    return 0f;
                // An estimate where Unity measures with the font: 3 lines at size 14 and spacing 1
                // give 42.
                return LineWidths(WrapWidth).Count * m_FontSize * m_LineSpacing;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3,
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4,
        }

        Sprite m_Sprite;
        Sprite m_OverrideSprite;
        float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { if (m_OverrideSprite == value) return; m_OverrideSprite = value; SetAllDirty(); }
        }

        /// <summary>
        /// These setters mark nothing dirty here, unlike Unity, where a change rebuilds the image's
        /// vertices.
        /// </summary>
        public Type type { get; set; } = Type.Simple;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { float clamped = Mathf.Clamp01(value); if (m_FillAmount == clamped) return; m_FillAmount = clamped; SetVerticesDirty(); }
        }

        public override Texture mainTexture
        {
            get
            {
                Sprite shown = overrideSprite;
                if (shown != null)
                    return shown.texture;
                return material != null ? material.mainTexture : null;
            }
        }

        Vector2 NativeSize
        {
            get
            {
                Sprite shown = overrideSprite;
                if (shown == null)
                    return Vector2.zero;
                // The canvas reference of 100 pixels per unit is fixed here, where Unity uses the
                // canvas's setting: a 64-pixel-wide sprite at 32 pixels per unit gives 200.
                float scale = 100f / shown.pixelsPerUnit;
                return new Vector2(shown.rect.width * scale, shown.rect.height * scale);
            }
        }

        public virtual float preferredWidth => NativeSize.x;
        public virtual float preferredHeight => NativeSize.y;

        public override void SetNativeSize()
        {
            if (overrideSprite == null)
                return;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = NativeSize;
            SetAllDirty();
        }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;
        Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); }
        }

        public override Texture mainTexture => m_Texture != null ? m_Texture : (material != null ? material.mainTexture : null);

        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            if (tex == null)
                return;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            // Unity rounds each side to a whole number; this stub keeps the product, so width 100
            // with uvRect width 0.333 gives 33.3, not 33.
            rt.sizeDelta = new Vector2(tex.width * uvRect.width, tex.height * uvRect.height);
        }
    }
}
