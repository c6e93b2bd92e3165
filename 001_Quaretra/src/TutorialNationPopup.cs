/*
 * Tutorial popup for choosing a nation from a scrollable list of flags. OnBuild hooks the scroll
 * view's Nation touch event. It gives the scroll view the slot count, a getter for the current
 * selection and a factory that builds each cell's param from NationDataWrapper. OK starts disabled
 * and the preview hidden. A toggled cell sets SelectedIndex from the cell's object name, which
 * raises selectCallback on a change, and then onClickedNationHandler. SetSelectNation shows the
 * preview flag and enables OK, and OK and back go to the caller's handlers.
 */
using Ext.Unity3D.Cdn;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class TutorialNationPopup
        : MessagePopup
    {
        new public class Param
            : MessagePopup.Param
        {
            public int itemCount;
            public int selectedIndex;

            public List< NationDataWrapper.Data >
                nationItems;

            public System.Action<TutorialNationPopup, int, GameObject>
                createItemCallback;
            public System.Action<TutorialNationPopup, int>
                selectCallback;
            public System.Action<TutorialNationPopup, int>
                onClickedNationHandler;
            public System.Action<TutorialNationPopup>
                onClickedSelectHandler;
            public System.Action<TutorialNationPopup>
                onClickedBackHandler;
        }

        [SerializeField]
        NationItemView selectNation;  // 선택한 국기 이미지

        [SerializeField]
        NationScrollView scrollView;

        [SerializeField]
        Text nationName;

        /// <summary>
        /// Set at the end of OnBuild; toggle events before then leave the selection unchanged.
        /// </summary>
        bool isInit = false;
        private NationCellView.NationChangedDelegate
        nationChangedListener = null;

        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        int selectedIndex = -1;
        public int SelectedIndex
        {
            get { return selectedIndex; }
            // Setting the current value again is ignored, so selectCallback fires only on a real
            // change.
            set
            {
                if (this.selectedIndex == value)
                {
                    return;
                }
                var p = (Param)this.paramBuffer;

                this.selectedIndex = value;
                if (p != null && p.selectCallback != null)
                {
                    p.selectCallback(this, this.selectedIndex);
                }
            }
        }

        protected override void OnBuild()
        {
            base.OnBuild();
            // The event argument is the touched cell's GameObject.
            scrollView.BindEvent(NationScrollView.TouchEvent.Nation, (evt, arg) => {
                OnValueChanged((GameObject)arg);
            });

            var param = (Param)this.paramBuffer;
            // The scroller's delegate is the scroll view itself, not the popup.
            this.scrollView.Scroller.Delegate = this.scrollView;
            // The factory returns null for indices at or past itemCount. Within range, a cell is
            // marked selected when its index equals the current selectedIndex; for example, index
            // 4 with selectedIndex 4 is built selected.
            this.scrollView.SetSlot(param.itemCount, () => {
                return this.selectedIndex;
            }, (dataIndex, index) => {
                if (index < param.itemCount)
                {
                    return GetNationParam(index);
                }
                return null;
            });

            this.isInit = true;

            this.BtnOkEnable = param.selectedIndex == -1 ? false : true;

            this.BtnOkEnable = false;

            // 선택한 국적이미지 설정
            selectNation.ShowSelectImage(false);
        }

        /// <summary>
        /// Hands the OK click to onClickedSelectHandler and returns false, so the base click
        /// handling does not continue.
        /// </summary>
        protected override bool OnClickOverride(GameObject go)
        {
            var param = (Param)this.paramBuffer;
            if (param.onClickedSelectHandler != null)
                param.onClickedSelectHandler(this);
            return false;
        }

        public override void OnBack()
        {
            var param = (Param)this.paramBuffer;
            if (param.onClickedBackHandler != null)
                param.onClickedBackHandler(this);
        }

        /// <summary>
        /// Unhooks the Nation event bound in OnBuild, so a later build binds it afresh.
        /// </summary>
        protected override void OnClose()
        {
            scrollView.RemoveEvent(NationScrollView.TouchEvent.Nation);
        }

        public void OnClickBack(GameObject go)
        {
            var param = (Param)this.paramBuffer;
            if (param.onClickedBackHandler != null)
                param.onClickedBackHandler(this);
        }

        #region 버튼이벤트
        /// <summary>
        /// The object's name must parse as an integer index. A toggle turning off does nothing. A
        /// toggle on before init reports the unchanged SelectedIndex to onClickedNationHandler.
        /// </summary>
        public void OnValueChanged(GameObject go)
        {
            var ref_toggle = go.GetComponent<Toggle>();

            if (ref_toggle.isOn && this.isInit)
            {
                this.SelectedIndex = int.Parse(go.name);
            }

            var p = (Param)this.paramBuffer;
            if (ref_toggle.isOn && p.onClickedNationHandler != null)
            {
                p.onClickedNationHandler(this, this.SelectedIndex);
            }
        }
        #endregion

        #region 셋팅
        /// <summary>
        /// The preview is drawn unselected with its select image shown, and OK becomes enabled.
        /// </summary>
        public void SetSelectNation(
            WWWFile.DownloadPath path
        )
        {
            var p = new NationItemView.Param();

            p.imagePath = path;
            p.selected = false;
            this.selectNation.UpdateNation(p, true);
            this.selectNation.ShowSelectImage(true);
            this.BtnOkEnable = true;
        }

        public void SetSelectNationName(string name)
        {
            this.nationName.text = name;
        }

        NationCellView.Param GetNationParam(int index)
        {
            return new NationCellView.Param()
            {
                nationParam = GetNationItemParam(index)
            };
        }

        /// <summary>
        /// The index is cast to short for NationDataWrapper.GetData.
        /// </summary>
        NationItemView.Param GetNationItemParam(int index)
        {
            return new NationItemView.Param()
            {
                imagePath = NationDataWrapper.GetData((short)index).IconImagePath
                , selected = index == this.selectedIndex ? true : false
            };
        }
        #endregion
    }
}
