using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace Quaretra
{
    /// <summary>
    /// Weekly league button of the inventory, my room and music select screens, showing the
    /// player's rank. The touch itself is handled by the screen's view.
    /// </summary>
    public class LeagueWeeklyButtonView : View
    {
        [SerializeField]
        private SpritesComponent rankSprites;

        [SerializeField]
        private Image rank;

        /// <summary>
        /// The rank value is used directly as an index into rankSprites, as in the lobby.
        /// </summary>
        public void SetRank(int rank)
        {
            this.rank.sprite = rankSprites.GetSprite(rank);
        }
    }
}
