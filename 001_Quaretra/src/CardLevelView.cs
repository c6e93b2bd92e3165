/*
 * Fills a level and experience display from a plain Param in one Refresh call. It sets a level
 * label, a fill bar for current experience and a rise bar for gained experience. It also sets
 * optional number and plus labels, which are skipped when their fields are unassigned.
 */
using UnityEngine;

using Ext.String;

namespace Quaretra
{
    /// <summary>
    /// CardLevelView.
    /// </summary>
    public class CardLevelView : View
    {
        #region 変数
        /// <summary>
        /// パラメータ.
        /// </summary>
        public class Param
        {
            public string levelHeader;
            public int level;
            public int maxLevel;

            public int exp;
            public int maxExp;

            public bool useNumber;

            public bool isMaxLevel;

            public string maxLevelString;

            public int increaseLevel;
            public int increaseExp;
            public int increaseMaxExp;

            public int materialExp;
        }


        /// <summary>レベル.</summary>
        [SerializeField]
        private UnityEngine.UI.Text level;

        /// <summary>IBB.</summary>
        [SerializeField]
        private UnityEngine.UI.Image riseBar;

        /// <summary>IBB.</summary>
        [SerializeField]
        private UnityEngine.UI.Image bar;

        /// <summary>IBB.</summary>
        [SerializeField]
        private UnityEngine.UI.Text number;

        /// <summary>IBt.</summary>
        [SerializeField]
        private UnityEngine.UI.Text plus;
        #endregion

        /// <summary>
        /// 更新.
        /// </summary>
        /// <param name="param"></param>
        public void Refresh(Param param)
        {
            // Example: levelHeader "Lv", level 12 and maxLevel 50 give "Lv12 / 50". exp 300 of
            // maxExp 1200 fills the bar to 0.25.
            this.level.text = string.Format("{0}{1} / {2}", param.levelHeader, param.level, param.maxLevel);
            this.bar.fillAmount = (float)param.exp / (float)param.maxExp;
            if (this.number != null)
            {
                if (param.useNumber)
                {
                    this.number.gameObject.SetActive(true);
                    if (param.isMaxLevel)
                    {
                        this.number.text = param.maxLevelString;
                    }
                    else {
                        var exp = param.exp.ToCommaSeparatedStringI();
                        var maxExp = param.maxExp.ToCommaSeparatedStringI();
                        // The current part is wrapped in a rich-text colour tag, so the Text must
                        // have rich text enabled. A positive materialExp is appended in brackets
                        // with a plus sign.
                        if (0 < param.materialExp)
                        {
                            var materialExp = param.materialExp.ToCommaSeparatedStringI();

                            this.number.text = string.Format("<color=#45f0ceFF>{0} / </color>{1} (+{2})", exp, maxExp, materialExp);
                        }
                        else {
                            this.number.text = string.Format("<color=#45f0ceFF>{0} / </color>{1}", exp, maxExp);
                        }
                    }
                }
                else {
                    this.number.gameObject.SetActive(false);
                }
            }
            if (this.plus != null)
            {

                // The plus label reuses levelHeader, so increaseLevel 3 with "Lv" shows "+ Lv3".
                if (0 < param.increaseLevel)
                {
                    this.plus.gameObject.SetActive(true);
                    this.plus.text = string.Format("+ {0}{1}", param.levelHeader, param.increaseLevel);
                }
                else {
                    this.plus.gameObject.SetActive(false);
                }
            }
            // When maxExp is not positive the rise bar is empty. Otherwise it shows increaseExp
            // over increaseMaxExp, so 600 of 1200 gives 0.5.
            this.riseBar.fillAmount = 0 < param.maxExp ? (float)param.increaseExp / (float)param.increaseMaxExp : 0;
        }
    }
}
