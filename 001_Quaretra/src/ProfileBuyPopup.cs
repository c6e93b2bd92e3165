/*
 * Shows a profile item for sale: its image goes to the item view, and the artist, version,
 * description and price strings are copied to their labels as given, with no formatting.
 */
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// プロフィールアイテム。
    /// </summary>
    public class ProfileBuyPopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public WWWFile.DownloadPath profilePath;
            public string artistName;
            public string version;
            public string description;
            public string price;

            /// <summary>
            /// Nulls every field of this Param; labels already filled keep their text, since they
            /// were given the string references.
            /// </summary>
            public void Dispose()
            {
                profilePath = null;
                artistName = null;
                version = null;
                description = null;
                price = null;
            }
        }

        // -------------------------------------------------------------------------
        [SerializeField] private ProfileItemView profileItem;
        [SerializeField] private Text artistName;
        [SerializeField] private Text version;
        [SerializeField] private Text description;
        [SerializeField] private Text price;

        // -------------------------------------------------------------------------
        protected override void OnBuild()
        {
            base.OnBuild();

            var p = (Param)paramBuffer;

            // isSetBorder is not set here, so the view gets the Param's default, unlike the
            // confirmation popup, which turns it off.
            var param = new ProfileItemView.Param();
            param.imagePath = p.profilePath;
            profileItem.UpdateProfile(param);

            artistName.text = p.artistName;
            version.text = p.version;
            description.text = p.description;
            price.text = p.price;
        }
    }
}
