/*
 * Lists reward items in a grid. OnBuild hides every item view, then shows and fills only the first
 * itemCount of them through calendarFunc. The grid's constraint count is set to itemCount, so the
 * shown items share a single row or column, depending on the grid's constraint setting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class AttendanceRewardPopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public int itemCount;
            public int plusCount;

            public Func<CalendarRewardItemView, int, CalendarRewardItemView.Param> calendarFunc;
        }

        [SerializeField]
        List<CalendarRewardItemView> items;

        [SerializeField]
        List<Image> plus;

        [SerializeField]
        float interval;

        [SerializeField]
        Vector3[] maxCountItemPos;

        [SerializeField]
        Vector3[] maxCountPlusPos;

        [SerializeField]
        GridLayoutGroup gridLayout;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = paramBuffer as Param;

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];

                if (null != item)
                {
                    item.gameObject.SetActive(false);

                    // If itemCount exceeds the number of views, only the existing views are shown.
                    // If itemCount is zero, every view stays hidden.
                    if (i < param.itemCount)
                    {
                        var p = param.calendarFunc(item, i);

                        item.gameObject.SetActive(true);

                        item.Refresh(p, i);
                    }
                }
            }

            gridLayout.constraintCount = param.itemCount;
        }
    }
}
