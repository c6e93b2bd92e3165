/*
 * Writes an artist name onto an empty card slot through SetName.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>選択中楽曲の空カード</summary>
    public class SelectMusicEmptyCardView : View
    {
        [SerializeField]  private Text artistName;

        public void SetName(string name)
        {
            artistName.text = name;
        }
    }
}
