/*
 * Shows a single reward: every icon is hidden, then the one matching Param.type is shown beside
 * the quantity, with optional ad and offerwall buttons and an extra-experience badge. The message
 * text is visible for every listed type except Exp. The reward sound plays on each build, and the
 * two buttons play a click sound and raise TouchEvent values through DoEvent.
 */
using Ext.Event;
using Ext.String;
using UnityEngine;
using UnityEngine.UI;
using Mina.Wrapper;

namespace Quaretra
{
    /// <summary>
    /// リワードウィンドウ
    /// </summary>
    public class RewardPopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public RewardPopup.TYPE type;
            /// <summary>
            /// Shown with a leading plus sign.
            /// </summary>
            public int quantity;
            /// <summary>
            /// Bonus experience; its badge appears only when this is above zero.
            /// </summary>
            public int extraExp;
            public bool isAd;
            public string adText;
            public bool isOfferwall;
            public string offerwallText;
            /// <summary>
            /// Used only when isOfferwall is true.
            /// </summary>
            public bool isOfferwallEvent;
        }
        //--------------------------------------------------------------------------

        //--------------------------------------------------------------------------
        public enum TYPE
        {
            /// <summary>
            /// Ruby is pinned to 0 and the rest follow in order; each value has a matching icon
            /// field below.
            /// </summary>
            Ruby = 0,
            Diamond,
            RhythmPoint,
            Headphone,
            PassTicket,
            Exp,
        }

        //--------------------------------------------------------------------------
        public enum TouchEvent
        {
            AD,
            Offerwall
        }

        [SerializeField] private RectTransform ruby;
        [SerializeField] private RectTransform diamond;
        [SerializeField] private RectTransform rhythmPoint;
        [SerializeField] private RectTransform headphone;
        [SerializeField] private RectTransform passTicket;
        [SerializeField] private RectTransform exp;
        [SerializeField] private Text quantity;
        [SerializeField] private ExpandButton btnAd;
        [SerializeField] private ExpandButton btnOfferwall;
        [SerializeField] private RectTransform offerwallEvent;
        [SerializeField] private RectTransform extraExp;
        [SerializeField] private Text extraExpValue;
        //--------------------------------------------------------------------------
        protected override void OnBuild()
        {
            base.OnBuild();

            var p = (Param)paramBuffer;

            // Everything is hidden first, so only the switch below decides which icon appears.
            ruby.gameObject.SetActive(false);
            diamond.gameObject.SetActive(false);
            rhythmPoint.gameObject.SetActive(false);
            headphone.gameObject.SetActive(false);
            passTicket.gameObject.SetActive(false);
            exp.gameObject.SetActive(false);
            extraExp.gameObject.SetActive(false);

            // The message starts hidden; each case except Exp turns it back on, and a type with no
            // case leaves the message and all icons hidden.
            MessageVisible = false;

            quantity.text = string.Format("+{0}", p.quantity.ToCommaSeparatedStringI());

            btnAd.Text = p.adText;
            btnAd.gameObject.SetActive(p.isAd);

            btnOfferwall.Text = p.offerwallText;
            btnOfferwall.gameObject.SetActive(p.isOfferwall);

            // The event marker needs both flags; with isOfferwall false it stays hidden whatever
            // isOfferwallEvent says.
            offerwallEvent.gameObject.SetActive(p.isOfferwall ? p.isOfferwallEvent : false);

            // A zero or negative bonus leaves the badge hidden, as set above.
            if (p.extraExp > 0) {
                extraExpValue.text = string.Format("+{0}", p.extraExp.ToCommaSeparatedStringI());
                extraExp.gameObject.SetActive(true);
            }

            // Plays for every type, before the icon is chosen.
            PlaySound(SoundType.Reward);

            switch (p.type)
            {
                case TYPE.Ruby:
                    ruby.gameObject.SetActive(true);
                    MessageVisible = true;
                    break;
                case TYPE.Diamond:
                    diamond.gameObject.SetActive(true);
                    MessageVisible = true;
                    break;
                case TYPE.RhythmPoint:
                    rhythmPoint.gameObject.SetActive(true);
                    MessageVisible = true;
                    break;
                case TYPE.Headphone:
                    headphone.gameObject.SetActive(true);
                    MessageVisible = true;
                    break;
                case TYPE.PassTicket:
                    passTicket.gameObject.SetActive(true);
                    MessageVisible = true;
                    break;
                case TYPE.Exp:
                    exp.gameObject.SetActive(true);
                    break;
            }
        }

        public void OnClickedAD()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            // DoEvent receives the AD value; the offerwall button below works the same way with
            // Offerwall.
            var result = DoEvent(TouchEvent.AD);
        }

        public void OnClickedOfferwall()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            var result = DoEvent(TouchEvent.Offerwall);
        }
    }
}
