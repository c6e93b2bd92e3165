/*
 * Shows a card's score and energy. When the optional bonus Text fields are assigned, it also shows
 * their increases. Refresh needs a non-null param and assigned score and energy fields.
 */
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// CardAbilityView.
    /// </summary>
    public class CardAbilityView : View
    {
        #region 変数
        public class Param
        {
            public int score;
            public int scorePlus;
            public int energy;
            public int energyPlus;

            public Param()
            {
            }
        }


        /// <summary>スコア.</summary>
        [SerializeField]
        private UnityEngine.UI.Text score;

        /// <summary>スコア上昇.</summary>
        [SerializeField]
        private UnityEngine.UI.Text scorePlus;

        /// <summary>体力.</summary>
        [SerializeField]
        private UnityEngine.UI.Text energy;

        /// <summary>体力上昇.</summary>
        [SerializeField]
        private UnityEngine.UI.Text energyPlus;
        #endregion

        /// <summary>
        /// 更新.
        /// </summary>
        /// <param name="param"></param>
        public void Refresh(Param param)
        {
            score.text = param.score.ToString();
            energy.text = param.energy.ToString();
            if (this.scorePlus != null)
            {
                // A bonus shows only when positive: scorePlus 30 displays "+ 30". Zero or negative
                // hides the label rather than printing "+ 0".
                if (0 < param.scorePlus)
                {
                    this.scorePlus.gameObject.SetActive(true);
                    this.scorePlus.text = string.Format("+ {0}", param.scorePlus);
                }
                else {
                    this.scorePlus.gameObject.SetActive(false);
                }
            }
            if (this.energyPlus != null)
            {
                if (0 < param.energyPlus)
                {
                    this.energyPlus.gameObject.SetActive(true);
                    this.energyPlus.text = string.Format("+ {0}", param.energyPlus);
                }
                else {
                    this.energyPlus.gameObject.SetActive(false);
                }
            }
        }
    }
}
