/*
 * Static helpers for Unity UI. Factory overloads create a GameObject with a RectTransform and a
 * requested component; color extensions change chosen channels of a Graphic and keep the rest;
 * RectTransform extensions place an edge, edge middle or corner at a given local point using the
 * pivot and rect size, resize around the pivot, and center two elements side by side. It also
 * turns sprite pixel rects into normalized UV rects, optionally trimmed by pixel offsets, and
 * applies a SpriteCache to an Image or RawImage. Most RectTransform helpers do nothing for a null
 * or destroyed transform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ext.Unity3D.UI
{
    public static class UIExtension
    {
        #region Create UIObject
        /// <summary>
        /// create RectTrans UIObject
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static T CreateUIObject<T>(string name, Transform parent) where T : Component
        {
            // Each shorter overload fills in zero position and size, unit scale and identity
            // rotation, then calls the full version.
            return UIExtension.CreateUIObject<T>(name, parent, Vector3.zero, Vector2.zero, Vector3.one, Quaternion.identity);
        }

        /// <summary>
        /// create RectTrans UIObject
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static T CreateUIObject<T>(string name, Transform parent, Vector3 pos) where T : Component
        {
            return UIExtension.CreateUIObject<T>(name, parent, pos, Vector2.zero, Vector3.one, Quaternion.identity);
        }

        /// <summary>
        /// create RectTrans UIObject
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        /// <param name="pos"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static T CreateUIObject<T>(string name, Transform parent, Vector3 pos, Vector2 size) where T : Component
        {
            return UIExtension.CreateUIObject<T>(name, parent, pos, size, Vector3.one, Quaternion.identity);
        }

        /// <summary>
        /// create RectTrans UIObject
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        /// <param name="pos">偏移位置 </param>
        /// <param name="size">组件宽高</param>
        /// <param name="scale">比例</param>
        /// <returns></returns>
        public static T CreateUIObject<T>(string name, Transform parent, Vector3 pos, Vector2 size, Vector3 scale) where T : Component
        {
            return UIExtension.CreateUIObject<T>(name, parent, pos, size, scale, Quaternion.identity);
        }

        /// <summary>
        /// create RectTrans UIObject
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        /// <param name="pos"></param>
        /// <param name="size"></param>
        /// <param name="scale"></param>
        /// <param name="quaternion"></param>
        /// <returns></returns>
        public static T CreateUIObject<T>(string name, Transform parent, Vector3 pos, Vector2 size, Vector3 scale, Quaternion quaternion) where T : Component
        {
            GameObject go = new GameObject(name);
            // Adding a RectTransform replaces the plain Transform the new GameObject starts with.
            RectTransform trans = go.AddComponent<RectTransform>();
            // SetParent with one argument keeps the world position, which is why the local values
            // are written afterwards.
            trans.SetParent(parent);
            trans.localPosition = pos;
            trans.localRotation = quaternion;
            trans.localScale = scale;

            // anchoredPosition is measured from the anchor reference point, so this assignment
            // settles the final x and y, while z still comes from the localPosition set above.
            trans.anchoredPosition = pos;
            trans.sizeDelta = size;

            // T is added after the RectTransform exists, so UI components that need one can be
            // added.
            T c = go.AddComponent<T>();
            return c;
        }

        #endregion

        #region SetColor

        /// <summary>
        /// Color is a struct, so it is copied, changed and assigned back; writing widget.color.r
        /// directly would not compile. The other channel setters follow the same pattern.
        /// </summary>
        public static void SetRed(this Graphic widget, float r)
        {
            Color c = widget.color;
            c.r = r;
            widget.color = c;
        }

        public static void SetGreen(this Graphic widget, float g)
        {
            Color c = widget.color;
            c.g = g;
            widget.color = c;
        }

        public static void SetBlue(this Graphic widget, float b)
        {
            Color c = widget.color;
            c.b = b;
            widget.color = c;
        }

        public static void SetAlpha(this Graphic widget, float a)
        {
            Color c = widget.color;
            c.a = a;
            widget.color = c;
        }

        public static void SetRedGreen(this Graphic widget, float r, float g)
        {
            Color c = widget.color;
            c.r = r;
            c.g = g;
            widget.color = c;
        }

        public static void SetRedBlue(this Graphic widget, float r, float b)
        {
            Color c = widget.color;
            c.r = r;
            c.b = b;
            widget.color = c;
        }

        public static void SetRedAlpha(this Graphic widget, float r, float a)
        {
            Color c = widget.color;
            c.r = r;
            c.a = a;
            widget.color = c;
        }

        public static void SetRGB(this Graphic widget, float r, float g, float b)
        {
            // The current alpha is kept.
            widget.color = new Color(r, g, b, widget.color.a);
        }

        /// <summary>
        /// Sets red, green and alpha and keeps the current blue.
        /// </summary>
        public static void SetRGA(this Graphic widget, float r, float g, float a)
        {
            Color c = widget.color;
            c.r = r;
            c.g = g;
            c.a = a;
            widget.color = c;
        }

        public static void SetRGBA(this Graphic widget, float r, float g, float b, float a)
        {
            // Replaces all four channels, including alpha.
            widget.color = new Color(r, g, b, a);
        }

        #endregion

        #region RectTransform

        public static void SetDefaultScale(this RectTransform trans)
        {
            // Resets to unit scale, for example after reparenting has changed the local scale.
            trans.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Equal min and max anchors collapse to one point, so the size then comes from sizeDelta
        /// alone.
        /// </summary>
        public static void SetAnchors(this RectTransform trans ,Vector2 aVec) {
			trans.anchorMin = aVec;
			trans.anchorMax = aVec;
		}
		
		/// <summary>
		/// Pivot and anchors share one normalized point, such as (0, 1) for the top-left corner.
		/// </summary>
		public static void SetPivotAndAnchors(this RectTransform trans ,Vector2 aVec) {
			trans.pivot     = aVec;
			trans.anchorMin = aVec;
			trans.anchorMax = aVec;
        }

        /// <summary>
        /// rect is in the transform's own units, before localScale is applied.
        /// </summary>
        public static Vector2 GetSize(this RectTransform trans)
        {
            if (!trans) return Vector2.zero;
            return trans.rect.size;
        }

        public static float GetWidth(this RectTransform trans)
        {
            if (!trans) return 0;
            return trans.rect.width;
        }

        public static float GetHeight(this RectTransform trans)
        {
            if (!trans) return 0;
            return trans.rect.height;
        }

        /// <summary>
        /// localPosition is where the pivot sits in the parent, so this puts the pivot at newPos
        /// and keeps z.
        /// </summary>
        public static void SetPositionOfPivot(this RectTransform trans, Vector2 newPos)
        {
            if (!trans) return;
            trans.localPosition = new Vector3(newPos.x, newPos.y, trans.localPosition.z);
        }
		
		/// <summary>
		/// Shifts by the pivot's distance from the left and bottom edges. Example: width 100,
		/// height 40, pivot (0.5, 0.5), newPos (10, 20) gives localPosition (60, 40), so the
		/// bottom-left corner lands at (10, 20).
		/// </summary>
		public static void SetLeftBottomPosition(this RectTransform trans, Vector2 newPos)
        {
            if (!trans) return;
            Rect rect = trans.rect;
            Vector2 vec = trans.pivot;
            trans.localPosition = new Vector3(newPos.x + (vec.x * rect.width), newPos.y + (vec.y * rect.height), trans.localPosition.z);
        }
		
		public static void SetLeftTopPosition(this RectTransform trans, Vector2 newPos)
        {
            if (!trans) return;
            Rect rect = trans.rect;
            Vector2 vec = trans.pivot;
            // The top edge lies (1 - pivot.y) * height above the pivot, so that distance is
            // subtracted to bring it down to newPos.y.
            trans.localPosition = new Vector3(newPos.x + (vec.x * rect.width), newPos.y - ((1 - vec.y) * rect.height), trans.localPosition.z);
        }
		
		public static void SetRightBottomPosition(this RectTransform trans, Vector2 newPos)
        {
            if (!trans) return;
            Rect rect = trans.rect;
            Vector2 vec = trans.pivot;
            // The right edge lies (1 - pivot.x) * width to the right of the pivot, so it is
            // subtracted; the bottom is handled as in SetLeftBottomPosition.
            trans.localPosition = new Vector3(newPos.x - ((1 - vec.x) * rect.width), newPos.y + (vec.y * rect.height), trans.localPosition.z);
        }
		
		public static void SetRightTopPosition(this RectTransform trans, Vector2 newPos)
        {
            if (!trans) return;
            Rect rect = trans.rect;
            Vector2 vec = trans.pivot;
            // Both distances are subtracted, so the top-right corner lands exactly at newPos.
            trans.localPosition = new Vector3(newPos.x - ((1 - vec.x) * rect.width), newPos.y - ((1 - vec.y) * rect.height), trans.localPosition.z);
        }

		public static void SetLeftPosition(this RectTransform trans, Vector2 newPos)
        {
            if (!trans) return;
            var rect = trans.rect;
            var pivot = trans.pivot;
            float half = rect.height * 0.5f;
            // Lerp from -half to half at pivot.y gives (pivot.y - 0.5) * height, which puts the
            // middle of the left edge at newPos. Example: height 40 and pivot.y 1 give +20, so the
            // pivot at the top sits 20 above newPos.y.
            trans.localPosition = new Vector3(newPos.x + (pivot.x * rect.width), newPos.y + Mathf.Lerp(-half, half, pivot.y), trans.localPosition.z);
        }

        /// <summary>
        /// This overload moves only x, keeping the current y and z.
        /// </summary>
        public static void SetLeftPosition(this RectTransform trans, float newPos)
        {
            if (!trans) return;
            Vector3 vec = trans.localPosition;
            trans.localPosition = new Vector3(newPos + trans.pivot.x * trans.rect.width, vec.y, vec.z);
        }

        public static void SetTopPosition(this RectTransform trans, Vector2 newPos)
        {
            if (!trans) return;
            var rect = trans.rect;
            var pivot = trans.pivot;
            float half = rect.width * 0.5f;
            // Same idea along x: the middle of the top edge lands at newPos.
            trans.localPosition = new Vector3(newPos.x + Mathf.Lerp(-half, half, pivot.x), newPos.y - ((1 - pivot.y) * rect.height), trans.localPosition.z);
        }

        public static void SetTopPosition(this RectTransform trans, float newPos)
        {
            if (!trans) return;
            Vector3 vec = trans.localPosition;
            // Moves only y so the top edge sits at newPos; x and z stay.
            trans.localPosition = new Vector3(vec.x, newPos - (1 - trans.pivot.y) * trans.rect.height, vec.z);
        }

        public static void SetRightPosition(this RectTransform trans, Vector2 newPos)
        {
            if (!trans) return;
            var rect = trans.rect;
            var pivot = trans.pivot;
            float half = rect.height * 0.5f;
            // Places the middle of the right edge at newPos, mirroring SetLeftPosition.
            trans.localPosition = new Vector3(newPos.x - ((1 - pivot.x) * rect.width), newPos.y + Mathf.Lerp(-half, half, pivot.y), trans.localPosition.z);
        }

        public static void SetRightPosition(this RectTransform trans, float newPos)
        {
            if (!trans) return;
            Vector3 vec = trans.localPosition;
            // Moves only x so the right edge sits at newPos.
            trans.localPosition = new Vector3(newPos - (1 - trans.pivot.x) * trans.rect.width, vec.y, vec.z);
        }

        public static void SetBottomPosition(this RectTransform trans, Vector2 newPos)
        {
            if (!trans) return;
            var rect = trans.rect;
            var pivot = trans.pivot;
            float half = rect.width * 0.5f;
            // Places the middle of the bottom edge at newPos.
            trans.localPosition = new Vector3(newPos.x + Mathf.Lerp(-half, half, pivot.x), newPos.y + (pivot.y * rect.height), trans.localPosition.z);
        }

        public static void SetBottomPosition(this RectTransform trans, float newPos)
        {
            if (!trans) return;
            Vector3 vec = trans.localPosition;
            // Moves only y so the bottom edge sits at newPos.
            trans.localPosition = new Vector3(vec.x, newPos + trans.pivot.y * trans.rect.height, vec.z);
        }

        /// <summary>
        /// Splits the size change between offsetMin and offsetMax in pivot proportion, so the pivot
        /// stays put, and this also works with stretched anchors. Example: width 100 to 140 with
        /// pivot.x 0.25 moves the left edge out by 10 and the right edge by 30.
        /// </summary>
        public static void SetSize(this RectTransform trans, Vector2 newSize)
        {
            if (!trans) return;
            Vector2 oldSize = trans.rect.size;
            Vector2 deltaSize = newSize - oldSize;
            trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
            trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
        }

        public static void SetWidth(this RectTransform trans, float newSize)
        {
            if (!trans) return;
            // Keeps the current height; setting a width equal to the current one changes nothing.
            SetSize(trans, new Vector2(newSize, trans.rect.size.y));
        }

        public static void SetHeight(this RectTransform trans, float newSize)
        {
            if (!trans) return;
            SetSize(trans, new Vector2(trans.rect.size.x, newSize));
        }

        public static void MakePixelPerfect(this UnityEngine.UI.Graphic graphic)
        {
            if (!graphic) return;
            // Sizes the rect to the graphic's pixel-adjusted rect, resizing around the pivot
            // through SetSize.
            SetSize(graphic.rectTransform, graphic.GetPixelAdjustedRect().size);
        }

        /// <summary>
        /// Local x positions for two elements laid out side by side, one per element.
        /// </summary>
        public struct CenterPositionAB
        {
            public float posA;
            public float posB;
        }

        /// <summary>
        /// Centers left width plus padding plus right width, each width scaled by localScale.x,
        /// around x 0 and returns each element's pivot x. Example: widths 100 and 60, padding 20,
        /// pivots 0.5: total 180, leftStart is -90 + 100 = 10 (the left element's right edge), posA
        /// = 10 - 50 = -40, posB = 10 + 20 + 30 = 60.
        /// </summary>
        public static CenterPositionAB CalculateCenterLeftRight(this RectTransform left, RectTransform right, float leftPadding = 0)
        {
            CenterPositionAB cpab = new CenterPositionAB();
            float leftBtnWidth = left.rect.width * left.localScale.x;
            float rightBtnWidth = right.rect.width * right.localScale.x;
            float btnsWidth = leftBtnWidth + leftPadding + rightBtnWidth;
            float leftStart = -btnsWidth * 0.5f + leftBtnWidth;
            cpab.posA = leftStart - leftBtnWidth * (1f - left.pivot.x);
            cpab.posB = leftStart + leftPadding + rightBtnWidth * right.pivot.x;
            return cpab;
        }

        /// <summary>
        /// Same layout as above, but uses the given pivot values instead of reading them from the
        /// transforms; this one is not an extension method.
        /// </summary>
        public static CenterPositionAB CalculateCenterLeftRight(RectTransform left, RectTransform right, float leftPivot, float rightPivot, float leftPadding = 0)
        {
            CenterPositionAB cpab = new CenterPositionAB();
            float leftBtnWidth = left.rect.width * left.localScale.x;
            float rightBtnWidth = right.rect.width * right.localScale.x;
            float btnsWidth = leftBtnWidth + leftPadding + rightBtnWidth;
            float leftStart = -btnsWidth * 0.5f + leftBtnWidth;
            cpab.posA = leftStart - leftBtnWidth * (1f - leftPivot);
            cpab.posB = leftStart + leftPadding + rightBtnWidth * rightPivot;
            return cpab;
        }

        #endregion

        /// <summary>
        /// Converts the sprite's textureRect from pixels to 0..1 UV coordinates by dividing by the
        /// texture size; with no texture the pixel rect is returned. Example: x from 64 to 128 in a
        /// 256-wide texture gives 0.25 to 0.5.
        /// </summary>
        public static Rect GetUVRect(this UnityEngine.Sprite sprite) {
			var rect = sprite.textureRect;
			var texture = sprite.texture;
			if(texture) {
				float textureX = texture.width;
				float textureY = texture.height;
				rect.xMin = rect.xMin / textureX;
				rect.xMax = rect.xMax / textureX;
				rect.yMin = rect.yMin / textureY;
				rect.yMax = rect.yMax / textureY;
			}
			return rect;
		}
		
		public static Rect GetUVRect(this UnityEngine.Sprite sprite, Vector4 pixelOffset) {
            // Starts from sprite.rect, not the textureRect used by the overload above, so for
            // packed or trimmed sprites the two can differ.
            Rect rect = sprite.rect;
			// Setting xMin keeps xMax, so x trims the left side and z the right. Example: x 0 to
			// 100 with offset x 4 and z 2 gives 4 to 98.
			rect.xMin += pixelOffset.x;
            // y trims the bottom and w the top in the same way, before the division to UV space
            // below.
            rect.yMin += pixelOffset.y;
            rect.xMax -= pixelOffset.z;
            rect.yMax -= pixelOffset.w;
			
			var texture = sprite.texture;
			if(texture) {
				float textureX = texture.width;
				float textureY = texture.height;
				rect.xMin = rect.xMin / textureX;
				rect.xMax = rect.xMax / textureX;
				rect.yMin = rect.yMin / textureY;
				rect.yMax = rect.yMax / textureY;
			}
			return rect;
		}

        /// <summary>
        /// An Image takes the sprite itself; a RawImage takes the sprite's whole texture and shows
        /// only the region in the cached uvRect, which SpritesComponent.ResetPixelOffset fills.
        /// Other Graphic types are left unchanged.
        /// </summary>
        public static void SetSprite(this UnityEngine.UI.Graphic graphic, SpriteCache sc) {
            if (sc == null) return;
            if(graphic is Image) {
                Image img = (Image)graphic;
				img.sprite = sc.sprite;
            } else if(graphic is RawImage) {
                RawImage rimg = (RawImage)graphic;
                // The texture is assigned only when it differs, so an equal texture is not set
                // again.
                if (rimg.texture != sc.sprite.texture) {
                    rimg.texture = sc.sprite.texture;
                }
                rimg.uvRect = sc.uvRect;
            }
        }
    }
}
