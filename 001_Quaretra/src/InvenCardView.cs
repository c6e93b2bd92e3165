using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// One inventory card slot: a small card with its marks, or, when there is no card, the text
    /// given in artistName (an empty artist slot or an empty material slot).
    /// </summary>
    public class InvenCardView : View
    {
        public class Param
        {
            public CardSmallView.Param cardParam;
            public string artistName;
            public bool isNew;
            public bool isLock;
            public bool isEquip;
            public bool isFavorite;
            public bool useLight;
        }

        [SerializeField]
        private Button button;

        [SerializeField]
        private CardSmallView card;

        [SerializeField]
        private Text artistName;

        [SerializeField]
        private GameObject newMark;

        [SerializeField]
        private GameObject lockMark;

        [SerializeField]
        private GameObject equipMark;

        [SerializeField]
        private GameObject favoriteMark;

        [SerializeField]
        private GameObject lightEffect;

        /// <summary>
        /// A null Param deactivates the slot, which is how the unused slots of a last row end.
        /// </summary>
        public void Refresh(Param p)
        {
            if (null == p)
            {
                Inactive();
                return;
            }
            Active();

            bool hasCard = (null != p.cardParam);
            card.gameObject.SetActive(hasCard);
            if (hasCard)
            {
                card.Refresh(p.cardParam);
            }

            // The text shows only in place of a card.
            artistName.gameObject.SetActive(!hasCard);
            artistName.text = p.artistName;

            newMark.SetActive(hasCard && p.isNew);
            lockMark.SetActive(hasCard && p.isLock);
            equipMark.SetActive(hasCard && p.isEquip);
            favoriteMark.SetActive(hasCard && p.isFavorite);
            lightEffect.SetActive(hasCard && p.useLight);
        }

        /// <summary>
        /// Replaces the click listener; the callback gets this slot's GameObject, whose name the
        /// owner sets to the slot index.
        /// </summary>
        public void SetClick(Action<GameObject> callback)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (null != callback)
                {
                    callback(gameObject);
                }
            });
        }
    }
}
