/*
 * Shows the selected card in the inventory. Initialize builds the album page dots once; after
 * that, each Refresh redraws every part of the panel from one Param. The On* handlers pass only an
 * event to DoEvent and leave the action to the owner. The page mark comes from
 * InventoryControl.SelectedAlbumIndex rather than from the Param, so that selection must be
 * current before Refresh is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    /// <summary>
    /// Inventory info panel for the selected card: album header, card status and ability, and the
    /// favorite, lock, level-up, upgrade and equip buttons. An empty artist slot shows only the
    /// notice.
    /// </summary>
    public class InvenInfoView : View
    {
        /// <summary>
        /// Each value is raised by its matching On* handler. Equip and Unequip come from two
        /// separate buttons, and Refresh shows only one of them at a time.
        /// </summary>
        public enum EventType
        {
            Detail,
            Favorite,
            Lock,
            Levelup,
            Upgrade,
            Equip,
            Unequip,
        }

        /// <summary>
        /// Refresh applies every field on each call. A null abilityParam hides the ability view,
        /// and notice is visible only when isEmpty is true.
        /// </summary>
        public class Param
        {
            public string albumName;
            public WWWFile.DownloadPath albumPath;
            public InvenStatusView.Param statusParam;
            public CardAbilityView.Param abilityParam;
            public string notice;
            public string upgradeText;
            public string levelupText;
            public string unequipText;
            public string equipText;
            public bool isEmpty;
            public bool isFavorite;
            public bool isEquip;
            public bool isLock;
            public bool isMaxLevel;
            public bool isOpenProbabilityEvent;
            public bool isOpenDiscountEvent;
        }

        [SerializeField]
        private PageIndicatorView pageIndicator;

        [SerializeField]
        private Text albumName;

        [SerializeField]
        private RawImage album;

        [SerializeField]
        private InvenStatusView statusView;

        [SerializeField]
        private CardAbilityView abilityView;

        [SerializeField]
        private Text notice;

        /// <summary>Parent of every card button; hidden for an empty slot.</summary>
        [SerializeField]
        private GameObject menu;

        [SerializeField]
        private GameObject favoriteOn;

        [SerializeField]
        private GameObject lockOn;

        [SerializeField]
        private ExpandButton btnLevelup;

        [SerializeField]
        private ExpandButton btnUpgrade;

        [SerializeField]
        private ExpandButton btnEquip;

        [SerializeField]
        private ExpandButton btnUnequip;

        [SerializeField]
        private GameObject probabilityEvent;

        [SerializeField]
        private GameObject discountEvent;

        /// <summary>
        /// Creates one dot per album for the pager, so 3 albums give 3 dots; Refresh only moves the
        /// mark among them.
        /// </summary>
        public void Initialize(int albumCount)
        {
            pageIndicator.CreateDots(albumCount);
        }

        public void Refresh(Param p)
        {
            // The dots mark the selected album, as in the main view's pager.
            pageIndicator.SetIndex(InventoryControl.SelectedAlbumIndex);
            albumName.text = p.albumName;
            URLsControl.SetCdnTexture(album, p.albumPath);

            statusView.Refresh(p.statusParam);

            // Hiding the ability view for a null abilityParam leaves its last contents as they
            // were, and they appear again once a later Param has abilities.
            abilityView.gameObject.SetActive(null != p.abilityParam);
            if (null != p.abilityParam)
            {
                abilityView.Refresh(p.abilityParam);
            }

            // The notice text is set even when it is hidden, so a stale text never shows the next
            // time the slot is empty.
            notice.gameObject.SetActive(p.isEmpty);
            notice.text = p.notice;
            menu.SetActive(!p.isEmpty);

            favoriteOn.SetActive(p.isFavorite);
            lockOn.SetActive(p.isLock);

            btnLevelup.Text = p.levelupText;
            btnUpgrade.Text = p.upgradeText;
            btnEquip.Text = p.equipText;
            btnUnequip.Text = p.unequipText;

            // A max-level card can only be upgraded; below max level it can only be levelled up.
            btnLevelup.interactable = !p.isMaxLevel;
            btnUpgrade.interactable = p.isMaxLevel;

            // isEquip picks which of the pair is visible: true shows Unequip, false shows Equip.
            btnEquip.gameObject.SetActive(!p.isEquip);
            btnUnequip.gameObject.SetActive(p.isEquip);

            // The event badges follow only their own flags, not isEmpty or the card state.
            probabilityEvent.SetActive(p.isOpenProbabilityEvent);
            discountEvent.SetActive(p.isOpenDiscountEvent);
        }

        public void ShowLayout()
        {
            statusView.ShowLayout();
        }

        public void HideLayout()
        {
            statusView.HideLayout();
        }

        /// <summary>
        /// None of the handlers carries data, so the owner acts on the card it has selected itself.
        /// </summary>
        public void OnDetail()
        {
            DoEvent(EventType.Detail);
        }

        public void OnFavorite()
        {
            DoEvent(EventType.Favorite);
        }

        public void OnLock()
        {
            DoEvent(EventType.Lock);
        }

        public void OnLevelup()
        {
            DoEvent(EventType.Levelup);
        }

        public void OnUpgrade()
        {
            DoEvent(EventType.Upgrade);
        }

        public void OnEquip()
        {
            DoEvent(EventType.Equip);
        }

        public void OnUnequip()
        {
            DoEvent(EventType.Unequip);
        }
    }
}
