/*
 * Shows one texture, or a list of textures stepped through one per click, scaled by
 * Param.imageScale. A null texture hides the image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class FullImagePopup : Popup
    {
        [SerializeField]
        private RawImage image;

        /// <summary>
        /// Serialized, but reset to 0 in OnBuild whenever an images list is supplied.
        /// </summary>
        [SerializeField]
        private int imageIndex;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = (Param)base.paramBuffer;
            // A non-empty images list takes precedence over the single image field.
            if (param.images != null && 0 < param.images.Count)
            {
                imageIndex = 0;
                RefreshImage(param.images[imageIndex], param.imageScale);
            }
            else
            {
                RefreshImage(param.image, param.imageScale);
            }
        }

        protected override bool OnClickOverride(GameObject go)
        {
            var param = (Param)base.paramBuffer;
            // With three images, two clicks advance to indices 1 and 2 and return false. The third
            // click, at the last index, returns true.
            if (param.images != null && 0 < param.images.Count && imageIndex < param.images.Count - 1)
            {
                imageIndex++;
                RefreshImage(param.images[imageIndex], param.imageScale);
                return false;
            }
            return true;
        }

        private void RefreshImage(Texture2D image, Vector3 scale)
        {
            if (image != null)
            {
                this.image.gameObject.SetActive(true);
                this.image.texture = image;
                this.image.rectTransform.localScale = scale;
                // SetNativeSize sizes the rect to the texture's pixels, and localScale then
                // multiplies that size by imageScale.
                this.image.SetNativeSize();
            }
            else
            {
                this.image.gameObject.SetActive(false);
            }
        }

        public new class Param : Popup.Param
        {
            public UnityEngine.Texture2D image;
            public List<Texture2D> images;
            public Vector3 imageScale = Vector3.one;

            public Param()
            { }
        }
    }
}
