/*
 * Shows a league badge and a list of weekly results, then positions the scrollbar by the player's
 * rank. OnBuild refreshes one item view per param entry and keeps the ranking of the last entry
 * flagged isMe. MyRankingView then plays a top-rank effect for first place, leaves the scroll
 * alone for other top-four ranks, or moves the scrollbar down by an amount set by the rank.
 */
using Ext.Unity3D.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class LeagueWeeklyRankingPopup : Popup
    {
        public new class Param : Popup.Param
        {
            public short leagueIconIndex;
            public string leagueText;
            public Color32 leagueColor;
            public List<LeagueWeeklyResultItemView.Param> itemParams;

            /// <summary>
            /// Only the icon, text and color are cleared; itemParams is left as it is.
            /// </summary>
            public void Dispose()
            {
                this.leagueIconIndex = 0;
                this.leagueText = null;
                this.leagueColor = default(Color32);
            }
        }

        [SerializeField]
        private Image leagueIcon;
        [SerializeField]
        private SpritesComponent leagueSprites;
        [SerializeField]
        private Text leagueText;

        [SerializeField]
        private List<LeagueWeeklyResultItemView> items;

        [SerializeField]
        private Scrollbar scrollbar;

        [SerializeField]
        private GameObject rankedTopEffect;
        
        protected override void OnBuild()
        {
            base.OnBuild();

            var param = this.paramBuffer as Param;

            this.leagueIcon.sprite = this.leagueSprites.GetSprite(param.leagueIconIndex);
            this.leagueText.text = param.leagueText;
            this.leagueText.color = param.leagueColor;

            // Stays 0 when no entry is marked, which MyRankingView treats like a top-four rank and
            // leaves the scroll alone.
            int myRankingIndex = 0;
            // The items list must hold at least as many views as itemParams; extra views keep
            // their previous contents.
            for (int i = 0; i < param.itemParams.Count; ++i)
            {
                this.items[i].Refresh(param.itemParams[i]);

                if(param.itemParams[i].isMe)
                {
                    myRankingIndex = param.itemParams[i].ranking;
                }
            }

            this.MyRankingView(myRankingIndex);
        }

        private void MyRankingView(int rankingIndex)
        {
            if(rankingIndex <= 4)
            {            
                // First place disables OK while the effect and sound play, and the Wait callback
                // re-enables it after five seconds.
                if(1 == rankingIndex)
                {
                    this.BtnOkEnable = false;
                    this.rankedTopEffect.SetActive(true);
                    Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_WEEKLY_LEAGUE_TOP);
                    Wait.Active(5F, true, ret => { this.BtnOkEnable = true; });
                }
                return;
            }

            // Ranks 18 and above subtract a full unit, which a Unity Scrollbar clamps to 0, the
            // bottom.
            if(18 <= rankingIndex)
            {
                this.scrollbar.value -= 1.0f;
                return;
            }           

            // Ranks 5 to 17 step down 0.07 for each rank above 3, stopping early at 0.01 or below,
            // then drop 0.03 more; rank 6 starting from 1 gives 1 - 3 × 0.07 - 0.03 = 0.76.
            for(int i = 0; i < (rankingIndex - 3); ++i)
            {
                this.scrollbar.value -= 0.07F;
                if(0.01F >= scrollbar.value)
                {
                    return;
                }
            }

            this.scrollbar.value -= 0.03F;
        }
    }
}
