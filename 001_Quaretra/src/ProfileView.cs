/*
 * Runs the profile screen, which holds a main view and a profile-select view. ShowMainView and
 * ShowProfileSelectView activate one and deactivate the other, and AllHideView turns both off.
 * SetEventTrigger rebuilds the single entry on eventButton so that either releasing the pointer
 * raises Expand or ending a drag raises Reverse. OnShowLayout and OnHideLayout forward to the name
 * card's effect inside the main view. The other handlers forward their events, mostly with the
 * clicked GameObject, through DoEvent.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;

namespace Quaretra
{
    public class ProfileView : SceneView
    {
        #region - Fields -

        [SerializeField]
        private HeadlineView headlineView;
        
        [SerializeField]
        private ProfileMainView mainView;
        
        [SerializeField]
        private ProfileSelectView selectProfileView;
        
        [SerializeField]
        private ExpandButton btnBack;

        [SerializeField]
        private EventTrigger eventButton;

        [SerializeField]
        private SortingGroup cardObject;

        [SerializeField]
        private GameObject profileButtonNew;

        #endregion

        #region - Enums -

        /// <summary>
        /// Expand and Reverse come both from the button handlers and from the entry that
        /// SetEventTrigger installs.
        /// </summary>
        public enum EventType { Expand, Reverse, ProfileChange, NicknameChange, ConditionChange }
        #endregion

        #region - Propaties -

        public ProfileMainView MainView
        {
            get { return mainView; }
        }

        public ProfileSelectView SelectProfileView
        {
            get { return selectProfileView; }
        }
        public EventTrigger EventButton
        {
            get { return eventButton; }
        }


        public SortingGroup CardObject
        {
            get { return cardObject; }
        }

        #endregion

        #region - Override -

        // ---------------------------------------------------
        public override void Hide()
        {
            // The base scene is hidden before the headline, both sub-views and the back button.
            base.Hide();

            headlineView.Hide();
            mainView.Hide();
            selectProfileView.Hide();

            btnBack.gameObject.SetActive(false);

        }

        public override void Show()
        {
            base.Show();

            headlineView.Show();
            mainView.Show();
            selectProfileView.Show();

            btnBack.gameObject.SetActive(true);
        }

        // ---------------------------------------------------
        // 레이아웃 시작, 끝

        public override void OnShowLayout()
        {
            // Reaches the name card through mainView, so mainView.NameCardView must be assigned.
            mainView.NameCardView.ShowCardEffect();
        }

        public override void OnHideLayout()
        {
            mainView.NameCardView.HideCardEffect();
        }

        #endregion

        #region - Public Methods -

        public void SetHeadline(string args)
        {
            // Passes headline index 0.
            headlineView.SetHeadline(args, 0);
        }
        public void SetSceneTitle(params string[] args)
        {
            headlineView.SetSubTitle(args);
        }

        public void Initialize()
        {
            // The back label comes from ViewControl instead of a parameter.
            btnBack.Text = ViewControl.GetBackText();
        }

        public void ShowMainView()
        {
            mainView.gameObject.SetActive(true);
            selectProfileView.gameObject.SetActive(false);
        }

        public void ShowProfileSelectView()
        {
            mainView.gameObject.SetActive(false);
            selectProfileView.gameObject.SetActive(true);
        }

        public void AllHideView()
        {
            mainView.gameObject.SetActive(false);
            selectProfileView.gameObject.SetActive(false);
        }

        public void SetEventTrigger(bool isSelect)
        {
            
            // Clearing first leaves exactly one entry after each call. Without it, repeated calls
            // would stack entries, and a drag could raise both Expand and Reverse.
            EventButton.triggers.Clear();
            EventTrigger.Entry entry = new EventTrigger.Entry();

            // true: PointerUp → OnPointerSelectDelegate → Expand. false: EndDrag →
            // OnPointerDragEndDelegate → Reverse.
            if (isSelect)
            {
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener(data => { this.OnPointerSelectDelegate((BaseEventData)data); });
                EventButton.triggers.Add(entry);
            }
            else
            {
                entry.eventID = EventTriggerType.EndDrag;
                entry.callback.AddListener(data => { this.OnPointerDragEndDelegate((BaseEventData)data); });
                EventButton.triggers.Add(entry);
            }
        }

        public void SetMark(bool isVisible)
        {
            // profileButtonNew is already a GameObject, so .gameObject returns the same object.
            profileButtonNew.gameObject.SetActive(isVisible);
        }

        #endregion

        #region - Messages -

        public void OnBack(GameObject go)
        {
            DoEvent(SystemEvent.Back, go);
        }

        public void OnExpand(GameObject go)
        {
            DoEvent(EventType.Expand, go);
        }

        public void OnPointerSelectDelegate(BaseEventData data)
        {
            // The event data is ignored, and Expand is raised without a GameObject, unlike
            // OnExpand.
            DoEvent(EventType.Expand);
        }

        public void OnPointerDragEndDelegate(BaseEventData data)
        {
            DoEvent(EventType.Reverse);
        }

        public void OnReverse(GameObject go)
        {
            DoEvent(EventType.Reverse, go);
        }

        public void OnProfileChange(GameObject go)
        {
            // Before ProfileChange is raised, the select view shows its profile tab as selected
            // and its nation tab as normal.
            SelectProfileView.ProfileNormal.SetActive(false);
            SelectProfileView.ProfileSelected.SetActive(true);
            //배경 normal 활성화
            SelectProfileView.NationNormal.SetActive(true);
            //배경 selected 비활성화
            SelectProfileView.NationSelected.SetActive(false);

            DoEvent(EventType.ProfileChange, go);
        }

        public void OnChangeNickname(GameObject go)
        {
            DoEvent(EventType.NicknameChange, go);
        }


        public void OnChangeCondition(GameObject go)
        {
            DoEvent(EventType.ConditionChange, go);
        }
        #endregion
    }
}
