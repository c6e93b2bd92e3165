/*
 * Agreement popup that shows terms and policy texts in two scroll areas, each with its own agree
 * toggle. OnBuild copies the texts from Param and stacks each section's blocks top-down by their
 * preferred heights. It sizes each scroll content to match and sets the bars beside each title to
 * fill the width the title leaves. OK starts disabled. OnTerms and OnPolicy, called when a toggle
 * is clicked, enable OK only while both toggles are on.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Mina.Wrapper;

namespace Quaretra
{
    public class TermsAndPolicyPopup
        : MessagePopup
    {
        new public class Param
            : MessagePopup.Param
        {
            public string termsTitle;
            public string policyTitle;
            public string terms1;
            public string terms2;
            public string terms3;
            public string policy1;
            public string policy2;
            public string agree;

            /// <summary>
            /// Clears only the body texts; the titles and agree text stay set.
            /// </summary>
            public void Dispose()
            {
                this.terms1 = null;
                this.terms2 = null;
                this.terms3 = null;
                this.policy1 = null;
                this.policy2 = null;
            }
        }

        [Header("Terms")]
        [SerializeField]
        Text
            termsTitle;
        [SerializeField]
        Text
            terms1;
        [SerializeField]
        Text
            terms2;
        [SerializeField]
        Text
            terms3;
        [SerializeField]
        ScrollRect
            termsScroll;
        [SerializeField]
        Toggle
            termsToggle;
        [SerializeField]
        Text
            termsAgree;
        /// <summary>
        /// Total width shared by a title and its two side bars.
        /// </summary>
        readonly float maxWidth = 350.0f;
        [SerializeField]
        Image
            termsLeftBar;
        [SerializeField]
        Image
            termsRightBar;

        [Header("Policy")]
        [SerializeField]
        Text
            policyTitle;
        [SerializeField]
        Text
            policy1;
        [SerializeField]
        Text
            policy2;
        [SerializeField]
        ScrollRect
            policyScroll;
        [SerializeField]
        Toggle
            policyToggle;
        [SerializeField]
        Text
            policyAgree;
        [SerializeField]
        Image
            policyLeftBar;
        [SerializeField]
        Image
            policyRightBar;

        [Header("ETC")]
        [SerializeField]
        float
            startPosition;       

        protected override void OnBuild() // 이용약관 & 개인정보처리 방침
        {
            base.OnBuild();

            var param = (Param)this.paramBuffer;

            this.termsTitle.text
                = param.termsTitle;
            this.policyTitle.text
                = param.policyTitle;

            // One agree string labels both toggles.
            this.policyAgree.text
                = this.termsAgree.text
                = param.agree;

            this.terms1.text
                = param.terms1;
            this.terms2.text
                = param.terms2;
            this.terms3.text
                = param.terms3;

            this.policy1.text
                = param.policy1;
            this.policy2.text
                = param.policy2;

            // Terms blocks stack downward: terms2 sits at -h1 and terms3 at -(h1 + h2), and the
            // content height is startPosition + h1 + h2 + h3. Heights 100, 80 and 60 with
            // startPosition 10 put terms2 at -100 and terms3 at -180, with content height 250.
            float scrollOffset = this.startPosition;
            scrollOffset += this.terms1.preferredHeight;
            this.terms2.rectTransform
                .SetLocalPositionY
                (
                    this.terms1.preferredHeight * -1.0f
                );
            this.terms3.rectTransform
                .SetLocalPositionY
                (
                    (this.terms1.preferredHeight
                    + this.terms2.preferredHeight)
                    * -1.0f
                );
            scrollOffset += this.terms2.preferredHeight;
            scrollOffset += this.terms3.preferredHeight;
            this.termsScroll.content
                .SetSizeDeltaHeight(scrollOffset);

            // The policy section reuses the same offset variable with the same rule over two
            // blocks.
            scrollOffset = this.startPosition;
            scrollOffset += this.policy1.preferredHeight;
            this.policy2.rectTransform
                .SetLocalPositionY
                (
                    this.policy1.preferredHeight * -1.0f
                );
            scrollOffset += this.policy2.preferredHeight;

            this.policyScroll.content
                .SetSizeDeltaHeight(scrollOffset);

            // Each bar gets half the width the title leaves free: a 150-wide title gives (350 -
            // 150) * 0.5 = 100 per side, and a title wider than 350 gives a negative width.
            var term_bar = (this.maxWidth - this.termsTitle.preferredWidth) * 0.5f;
            this.termsLeftBar.rectTransform
                .SetSizeDeltaWidth(term_bar);
            this.termsRightBar.rectTransform
                .SetSizeDeltaWidth(term_bar);

            var policy_bar = (this.maxWidth - this.policyTitle.preferredWidth) * 0.5f;
            this.policyLeftBar.rectTransform
                .SetSizeDeltaWidth(policy_bar);
            this.policyRightBar.rectTransform
                .SetSizeDeltaWidth(policy_bar);

            // OK stays disabled until a toggle handler sees both toggles on.
            this.btnOk.interactable = false;
        }

        /// <summary>
        /// Reads both toggles, not just the terms one, so the result is the same whichever toggle
        /// changed last; OnPolicy applies the identical rule.
        /// </summary>
        public void OnTerms() // 클릭 시
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            if (this.termsToggle.isOn == true)
            {
                if (this.policyToggle.isOn == true)
                {
                    this.btnOk.interactable = true;
                }
                else
                {
                    this.btnOk.interactable = false;
                }
            }
            else
            {
                this.btnOk.interactable = false;
            }

        }

        public void OnPolicy() // 클릭 시
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            if (this.termsToggle.isOn == true)
            {
                if (this.policyToggle.isOn == true)
                {
                    this.btnOk.interactable = true;
                }
                else
                {
                    this.btnOk.interactable = false;
                }
            }
            else
            {
                this.btnOk.interactable = false;
            }
        }
    }
}
