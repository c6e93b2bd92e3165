/*
 * Draws one reward icon with its amount or product text. It uses the same reuse pattern as the
 * calendar cell: GetParam returns one cleared buffer per view and Refresh draws it.
 * isMaxCountReward picks a different font size and a higher text position, and for Profile it also
 * lowers the image slightly.
 */
using System;
using UnityEngine;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    public class CalendarRewardItemView : View
    {
        #region 変数
        [SerializeField]
        UnityEngine.UI.RawImage rewardImage;

        [SerializeField]
        UnityEngine.UI.Text rewardText;

        public class Param : System.IDisposable
        {
            public Vector3 scale;
            public IconType iconType;
            public WWWFile.DownloadPath iconDownloadPath;
            public Int32 iconQuantity;
            public string productText;
            public bool isMaxCountReward;

            public void Dispose()
            {
                this.scale = new Vector3();
                this.iconType = IconType.Normal;
                this.iconDownloadPath = null;
                this.iconQuantity = 0;
                this.productText = null;
                this.isMaxCountReward = false;
            }

            public Param()
            {
            }
        }
        private Param paramBuffer;

        [SerializeField]
        int defaultFontSize = 22;
        [SerializeField]
        int smallFontSize = 20;
        [SerializeField]
        int profileSmallFontSize = 19;

        #endregion

        #region 更新

        public Param GetParam()
        {
            if (paramBuffer == null)
            {
                paramBuffer = new Param();
            }
            paramBuffer.Dispose();
            return paramBuffer;
        }

        public void Refresh(Param p, int index = -1)
        {
            if (p == null)
            {
                return;
            }

            RefreshReward(p);
        }
        #endregion

        #region private
        private void RefreshReward(Param p)
        {
            // With no download path it returns before touching anything, so the image, scale and
            // text from the previous Refresh remain.
            if (p.iconDownloadPath == null)
            {
                return;
            }

            URLsControl.SetCdnTexture(this.rewardImage, p.iconDownloadPath);
            // Scale goes to the image only. A Param fresh from GetParam has a zero scale, so the
            // caller must set scale or the image collapses to nothing.
            this.rewardImage.transform.localScale = p.scale;

            // Example: Card with isMaxCountReward gets smallFontSize (20 by default) at y -42;
            // without it, defaultFontSize (22) at y -56. CardPack and Profile use productText at
            // 19 or 20 and y -45 or -59. Other types leave the text as it was.
            switch (p.iconType)
            {
                case IconType.Normal:
                case IconType.Card:
                    rewardText.text = p.iconQuantity.ToCommaSeparatedStringI();
                    rewardText.fontSize = p.isMaxCountReward ? smallFontSize : defaultFontSize;
                    this.rewardText.rectTransform.SetLocalPositionY(p.isMaxCountReward ? -42 : -56);
                    break;
                case IconType.CardPack:
                case IconType.Profile:
                    rewardText.text = p.productText;
                    if (p.iconType == IconType.Profile)
                    {
                        this.rewardImage.rectTransform.SetLocalPositionY(p.isMaxCountReward ? -3 : 0);
                    }
                    rewardText.fontSize = p.isMaxCountReward ? profileSmallFontSize : smallFontSize;
                    this.rewardText.rectTransform.SetLocalPositionY(p.isMaxCountReward ? -45 : -59);
                    break;
                default:
                    break;
            }
        }
        #endregion
}
}
