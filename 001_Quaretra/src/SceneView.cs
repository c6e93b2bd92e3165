/*
 * Shows and hides a set of canvases as one screen, and gives subclasses OnShowLayout and
 * OnHideLayout hooks that run after each change. The array is serialized or filled by
 * CollectCanvases. Each canvas is toggled through its CanvasGroup alpha when it has one, otherwise
 * by enabling or disabling the Canvas itself.
 */
using UnityEngine;

namespace Quaretra
{
    public class SceneView : View
    {
        [SerializeField]
        Canvas[] canvases;

        public Canvas[] Canvases
        {
            get { return canvases; }
        }

        public Canvas FirstCanvas
        {
            get
            {
                // Null when the array is null or empty.
                return (null != Canvases && 0 < Canvases.Length ? Canvases[0] : null);
            }
        }

        public void CollectCanvases()
        {
            // Replaces any serialized list; GetComponentsInChildren also returns a Canvas on this
            // object itself.
            canvases = GetComponentsInChildren<Canvas>();
        }

        public void ShowCanvases()
        {
            // A null array returns before the hook, so OnShowLayout does not run in that case.
            if (null == Canvases)
            {
                return;
            }

            foreach (Canvas iter in Canvases)
            {
                // A canvas with a CanvasGroup stays enabled; only its alpha goes to 1 here and to
                // 0 in HideCanvases.
                CanvasGroup group = iter.GetComponent<CanvasGroup>();
                if (null != group)
                {
                    group.alpha = 1f;
                }
                else
                {
                    iter.enabled = true;
                }
            }

            OnShowLayout();
        }

        public void HideCanvases()
        {
            if (null == Canvases)
            {
                return;
            }

            foreach (Canvas iter in Canvases)
            {
                CanvasGroup group = iter.GetComponent<CanvasGroup>();
                if (null != group)
                {
                    group.alpha = 0f;
                }
                else
                {
                    iter.enabled = false;
                }
            }

            OnHideLayout();
        }

        public virtual void OnShowLayout()
        {
        }

        public virtual void OnHideLayout()
        {
        }
    }
}
