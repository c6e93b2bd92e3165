using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// This class is a cell container for multi-row/columns of cells.
/// It contains a list of inspector exposed ProfileItemView instances and refreshes them.
/// </summary>

namespace Quaretra
{
    /// <summary>
    /// One scroller row holding several ProfileItemViews; item i shows data index i + termIndex.
    /// </summary>
    public class ProfileCellView : EnhancedScrollerCellView
    {
        public class Param
        {
            public ProfileItemView.Param profileParam;
        }

        /// <summary>
        /// The delegate that will be called to register the proper callback 
        /// used to retrieve the data when it is time to refresh it.
        /// </summary>
        /// <param name="dataIndex">The EnhancedScroller's data index</param>
        /// <param name="nationIndex">index for the ProfileItemView</param>
        public delegate Param ProfileChangedDelegate(int dataIndex, int nationIndex);

        [SerializeField]
        private List<ProfileItemView> items;
        [SerializeField]
        bool isInstantiate;

        private ProfileChangedDelegate profileChangedListener;
        private int termIndex;

        /// <summary>
        /// Resets the serialized flag so a copied prefab does not skip setup.
        /// </summary>
        private void Awake()
        {
            isInstantiate = false;
        }
        /// <summary>
        /// EnhancedScroller will call this function.
        /// </summary>
        public override void RefreshCellView()
        {
            if (profileChangedListener != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    ProfileItemView item = items[i];
                    if (item == null)
                    {
                        continue;
                    }
                    // A null Param turns the item off, which is how the last, partly filled row
                    // ends.
                    Param p = profileChangedListener(dataIndex, i + termIndex);

                    if (p != null)
                    {
                        item.Active();
                        item.UpdateProfile(p.profileParam);
                    }
                    else
                    {
                        item.Inactive();
                    }
                }
            }
        }
        /// <summary>
        /// rowIndex here is the number of items per row. Example: 7 per row with dataIndex 2 gives
        /// termIndex 14.
        /// </summary>
        public void SetData(int rowIndex, ProfileChangedDelegate listener, GameObject maskarea, int selectIndex, System.Action<Toggle>callback)
        {
            if (isInstantiate)
            {
                RefreshCellView();
                return;
            }
            // The flag is set to false, so every call runs full setup again and rebinds the
            // toggles.
            isInstantiate = false;
            // Row 0 always starts at 0; dataIndex must be set before this call.
            termIndex = 0 < rowIndex ? rowIndex * dataIndex : 0;

            profileChangedListener = listener;
            // The refresh runs with the old termIndex on a reused cell only when termIndex has
            // already been recomputed above.
            RefreshCellView();

            for (int i = 0; i < items.Count; i++)
            {
                ProfileItemView item = items[i];

                if (item != null)
                {
                    item.gameObject.name = string.Format("{0}",i + termIndex);
                    bool isSelectedImage = false;
                    // Only the item whose index matches selectIndex starts switched on.
                    if ((i + termIndex)== selectIndex)
                    {
                        isSelectedImage = true;
                    }
                    RectTransform area = maskarea.GetComponent<RectTransform>();
                    items[i].Init(area, isSelectedImage);
                    Toggle toggle = item.GetComponent<Toggle>();
                    // This clears the listener Init just added, so the one below must also show
                    // the select image.
                    toggle.onValueChanged.RemoveAllListeners();
                    toggle.onValueChanged.AddListener((bool isOn) =>
                    {
                        item.ShowSelectImage(isOn);
                        if (isOn && callback != null)
                        {
                            callback(toggle);
                        }
                    });
                }
            }
            
        }
    }
}
