using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.String;

namespace Quaretra
{
    /// <summary>
    /// Inventory level-up panel: the target card's preview, the material slots, the price, and the
    /// probability-up and discount event badges with their remaining time.
    /// </summary>
    public class InvenLevelupView : View
    {
        public enum TouchEvent
        {
            Material,
            Execute,
            Detail,
            Auto,
        }

        public class Param
        {
            public InvenStatusView.Param statusParam;
            public CardAbilityView.Param abilityParam;
            public List<InvenMaterialCardView.Param> materialParams;
            public int price;
            public Func<bool> isOpenProbabilityEventFunc;
            public Func<bool> isOpenDiscountEventFunc;
            public Func<DateTime> nowFunc;
            public Func<DateTime> probabilityEventCloseTimeFunc;
            public Func<DateTime> discountEventCloseTimeFunc;
            public string probabilityEventText;
            public string discountEventText;
        }

        [SerializeField]
        private InvenStatusView statusView;

        [SerializeField]
        private CardAbilityView abilityView;

        [SerializeField]
        private List<InvenMaterialCardView> materials;

        [SerializeField]
        private ScrollRect materialScroll;

        [SerializeField]
        private Text price;

        [SerializeField]
        private ExpandButton btnExecute;

        [SerializeField]
        private ExpandButton btnAuto;

        [SerializeField]
        private GameObject probabilityEvent;

        [SerializeField]
        private Text probabilityEventText;

        [SerializeField]
        private Text probabilityEventTime;

        [SerializeField]
        private GameObject discountEvent;

        [SerializeField]
        private Text discountEventText;

        [SerializeField]
        private Text discountEventTime;

        /// <summary>The Param whose event times are shown; null stops the countdown.</summary>
        private Param eventParam;

        public void Initialize(string executeText, string autoText)
        {
            btnExecute.Text = executeText;
            btnAuto.Text = autoText;

            // Each slot is named by its material index; a touch on its card reports the card,
            // whose parent is the slot.
            for (int i = 0; i < materials.Count; ++i)
            {
                InvenMaterialCardView material = materials[i];
                material.name = string.Format("{0}", i);
                material.Card.SetClick((go) =>
                {
                    DoEvent(TouchEvent.Material, go);
                });
            }
        }

        /// <summary>
        /// isReload starts the material list from the top; isEventReload takes the event functions
        /// of this Param for the badges' countdown.
        /// </summary>
        public void Refresh(Param p, bool isReload, bool isEventReload)
        {
            statusView.Refresh(p.statusParam);
            abilityView.Refresh(p.abilityParam);

            for (int i = 0; i < materials.Count; ++i)
            {
                materials[i].Refresh(i < p.materialParams.Count ? p.materialParams[i] : null);
            }

            price.text = p.price.ToCommaSeparatedStringI();

            if (isReload)
            {
                SetMaterialScroll(1.0f);
            }

            if (isEventReload)
            {
                eventParam = p;
                probabilityEventText.text = p.probabilityEventText;
                discountEventText.text = p.discountEventText;
                UpdateEvents();
            }
        }

        /// <summary>
        /// 1 shows the first materials, 0 the last ones.
        /// </summary>
        public void SetMaterialScroll(float value)
        {
            materialScroll.verticalNormalizedPosition = value;
        }

        public void ShowLayout()
        {
            statusView.ShowLayout();
        }

        public void HideLayout()
        {
            statusView.HideLayout();
        }

        private void Update()
        {
            if (null != eventParam)
            {
                UpdateEvents();
            }
        }

        /// <summary>
        /// Each open event shows its time left, in locale format 117 (days, hours, minutes,
        /// seconds). An event that has closed hides its badge.
        /// </summary>
        private void UpdateEvents()
        {
            DateTime now = eventParam.nowFunc();

            bool isProbability = eventParam.isOpenProbabilityEventFunc();
            probabilityEvent.SetActive(isProbability);
            if (isProbability)
            {
                probabilityEventTime.text = LocaleControl.GetString(LocaleCodes.CLOCK_BASE, eventParam.probabilityEventCloseTimeFunc() - now);
            }

            bool isDiscount = eventParam.isOpenDiscountEventFunc();
            discountEvent.SetActive(isDiscount);
            if (isDiscount)
            {
                discountEventTime.text = LocaleControl.GetString(LocaleCodes.CLOCK_BASE, eventParam.discountEventCloseTimeFunc() - now);
            }
        }

        public void OnExecute()
        {
            DoEvent(TouchEvent.Execute);
        }

        public void OnDetail()
        {
            DoEvent(TouchEvent.Detail);
        }

        public void OnAuto()
        {
            DoEvent(TouchEvent.Auto);
        }
    }
}
