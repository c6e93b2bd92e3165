using UnityEngine;
using UnityEngine.UI;

namespace Ext.Unity3D.UI
{
    /// <summary>
    /// Shows an unsigned number with digit sprites: an optional sign graphic (SelectedSign, -1 for
    /// none) followed by one element per digit, laid out left to right from the box's left edge
    /// with spacing between them. A number with more digits than elements shows the largest number
    /// the elements can (all nines).
    /// </summary>
    public class NumberBox : MonoBehaviour
    {
        /// <summary>
        /// Sprites of the digits 0 to 9.
        /// </summary>
        [SerializeField]
        private Sprite[] numberSprites = null;

        [SerializeField]
        private Graphic[] signs = null;

        /// <summary>
        /// The digit slots, left to right.
        /// </summary>
        [SerializeField]
        private Image[] elements = null;

        [SerializeField]
        private float spacing = 0f;

        private RectTransform cachedRectTransform;
        private uint value;
        private int selectedSign = -1;

        public RectTransform CachedRectTransform
        {
            get
            {
                if (this.cachedRectTransform == null)
                {
                    this.cachedRectTransform = this.GetComponent<RectTransform>();
                }
                return this.cachedRectTransform;
            }
        }

        public uint Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Index of the sign graphic shown before the digits; -1 shows none.
        /// </summary>
        public int SelectedSign
        {
            get { return this.selectedSign; }
            set
            {
                this.selectedSign = value;
                this.Refresh();
            }
        }

        public Graphic SelectedSignObject
        {
            get
            {
                if (this.signs != null && 0 <= this.selectedSign && this.selectedSign < this.signs.Length)
                {
                    return this.signs[this.selectedSign];
                }
                return null;
            }
        }

        /// <summary>
        /// Number of digits shown.
        /// </summary>
        public int ValueCount { get; private set; }

        /// <summary>
        /// The digit elements; the first ValueCount of them are shown.
        /// </summary>
        public Image[] Elements
        {
            get { return this.elements ?? (this.elements = new Image[0]); }
        }

        /// <summary>
        /// Width of the sign and the digits shown, spacing included.
        /// </summary>
        public float ActualWidth { get; private set; }

        private void Refresh()
        {
            Image[] slots = this.Elements;
            string digits = this.value.ToString();
            if (slots.Length < digits.Length)
            {
                digits = new string('9', slots.Length);
            }
            this.ValueCount = digits.Length;

            float x = 0f;
            if (this.signs != null)
            {
                for (int i = 0; i < this.signs.Length; ++i)
                {
                    Graphic sign = this.signs[i];
                    if (sign == null)
                    {
                        continue;
                    }
                    bool isShown = i == this.selectedSign;
                    sign.gameObject.SetActive(isShown);
                    if (isShown)
                    {
                        x = Place(sign.rectTransform, x) + this.spacing;
                    }
                }
            }

            for (int i = 0; i < slots.Length; ++i)
            {
                Image slot = slots[i];
                if (slot == null)
                {
                    continue;
                }
                bool isShown = i < this.ValueCount;
                slot.gameObject.SetActive(isShown);
                if (!isShown)
                {
                    continue;
                }
                int digit = digits[i] - '0';
                if (this.numberSprites != null && digit < this.numberSprites.Length && this.numberSprites[digit] != null)
                {
                    slot.sprite = this.numberSprites[digit];
                    slot.SetNativeSize();
                }
                x = Place(slot.rectTransform, x) + this.spacing;
            }

            this.ActualWidth = 0f < x ? x - this.spacing : 0f;
        }

        /// <summary>
        /// Puts the element's left edge at x; returns its right edge.
        /// </summary>
        private static float Place(RectTransform element, float x)
        {
            float width = element.rect.width;
            Vector2 position = element.anchoredPosition;
            position.x = x + width * element.pivot.x;
            element.anchoredPosition = position;
            return x + width;
        }
    }
}
