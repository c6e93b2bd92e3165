/*
 * Lists the available languages in a recycling scroller, one fixed-height row per entry, and marks
 * the current locale's row as selected. SetData stores the list, records
 * LocaleControl.LanguageCode as the selection, moves the scroller and reloads it. The scroller
 * then calls GetNumberOfCells, GetCellViewSize and GetCellView. SetData must run before any
 * reload, because staticParamsList starts null. When a row's toggle turns on, the selection is
 * updated, the rows are recoloured, and a Button event carrying the row's dataIndex is raised.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext;
using System.Collections.Generic;
using System;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Quaretra;
using EnhancedUI.EnhancedScroller;


namespace Quaretra
{
	public class SelectLanguageView : View, IEnhancedScrollerDelegate
	{

        
		[SerializeField]
		EnhancedScroller enhancedScroller;
		[SerializeField]
		EnhancedScrollerCellView cellViewPrefab;
		[SerializeField]
		float itemHeight;
		[SerializeField]
		ToggleGroup group;

		List<SelectLanguageItemView.StaticParam> staticParamsList;

		short isSelectedLaguage;

		void Awake()
		{
			this.enhancedScroller.Delegate = this;
		}
        
		public void SetData(List< SelectLanguageItemView.StaticParam> staticParamsList, int posY) {
			this.staticParamsList = staticParamsList;
			this.isSelectedLaguage = LocaleControl.LanguageCode;
			this.enhancedScroller.transform.SetLocalPositionY(posY);
			this.enhancedScroller.ReloadData();
		}   

		public void Refresh()
		{
			this.enhancedScroller.RefreshActiveCellViews();
		}
		#region IEnhancedScrollerDelegate
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return this.staticParamsList.Count;
		}

		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return this.itemHeight;
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			// 부하를 줄이기 위해 EnhancedScrollerCellView을 새로 만들지 않고 재활용합니다. 

			SelectLanguageItemView cellView = this.enhancedScroller.GetCellView(this.cellViewPrefab) 
				as SelectLanguageItemView;
	
			if (cellView != null)
			{             
				cellView.name = dataIndex.ToString();
				cellView.dataIndex = dataIndex ;
				cellView.cellIndex = cellIndex;
				                              
				bool selected = false;
				// The match is on languageIndex, not on position in the list. For example, entry 2
				// with languageIndex 5 is selected when the stored code is 5.
				if (this.isSelectedLaguage == this.staticParamsList[dataIndex].languageInfo.languageIndex)
				{
					selected = true;
				}
		
				cellView.SetItem(this.group, this.staticParamsList[dataIndex], selected);
	
				SelectLanguageItemView.StaticParam param = this.staticParamsList[dataIndex];

				var toggle = cellView.GetComponent<Toggle>();
				// A recycled cell still carries the listener from its previous binding. Clearing
				// it first leaves one handler per cell, so a tap raises exactly one event for the
				// current entry.
				toggle.onValueChanged.RemoveAllListeners();
				toggle.onValueChanged.AddListener((bool isOn) =>
					{
						if (isOn)
						{
							// Stores the entry's languageIndex, which the selected check compares
							// against.
							isSelectedLaguage = (short)param.languageInfo.languageIndex;
							// Only rows that exist under this view right now are recoloured. Rows
							// bound later get their colour from SetItem, using the stored
							// selection.
							var childList = GetComponentsInChildren<SelectLanguageItemView>();
							for(int i = 0; i < childList.Length; i++)
							{
								childList[i].Language.color = cellView.NormalTextColor;
							}
							cellView.Language.color = cellView.FocusTextColor;
							// dataIndex is read when the toggle fires. Rebinding replaces this
							// listener, so the value belongs to the current binding.
							DoEvent(SelectLanguagePopup.EventType.Button, cellView.dataIndex);
						}                   
					});
			}
            
			return cellView;
		}
		#endregion
	}
}
