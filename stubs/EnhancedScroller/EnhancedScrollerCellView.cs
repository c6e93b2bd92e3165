// Stand-in for the EnhancedScroller SDK's cell view base class (no Unity here): the scroller sets dataIndex, cellIndex
// and active on the views it shows; RefreshCellView is the hook that RefreshActiveCellViews calls.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        /// <summary>Index of the data this view shows.</summary>
        public int dataIndex;

        /// <summary>Index of the cell in the scroller (equal to dataIndex: the stand-in does not loop).</summary>
        public int cellIndex;

        /// <summary>True while the scroller shows this view; false once it is recycled.</summary>
        public bool active;

        /// <summary>Called by EnhancedScroller.RefreshActiveCellViews; subclasses redraw from their data.</summary>
        public virtual void RefreshCellView()
        {
        }
    }
}
