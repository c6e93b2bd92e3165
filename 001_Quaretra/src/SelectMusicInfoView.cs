/*
 * Fills the song detail panel from one Param: album art, scrolling title, difficulty sprite and
 * stars, tinted background blurs, top and personal records, card slots, bonus texts and button
 * states. When a headphone event is running, Refresh also starts a countdown coroutine that
 * updates every frame. remainingTimeTaskId ties that coroutine to the Refresh that started it, and
 * the task also stops once Dispose clears the param's functions. When the countdown ends, it hides
 * the event mark and rewrites the start button's headphone count. Card presses are raised as
 * TouchEvent.Cards through DoEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>選曲情報ビュー</summary>
    public class SelectMusicInfoView : View
    {
        /// <summary>曲のアルバム</summary>
        [SerializeField] private RawImage musicAlbum;

        /// <summary>リーグウィークリーにプレイ許可アイコン</summary>
        [SerializeField] private Image leagueWeeklyMark;

        /// <summary>楽曲名</summary>
        [SerializeField] private FlowTitle musicName;

        /// <summary>難易度</summary>
        [SerializeField] private Image difficult;

        /// <summary>
        /// Sprites looked up by the difficulty index for the difficulty image.
        /// </summary>
        [SerializeField] private SpritesComponent difficultSprites;

        /// <summary>
        /// One background image per star slot; RefreshBlurs shows the first star-count of them.
        /// </summary>
        [SerializeField] private List<Image> blurs;

        /// <summary>難易度ごとの背景色</summary>
        [SerializeField] private Color[] blurColors;

        /// <summary>星</summary>
        [SerializeField] private Star stars;

        /// <summary>トップレコード</summary>
        [SerializeField] RecordView topRecord;

        /// <summary>マイレコード</summary>
        [SerializeField] RecordView myRecord;

        /// <summary>セット中のカード</summary>
        [SerializeField] List<SelectMusicCardView> cards;

        ///<summary>ボーナススコア</summary>
        [SerializeField] Text bonusScore;

        /// <summary>ボーナスのない場合の表示</summary>
        [SerializeField] Image bonusEmpty;

        /// <summary>ボーナススコア(テーマ名称)</summary>
        [SerializeField] Text themeBonus;

        /// <summary>ボーナスのない場合の表示</summary>
        [SerializeField] Image themeEmpty;

        /// <summary>ヘッドフォンボタン</summary>
        [SerializeField] ExpandButton startButton;

        /// <summary>ロックボタン</summary>
        [SerializeField] ExpandButton lockButton;

        /// <summary>ランキングボタン</summary>
        [SerializeField] ExpandButton rankingButton;

        /// <summary>解錠されるアニメーション</summary>
        [SerializeField] new Animation changeAnim;

        /// <summary>アピール楽曲の時のボーダー</summary>
        [SerializeField] private Image appointMusicBorder = null;

        ///<summary>チケットイベントのマーク</summary>
        [SerializeField] private RectTransform headphoneEvent;

        ///<summary>Bulutooth</summary>
        [SerializeField] private Image bluetooth;

        ///<summary>ヘッドフォンイベント時の残り時間テキスト</summary>
        [SerializeField] private Text remainingTime;

        ///<summary>現在の残り時間タスクの番号</summary>
        private int remainingTimeTaskId;

        /// <summary>セット描画用パラメータ</summary>
        public class Param : IDisposable
        {
            /// <summary>アルバムのダウンロードパス</summary>
            public WWWFile.DownloadPath albumPath;

            /// <summary>名前</summary>
            public string name;

            /// <summary>難易度</summary>
            public int difficult;

            /// <summary>星の数</summary>
            public int star;

            /// <summary>トップレコードパラメータ</summary>
            public RecordView.Param topRecordParam;

            /// <summary>マイレコードパラメータ</summary>
            public RecordView.Param myRecordParam;

            /// <summary>左カードパラメータ</summary>
            public List<SelectMusicCardView.Param> cardParams;

            /// <summary>ヘッドフォンの枚数</summary>
            public Func<int> headphoneCount;

            ///<summary>ボーナススコア</summary>
            public string bonusScore;

            /// <summary>ボーナススコア(テーマ名称)</summary>
            public string themeBonus;

            /// <summary>ロック</summary>
            public bool isLock;

            /// <summary>リーグウィークリー楽曲フラグ</summary>
            public bool isLeagueWeeklyPlayed;

            /// <summary>アピール楽曲かどうか</summary>
            public bool isAppointMusic;

            ///<summary>ヘッドフォンイベント</summary>
            public bool isHeadphoneEvent;

            ///<summary>現在時刻</summary>
            public Func<DateTime> nowFunc;

            ///<summary>終了時刻</summary>
            public Func<DateTime> closeTimeFunc;

            ///<summary>ヘッドフォンイベントテキスト</summary>
            public string headphoneEventText;

            ///<summary>Bluetoothを使用しているか</summary>
            public bool isBluetooth;

            /// <summary>パラメータを破棄する</summary>
            public void Dispose()
            {
                // Clearing the function fields also cancels any countdown still using this param,
                // because its signal checks them for null. albumPath and the record and card
                // params are left as they are.
                name = null;
                star = 0;
                headphoneCount = null;
                bonusScore = null;
                themeBonus = null;
                difficult = 0;
                isLock = false;
                isLeagueWeeklyPlayed = false;
                isAppointMusic = false;
                isHeadphoneEvent = false;
                nowFunc = null;
                closeTimeFunc = null;
                headphoneEventText = null;
            }
        }

        /// <summary>イベント</summary>
        public enum TouchEvent
        {
            /// <summary>カード</summary>
            Cards,
        }

        ///<summary>表示</summary>
        public void ShowLayout()
        {
            // Show and hide toggle only the stars; the rest of the layout is untouched.
            stars.gameObject.SetActive(true);
        }

        ///<summary>非表示</summary>
        public void HideLayout()
        {
            stars.gameObject.SetActive(false);
        }

        /// <summary>表示を更新する</summary>
        /// <param name="p">パラメータ</param>
        public void Refresh(Param p)
        {
            // headphoneCount must be set. Both record params must be non-null, because
            // RecordView.Refresh reads them directly. nowFunc and closeTimeFunc are needed only
            // when isHeadphoneEvent is true.
            URLsControl.SetCdnTexture(this.musicAlbum, p.albumPath, null, null, false, true, null);

            musicName.SetText(p.name);

            this.difficult.sprite = this.difficultSprites.GetSprite(p.difficult);
            // The image takes the new sprite's own size.
            this.difficult.SetNativeSize();
            this.stars.Refresh(p.star, false, p.difficult);

            // The number of blurs follows the star count, and their color follows the difficulty.
            this.RefreshBlurs(p.star, p.difficult);

            this.topRecord.Refresh(p.topRecordParam);
            this.myRecord.Refresh(p.myRecordParam);

            // A null or empty card list leaves the card slots as they were.
            this.RefreshCard(p.cardParams);

            // An empty bonus string shows the placeholder image instead of the text; the theme
            // bonus below works the same way.
            if (!string.IsNullOrEmpty(p.bonusScore))
            {
                this.bonusScore.gameObject.SetActive(true);
                this.bonusScore.text = p.bonusScore;
                this.bonusEmpty.gameObject.SetActive(false);
            }
            else
            {
                this.bonusScore.gameObject.SetActive(false);
                this.bonusEmpty.gameObject.SetActive(true);
            }

            if (!string.IsNullOrEmpty(p.themeBonus))
            {
                this.themeBonus.gameObject.SetActive(true);
                this.themeBonus.text = p.themeBonus;
                this.themeEmpty.gameObject.SetActive(false);
            }
            else
            {
                this.themeBonus.gameObject.SetActive(false);
                this.themeEmpty.gameObject.SetActive(true);
            }

            // Both buttons follow the same flag in opposite senses: one is shown and the other
            // hidden.
            lockButton.gameObject.SetActive(p.isLock);
            startButton.gameObject.SetActive(!p.isLock);

            // Example: a headphone count of 3 shows "-3". The count is read here and again when a
            // countdown ends.
            startButton.Text = $"-{p.headphoneCount()}";

            leagueWeeklyMark.gameObject.SetActive(p.isLeagueWeeklyPlayed);
            appointMusicBorder.gameObject.SetActive(p.isAppointMusic);
            headphoneEvent.gameObject.SetActive(p.isHeadphoneEvent);
            bluetooth.gameObject.SetActive(p.isBluetooth);

            // Each Refresh stops the earlier countdown task; a running event starts a new one.
            var taskId = ++this.remainingTimeTaskId;
            // The && short-circuit keeps nowFunc and closeTimeFunc from being called when no event
            // runs. An event that has already closed starts no task and leaves the mark as set
            // above.
            if(p.isHeadphoneEvent && p.nowFunc() < p.closeTimeFunc())
            {
                // Besides a newer Refresh or destruction, the task also stops once Dispose has
                // nulled the functions that the loop would call.
                var sig = new CancellableSignal(() => this == null || taskId != this.remainingTimeTaskId || p.nowFunc == null || p.closeTimeFunc == null || p.headphoneCount == null);
                CoroutineTaskManager.AddTask(RemainingTimeTask(sig, p));
            }
        }

        ///<summary>残りの時間を表示する</summary>
        private IEnumerator RemainingTimeTask(CancellableSignal signal,Param param)
        {
            var wfef = new WaitForEndOfFrame();
            {
                DateTime now;
                do
                {
                    // The time is written before the first cancellation check, so a started task
                    // shows it at least once.
                    now = param.nowFunc();
                    var remainingTime = param.closeTimeFunc() - now;
                    UpdateRemainingTime(remainingTime,param.headphoneEventText);

                    yield return wfef;
                    
                    // Checked right after each yield, before the loop calls the param's functions
                    // again.
                    if(CancellableSignal.IsCanceled(signal))
                    { 
                        yield break;
                    }
                } while( now < param.closeTimeFunc());
            }

            // Runs only when the close time passes without cancellation; the headphone count is
            // read again here.
            headphoneEvent.gameObject.SetActive(false);
            startButton.Text = $"-{param.headphoneCount()}";
        }

        ///<summary>Bluetooth接続確認</summary>
        public void OnBluetooth()
        {
            // Rechecks the Bluetooth state from GameControl without a full Refresh.
            bluetooth.gameObject.SetActive(GameControl.IsBluetooth);
        }

        ///<summary>残りの時間を表示する</summary>
        public void UpdateRemainingTime(TimeSpan time,string text)
        {
            // The event text receives days, hours and minutes as arguments 0 to 2 but no seconds,
            // so the shown text changes once a minute even though it is written every frame.
            remainingTime.text = string.Format(text,time.Days, time.Hours, time.Minutes);
        }

        /// <summary>背景を更新する</summary>
        /// <param name="star">星</param>
        /// <param name="difficult">難易度</param>
        private void RefreshBlurs(int star, int difficult)
        {
            // Example: with 5 blurs, star 3 and difficulty 2, blurs 0 to 2 are shown in
            // blurColors[2] and blurs 3 to 4 are hidden. difficult must index blurColors whenever
            // star is above 0; with star 0 the colors are not read.
            for (var i = 0; i < this.blurs.Count; i++)
            {
                if (i < star)
                {
                    this.blurs[i].gameObject.SetActive(true);
                    this.blurs[i].color = this.blurColors[difficult];
                }
                else
                {
                    this.blurs[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>カードを更新する</summary>
        /// <param name="paramList">カードパラメータリスト</param>
        private void RefreshCard(List<SelectMusicCardView.Param> paramList)
        {
            if (paramList == null || paramList.Count == 0) { return; }

            // Example: with 3 slots and 2 params, slots 0 and 1 are activated and refreshed and
            // slot 2 is made inactive. Null slots are skipped, and a null param leaves its slot in
            // its previous state.
            for (int i = 0; i < cards.Count; i++)
            {
                var valu = cards[i];
                if (valu == null)
                {
                    continue;
                }

                if (i < paramList.Count)
                {
                    var param = paramList[i];
                    if (param == null)
                    {
                        continue;
                    }

                    valu.Active();
                    valu.Refresh(param);
                }
                else
                {
                    valu.Inactive();
                }
            }
        }

        /// <summary>ランキングボタンのテキストを設定する</summary>
        /// <param name="text">テキスト</param>
        public void SetRankingButtonText(string text)
        {
            // Refresh never touches this label, so it keeps the last text set here.
            rankingButton.Text = text;
        }

        /// <summary>楽曲解放完了処理</summary>
        public void UnlockMusicComplete()
        {
            // Plays the unlock animation and swaps the lock button for the start button, matching
            // what Refresh shows for an unlocked song.
            this.changeAnim.ForcePlay(true);
            lockButton.gameObject.SetActive(false);
            startButton.gameObject.SetActive(true);
        }

        ///<summary>カードを押した時</summary>
        public void OnCards()
        {
            // Raises TouchEvent.Cards to this view's listeners.
            DoEvent(TouchEvent.Cards);
        }
    }
}
