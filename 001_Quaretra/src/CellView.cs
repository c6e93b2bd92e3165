/*
 * Adds to the scroller cell view a transform property that looks up the component once and caches
 * it for later calls.
 */
using UnityEngine;

namespace Quaretra
{
    public class CellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
    {
        private Transform cachedTransform;

        public Transform CachedTransform
        {
            get
            {
                if (cachedTransform == null)
                {
                    cachedTransform = transform;
                }

                return cachedTransform;
            }
        }


    }
}
