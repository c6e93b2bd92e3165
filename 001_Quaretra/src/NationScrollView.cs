/*
 * Hosts the nation grid. SetSlot stores the listeners and turns the nation count into a number of
 * rows. The scroller delegate methods give each row a fixed height and hand recycled
 * NationCellView rows their index, the current selection and a callback. A toggle turning on in
 * any row is raised as TouchEvent.Nation with that toggle's GameObject.
 */
using System;
using Ext.Unity3D.Cdn;
using EnhancedUI.EnhancedScroller;
using UnityEngine;


namespace Quaretra
{
	public class NationScrollView : View, IEnhancedScrollerDelegate
	{
		public enum TouchEvent
		{
			Nation,
		}
        
		[SerializeField] private EnhancedUI.EnhancedScroller.EnhancedScroller scroller;
		[SerializeField] private float cellViewSize;
		[SerializeField] private int row = 7;
		[SerializeField] private EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellViewPrefab;
		private int maxCount;
		private NationCellView.NationChangedDelegate nationChangedListener;
		private GetSelectedNationDelegate getSelectedNationListener;
		
		public EnhancedUI.EnhancedScroller.EnhancedScroller Scroller
		{
			get { return scroller; }
		}

		private void Start ()
		{
			scroller.Delegate = this;
		}
		
		public delegate int GetSelectedNationDelegate();
		
		public void SetSlot (float count, GetSelectedNationDelegate selectedListner, NationCellView.NationChangedDelegate listener)
		{
            getSelectedNationListener = selectedListner;
            // Float division followed by a ceiling means a partial last row still gets a cell; for
            // example, 15 nations with row 7 gives 15/7 ≈ 2.14, so 3 rows.
            maxCount = Mathf.CeilToInt (count / row);
			nationChangedListener = listener;
			
			scroller.ReloadData ();
		}
		
		public void Refresh ()
		{
			scroller.RefreshActiveCellViews ();
		}

		#region implemented abstract members of EnhancedScrollerDelegate
		
		public int GetNumberOfCells (EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
		{
			return maxCount;
		}
		
		public float GetCellViewSize (EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex)
		{
			return cellViewSize;
		}
		
		public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView (EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			NationCellView cell = scroller.GetCellView (cellViewPrefab) as NationCellView;
            if (cell != null)
            {
                cell.name = dataIndex.ToString();
                cell.dataIndex = dataIndex;
                cell.cellIndex = cellIndex;
                // The selection is read afresh each time a row is handed out, and this view's own
                // GameObject is passed as the holder of the shared ToggleGroup.
                int selected = getSelectedNationListener();
                cell.SetData(row, nationChangedListener, this.gameObject, selected, (go) =>
                {
                    this.DoEvent(TouchEvent.Nation, go.gameObject);
                });
            }
			return cell;
		}
		
		#endregion
	}
}
