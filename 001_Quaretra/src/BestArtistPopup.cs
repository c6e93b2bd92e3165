/*
 * Shows a best-artist result screen. It loads a background texture from the CDN path, refreshes
 * the large card view, displays the score as a comma-separated number, and plays the reward sound
 * and effect animation when built.
 */
using System;
using UnityEngine;

using Ext.Unity3D;
using Ext.Async;
using Ext.Unity3D.Cdn;
using UnityEngine.UI;

namespace Quaretra
{
    public class BestArtistPopup : Popup
    {
        public class Param : Popup.Param
        {
            public WWWFile.DownloadPath bestArtistPath;
            public CardLargeView.Param cardParam;
            public int score;
        }

        [SerializeField]
        CardLargeView card;

        [SerializeField]
        Text score;

        [SerializeField]
        RawImage background;

        [SerializeField]
        Animation effect;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = paramBuffer as Param;

            URLsControl.SetCdnTexture(background, param.bestArtistPath);

            card.Refresh(param.cardParam);
            score.text = Ext.String.StringExtension.ToCommaSeparatedStringI(param.score, 3);

            PlaySound(SoundType.Reward);
            // The effect plays on every build, so reopening the popup replays it.
            effect.ForcePlay(true);
        }
    }
}
