/*
 * Shows one mail message in a scrollable body, with an optional image from a CDN above the text.
 * OnBuild adds up the content height from a start offset, the image block, the message text
 * heights and fixed paddings, then sizes the scroll content and moves the scrollbar to 1. If a CDN
 * image is present, the message block is shifted down by the image height. Button clicks forward
 * the message id or image URI to handlers the caller supplies. The caller can lock the receipt
 * button afterwards with ReceiptComplete.
 */
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// 메일 내용 팝업
    /// </summary>
    public class MessageContentsPopup : MessagePopup
    {
        public enum GiftType
        {
            RHYTHM_POINT,
            HEADPHONE,
            CARD_PACK_PREMIUM,
        }

        public class Params : MessagePopup.Param
        {
            public WWWFile.DownloadPath imageDownloadPath;
            public Uri imageURI;
            public DateTime expiredTime;
            public long objectID;
            public bool isReceipt;
            public string deleteText;
            public string receiptText;
			public string confirmText;
            public bool isGift;
            public GiftType giftType;
            public int quantity;

            public Action<long, MessageContentsPopup> OnClickedDeleteHandler;
            public Action<long, MessageContentsPopup> OnClickedReceiptHandler;
            public Action<Uri, MessageContentsPopup> OnClickedImageHandler;
        }

        [SerializeField]
        private ExpandButton btnReceipt;
		[SerializeField]
		private ExpandButton btnConfirm;
        [SerializeField]
        private float startPosition;
        [SerializeField]
        private float imagePadding;
        [SerializeField]
        private float messagePadding;
        [SerializeField]
        private float bottomPadding;
        [SerializeField]
        protected GameObject imageBase;
        [SerializeField]
        protected RawImage image;
        [SerializeField]
        private ScrollRect scroll;
        [SerializeField]
        private RectTransform scrollTransform;
        
        private bool isActiveScroll;

        /// <summary>
        /// The property works even when imageBase is not assigned. In that case the getter reports
        /// false and the setter does nothing.
        /// </summary>
        public bool ImageVisible
        {
            get
            {
                return imageBase ? imageBase.activeSelf : false;
            }

            set
            {
                if (imageBase)
                {
                    imageBase.SetActive(value);
                }
            }
        }

        public Texture ImageTexture
        {
            get
            {
                return image ? image.texture : null;
            }

            set
            {
                if (image)
                {
                    image.texture = value;
                }
            }
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            Params p = paramBuffer as Params;

            // Running height of the scroll content. For example, start 100, image 300 plus padding
            // 20, messages 200, messagePadding 10 and bottomPadding 30 give 660.
            float contentsHeight = startPosition;

            // The image starts hidden. It is only shown from the download callback in UpdateImage.
            ImageVisible = false;

            // An image is loaded only when the path exists and both its URL and its file path are
            // non-empty. Otherwise no image space is reserved.
            if (p.imageDownloadPath != null && !string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.Url(p.imageDownloadPath)) && !string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.FilePath(p.imageDownloadPath)))
            {
                UpdateImage(p.imageDownloadPath, ref contentsHeight);
            }
            else
            {
                // Without an image, a fixed 7 units are taken off the start height.
                contentsHeight -= 7;
            }

            // Every Text in the base class's messages array adds its preferred height, hidden ones
            // included.
            for (int i = 0; i < this.messages.Length; ++i)
			{
                contentsHeight += this.messages[i].preferredHeight;
            }

			// The extra padding depends only on the single message string. Content passed through
			// the messages array doesn't add it.
			if (!string.IsNullOrEmpty(p.message))
			{
				contentsHeight += messagePadding;
			}

            if (!string.IsNullOrEmpty(p.receiptText))
            {
                this.btnReceipt.Text = p.receiptText;
            }

			// Exactly one button is shown: the receipt button when isReceipt is true, otherwise
			// the confirm button.
			this.btnReceipt.gameObject.SetActive(p.isReceipt);
			this.btnConfirm.gameObject.SetActive(!p.isReceipt);

			// The confirm text is confirmText when isReceipt is true and deleteText otherwise.
			// Only the second case is visible, because the confirm button is hidden when isReceipt
			// is true.
			this.btnConfirm.Text = p.isReceipt ? p.confirmText : p.deleteText;

            contentsHeight += bottomPadding;

            this.scroll.content.SetSizeDeltaHeight(contentsHeight);
            // In Unity's default bottom-to-top vertical scrollbar, value 1 shows the top of the
            // content.
            scroll.verticalScrollbar.value = 1;
        }

        /// <summary>
        /// This calls the delete handler with the message id, then always closes the popup, even
        /// when no handler is set.
        /// </summary>
        public void OnConfirm()
        {
            PlaySound(SoundType.Select);

            Params p = paramBuffer as Params;

            if (p.OnClickedDeleteHandler != null)
            {
                p.OnClickedDeleteHandler(p.objectID, this);
            }

            Close();
        }

        /// <summary>
        /// Unlike OnConfirm, this leaves the popup open. The handler can call ReceiptComplete to
        /// disable the button once the receipt succeeds.
        /// </summary>
        public void OnClickedReceipt()
        {
            Params p = paramBuffer as Params;

            if (p.OnClickedReceiptHandler != null)
            {
                p.OnClickedReceiptHandler(p.objectID, this);
            }
        }

        public void OnClickedImage()
        {
            Params p = paramBuffer as Params;

            // Clicking the image does nothing when no URI was given.
            if (p.imageURI == null)
                return;

            if (p.OnClickedImageHandler != null)
            {
                p.OnClickedImageHandler(p.imageURI, this);
            }
        }

        public void ReceiptComplete()
        {
            this.btnReceipt.interactable = false;
        }

        /// <summary>
        /// The height is read from the image's current rect rather than the downloaded texture, so
        /// the layout is fixed before the download finishes.
        /// </summary>
        private void UpdateImage(WWWFile.DownloadPath path, ref float contentsHeight)
        {
            // The completion callback shows the image base without looking at its success
            // argument.
            WWWManaged.SetCdnTexture(this.image, path, null, (bool succed) => { ImageVisible = true; });
             
            var height = this.image.rectTransform.GetHeight() + imagePadding;

            var pos = this.messageBase.anchoredPosition;
            // The message block moves down by the image height plus padding, so the text starts
            // below the image.
            pos.y -= height;
            this.messageBase.anchoredPosition = pos;

            contentsHeight += height;
        }
    }
}
