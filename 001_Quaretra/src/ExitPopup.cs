/*
 * Adds an optional image, loaded from a CDN path, to a message popup and reports clicks on it as
 * EVENT.Image.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    public class ExitPopup : MessagePopup
    {
        [SerializeField]
        private RawImage image;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = (Param)this.paramBuffer;

            // A null path hides the image. Otherwise the texture is requested, and the image is
            // activated if it is not already active in the hierarchy.
            if (null != param.imagePath)
            {
                URLsControl.SetCdnTexture(image, param.imagePath);

                if (!image.gameObject.activeInHierarchy)
                {
                    image.gameObject.SetActive(true);
                }
            }
            else
            {
                image.gameObject.SetActive(false);
            }
        }

        public void OnClickImage()
        {
            DoEvent(EVENT.Image);
        }

        public new class Param : MessagePopup.Param
        {
            public WWWFile.DownloadPath imagePath;

            public Param()
            { }
        }

        public enum EVENT
        {
            Image,
        }
    }
}
