/*
 * Popup that fills a fixed, serialized set of statistics cell views from a list of params when
 * built.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class StatisticsPopup : Popup
    {
        new public class Param : Popup.Param
        {
            public List<StatisticsCellView.Param> cellParams;
        }

        [SerializeField]
        List<StatisticsCellView> cellViews;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = (Param)paramBuffer;
            // The i-th view takes the i-th param, so cellParams needs at least as many entries as
            // cellViews. Null view slots are skipped but still use up their index.
            for (int i = 0; i < cellViews.Count; ++i)
            {
                var cellView = cellViews[i];
                if (cellView == null)
                {
                    continue;
                }

                var cellParam = param.cellParams[i];
                cellView.Refresh(cellParam);
            }
        }
    }
}
