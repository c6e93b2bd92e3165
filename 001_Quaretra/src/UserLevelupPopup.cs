/*
 * Level-up popup that plays the level-up sound, fills the before and after status views, and shows
 * three bonus counters. Each counter is a Plus pair of icon and text. A positive bonus shows the
 * icon and the number at font size 20 and then recentres the pair. A zero or negative bonus hides
 * the icon and shows a dash at font size 26, at position (1, 3).
 */
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;

using UnityEngine.EventSystems;
using Newtonsoft.Json;

namespace Quaretra
{
    public class UserLevelupPopup : Popup
    {
        public new class Param : Popup.Param
        {
            public UserLevelupStatusView.Param beforeParam;
            public UserLevelupStatusView.Param afterParam;

            public int headphonePlus;
            public int inventoryPlus;
            public int schedulePlus;
        }

        /// <summary>
        /// Passed to RefreshPlus by value, but its fields are component references, so changes made
        /// there still reach the scene objects.
        /// </summary>
        [System.Serializable]
        public struct Plus
        {
            public Image icon;
            public Text value;
        }

        [SerializeField]
        private UserLevelupStatusView before;
        [SerializeField]
        private UserLevelupStatusView after;

        [SerializeField] private Plus headphonePlus;
        [SerializeField] private Plus inventoryPlus;
        [SerializeField] private Plus schedulePlus;


        #region Override Method(s)

        protected override void OnBuild()
        {
            base.OnBuild();

            var p = paramBuffer as Param;

            PlaySound(SoundType.UserLevelup);

            before.Refresh(p.beforeParam);
            after.Refresh(p.afterParam);

            RefreshPlus(headphonePlus, p.headphonePlus);
            RefreshPlus(inventoryPlus, p.inventoryPlus);
            RefreshPlus(schedulePlus, p.schedulePlus);
        }
        #endregion

        #region Override Helper(s)
        /// <summary>
        /// Branches on value greater than zero; a value of 0 takes the dash branch, and so does any
        /// negative value.
        /// </summary>
        void RefreshPlus(Plus plus, int value)
        {
            if (0 < value)
            {
                plus.icon.gameObject.SetActive(true);

                plus.value.text = value.ToCommaSeparatedStringI(3);

                plus.value.fontSize = 20;
                plus.value.rectTransform.SetAnchoredPositionY(2);

                ResetIconPlusPosition(plus.icon, plus.value);
            }
            else
            {
                plus.icon.gameObject.SetActive(false);

                plus.value.text = "-";

                plus.value.fontSize = 26;
                plus.value.rectTransform.SetAnchoredPositionXY(1, 3);
            }
        }


        /// <summary>
        /// Forces the text's ContentSizeFitter to lay out first, so the text rect's width matches
        /// the new number. Then it gets x positions for the icon and the text from
        /// UIExtension.CalculateCenterLeftRight, called with 2, and applies them as local
        /// positions.
        /// </summary>
        public void ResetIconPlusPosition(Image icon, Text text)
        {
            var contentSizeFitter = text.GetComponent<ContentSizeFitter>();
            if (contentSizeFitter)
            {
                contentSizeFitter.SetLayoutHorizontal();
                contentSizeFitter.SetLayoutVertical();
            }

            var center = UIExtension.CalculateCenterLeftRight(icon.rectTransform, text.rectTransform, 2);

            icon.rectTransform.SetLocalPositionX(center.posA);
            text.rectTransform.SetLocalPositionX(center.posB);
        }
        #endregion
    }
}
