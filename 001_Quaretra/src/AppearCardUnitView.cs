/*
 * Plays the reveal of one drawn card. Ready loads the card's data and shows the card back in the
 * previous grade, and Appear plays the entry animation; each touch then moves the reveal forward.
 * When the drawn grade differs from the previous one, the first touch plays a jackpot animation. A
 * later touch reports a turn sound chosen by grade, and for grades other than R and S it also
 * plays the turn animation and then Complete. Complete or Skip shows the card face and sets
 * IsCompleted, after which touches are ignored. Animations run as coroutine tasks that keep the
 * button disabled while they play.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Quaretra
{
    using Ext.Unity3D;
    using Ext.Async;
    using Ext.Unity3D.Cdn;
    using Ext.Unity3D.UI;
    using CoroutineTaskManager = Ext.Unity3D.CoroutineTaskManager;

    /// <summary>
    /// 등장카드유닛 뷰
    /// </summary>
    public class AppearCardUnitView : View
    {
        [SerializeField] private Button button;
        [SerializeField] private AnimationClips anim;
        [SerializeField] private Image back;
        [SerializeField] private SpritesComponent backSprites;
        [SerializeField] private CardLargeView card;
        [SerializeField] private RectTransform info;
        [SerializeField] private RawImage album;
        [SerializeField] private RawImage gradeImage;
        [SerializeField] private Text themeName;
        [SerializeField] private Text artistName;
        [SerializeField] private Image mark;

        public class Param
        {
            public CardGrade grade;         // 등장한 카드 등급
            public CardGrade gradePrev;     // 이전 등급
            public CardLargeView.Param cardParam;       // 카드정보
            public WWWFile.DownloadPath albumPath;      // 앨범경로
            public string themeName;                    // 테마이름
            public string artistName;                   // 가수이름
            public bool isMark;                         // 테마최초획득여부
        }

        //================================================================================
        // Property
        //================================================================================
        public bool InfoVisible
        {
            // Showing the info panel switches the card to the other layout, and hiding it switches
            // back. When info is unassigned, neither one changes.
            set
            {
                if (info != null)
                {
                    info.gameObject.SetActive(value);
                    card.SetLayout(!value);
                }
            }
        }

        public bool IsCompleted { get; private set; }

        //================================================================================
        // Function
        //================================================================================
        private System.Action<Popup.SoundType, Param> listener;
        /// <summary>
        /// Ready sets this when gradePrev differs from grade. OnTouch clears it as the jackpot
        /// animation starts, so the jackpot plays once per Ready.
        /// </summary>
        private bool isJackpot;
        private CardGrade grade;
        private bool isMark;
        private Param param;

        public void Ready
            (Param param
            , System.Action<Popup.SoundType, Param> listener)
        {
            this.listener = listener;
            this.param = param;
            this.isJackpot = param.gradePrev != param.grade;
            this.grade = param.grade;
            this.isMark = param.isMark;

            back.gameObject.SetActive(true);
            // The back starts with the previous grade's sprite. AnimEventJackpot later swaps in
            // the drawn grade's sprite, and SetNativeSize resizes the image to fit each sprite.
            back.sprite = backSprites.GetSprite(param.gradePrev);
            back.SetNativeSize();

            card.Inactive();
            card.Refresh(param.cardParam);
            info.gameObject.SetActive(false);

            URLsControl.SetCdnTexture(album, param.albumPath);
            URLsControl.SetCdnTexture(gradeImage, param.cardParam.gradePath);
            themeName.text = param.themeName;
            artistName.text = param.artistName;
            mark.gameObject.SetActive(false);

            // Reset so that a reused view accepts touches again after an earlier reveal.
            IsCompleted = false;
        }

        public void Appear()
        {
            Show();
            gameObject.SetActive(true);
            back.gameObject.SetActive(true);

            // The button stays disabled during the entry animation, and only this callback enables
            // it, once the clip stops.
            CoroutineTaskManager.AddTask(OnAnimTask(AnimType.Appear, () =>
            {
                button.interactable = true;
            }));
        }

        private IEnumerator OnAnimTask(AnimType animType, System.Action callback)
        {
            // The signal reads as canceled once this component is destroyed, because Unity's
            // overloaded equality makes a destroyed object equal null. The loop then ends without
            // running the callback.
            var signal = new CancellableSignal(() => this == null);

            // 일단 버튼을 비활성화시켜서 연타하지 못하게 막는다
            button.interactable = false;
            anim.SetClip(animType);
            anim.Ani.ForcePlay(true);
            // The do-while yields one frame before it first checks isPlaying, then polls once per
            // frame until the clip stops.
            do
            {
                yield return null;
                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            }
            while (anim.Ani.isPlaying);

            callback?.Invoke();
        }

        public enum AnimType
        {
            Appear,
            Jackpot,
            Turn,
        }

        /// <summary>
        /// 터치
        /// </summary>
        public void OnTouch()
        {
            // Once Complete has run, touches do nothing.
            if (IsCompleted)
            {
                return;
            }

            if (isJackpot)
            {
                // Cleared before the animation so that the next touch takes the turn branch; the
                // callback re-enables the button for that touch.
                isJackpot = false;
                listener?.Invoke(Popup.SoundType.CardJackpot, param);
                CoroutineTaskManager.AddTask(OnAnimTask(AnimType.Jackpot, () =>
                {
                    button.interactable = true;
                }));
            }
            else
            {
                // Grades R and S only report their turn sound here. Any other grade reports
                // CardTurnA, plays the turn animation and completes when it ends.
                if (grade == CardGrade.R)
                {
                    listener?.Invoke(Popup.SoundType.CardTurnR, param);
                }
                else if (grade == CardGrade.S)
                {
                    listener?.Invoke(Popup.SoundType.CardTurnS, param);
                }
                else
                {
                    listener?.Invoke(Popup.SoundType.CardTurnA, param);
                    CoroutineTaskManager.AddTask(OnAnimTask(AnimType.Turn, () =>
                    {
                        Complete();
                    }));
                }
            }
        }

        /// <summary>
        /// 연출 완료
        /// </summary>
        public void Complete()
        {
            // Setting IsCompleted first blocks OnTouch. The back is then hidden, the card face
            // plays its grade animation, and the mark shows only when isMark is set.
            IsCompleted = true;
            back.gameObject.SetActive(false);
            card.Active();
            card.ShowAnimation(grade);
            mark.gameObject.SetActive(isMark);
        }

        /// <summary>
        /// 연출 스킵
        /// </summary>
        public void Skip()
        {
            gameObject.SetActive(true);
            button.interactable = false;
            // Stops any running clip before Complete and leaves the button disabled.
            anim.Ani.ForceStop(true);

            Complete();
        }

        public void AnimEventJackpot()
        {
            // Switches the back from the previous grade's sprite to the drawn grade's sprite.
            back.sprite = backSprites.GetSprite(grade);
            back.SetNativeSize();
        }

        public void AnimEventTurn()
        {
            // Shows the card face and the mark at the turn, ahead of Complete, which sets them
            // again.
            card.Active();
            mark.gameObject.SetActive(isMark);
        }
    }
}
