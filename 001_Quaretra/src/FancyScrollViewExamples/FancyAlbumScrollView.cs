/*
 * Drives an album picker that scrolls through a list of albums. The scroll position controller
 * reports positions back to the view. Each cell's press reaches OnPressedCell through a shared
 * context. The selected index lives in that context, and each cell compares it with its own
 * DataIndex to decide whether to draw its border. Selection changes write SelectedIndex, ask the
 * controller to scroll there, then call UpdateContents so the cells redraw. SetSelectedIndex is
 * the only method here that calls onEventListener or PlaySoundEffect. Until UpdateData runs,
 * dataCount is 0 and NextAlbum does nothing.
 */
using Quaretra;
using UnityEngine;

namespace FancyScrollViewExamples
{
    /// <summary>FancyListView式アルバムスクロール</summary>
    public class FancyAlbumScrollView : FancyScrollView<AlbumDataWrapper.Data, FancySrollViewContext>
    {
        ///<summary>スクロールポジションコントローラー</summary>
        [SerializeField] ScrollPositionController scrollPositionController = null;

        ///<summary>データ数</summary>
        private int dataCount = 0;

        ///<summary>リスナ</summary>
        public OnEventListener onEventListener = null;
        public delegate void OnEventListener(int albumIndex);

        /// <summary>
        /// Counts OnEnable calls since Awake; zero marks the first enable, which skips the redraw.
        /// </summary>
        private int firstShow = 0;
        [SerializeField] private float scrollSpeed = 0.2f;
        [SerializeField] private float SelectSpeed = 0.2f;

        /// <summary>
        /// Stays false until the first SetSelectedIndex call, so that first call never plays the
        /// sound, even when the index changes.
        /// </summary>
        private bool isFirstInit = false;

        /// <summary>
        /// Set only through SetIsShow; while false, SetSelectedIndex stays silent.
        /// </summary>
        private bool isShow = false;

        /// <summary>Awake処理</summary>
        protected override void Awake()
        {
            // Registers the inherited UpdatePosition as the controller's position callback, then
            // builds the context that routes cell presses to OnPressedCell, before base.Awake
            // runs.
            scrollPositionController.OnUpdatePosition(UpdatePosition);
            SetContext(new FancySrollViewContext { OnPressedCell = OnPressedCell });
            firstShow = 0;
            base.Awake();
        }

        /// <summary>データの更新</summary>
        /// <param name="data">アルバムのデータリスト</param>
        public void UpdateData(System.Collections.Generic.List<AlbumDataWrapper.Data> data)
        {
            // dataCount is cached as NextAlbum's upper bound, and the controller is given the same
            // count.
            dataCount = data.Count;
            cellData = data;
            scrollPositionController.SetDataCount(cellData.Count);
            UpdateContents();
        }

        /// <summary>アルバムセルが押された時の処理</summary>
        /// <param name="cell">押されたアルバムセル</param>
        private void OnPressedCell(SelectMusicAlbumCellView cell)
        {
            // Scrolls at scrollSpeed and marks the pressed cell selected. It also sets the
            // controller's sound flag back on, even if SetScrollSound had cleared it.
            scrollPositionController.ScrollTo(cell.DataIndex, scrollSpeed, false);
            context.SelectedIndex = cell.DataIndex;
            scrollPositionController.isSoundOn = true;
            UpdateContents();
        }

        /// <summary>選択されているインデックスを取得する</summary>
        /// <returns>選択されているインデックス</returns>
        public int GetSelectedIndex()
        {
            return context.SelectedIndex;
        }

        /// <summary>選択されているインデックスを設定する</summary>
        /// <param name="index">選択するインデックス</param>
        /// <param name="isSound">サウンドをならす</param>
        public void SetSelectedIndex(int index,bool isSound = true)
        {
            // Example: with isFirstInit and isShow true, moving from index 2 to 3 plays the sound,
            // and calling again with 3 stays silent because preIndex equals index. This method
            // neither scrolls nor redraws the cells, and the listener is told even when the index
            // is unchanged.
            var preIndex = context.SelectedIndex;
            context.SelectedIndex = index;

            if(isFirstInit && preIndex != index && isSound && isShow)
            {
                scrollPositionController.PlaySoundEffect();
            }
            else
            {
                // Reached on the first call, and also on every later silent call, where it leaves
                // the flag true.
                isFirstInit = true;
            }

            if(onEventListener != null)
            {
                onEventListener(context.SelectedIndex);
            }            
        }

        public void SetIsShow(bool isShow)
        {
            this.isShow = isShow;
        }

        /// <summary>アルバムを初期化する</summary>
        public void InitAlbum(int index)
        {
            context.SelectedIndex = index;
            // Passes 0 as the ScrollTo time argument. SelectAlbum passes a fixed 0.2, and
            // Next/Previous pass SelectSpeed.
            scrollPositionController.ScrollTo(context.SelectedIndex, 0, false);
            UpdateContents();
        }
    
        /// <summary>アルバムを選択する</summary>
        /// <param name="index">選択するインデックス</param>
        public void SelectAlbum(int index)
        {
            context.SelectedIndex = index;
            scrollPositionController.ScrollTo(context.SelectedIndex, 0.2f, false);
            UpdateContents();
        }

        public void OnEnable()
        {
            // Unity runs Awake before the first OnEnable, so firstShow is 0 there and the redraw
            // is skipped; each later re-enable redraws the cells.
            if(firstShow > 0)
            {
                UpdateContents();
            }
            firstShow++;
        }

        /// <summary>次のアルバムを選択する</summary>
        public void NextAlbum()
        {
            // Example: with 5 albums at index 4 the call returns. With no data, dataCount - 1 is
            // -1, so any index returns.
            if (context.SelectedIndex >= dataCount - 1) { return; }

            context.SelectedIndex++;
            scrollPositionController.ScrollTo(context.SelectedIndex, SelectSpeed,true);
            UpdateContents();
        }

        /// <summary>前のアルバムを選択する</summary>
        public void PreviousAlbum()
        {
            // Stops at index 0, so going back never makes the index negative.
            if (context.SelectedIndex <= 0) { return; }

            context.SelectedIndex--;
            scrollPositionController.ScrollTo(context.SelectedIndex, SelectSpeed,true);
            UpdateContents();
        }

        public void SetScrollSound(bool isSound)
        {
            // OnPressedCell sets this flag back to true on every press.
            scrollPositionController.isSoundOn = isSound;
        }
    }
}
