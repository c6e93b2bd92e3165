/*
 * One row of nation flags in a scrolling grid. SetData records the row's first nation index and
 * the data listener, and fills each item through RefreshCellView. It then names each item, joins
 * it to a shared toggle group and wires its toggle to the selection callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class NationCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
	{
		public class Param
		{
			public NationItemView.Param nationParam;
		}
		
		[SerializeField] private List<NationItemView> items;
		[SerializeField] private bool isInstantiate;	// bool은 default 값이 false

		void Awake()
		{
			isInstantiate = false;
		}
		
		#region IEnhancedScrollerCellView
		public override void RefreshCellView ()
		{
			if (nationChangedListener != null)
			{
				for (int i = 0; i < items.Count; i++)
				{
					NationItemView itemView = items [i];
					if (itemView == null)
					{
						continue;
					}
					
					// The global nation index is the item's slot plus termIndex; a null Param
					// means there is no nation there, so the slot is hidden.
					Param p = nationChangedListener (dataIndex, (i + termIndex));
					if (p != null)
					{
						itemView.Active ();
						itemView.UpdateNation (p.nationParam, false);
					}
					else
					{
						itemView.Inactive ();
					}
				}
			}
		}
		#endregion
		public delegate Param NationChangedDelegate (int dataIndex, int nationIndex);

		private NationChangedDelegate nationChangedListener;
		private int termIndex;
		
		public void SetData (int rowIndex, NationChangedDelegate listener, GameObject maskarea, int selectIndex, System.Action<Toggle> callback)
		{
			if (isInstantiate)
			{
				RefreshCellView ();
				return;
			}
			isInstantiate = false;
			
			// Relies on dataIndex being set before SetData; with 7 items per row, row 2 starts at
			// nation 14.
			termIndex = (0 < rowIndex) ? (rowIndex * dataIndex) : 0;
			nationChangedListener = listener;

			RefreshCellView ();


			for (int i = 0; i < items.Count; i++)
			{
				NationItemView item = items [i];
				if (item != null)
				{
			        item.gameObject.name = string.Format("{0}", (i + termIndex));
			         
			        bool selected = false;
			        if (i+ termIndex == selectIndex)
			    	    selected = true;
			        
			        RectTransform maskArea = maskarea.GetComponent<RectTransform>();
			        
			        items[i].Init(maskArea, selected); // Toggle Select 확인
			        
				    Toggle toggle = items[i].GetComponent<Toggle>();
				    // Cells are reused, so earlier handlers are removed first; otherwise a reused
				    // toggle would fire the callback once for every row it had shown.
				    toggle.onValueChanged.RemoveAllListeners();
					toggle.onValueChanged.AddListener((isOn) =>
                    {
				        item.ShowSelectImage(isOn);
						if (isOn && callback != null)
							callback(toggle);
                    });
				}
			} // for()
		}
	}
}
