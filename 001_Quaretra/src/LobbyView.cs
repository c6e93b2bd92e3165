/*
 * Drives the lobby screen. It labels the menu buttons, toggles "new" icons on them, shows an
 * advancement button and the current rank sprite, and forwards every button press as an EventType
 * through DoEvent. Initialize records the membership view's starting position and a copy shifted
 * 160 units right. SetAdvancement moves the membership view between these two positions, so
 * Initialize has to run first or both positions are still the zero vector. OnShowLayout and
 * OnHideLayout only toggle the ready effect.
 */
using Ext.Unity3D.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class LobbyView : SceneView
    {
        #region - Fields -

        [SerializeField]
        private LobbyNewsView newsView;

        [SerializeField]
        private LobbyMembershipView membershipView;

        [SerializeField]
        private LobbySpeechBubbleView speechBubbleView;

        [SerializeField]
        private LobbyCollectEventView collectEventView;
        
        [SerializeField]
        private LobbyMyStoreView myShopView;

        [SerializeField]
        private LobbyGotchaView gotchaView;

        [SerializeField]
        private LobbyGameEventView gameEventView;

        [SerializeField]
        private SpritesComponent advancementSprites;
        
        [SerializeField]
        private ExpandButton btnAdvancement;
        
        [SerializeField]
        private ExpandButton btnMyRoom;

        [SerializeField]
        private ExpandButton btnStore;

        [SerializeField]
        private ExpandButton btnInventory;

        [SerializeField]
        private ExpandButton btnSchedule;

        [SerializeField]
        private ExpandButton btnPostBox;

        [SerializeField]
        private ExpandButton btnLeague;

        [SerializeField]
        private ExpandButton btnMyShop;

        [SerializeField]
        private RectTransform readyEffect;

        [SerializeField]
        private ExpandButton btnAd;

        [SerializeField]
        private ExpandButton btnStoreAd;

        [SerializeField]
        private SpritesComponent rankSprites;

        [SerializeField]
        private UnityEngine.UI.Image rank;

        /// <summary>
        /// Both positions are captured once in Initialize and then read by SetAdvancement.
        /// </summary>
        private Vector3 basicMembershipPos;

        private Vector3 specialMembershipPos;

        #endregion

        #region - Enums -

        /// <summary>
        /// SetMark only reacts to MyRoom, Store, Inventory, Schedule, PostBox and MyShop; the other
        /// values are raised only by the On* handlers.
        /// </summary>
        public enum EventType
        {
            Advancement,
            MyRoom,
            Store,
            Inventory,
            Schedule,
            PostBox,
            League,
            Ready,
            Membership,
            AD,
            CollectEvent,
            StoreAD,
            MyShop
        }

        #endregion
        #region - Properties -

        public LobbyNewsView NewsView
        {
            get { return newsView; }
        }
        public LobbyMembershipView MembershipView
        {
            get { return membershipView; }
        }

        public LobbySpeechBubbleView SpeechBubbleView
        {
            get { return speechBubbleView; }
        }
        public LobbyCollectEventView CollectEventView
        {
            get { return collectEventView; }
        }

        public LobbyMyStoreView MyShopView
        {
            get { return myShopView; }
        }

        [SerializeField]
        public LobbyGotchaView GotchaView
        {
            get { return gotchaView; }
        }
        public LobbyGameEventView GameEventView
        {
            get { return gameEventView; }
        }

        #endregion

        #region - Messages -

        public override void OnShowLayout()
        {
            // The ready effect follows the layout's visibility: on in OnShowLayout, off in
            // OnHideLayout.
            readyEffect.gameObject.SetActive(true);
        }

        public override void OnHideLayout()
        {
            readyEffect.gameObject.SetActive(false);
        }

        #endregion

        #region - Public Methods -

        /// <summary>
        /// Sets labels on seven buttons. btnAdvancement, btnMyShop and btnStoreAd get no text here.
        /// </summary>
        public void Initialize(string myRoom, string store, string inventory,
            string schedule, string postBox, string league, string ad)
        {
            btnMyRoom.Text = myRoom;
            btnStore.Text = store;
            btnInventory.Text = inventory;
            btnSchedule.Text = schedule;
            btnPostBox.Text = postBox;
            btnLeague.Text = league;
            btnAd.Text = ad;
            
            // For example, a membership view at (100, 20, 0) gives a special position of (260, 20,
            // 0), with y and z kept.
            basicMembershipPos = membershipView.transform.localPosition;
            specialMembershipPos = new Vector3(basicMembershipPos.x + 160, 
                basicMembershipPos.y, basicMembershipPos.z);
        }        

        public void RefreshADButton(bool isShow)
        {
            // Only the plain AD button is toggled; btnStoreAd is left as it is.
            btnAd.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// Hides the advancement button, membership, collect-event and speech-bubble views.
        /// SetAdvancement re-shows the advancement button when passed true.
        /// </summary>
        public void InitHideObject()
        {
            btnAdvancement.gameObject.SetActive(false);
            membershipView.gameObject.SetActive(false);
            collectEventView.gameObject.SetActive(false);
            speechBubbleView.gameObject.SetActive(false);
        }

        public void SetAdvancement(bool isActive, Language language)
        {
            btnAdvancement.gameObject.SetActive(isActive);

            // The language is mapped to a sprite index by ViewControl, and that index picks from
            // advancementSprites.
            int langauge = ViewControl.GetLanguageImageIndex(language);
            // The sprite is replaced even when isActive is false and the button is hidden.
            btnAdvancement.BasicsSprite = advancementSprites.GetSprite(langauge);

            // When the advancement button is showing, the membership view moves 160 units right to
            // the special position; otherwise it returns to the position recorded in Initialize.
            if (isActive)
            {
                membershipView.transform.localPosition = specialMembershipPos;
            }
            else
            {
                membershipView.transform.localPosition = basicMembershipPos;
            }
        }

        public void SetMembership(List<Membership> memberships)
        {
            membershipView.SetMembershipItem(memberships);
        }

        public void SetMark(EventType type, bool isVisible)
        {
            // Any value without a case, such as League or AD, leaves every button unchanged.
            switch (type)
            {
                case EventType.MyRoom: btnMyRoom.IconVisible = isVisible;
                    break;
                case EventType.Store: btnStore.IconVisible = isVisible; 
                    break;
                case EventType.Inventory: btnInventory.IconVisible = isVisible; 
                    break;
                case EventType.Schedule: btnSchedule.IconVisible = isVisible; 
                    break;
                case EventType.PostBox: btnPostBox.IconVisible = isVisible; 
                    break;
                case EventType.MyShop: btnMyShop.IconVisible = isVisible;
                    break;
            }
        }

        public void SetRank(int rank)
        {
            // The rank value is used directly as the sprite index; this.rank names the Image
            // field, which the parameter of the same name shadows.
            this.rank.sprite = rankSprites.GetSprite(rank);
        }
        #endregion

        #region - Messages -
        public void OnAdvancement()
        {
            DoEvent(EventType.Advancement);
        }

        public void OnMyRoom()
        {
            DoEvent(EventType.MyRoom);
        }

        public void OnStore()
        {
            DoEvent(EventType.Store);
        }

        public void OnInventory()
        {
            DoEvent(EventType.Inventory);
        }

        public void OnSchedule()
        {
            DoEvent(EventType.Schedule);
        }

        public void OnPostBox()
        {
            DoEvent(EventType.PostBox);
        }

        public void OnLeague()
        {
            DoEvent(EventType.League);
        }

        public void OnReady()
        {
            DoEvent(EventType.Ready);
        }

        public void OnMembership(GameObject go)
        {
            // The only lobby handler that passes the clicked GameObject along with its event.
            DoEvent(EventType.Membership, go);
        }

        public void OnAD()
        {
            DoEvent(EventType.AD);
        }

        public void OnCollectEvent()
        {
            DoEvent(EventType.CollectEvent);
        }

        public void OnStoreAD()
        {
            DoEvent(EventType.StoreAD);
        }

        public void OnMyShop()
        {
            DoEvent(EventType.MyShop);
        }

        #endregion
    }
}
