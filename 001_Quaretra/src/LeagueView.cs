using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace Quaretra
{
    /// <summary>
    /// A weekly league class: its icon and its name in the class color.
    /// </summary>
    public class LeagueView : View
    {
        public class Param
        {
            public short leagueIconIndex;
            public string leagueText;
            public Color32 leagueColor;
        }

        [SerializeField]
        private Image leagueIcon;

        [SerializeField]
        private SpritesComponent leagueSprites;

        [SerializeField]
        private Text leagueText;

        public void Refresh(Param p)
        {
            leagueIcon.sprite = leagueSprites.GetSprite(p.leagueIconIndex);
            leagueText.text = p.leagueText;
            leagueText.color = p.leagueColor;
        }
    }
}
