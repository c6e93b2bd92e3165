/*
 * Shows a profile item that can no longer be used, drawing its image without a border and with the
 * gray stencil on.
 */
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// プロフィールアイテムの期限切れなど。
    /// </summary>
    public class ProfileUnavailablePopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public WWWFile.DownloadPath profilePath;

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
            // The gray stencil is the only setting that differs from the buy confirmation popup.
            param.isStencilGray = true;
            profileItem.UpdateProfile(param);
        }
    }
}
