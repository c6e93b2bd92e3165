/*
 * Shows the equipped card next to the selected card through two status views and labels the equip
 * button from Param. OnEquip only raises the Equip event with a null argument and leaves the equip
 * action to the popup's event handler.
 */
using UnityEngine;

namespace Quaretra
{
    public class CardEquipPopup : Popup
    {
        public class Param : Popup.Param
        {
            public string btnEquipText;
            public InvenStatusView.Param equippedCardParam;
            public InvenStatusView.Param selectedCardParam;
        }

        public enum EventType
        {
            Equip,
        }

        [SerializeField]
        private ExpandButton btnEquip;

        [SerializeField]
        private InvenStatusView equippedCard;

        [SerializeField]
        private InvenStatusView selectedCard;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = paramBuffer as Param;

            equippedCard.Refresh(param.equippedCardParam);
            selectedCard.Refresh(param.selectedCardParam);

            btnEquip.Text = param.btnEquipText;
        }

        public void OnEquip()
        {
            DoEvent(EventType.Equip, null);
        }
    }
}
