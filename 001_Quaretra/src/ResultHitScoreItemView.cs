/*
 * Holds one result line that pairs a hit-type name with its score, both set separately as
 * preformatted strings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class ResultHitScoreItemView : View
    {
        [SerializeField]
        Text hitName;
        [SerializeField]
        Text hitScore;

        [SerializeField]
        int maxWidth;

        #region QuickiAPI
        public void SetHitName(string name)
        {
            this.hitName.text = name;
        }

        public void SetHitScore(string score)
        {
            this.hitScore.text = score;
        }
        #endregion
    }
}
