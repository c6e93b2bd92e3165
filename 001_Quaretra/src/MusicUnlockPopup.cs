/*
 * Shows a message popup for unlocking a song with a ticket. OnBuild fills the use-button text, the
 * ticket count and the scrolling next-song title from Param. The use and previous buttons play the
 * normal button sound and raise a TouchEvent. Back marks the result as a user action before
 * closing.
 */
using Ext.Unity3D;
using Ext.Unity3D.UI;
using Mina.Wrapper;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class MusicUnlockPopup : MessagePopup
    {
        public enum TouchEvent
        {
            UseTicket,
            Previous,
        }

        /// <summary>
        /// All three values are display strings; the ticket count arrives already formatted as
        /// text.
        /// </summary>
        public class Param : MessagePopup.Param
        {
            //------------------------------------------------------------------------------
            // 파라미터
            //------------------------------------------------------------------------------
            //==============================================================================
        	/// <summary>
            /// 뮤직 언락 티켓 사용 버튼 텍스트
            /// </summary>
            public string useTitle;
            //==============================================================================
        	/// <summary>
            /// 뮤직 언락 티켓 갯수
            /// </summary>
            public string ticketCount;
            //==============================================================================
        	/// <summary>
            /// 다음곡 잠금해체 이벤트 텍스트
            /// </summary>
            public string nextMusicTitle;
        }

        //------------------------------------------------------------------------------
        // 멤버 변수
        //------------------------------------------------------------------------------
        [SerializeField]
		private ExpandButton btnUse = null;
        [SerializeField]
		private Text ticketCount = null;
        [SerializeField]
		private ExpandButton btnNextMusic = null;
        [SerializeField]
		private FlowTitle nextMusicTitle = null;

        //==============================================================================
        /// <summary>
        /// <see cref="AppPopup.OnBuild"/>
        /// </summary>
        protected override void OnBuild()
        {
            base.OnBuild();

            // Assumes the popup was opened with this Param type; any other type makes p null and
            // the next line throws.
            var p = paramBuffer as Param;

            btnUse.Text = p.useTitle;
            ticketCount.text = p.ticketCount;
            // The next-song title goes through FlowTitle.SetText instead of a plain Text field.
            nextMusicTitle.SetText(p.nextMusicTitle);
        }

        //==============================================================================
        /// <summary>
        /// 뒤로가기 버튼을 눌렀을 때
        /// </summary>
        public override void OnBack()
        {
        	// Set before base.OnBack so the result seen by whoever opened the popup already
        	// records a user dismissal.
        	retBuffer.isUserAction = true;
        	base.OnBack();
        }

        //==============================================================================
        /// <summary>
        /// 티켓 사용 버튼을 선택했을 때 이벤트
        /// </summary>
        public void OnClickedUseTicket()
        {
            // The sound plays first, then listeners receive the event.
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            DoEvent(TouchEvent.UseTicket);
        }

        //==============================================================================
        /// <summary>
        /// 이전곡 버튼을 선택하였을 때 이벤트
        /// </summary>
        public void OnClickedPreviousMusic()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            DoEvent(TouchEvent.Previous);
        }
    }
}
