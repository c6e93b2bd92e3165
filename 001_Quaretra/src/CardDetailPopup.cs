/*
 * Fills a card detail screen from Param: artist and theme names, a level label placed just after
 * the artist name, the large card and ability views, and profile lines for real name, birthday,
 * blood type, body, album and album release. Both dates are formatted as four-digit year, month
 * and day joined by hyphens.
 */
using System;
using UnityEngine;

using Ext.Unity3D;

namespace Quaretra
{
    public class CardDetailPopup : Popup
    {
        public class Param : Popup.Param
        {
            public string artistName;
            public string themeName;
            public string level;

            public CardLargeView.Param cardParam;
            public CardAbilityView.Param abilityParam;

            // 리얼네임
            public string realNameHeader;
            public string realName;

            // 생년월일
            public string birthdayHeader;
            public DateTime birthday;

            // 혈액형
            public string bloodTypeHeader;
            public string bloodType;

            // 신장
            public string heightHeader;
            public string height;

            // 체중
            public string weightHeader;
            public string weight;

            // 앨범이름
            public string albumNameHeader;
            public string albumName;

            // 앨범발매일
            public string albumReleaseHeader;
            public DateTime albumRelease;
        }

        [SerializeField]
        private UnityEngine.UI.Text artistName;

        [SerializeField]
        private UnityEngine.UI.Text themeName;

        [SerializeField]
        private UnityEngine.UI.Text level;

        /// <summary>
        /// Horizontal gap between the end of the artist name text and the start of the level label.
        /// </summary>
        [SerializeField]
        private float levelInterval;

        [SerializeField]
        private CardLargeView card;

        [SerializeField]
        private CardAbilityView ability;

        // 리얼 네임
        [SerializeField]
        private UnityEngine.UI.Text realNameHeader;

        [SerializeField]
        private UnityEngine.UI.Text realName;

        // 생년월일
        [SerializeField]
        private UnityEngine.UI.Text birthdayHeader;

        [SerializeField]
        private UnityEngine.UI.Text birthday;

        // 혈액형
        [SerializeField]
        private UnityEngine.UI.Text bloodTypeHeader;

        [SerializeField]
        private UnityEngine.UI.Text bloodType;

        // 신체
        [SerializeField]
        private UnityEngine.UI.Text body;

        // 참가 앨범
        [SerializeField]
        private UnityEngine.UI.Text albumNameHeader;

        [SerializeField]
        private UnityEngine.UI.Text albumName;

        // 앨범 발매일
        [SerializeField]
        private UnityEngine.UI.Text albumReleaseHeader;

        [SerializeField]
        private UnityEngine.UI.Text albumRelease;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = paramBuffer as Param;

            artistName.text = param.artistName;
            themeName.text = param.themeName;

            // The level's x position is the artist name's x plus its preferred width plus
            // levelInterval; for example 10 + 120 + 8 gives 138. preferredWidth reflects the text
            // assigned above, so the name must be set first.
            var anchoredPositionX = artistName.rectTransform.anchoredPosition.x;
            anchoredPositionX += artistName.preferredWidth;
            anchoredPositionX += levelInterval;

            level.rectTransform.SetAnchoredPositionX(anchoredPositionX);
            level.text = param.level;

            card.Refresh(param.cardParam);
            ability.Refresh(param.abilityParam);

            realNameHeader.text = param.realNameHeader;
            realName.text = param.realName;

            birthdayHeader.text = param.birthdayHeader;
            birthday.text = param.birthday.ToString("yyyy-MM-dd");

            bloodTypeHeader.text = param.bloodTypeHeader;
            bloodType.text = param.bloodType;

            body.text = string.Format("{0} / {1}", param.heightHeader, param.weight);
            // Shows height and weight separated by " / ".
            body.text = string.Format("{0} / {1}", param.height, param.weight);


            albumNameHeader.text = param.albumNameHeader;
            albumName.text = param.albumName;

            albumReleaseHeader.text = param.albumReleaseHeader;
            albumRelease.text = param.albumRelease.ToString("yyyy-MM-dd");
        }
    }
}
