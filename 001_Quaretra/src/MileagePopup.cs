/*
 * Message popup that also fills weekly and total mileage titles and values, using the given
 * strings as they are.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// 마일리지 팝업
    /// </summary>
    public class MileagePopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            public string weeklyTitle;
            public string weeklyValue;
            public string totalTitle;
            public string totalValue;
        }

        [SerializeField] 
        private Text weeklyTitle;

        [SerializeField] 
        private Text weeklyValue;

        [SerializeField] 
        private Text totalTitle;

        [SerializeField] 
        private Text totalValue;
        
        protected override void OnBuild()
        {
            base.OnBuild();

            Param p = paramBuffer as Param;

            // The values arrive as preformatted strings. This class does no number formatting.
            weeklyTitle.text = p.weeklyTitle;

            weeklyValue.text = p.weeklyValue;

            totalTitle.text = p.totalTitle;

            totalValue.text = p.totalValue;
        }
    }
}
