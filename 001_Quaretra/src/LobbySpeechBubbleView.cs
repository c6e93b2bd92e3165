using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    /// <summary>
    /// Lobby speech bubble about the weekly league: the favorite artist's icon, the rank change, the
    /// rank and a line about it.
    /// </summary>
    public class LobbySpeechBubbleView : View
    {
        public class Param
        {
            public int stateIndex;
            public WWWFile.DownloadPath iconPath;
            public string ranking;
            public string description;
        }

        [SerializeField]
        private RawImage icon;

        /// <summary>Rank change mark, one sprite per rank state.</summary>
        [SerializeField]
        private Image state;

        [SerializeField]
        private SpritesComponent stateSprites;

        [SerializeField]
        private Text ranking;

        [SerializeField]
        private Text description;

        /// <summary>
        /// A hidden bubble may come without a Param.
        /// </summary>
        public void Refresh(bool isShow, Param p)
        {
            gameObject.SetActive(isShow);
            if (null == p)
            {
                return;
            }

            URLsControl.SetCdnTexture(icon, p.iconPath);
            state.sprite = stateSprites.GetSprite(p.stateIndex);
            ranking.text = p.ranking;
            description.text = p.description;
        }
    }
}
