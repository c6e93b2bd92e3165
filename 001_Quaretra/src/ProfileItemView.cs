/*
 * Displays one selectable profile picture. A Toggle drives a highlight, and UpdateProfile loads
 * the picture from the CDN and sets the lock, dark and background overlays, the border and the new
 * mark from a Param. Init joins the toggle to a ToggleGroup found on the given mask area and sets
 * its initial state. Later toggle changes show or hide the highlight through ShowSelectImage,
 * which also clears the new mark. The overlay images are optional and null-checked, while toggle
 * and profileImage are used without checks.
 */
using Ext.Unity3D.Cdn;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class ProfileItemView : View
    {
        public class Param : IDisposable
        {
            public WWWFile.DownloadPath imagePath;
            public bool selected;
            public Vector2 size;
            public bool isStencilGray;
            public bool isNew;
            /// <summary>
            /// Borders are on by default, but Dispose sets isSetBorder to false, so a disposed and
            /// reused Param keeps it off until set again.
            /// </summary>
            public bool isSetBorder = true;
            public virtual void Dispose()
            {
                imagePath = null;
                selected = false;
                size = default(Vector2);
                isSetBorder = false;
                isStencilGray = false;
                isNew = false;
            }
        }

        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Image lockImage;
        [SerializeField]
        private RawImage profileImage;
        [SerializeField]
        private Texture2D emptyTexture;
        [SerializeField]
        private Image selectImage;
        [SerializeField]
        private Material materialGrayStencil;
        [SerializeField]
        private Image border;
        [SerializeField]   
        private Ext.Unity3D.UI.SpritesComponent borderSprites;
        [SerializeField]
        private Image newMark;
        [SerializeField]
        private Image black;

        private readonly Color basicColor = new Color(1, 1, 1, 1);
        private readonly Color grayColor = new Color(1, 1, 1, 0.3f);
        public RawImage ProfileImage
        {
            get
            {
                return profileImage;
            }
        }

        /// <summary>
        /// 별도로 토글 초기화 설정을 통해서 간편하게 설정한다.
        /// </summary>
        public void Init(RectTransform maskArea, bool selected)
        {
            // If maskArea has no ToggleGroup, GetComponent returns null and the toggle is left
            // without a group.
            toggle.group = maskArea.GetComponent<ToggleGroup>();
            // isOn is set before this listener is added, so the initial value does not reach
            // ShowSelectImage through it.
            toggle.isOn = selected;
            toggle.onValueChanged.AddListener((bool isOn) =>
            {
                ShowSelectImage(isOn);
            });
        }

        /// <summary>
        /// 갱신
        /// </summary>
        public void UpdateProfile(Param p, bool isSetsize = false)
        {
            if (p != null)
            {
                // emptyTexture is passed along with the CDN path; a null Param assigns it directly
                // in the else branch.
                URLsControl.SetCdnTexture(profileImage, p.imagePath, emptyTexture);
                // Size is applied only when asked for, so by default the image keeps its layout
                // size.
                if (isSetsize)
                {
                    profileImage.rectTransform.sizeDelta = p.size;
                }

                // Stencil-gray profiles show the dark cover, background and lock; otherwise all
                // three are hidden.
                if (p.isStencilGray)
                {
                    if (black != null)
                    {
                        black.gameObject.SetActive(true);
                    }

                    if (backgroundImage != null)
                    {
                        backgroundImage.gameObject.SetActive(true);
                    }

                    if (lockImage != null)
                    {
                        lockImage.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (black != null)
                    {
                        black.gameObject.SetActive(false);
                    }

                    if (backgroundImage != null)
                    {
                        backgroundImage.gameObject.SetActive(false);
                    }

                    if (lockImage != null)
                    {
                        lockImage.gameObject.SetActive(false);
                    }
                }

                if (border != null)
                {
                    if (p.isSetBorder)
                    {
                        // Sprite 0 is used for stencil-gray profiles and 1 for the rest; with
                        // isSetBorder false the border keeps whatever sprite it had.
                        border.sprite = borderSprites.GetSprite(p.isStencilGray ? 0 : 1);
                    }
                }

                if (newMark != null)
                {
                    newMark.gameObject.SetActive(p.isNew);
                }
            }
            else
            {
                // A null Param only resets the picture; overlays, border and new mark keep their
                // last state.
                profileImage.texture = emptyTexture;
            }
        }

        public void ShowSelectImage(bool isShow)
        {
            if(selectImage != null)
                selectImage.gameObject.SetActive(isShow);

            // Any call, whether it shows or hides the highlight, hides a visible new mark, so the
            // mark disappears after the first toggle change.
            if (newMark != null && newMark.gameObject.activeInHierarchy)
            {
                newMark.gameObject.SetActive(false);
            }
            
        }

    }
}
