/*
 * Fills one guide cell by refreshing its large card from the Param, then wires the button so that
 * a click passes this cell's GameObject to the caller's callback.
 */
using System;

namespace Quaretra
{
    //装備強化ガイドセルビュー
    public class CardUpgradeGuideCellView : CellView
    {
        public class Param
        {
            public CardLargeView.Param cardParam = null;
        }

        [UnityEngine.SerializeField] private UnityEngine.UI.Button button = null;
        [UnityEngine.SerializeField] private CardLargeView card = null;
        private bool isInstantiate = false;

        //SetData
        public void SetData(Param param, Action<UnityEngine.GameObject> callback)
        {
            card.Refresh(param.cardParam);
            if (isInstantiate) return;
            isInstantiate = false;
            // Clearing the listeners first lets a reused cell fire only the latest callback.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (callback != null)
                {
                    callback(gameObject);
                }
            });
        }
    }
}
