/*
 * Shows one lobby badge for each open game event and keeps the view and its animation running only
 * while at least one event is open. SetEventAnimation takes all five flags together, so each call
 * sets every badge.
 */
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// Lobby badges of the running game events; the view and its animation run while any event is
    /// open.
    /// </summary>
    public class LobbyGameEventView : View
    {
        /// <summary>
        /// One flag per badge; a false flag hides its badge.
        /// </summary>
        public class Param
        {
            public bool isOpenProbabilityEvent;
            public bool isOpenDiscountEvent;
            public bool isOpenHeadphoneEvent;
            public bool isOpenPlayExpEvent;
            public bool isOpenScheduleExpEvent;
        }

        [SerializeField]
        private GameObject probabilityEvent;

        [SerializeField]
        private GameObject discountEvent;

        [SerializeField]
        private GameObject headphoneEvent;

        [SerializeField]
        private GameObject playExpEvent;

        [SerializeField]
        private GameObject scheduleExpEvent;

        [SerializeField]
        private Animation anim;

        public void SetEventAnimation(Param p)
        {
            probabilityEvent.SetActive(p.isOpenProbabilityEvent);
            discountEvent.SetActive(p.isOpenDiscountEvent);
            headphoneEvent.SetActive(p.isOpenHeadphoneEvent);
            playExpEvent.SetActive(p.isOpenPlayExpEvent);
            scheduleExpEvent.SetActive(p.isOpenScheduleExpEvent);

            // The view hides when no event is open, which hides every badge with it.
            bool isOpen = p.isOpenProbabilityEvent || p.isOpenDiscountEvent || p.isOpenHeadphoneEvent
                || p.isOpenPlayExpEvent || p.isOpenScheduleExpEvent;
            gameObject.SetActive(isOpen);
            if (isOpen)
            {
                anim.Play();
            }
            else
            {
                // With no event open the animation is stopped as well as hidden.
                anim.Stop();
            }
        }
    }
}
