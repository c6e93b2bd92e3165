/*
 * Holds the result screen's score panel. Two tabs switch between the hit-score and artist-score
 * lists, the total score text can count up by a progress fraction, and three stamp animations can
 * be forced to play. Init writes the tab labels into menus and resets to the artist tab.
 * SetShowScore swaps which list is shown and restyles the two buttons. Animation events come back
 * through OnEventAnimation and are raised as StampSound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using Ext.Unity3D;
using Ext.String;
using System;

namespace Quaretra
{
    /// <summary>結果スコアView</summary>
    public class ResultScoreView : View
    {
        /// <summary>アーティストスコアView</summary>
        [SerializeField] private ResultArtistScoreView artistScoreView;

        /// <summary>ヒットスコアボタン</summary>
        [SerializeField] private ExpandButton btnHitScore;
        /// <summary>アーティストスコアボタン</summary>
        [SerializeField] private ExpandButton btnArtistScore;
        
        /// <summary>ヒットスコア項目配列</summary>
        [SerializeField] private ResultHitScoreItemView[] hitScoreItem;
        /// <summary>アーティストスコア項目配列</summary>
        [SerializeField] private ResultArtistScoreItemView[] artistScoreItem;

        /// <summary>アーティストスコアが表示しているGameObject</summary>
        [SerializeField] private GameObject artistScores;
        /// <summary>ヒットスコアが表示しているGameObject</summary>
        [SerializeField] private GameObject hitScores;
        /// <summary>トータルスコアのテキスト</summary>
        [SerializeField] private Text totalScore;

        /// <summary>全コンボのアニメーション</summary>
        [SerializeField] private new Animation allComboAni;
        /// <summary>全パーフェクトのアニメーション</summary>
        [SerializeField] private new Animation allPerfectAni;
        /// <summary>クリアのアニメーション</summary>
        [SerializeField] private new Animation clearedAni;

        /// <summary>選択されているボタンの色</summary>        
        [SerializeField] private Color selectedColor;
        /// <summary>選択されていないボタンの色</summary>        
        [SerializeField] private Color nonSelectedColor;

        /// <summary>
        /// Clear stamp image, exposed only through ClearStamp; this class never changes it.
        /// </summary>
        [SerializeField]  private Image clearStamp;

        /// <summary>
        /// Read-only access to the serialized parts, so callers can drive them while the references
        /// stay as set in the Inspector.
        /// </summary>
        public ResultArtistScoreView ArtistScoreView{ get{ return artistScoreView; } }
        public ExpandButton BtnHitScore{ get{ return btnHitScore; } }
        public ExpandButton BtnArtistScore{ get{ return btnArtistScore; } }
        public ResultHitScoreItemView[] HitScoreItem{ get{ return hitScoreItem; } }
        public ResultArtistScoreItemView[] ArtistScoreItem{ get{ return artistScoreItem; } }

        /// <summary>
        /// The animations that PlayAllCombo, PlayAllPerfect and PlayCleared force to play, exposed
        /// so callers can reach them directly.
        /// </summary>
        public Animation AllComboAni{ get{ return allComboAni; } }
        public Animation AllPerfectAni{ get{ return allPerfectAni; } }
        public Animation ClearedAni{ get{ return clearedAni; } }

        public Image ClearStamp { get { return clearStamp; } }

        /// <summary>
        /// Tab label pairs. Init needs at least two entries: index 0 for hits and index 1 for
        /// artists, matching MenuType.Hit and MenuType.Artist.
        /// </summary>
        public List<Menu> menus;
        /// <summary>
        /// Written only by Init; SetShowScore alone does not update it.
        /// </summary>
        private ShowScore showScore = ShowScore.ArtistScore;

        //パラメータ
        public class Param : IDisposable
        {
            /// <summary>
            /// Each label is copied into both the normal and the selected text of its menu.
            /// </summary>
            public string artistScoreText;
            public string hitScoreText;


            /// <summary>
            /// Clears both labels; texts already set from them by Init keep their values.
            /// </summary>
            public void Dispose()
            {                
                artistScoreText = null;
                hitScoreText = null;
            }
        }

        /// <summary>イベント</summary>
        public enum EVENT
        {
            ///<summary>クリアスタンプの音</summary>
             StampSound
        }

        /// <summary>メニューの種類</summary>
        public enum MenuType
        {
            /// <summary>ヒットスコア</summary>
            Hit,

            /// <summary>アーティストスコア</summary>
            Artist,

            /// <summary>最大値</summary>
            Max
        }

        /// <summary>表示するスコアの種類</summary>
        public enum ShowScore
        {
            /// <summary>ヒットスコアを表示</summary>
            HitScore,

            /// <summary>アーティストスコアを表示</summary>
            ArtistScore,
        }

        /// <summary>
        /// アーティストスコアをアップデートする
        /// </summary>
        /// <param name="scores">表示するアーティストスコアのリスト</param>
        /// <param name="progress">アニメーションの速さ</param>
        public void RefreshArtistScore(List<int> scores, List<float> progress)
        {
        }
        
        /// <summary>結果をアップデートする</summary>
        public void Init(Param p)
        {
            // Each label goes into both states' texts, so the tab reads the same whether it is
            // selected or not.
            menus[1].normalText.text = p.artistScoreText;
            menus[1].selectedText.text = p.artistScoreText;

            menus[0].normalText.text = p.hitScoreText;
            menus[0].selectedText.text = p.hitScoreText;

            // Every Init returns to the artist tab, whatever was shown before.
            showScore = ShowScore.ArtistScore;
            SetShowScore(showScore);
        }

        public void SetTotalScoreActive()
        {
            // This class has no call that hides the total again.
            totalScore.gameObject.SetActive(true);
        }


        /// <summary>表示するスコアを変更する</summary>
        /// <param name="score">表示するスコアの種類</param>
        public void SetShowScore(ShowScore score)
        {
            // A value outside the two cases leaves the display unchanged.
            switch (score)
            {
                case ShowScore.HitScore:
                    {
                        // The list, the button image and the text color are set together, so the
                        // visible list and the highlighted button match.
                        hitScores.SetActive(true);
                        artistScores.SetActive(false);
                        btnHitScore.ActiveButtonImage();
                        btnArtistScore.InActiveButtonImage();
                        btnHitScore.TextColor = selectedColor;
                        btnArtistScore.TextColor = nonSelectedColor;
                    }
                    break;
                case ShowScore.ArtistScore:
                    {
                        hitScores.SetActive(false);
                        artistScores.SetActive(true);
                        btnHitScore.InActiveButtonImage();
                        btnArtistScore.ActiveButtonImage();
                        btnHitScore.TextColor = nonSelectedColor;
                        btnArtistScore.TextColor = selectedColor;
                    }
                    break;
            }
        }

        /// <summary>トータルスコアを更新する</summary>
        /// <param name="totalScore">トータルスコア</param>
        public void SetTotalScore(int totalScore,float progress = 1f)
        {
            // Example: total 12345 at progress 0.5 gives (int)6172.5, which is 6172; at progress 1
            // or more the exact total is shown. The product is computed in float, so totals above
            // 16,777,216 can be off slightly while counting.
            if (progress < 1)
            {
                var _t = (int)((float)totalScore * progress);
                this.totalScore.text = _t.ToCommaSeparatedStringI(3);
            }
            else
            {
                this.totalScore.text = totalScore.ToCommaSeparatedStringI(3);
            }            
        }

        /// <summary>全コンボの再生</summary>
        public void PlayAllCombo()
        {
            allComboAni.ForcePlay(true);
        }

        /// <summary>全パーフェクトの再生</summary>
        public void PlayAllPerfect()
        {
            allPerfectAni.ForcePlay(true);
        }

        /// <summary>達成の再生</summary>
        public void PlayCleared()
        {
            clearedAni.ForcePlay(true);
        }

        /// <summary>
        /// Forwards the string from the animation event as the StampSound event's argument.
        /// </summary>
        public override void OnEventAnimation(string stamp)
        {
            DoEvent(EVENT.StampSound, stamp);
        }

        /// <summary>
        /// Serializable, so each tab's objects and texts can be set in the Inspector list.
        /// </summary>
        [Serializable]
        public class Menu
        {
            public GameObject normal;
            public GameObject selected;
            public Text normalText;
            public Text selectedText;

            /// <summary>
            /// Write-only: true activates the normal object and deactivates the selected one, and
            /// false does the reverse.
            /// </summary>
            public bool IsNormal
            {
                set
                {                    
                    normal.SetActive(value);
                    selected.SetActive(!value);
                }
            }
        }
    }
}
