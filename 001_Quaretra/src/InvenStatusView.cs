using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// Large card with its theme, artist, level bar and equip mark. Without a card only the theme
    /// and artist texts are shown.
    /// </summary>
    public class InvenStatusView : View
    {
        public class Param
        {
            public string themeName;
            public string artistName;
            public CardLargeView.Param cardParam;
            public CardLevelView.Param levelParam;
            public bool isEquip;
        }

        [SerializeField]
        private Text themeName;

        [SerializeField]
        private Text artistName;

        [SerializeField]
        private CardLargeView card;

        [SerializeField]
        private CardLevelView level;

        [SerializeField]
        private GameObject equipMark;

        public void Refresh(Param p)
        {
            themeName.text = p.themeName;
            artistName.text = p.artistName;

            card.gameObject.SetActive(null != p.cardParam);
            if (null != p.cardParam)
            {
                card.Refresh(p.cardParam);
            }

            level.gameObject.SetActive(null != p.levelParam);
            if (null != p.levelParam)
            {
                level.Refresh(p.levelParam);
            }

            equipMark.SetActive(p.isEquip);
        }

        /// <summary>
        /// Restores the card's prism, particle and effect; they are drawn apart from the canvas, so
        /// they follow the scene's layout. A hidden card is left alone.
        /// </summary>
        public void ShowLayout()
        {
            if (card.gameObject.activeSelf)
            {
                card.SetLayout(true);
            }
        }

        public void HideLayout()
        {
            if (card.gameObject.activeSelf)
            {
                card.SetLayout(false);
            }
        }
    }
}
