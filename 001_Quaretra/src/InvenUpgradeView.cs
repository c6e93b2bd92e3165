/*
 * Shows the card to be upgraded with its status, an optional ability panel, a single material slot
 * and the price. Initialize sets the fixed texts and wires the material slot's touch to DoEvent;
 * Refresh then redraws everything from a Param. ShowLayout and HideLayout only pass through to the
 * status view.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.String;

namespace Quaretra
{
    /// <summary>
    /// Inventory upgrade panel: the target card, its single material slot and the price.
    /// </summary>
    public class InvenUpgradeView : View
    {
        public enum TouchEvent
        {
            Material,
            Execute,
            Detail,
        }

        public class Param
        {
            public InvenStatusView.Param statusParam;
            public CardAbilityView.Param abilityParam;
            public InvenCardView.Param materialParam;
            public int price;
        }

        [SerializeField]
        private InvenStatusView statusView;

        [SerializeField]
        private CardAbilityView abilityView;

        [SerializeField]
        private InvenCardView material;

        [SerializeField]
        private Text guide;

        [SerializeField]
        private Text notice;

        [SerializeField]
        private Text price;

        [SerializeField]
        private ExpandButton btnExecute;

        public void Initialize(string guideText, string noticeText, string executeText)
        {
            guide.text = guideText;
            notice.text = noticeText;
            btnExecute.Text = executeText;

            // The single slot is named 0, like the first slot of a multi-slot row, so a Material
            // event's GameObject reads as slot 0.
            material.name = "0";
            material.SetClick((go) =>
            {
                DoEvent(TouchEvent.Material, go);
            });
        }

        public void Refresh(Param p)
        {
            statusView.Refresh(p.statusParam);

            // The ability panel is hidden when the Param carries no ability data.
            abilityView.gameObject.SetActive(null != p.abilityParam);
            if (null != p.abilityParam)
            {
                abilityView.Refresh(p.abilityParam);
            }

            // A null materialParam is passed on as it is, just as InvenMainCellView does for its
            // unused slots.
            material.Refresh(p.materialParam);
            price.text = p.price.ToCommaSeparatedStringI();
        }

        /// <summary>
        /// Forwards to the status view, which leaves a hidden card alone.
        /// </summary>
        public void ShowLayout()
        {
            statusView.ShowLayout();
        }

        public void HideLayout()
        {
            statusView.HideLayout();
        }

        public void OnExecute()
        {
            DoEvent(TouchEvent.Execute);
        }

        public void OnDetail()
        {
            DoEvent(TouchEvent.Detail);
        }
    }
}
