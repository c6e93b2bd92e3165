/*
 * Message popup for a currency or item prompt. It first hides all five icons and the price object,
 * then shows the one icon matching the type, and shows the price object when asked. It also shows
 * or hides the cancel button, and it moves the OK button to a fixed x position when cancel is
 * shown, or to x 0 when it is not.
 */
using UnityEngine;

namespace Quaretra
{
    public class MoneyPopup : MessagePopup
    {
        public enum TYPE
        {
            Ruby,
            Diamond,
            RhythmPoint,
            Headphone,
            UnlockTicket,
        }

        public class Param : MessagePopup.Param
        {
            public TYPE type;
            public bool isPriceActive;
            /// <summary>
            /// Defaults to true, so callers that don't set it get both buttons.
            /// </summary>
            public bool useBtnCancel = true;
        }

        [SerializeField]
        private GameObject ruby;
        [SerializeField]
        private GameObject diamond;
        [SerializeField]
        private GameObject rhythmPoint;
        [SerializeField]
        private GameObject headphone;
        [SerializeField]
        private GameObject unlockTicket;
        [SerializeField]
        private GameObject priceObject;

        /// <summary>
        /// Local x offset given to the OK button when the cancel button is also shown.
        /// </summary>
        private readonly int BasicBtnOkPosX = 104;

        protected override void OnBuild()
        {
            base.OnBuild();

            Param p = paramBuffer as Param;

            // Everything is hidden first, so that at most one icon stays visible after the switch
            // below.
            ruby.gameObject.SetActive(false);
            diamond.gameObject.SetActive(false);
            rhythmPoint.gameObject.SetActive(false);
            headphone.gameObject.SetActive(false);
            unlockTicket.gameObject.SetActive(false);
            this.priceObject.gameObject.SetActive(false);

            BtnCancelVisible = p.useBtnCancel;
            if (p.useBtnCancel)
            {
                this.btnOk.CachedRectTransform.SetLocalPositionX(this.BasicBtnOkPosX);
            }
            else
            {
                this.btnOk.CachedRectTransform.SetLocalPositionX(0);
            }

            // A type value outside the five cases leaves every icon hidden.
            switch (p.type)
            {
                case TYPE.Ruby:
                    ruby.gameObject.SetActive(true);
                    break;
                case TYPE.Diamond:
                    diamond.gameObject.SetActive(true);
                    break;
                case TYPE.RhythmPoint:
                    rhythmPoint.gameObject.SetActive(true);
                    break;
                case TYPE.Headphone:
                    headphone.gameObject.SetActive(true);
                    break;
                case TYPE.UnlockTicket:
                    unlockTicket.gameObject.SetActive(true);
                    break;
            }

            if (p.isPriceActive)
            {
                this.priceObject.gameObject.SetActive(true);
            }
        }
    }
}
