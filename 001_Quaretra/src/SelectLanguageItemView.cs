/*
 * Shows one language as a toggle row whose label uses the focus colour when the row starts
 * selected and the normal colour otherwise. SetItem joins the toggle to a shared ToggleGroup so
 * that only one row in the list is on at a time. The label and both colours are exposed so the
 * list view can recolour every row when the selection moves.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext;
using System;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Quaretra;
using EnhancedUI.EnhancedScroller;

namespace Quaretra
{
	public class SelectLanguageItemView : EnhancedScrollerCellView
	{
		public class StaticParam
		{
			public LanguageInfo		languageInfo;
		}

		public class LanguageInfo
		{
			public int					languageIndex;
			public string				languageText;
		}

		public class Param : IDisposable
		{
			public int score;

			public void Dispose()
			{
				this.score = 0;
			}
		}

		Param paramBuffer;
		/// <summary>
		/// Returns one reused instance and clears it before each return, so an earlier result must
		/// not be kept.
		/// </summary>
		public Param GetParam()
		{
			if (null == this.paramBuffer) {
				this.paramBuffer = new Param();
			}

			this.paramBuffer.Dispose();
			return this.paramBuffer;
		}
		[SerializeField]
		Toggle toggle;
		[SerializeField]
		Text language;
		public Text Language
		{
			get
			{
				return language;
			}
		}
		[SerializeField]
		Image selectImage;
		[SerializeField]
		Color focusTextColor;
        public Color FocusTextColor
        {
            get
            {
                return focusTextColor;
            }
        }
        
		[SerializeField]
		Color normalTextColor;
        public Color NormalTextColor
        {
            get
            {
                return normalTextColor;
            }
        }
		public void SetItem(ToggleGroup group, StaticParam p, bool selected)
		{
			// A null entry leaves the row's previous label and toggle state in place.
			if (p == null)
			{
				return;
			}

			language.text = p.languageInfo.languageText;

			// The group must be assigned before isOn so that the group can switch off any other
			// row that is on.
			this.toggle.group = group;
			this.toggle.isOn = selected;
			if(toggle.isOn)
			{
				language.color = focusTextColor;
			}
			else
			{
				language.color = normalTextColor;
			}

			this.toggle.onValueChanged.AddListener((bool isOn) =>{
			});
			
			RefreshCellView();
		}

        private static UnityEngine.Events.UnityAction<bool> emptyToggleListener =
			(bool isOn) =>
			{
			};
		public override void RefreshCellView()
		{
		}
		private void Refresh(Param p)
		{
		}
	}
}
