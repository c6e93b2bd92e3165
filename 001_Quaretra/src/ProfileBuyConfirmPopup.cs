/*
 * Shows the profile item being bought as a confirmation, drawing its image from the Param path
 * with the border turned off.
 */
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// プロフィールアイテム購入確認.
    /// </summary>
    public class ProfileBuyConfirmPopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public WWWFile.DownloadPath profilePath;

            /// <summary>
            /// Drops the path reference; the image already given to the item view is not touched.
            /// </summary>
            public void Dispose()
            {
                profilePath = null;
            }
        }

        // -------------------------------------------------------------------------
        [SerializeField] private ProfileItemView profileItem;

        // -------------------------------------------------------------------------
        protected override void OnBuild()
        {
            base.OnBuild();

            var p = (Param)paramBuffer;

            var param = new ProfileItemView.Param();
            param.imagePath = p.profilePath;
            param.isSetBorder = false;
            profileItem.UpdateProfile(param);
        }
    }
}
