/*
 * Tutorial popup for choosing a profile image from a scrollable list, built like the nation
 * picker. OnBuild binds the scroll view's touch event and supplies the slot count, the current
 * selection and a per-index cell param factory built from ProfileDataWrapper. OK starts disabled
 * and the preview hidden. Toggling a cell sets SelectedIndex from the object name, which fires
 * selectCallback on a change, then onClickedProfileHandler. SetSelectProfile shows the chosen
 * image in the preview and enables OK. OK goes to onClickedSelectHandler, and back opens the exit
 * popup.
 */
using Ext.Unity3D.Cdn;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class TutorialProfilePopup
        : MessagePopup
    {
        new public class Param
            : MessagePopup.Param
        {
            public int itemCount;
            public int selectedIndex;

            public List< ProfileDataWrapper.Data >
                profileItems;

            public System.Action<TutorialProfilePopup, int, GameObject>
                createItemCallback;
            public System.Action<TutorialProfilePopup, int>
                selectCallback;
            public System.Action<TutorialProfilePopup, int>
                onClickedProfileHandler;
            public System.Action<TutorialProfilePopup>
                onClickedSelectHandler;
        }

        [SerializeField]
        ProfileItemView selectProfile;

        [SerializeField]
        Image selectBoder;

        [SerializeField]
        ProfileScrollView scrollView;

        /// <summary>
        /// Size given to the preview image in SetSelectProfile.
        /// </summary>
        [SerializeField]
        Vector2 selectedSize;

        [SerializeField]
        Text selectedName;

        /// <summary>
        /// Set at the end of OnBuild; toggle events before then do not change the selection.
        /// </summary>
        bool isInit = false;
        private ProfileCellView.ProfileChangedDelegate
        profileChangedListener = null;

        int selectedIndex = -1;
        public int SelectedIndex
        {
            get { return selectedIndex; }
            // Repeated values are ignored, so selectCallback runs once per real change.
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
            this.scrollView.Scroller.Delegate = this.scrollView;
            // The factory returns null for an index at or past itemCount. Otherwise it returns a
            // cell marked selected when its index equals selectedIndex.
            this.scrollView.SetSlot(param.itemCount, () => {
                return this.selectedIndex;
            }, (dataIndex, index) => {
                if (index < param.itemCount)
                {
                    return GetProfileParam(index);
                }
                return null;
            });

            this.isInit = true;

            this.BtnOkEnable = param.selectedIndex == -1 ? false : true;

            this.BtnOkEnable = false;

            // 선택한 프로필 이미지 설정
            selectProfile.ShowSelectImage(false);
        }

        /// <summary>
        /// Hands the OK click to onClickedSelectHandler and returns false, so the base handling
        /// does not go on.
        /// </summary>
        protected override bool OnClickOverride(GameObject go)
        {
            var param = (Param)this.paramBuffer;
            if (param.onClickedSelectHandler != null)
                param.onClickedSelectHandler(this);
            return false;
        }

        protected override void OnClose()
        {
            scrollView.RemoveEvent(ProfileScrollView.TouchEvent.Profile);
        }

        /// <summary>
        /// Back opens the exit popup instead of running the base behavior.
        /// </summary>
        public override void OnBack()
        {
            ViewControl.OpenExitPopup();
        }

        #region 버튼이벤트
        /// <summary>
        /// The name must parse as an integer; toggles turning off are ignored.
        /// </summary>
        public void OnValueChanged(GameObject go)
        {
            var ref_toggle = go.GetComponent<Toggle>();

            if (ref_toggle.isOn && this.isInit)
            {
                this.SelectedIndex = int.Parse(go.name);
            }

            var p = (Param)this.paramBuffer;
            if (ref_toggle.isOn && p.onClickedProfileHandler != null)
            {
                p.onClickedProfileHandler(this, this.SelectedIndex);
            }
        }
        #endregion

        #region 셋팅
        /// <summary>
        /// Unlike the list cells, the preview is given the serialized selectedSize, and OK becomes
        /// enabled.
        /// </summary>
        public void SetSelectProfile(
            WWWFile.DownloadPath path
        )
        {
            var p = new ProfileItemView.Param();

            p.imagePath = path;
            p.selected = false;
            p.size = selectedSize;
            this.selectProfile.UpdateProfile(p, true);
            this.selectProfile.ShowSelectImage(true);
            this.BtnOkEnable = true;
        }

        public void SetSelectName(string name)
        {
            this.selectedName.text = name;
        }

        ProfileCellView.Param GetProfileParam(int index)
        {
            return new ProfileCellView.Param()
            {
                profileParam = GetProfileItemParam(index)
            };
        }

        /// <summary>
        /// The index is passed to ProfileDataWrapper.GetData unchanged.
        /// </summary>
        ProfileItemView.Param GetProfileItemParam(int index)
        {
            return new ProfileItemView.Param()
            {
                imagePath = ProfileDataWrapper.GetData(index).IconImagePath
                , selected = index == this.selectedIndex ? true : false
            };
        }
        #endregion
    }
}
