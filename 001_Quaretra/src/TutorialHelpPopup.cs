/*
 * Tutorial help popup that pages through a list of textures, one per click, and passes the click
 * on only from the last page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class TutorialHelpPopup
        : Popup
    {
        new public class Param
            : Popup.Param
        {
            public List<Texture2D>
                textures;
        }

        [SerializeField]
        RawImage
            image;

        int
            stepIndex;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param
                = (Param)paramBuffer;

            // Starts on the first texture, so an empty list throws here; SetNativeSize resizes the
            // image to the texture's own size.
            stepIndex
                = 0;

            image.texture
                = param.textures[stepIndex];
            image.SetNativeSize();
        }

        /// <summary>
        /// Returning false keeps the click handled here while pages remain. With 3 textures, the
        /// first two clicks show pages 2 and 3, and the third click returns true.
        /// </summary>
        protected override bool OnClickOverride(
              GameObject go
        )
        {
            var param
                = (Param)paramBuffer;

            if( stepIndex < param.textures.Count - 1 )
            {
                ++stepIndex;

                image.texture
                    = param.textures[ stepIndex ];
                image.SetNativeSize();

                return false;
            }
            
            return true;
        }
    }
}
