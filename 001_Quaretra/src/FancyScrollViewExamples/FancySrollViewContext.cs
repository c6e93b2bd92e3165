using Quaretra;
using System;

namespace FancyScrollViewExamples
{
    /// <summary>ファンシースクロールビューのコンテキスト</summary>
    public class FancySrollViewContext
    {
        ///<summary>押された時のアクション</summary>
        public Action<SelectMusicAlbumCellView> OnPressedCell;

        ///<summary>選択されているインデックス</summary>
        public int SelectedIndex = 0;
    }
}
