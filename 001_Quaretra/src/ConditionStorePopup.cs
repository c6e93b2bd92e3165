/*
 * Drives a store popup built around a ConditionStoreView list. OnBuild localizes the button labels
 * and routes the view's Buy and Detail events to the caller's Param callbacks. OnRefresh gives the
 * view the item count and the per-cell data and update callbacks. Each callback receives this
 * popup, so the caller can call ScrollViewRefresh or Close on it. The today toggle, card details
 * and percentage buttons are reported to listeners through DoEvent with this class's EVENT values.
 */
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class ConditionStorePopup : MessagePopup
    {
        [SerializeField]
        private ConditionStoreView conditionView;

        [SerializeField]
        private Toggle todayToggle;

        [SerializeField]
        private Text exchangeButtonText;

        [SerializeField]
        private Text percentageButtonText;

        [SerializeField]
        private Text todayConditionText;

        public ConditionStoreView ConditionView { get { return conditionView; } }

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = (Param)this.paramBuffer;

            exchangeButtonText.text = LocaleControl.GetString(39990001);
            percentageButtonText.text = LocaleControl.GetString(39990002);
            todayConditionText.text = LocaleControl.GetString(30900002);

            // The exchange button's parent object is shown only when its localized label is
            // non-empty, so an empty string hides the whole button.
            if (!string.IsNullOrEmpty(exchangeButtonText.text))
            {
                exchangeButtonText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                exchangeButtonText.transform.parent.gameObject.SetActive(false);
            }

            conditionView.BindEvent(ConditionStoreView.EVENT.Buy, (evt, arg) =>
            {
                if (param.buyClickedCallback != null)
                {
                    // The Buy event argument is the clicked GameObject, and its name must be the
                    // item index as an integer. A name such as "3" gives index 3, and a
                    // non-numeric name makes int.Parse throw.
                    var index = int.Parse(((GameObject)arg).name);
                    param.buyClickedCallback(this, index);
                }
            });

            conditionView.BindEvent(ConditionStoreView.EVENT.Detail, (evt, arg) =>
            {
                if (param.detailClickedCallback != null)
                {
                    // Unlike Buy, the Detail event passes the index itself as the argument.
                    param.detailClickedCallback(this, (int)arg);
                }
            });

            if (StoreControl.IsForceAvailableConditionStore)
            {
                todayToggle.gameObject.SetActive(false);
            }
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();

            var param = (Param)this.paramBuffer;

            // The view's own popup argument is ignored and this popup is passed instead. A null
            // itemUpdateCallback leaves the cells without a per-item update.
            conditionView.SetSlot(param.itemCount(),
                param.getItemDataCallback,
                (popup, view, index) =>
                {
                    if (param.itemUpdateCallback != null)
                    {
                        param.itemUpdateCallback(this, view, index);
                    }
                });
        }

        protected override void OnClose()
        {
            base.OnClose();

            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
        }

        /// <summary>
        /// Returns false for every clicked object, the same value FullImagePopup returns when it
        /// handles a click itself.
        /// </summary>
        protected override bool OnClickOverride(GameObject go)
        {
            return false;
        }

        public void OnTodayCheck()
        {
            // The toggle state is reported first, and the popup closes only when the toggle is on.
            DoEvent(EVENT.Today, todayToggle.isOn);

            if (todayToggle.isOn)
            {
                Close();
            }
        }

        public void OnCardDetails(GameObject go)
        {
            DoEvent(EVENT.CardDetails);
        }

        public void OnPercentage(GameObject go)
        {
            DoEvent(EVENT.Percentage);
        }

        public void ScrollViewRefresh()
        {
            conditionView.Refresh();
        }

        public new class Param : MessagePopup.Param
        {
            public System.Func<int> itemCount;
            public ConditionStoreCellView.OnEventListener getItemDataCallback;
            public ConditionStoreCellView.OnUpdateEventListener itemUpdateCallback;
            public System.Action<ConditionStorePopup, int> detailClickedCallback;
            public System.Action<ConditionStorePopup, int> buyClickedCallback;

            public Param()
            { }
        }

        public enum EVENT
        {
            Today,
            CardDetails,
            Percentage,
        }
    }
}
