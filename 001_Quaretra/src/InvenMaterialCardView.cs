using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// Level-up material slot: the card and the exp it gives. The card is a direct child, so a touch
    /// on the card names this slot through the card's parent.
    /// </summary>
    public class InvenMaterialCardView : View
    {
        public class Param
        {
            public InvenCardView.Param cardParam;
            public string exp;
        }

        [SerializeField]
        private InvenCardView card;

        [SerializeField]
        private Text exp;

        public InvenCardView Card
        {
            get { return card; }
        }

        public void Refresh(Param p)
        {
            if (null == p)
            {
                Inactive();
                return;
            }
            Active();

            card.Refresh(p.cardParam);

            // Empty slots have no exp text.
            exp.gameObject.SetActive(!string.IsNullOrEmpty(p.exp));
            exp.text = p.exp;
        }
    }
}
