/*
 * Runs the inventory screen by switching one sub-view into focus at a time and configuring the
 * shared collect view for that mode. Each Show*Layout method first calls HideAll to inactivate the
 * main, info, sell, level-up, upgrade and album views, then activates its own view. It also sets
 * the collect view's IsAutoEquip and IsSell flags and updates the headline subtitle. Show and Hide
 * cascade to every sub-view, while OnShowLayout and OnHideLayout forward only to the info,
 * level-up and upgrade views. Button handlers raise events through DoEvent: SystemEvent.Back for
 * back, and this class's EventType for help and the weekly league button.
 */
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class InventoryView : SceneView
    {
        #region - Fields -

        [SerializeField]
        private HeadlineView headlineView;

        [SerializeField]
        private InvenMainView mainView;

        [SerializeField]
        private InvenInfoView infoView;

        [SerializeField]
        private InvenSellView sellView;

        [SerializeField]
        private InvenLevelupView levelupView;

        [SerializeField]
        private InvenUpgradeView upgradeView;

        [SerializeField]
        private InvenCollectView collectView;

        [SerializeField]
        private InvenCategoryView categoryView;

        [SerializeField]
        private CardBookListView selectAlbumView;

        [SerializeField]
        private ExpandButton btnBack;
        /// <summary>
        /// Raised by OnHelp and OnLeagueWeekly; the back button raises SystemEvent.Back instead of
        /// a value from this enum.
        /// </summary>
        public enum EventType { Help, LeagueWeekly };

        [SerializeField]
        private ExpandButton btnHelp;

        [SerializeField]
        private ExpandButton btnSelectAlbum;

        [SerializeField]
        private LeagueWeeklyButtonView leagueButtonView;

        [SerializeField]
        private Text selectAlbumText;

        #endregion

        #region - Propaties -

        public InvenMainView MainView
        {
            get { return mainView; }
        }

        public HeadlineView HeadLineView
        {
            get { return headlineView; }
        }

        public InvenInfoView InfoView
        {
            get { return infoView; }
        }

        public InvenSellView SellView
        {
            get { return sellView; }
        }

        public InvenLevelupView LevelupView
        {
            get { return levelupView; }
        }

        public InvenUpgradeView UpgradeView
        {
            get { return upgradeView; }
        }

        public InvenCollectView CollectView
        {
            get { return collectView; }
        }

        public InvenCategoryView CategoryView
        {
            get { return categoryView; }
        }

        public CardBookListView SelectAlbumView
        {
            get { return selectAlbumView; }
        }

        public ExpandButton BtnBack
        {
            get { return btnBack; }
        }

        public ExpandButton BtnHelp
        {
            get { return btnHelp; }
        }

        public ExpandButton BtnSelectAlbum
        {
            get { return btnSelectAlbum; }
        }

        public LeagueWeeklyButtonView LeagueButtonView
        {
            get { return leagueButtonView; }
        }

        #endregion

        // ---------------------------------------------------
        // 레이아웃 시작, 끝
        public override void OnShowLayout()
        {
            // isActiveAndEnabled is true only when the component is enabled and its GameObject is
            // active in the hierarchy, so views switched off by the current layout get no
            // ShowLayout call.
            if (infoView.isActiveAndEnabled) infoView.ShowLayout();
            if (levelupView.isActiveAndEnabled) levelupView.ShowLayout();
            if (upgradeView.isActiveAndEnabled) upgradeView.ShowLayout();
        }

        public override void OnHideLayout()
        {
            if (infoView.isActiveAndEnabled) infoView.HideLayout();
            if (levelupView.isActiveAndEnabled) levelupView.HideLayout();
            if (upgradeView.isActiveAndEnabled) upgradeView.HideLayout();
        }

        public override void Hide()
        {
            // The base scene is hidden first, then every sub-view, whatever layout is current.
            base.Hide();

            headlineView.Hide();
            mainView.Hide();
            infoView.Hide();
            sellView.Hide();            
            levelupView.Hide();
            upgradeView.Hide();
            collectView.Hide();
            categoryView.Hide();
            selectAlbumView.Hide();

            // The back button is switched through its GameObject rather than a Hide call.
            btnBack.gameObject.SetActive(false);
        }

        public override void Show()
        {
            base.Show();

            headlineView.Show();
            mainView.Show();
            infoView.Show();
            sellView.Show();
            levelupView.Show();
            upgradeView.Show();
            collectView.Show();
            categoryView.Show();
            selectAlbumView.Show();

            // Show turns the back button on again but does not touch btnHelp or leagueButtonView,
            // so ShowSelectAlbumLayout's hiding of those two persists.
            btnBack.gameObject.SetActive(true);
        }

        // ---------------------------------------------------
        public void Initialize(string backText, string selectBtnText, string titleText)
        {
            // Active() runs before the labels are set; the select-album label text is written to
            // both the button and the separate Text component.
            Active();

            btnBack.Text = backText;
            btnSelectAlbum.Text = selectBtnText;
            selectAlbumText.text = selectBtnText;
            // The second argument is 0 here; MyRoomView passes 1 for its headline.
            headlineView.SetHeadline(titleText, 0);            
        }

        // ---------------------------------------------------
        // 레이아웃
        public void ShowMainLayout()
        {
            // This is the only layout that sets IsAutoEquip to true.
            HideAll();
            mainView.Active();
            collectView.Active();
            collectView.IsAutoEquip = true;
            collectView.IsSell = true;
            // Only this layout shows categoryView again, which ShowSelectAlbumLayout hides; the
            // other layouts leave it as it was.
            categoryView.Show();

            // Calls SetSubTitle with no arguments, while the other layouts forward their args.
            headlineView.SetSubTitle();
        }

        public void ShowInfoLayout(params string[] args)
        {
            HideAll();
            infoView.Active();
            collectView.Active();
            collectView.IsAutoEquip = false;
            collectView.IsSell = true;

            headlineView.SetSubTitle(args);
        }

        public void ShowSellLayout(params string[] args)
        {
            HideAll();
            sellView.Active();
            collectView.Active();
            collectView.IsAutoEquip = false;
            // The sell layout is the only one that sets IsSell to false; every other layout sets
            // it to true.
            collectView.IsSell = false;

            headlineView.SetSubTitle(args);
        }

        public void ShowLevelupLayout(params string[] args)
        {
            HideAll();
            levelupView.Active();
            collectView.Active();
            collectView.IsAutoEquip = false;
            collectView.IsSell = true;

            headlineView.SetSubTitle(args);
        }

        public void ShowUpgradeLayout(params string[] args)
        {
            HideAll();
            upgradeView.Active();
            collectView.Active();
            collectView.IsAutoEquip = false;
            collectView.IsSell = true;

            headlineView.SetSubTitle(args);
        }

        public void ShowSelectAlbumLayout()
        {
            // HideAll also inactivates selectAlbumView, so it is re-activated last.
            HideAll();
            // This layout hides the headline, collect view, league button, category view, and back
            // and help buttons. Later layout calls restore only some of these: collectView through
            // Active, categoryView in ShowMainLayout, and the headline and back button through
            // Show.
            collectView.Hide();
            headlineView.Hide();
            leagueButtonView.Hide();
            categoryView.Hide();
            btnBack.gameObject.SetActive(false);
            btnHelp.gameObject.SetActive(false);
            selectAlbumView.Active();
        }

        // ---------------------------------------------------
        public void OnBack()
        {
            DoEvent(SystemEvent.Back);
        }

        public void OnHelp()
        {
            DoEvent(EventType.Help);
        }

        public void OnLeagueWeekly()
        {
            DoEvent(EventType.LeagueWeekly);
        }

        #region - Private Methods -
        /// <summary>
        /// Leaves collectView, categoryView and headlineView untouched, so each layout method sets
        /// those itself.
        /// </summary>
        private void HideAll()
        {
            mainView.Inactive();
            infoView.Inactive();
            sellView.Inactive();
            levelupView.Inactive();
            upgradeView.Inactive();
            selectAlbumView.Inactive();
        }

        #endregion
    }
}
