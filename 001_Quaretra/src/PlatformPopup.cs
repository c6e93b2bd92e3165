/*
 * Lets the player pick a login platform from three toggle buttons. Each toggle handler stores the
 * channel in SelectedChannel and calls Refresh, which enables OK and shows deselect overlays on
 * every button but the chosen one; with no choice OK stays disabled. When OK is pressed,
 * OnClickOverride passes the popup and the channel to the caller's handler. The second message
 * line is visible only while Guest is selected.
 */
using System;
using Ext.Unity3D;
using Mina.Wrapper;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// プラットフォーム選択ウィンドウ
    /// </summary>
    public class PlatformPopup : MessagePopup
    {
        public class Param : MessagePopup.Param
        {
            /// <summary>
            /// Receives the popup itself and the chosen channel when OK is pressed.
            /// </summary>
            public System.Action<PlatformPopup, PlatformChannel> onClickedSelectLoginHandler;
            /// <summary>
            /// One label per button, matched by index; needs an entry for every button slot that is
            /// not null.
            /// </summary>
            public string[] channelText;
        }

        public class Result : Popup.Result
        {
            public PlatformChannel channel;

            /// <summary>
            /// Resets the channel to NONE so a cleared result carries no earlier choice.
            /// </summary>
            public override void Clear()
            {
                base.Clear();
                channel = PlatformChannel.NONE;
            }
        }

        /// <summary>
        /// Button order is fixed by SetSelect: 0 Google, 1 Facebook, 2 Guest.
        /// </summary>
        [SerializeField]
        private FlatformChannelItem[] PlatformButtons;

        /// <summary>
        /// NONE until a toggle turns on; set back to NONE on each build.
        /// </summary>
        private PlatformChannel SelectedChannel = PlatformChannel.NONE;

        protected override void OnBuild()
        {
            base.OnBuild();
            var p = (Param)paramBuffer;
            SetPlatformButton(p);
            SelectedChannel = PlatformChannel.NONE;
            // The Guest-only message line starts hidden.
            messages[1].gameObject.SetActive(false);
            Refresh(SelectedChannel);
        }

        public override void OnBack()
        {
            base.OnBack();
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
        }

        protected override bool OnClickOverride(GameObject go)
        {
            // Only a click that has set retBuffer.isOk is handed to onClickedSelectLoginHandler;
            // other clicks go on with true.
            if(retBuffer.isOk)
            {
                var p = (Param)paramBuffer;
                if (p.onClickedSelectLoginHandler != null)
                {
                    p.onClickedSelectLoginHandler(this, SelectedChannel);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Supplies the subclass so retBuffer can hold a channel.
        /// </summary>
        protected override Popup.Result AllocResultType()
        {
            return new PlatformPopup.Result();
        }

        public void OnClickedGuest(Toggle go)
        {
            // A toggle turning off is ignored; the choice changes only when another toggle turns
            // on.
            if (go.isOn)
            {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                SelectedChannel = PlatformChannel.GUEST;
                messages[1].gameObject.SetActive(true);
                Refresh(SelectedChannel);
            }
        }

        public void OnClickedGoogle(Toggle go)
        {
            if (go.isOn)
            {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                SelectedChannel = PlatformChannel.GOOGLE;
                messages[1].gameObject.SetActive(false);
                Refresh(SelectedChannel);
            }
        }

        public void OnClickedFacebook(Toggle go)
        {
            if (go.isOn)
            {
                SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
                SelectedChannel = PlatformChannel.FACEBOOK;
                messages[1].gameObject.SetActive(false);
                Refresh(SelectedChannel);
            }
        }

        private void Refresh(PlatformChannel channel)
        {
            // Decided from SelectedChannel: with NONE, OK is disabled and every overlay hidden;
            // otherwise every overlay is shown, the chosen button's is removed, and OK is enabled.
            if (SelectedChannel == PlatformChannel.NONE)
            {
                BtnOkEnable = false;
                DeselectFun(false);
            }
            else
            {
                DeselectFun(true);
                SetSelect(SelectedChannel);
                BtnOkEnable = true;
            }
        }

        private void SetPlatformButton(Param p)
        {
            for (var step = 0; step < PlatformButtons.Length; step++)
            {
                if (PlatformButtons[step] != null)
                {
                    // Buttons left null are skipped, and their channelText entry is not read.
                    PlatformButtons[step].InitText(p.channelText[step]);

                    PlatformButtons[step].InitIcon();
                }
            }
        }

        private void DeselectFun(bool isShow)
        {
            for (var step = 0; step < PlatformButtons.Length; step++)
            {
                if (PlatformButtons[step] != null)
                {
                    PlatformButtons[step].ShowDeselect(isShow);
                }
            }
        }

        /// <summary>
        /// Example: GUEST shows the overlay on buttons 0 and 1 and clears it on button 2, so only
        /// Guest looks selected; NONE leaves every overlay shown.
        /// </summary>
        private void SetSelect(PlatformChannel channel)
        {
            DeselectFun(true);
            switch (channel)
            {
                case PlatformChannel.GOOGLE:
                    PlatformButtons[0].ShowDeselect(false);
                    break;
                case PlatformChannel.FACEBOOK:
                    PlatformButtons[1].ShowDeselect(false);
                    break;
                case PlatformChannel.GUEST:
                    PlatformButtons[2].ShowDeselect(false);
                    break;

            }
        }
    }
}
