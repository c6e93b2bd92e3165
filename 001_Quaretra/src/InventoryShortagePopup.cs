/*
 * Shows the message text passed in its Param on top of the base popup and adds no events of its
 * own.
 */
using Ext.String;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class InventoryShortagePopup : Popup
    {
        [SerializeField]
        private Text message;

        #region Param & Result
        public new class Param : Popup.Param
        {
            public string message;
        }
        #endregion

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = this.paramBuffer as Param;
            this.message.text = param.message;
        }
    }
}
