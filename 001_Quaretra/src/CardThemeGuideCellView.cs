/*
 * Fills one scroller row for a card theme: it shows the theme name and fills a fixed set of small
 * card slots in order from cardParams.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// 테마셀 뷰
    /// </summary>
    public class CardThemeGuideCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
    {
        [SerializeField] private Text themeName;
        [SerializeField] private List<CardSmallView> items;

        public class Param
        {
            public string themeName;
            public List<CardSmallView.Param> cardParams;
        }

        public void SetData(Param param)
        {
            this.themeName.text = param.themeName;

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item == null)
                {
                    continue;
                }

                // A slot past the end of cardParams, or one given a null entry, is deactivated,
                // and any cardParams beyond the slot count are ignored. With 5 slots and 3 params,
                // slots 3 and 4 go inactive.
                if (i < param.cardParams.Count)
                {
                    var cardParam = param.cardParams[i];
                    if (cardParam != null)
                    {
                        item.Active();
                        item.Refresh(cardParam);
                    }
                    else
                    {
                        item.Inactive();
                    }
                }
                else
                {
                    item.Inactive();
                }
            }
        }
    }
}
