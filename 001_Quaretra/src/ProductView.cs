/*
 * Draws one product in one of two layouts: a normal icon with a name and quantity label, or a
 * profile picture with artist and theme names. Refresh turns both layout roots off and then turns
 * on the one chosen by itemType. The unused layout therefore stays inactive between refreshes. The
 * visibility properties tolerate unassigned roots.
 */
using Ext.String;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// 商品の見た目に表示に関するView。
    /// 使用しない見た目は非アクティブのままにしておきます
    /// </summary>
    public class ProductView : View
    {
        /// <summary>
        /// The normal fields are used when itemType is not Profile, and the profile fields only
        /// when it is.
        /// </summary>
        public class Param
        {
            // 通常
            public ItemCategory itemType;

            public Ext.Unity3D.Cdn.WWWFile.DownloadPath iconPath;

            public string productName;

            public int quantity;

            // プロフィール
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath profilePath;

            public string artistName;

            public string themeName;
        }

        [SerializeField]
        RectTransform normalBase;

        [SerializeField]
        RawImage normal;

        [SerializeField]
        Text label;

        [SerializeField, Space(10)]
        RectTransform profileBase;

        [SerializeField]
        RawImage profile;

        [SerializeField]
        Text artistName;

        [SerializeField]
        Text themeName;

        // プロパティ
        #region プロパティ get set

        /// <summary>
        /// ゲームオブジェクト在中~
        /// </summary>
        public bool NormalVisible
        {
            // Reports activeSelf, the root's own flag, so it can be true while a parent is
            // inactive. An unassigned root reads as false.
            get
            {
                return normalBase != null ? normalBase.gameObject.activeSelf : false;
            }
            set
            {
                // An unassigned root makes the setter a no-op.
                if (normalBase != null)
                {
                    normalBase.gameObject.SetActive(value);
                }
            }
        }

        public bool ProfileVisible
        {
            get
            {
                return profileBase != null ? profileBase.gameObject.activeSelf : false;
            }
            set
            {
                if (profileBase != null)
                {
                    profileBase.gameObject.SetActive(value);
                }
            }
        }
        #endregion
        // プロジェクト
        #region プロジェクト

        /// <summary>
        /// 商品の更新
        /// </summary>
        public void Refresh(Param param)
        {
            // Both layouts are cleared first, so a reused view never shows the layout of its
            // previous product.
            NormalVisible  = false;
            ProfileVisible = false;

            if (param.itemType != ItemCategory.Profile)
            {
                NormalVisible = true;

                URLsControl.SetCdnTexture(normal, param.iconPath, null, null, true, true, null);
                // Sizes the icon to its texture's pixel size, so icons of different sizes keep
                // their own dimensions.
                normal.SetNativeSize();

                // 商品名があるならば
                if (!string.IsNullOrEmpty(param.productName))
                {
                    // For example, productName Gem with quantity 50 gives a two-line label with
                    // Gem above the formatted quantity. An empty or null name leaves only the
                    // quantity.
                    this.label.text = string.Format("{0}\n{1}", param.productName, param.quantity.ToCommaSeparatedStringI());
                }
                else
                {
                    this.label.text = param.quantity.ToCommaSeparatedStringI();
                }
            }
            else
            {
                ProfileVisible = true;

                URLsControl.SetCdnTexture(profile, param.profilePath, null, null, true, true, null);
                this.artistName.text = param.artistName;
                this.themeName.text = param.themeName;
            }

        }

        #endregion
    }
}
