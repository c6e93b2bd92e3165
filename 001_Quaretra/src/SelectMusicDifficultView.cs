/*
 * Shows one difficulty option. Init writes the same label into the normal and selected texts.
 * Refresh sets the toggle and recolors the normal text for the on or off state.
 */
using UnityEngine;

using UnityEngine.UI;

using Ext.Unity3D.UI;

namespace Quaretra
{
    /// <summary>難易度パネル</summary>
    public class SelectMusicDifficultView : View
    {
        /// <summary>チェック判定</summary>
        [SerializeField] private Toggle toggle;

        /// <summary>通常色テキスト</summary>
        [SerializeField] private Text normal;

        /// <summary>選択色テキスト</summary>
        [SerializeField] private Text selected;

        [SerializeField] private Color32 onTextColor;

        [SerializeField] private Color32 offTextColor;        

        /// <summary>
        /// The colors can change at runtime. Refresh reads the current values, so a change shows on
        /// the next Refresh.
        /// </summary>
        public Color32 OnTextColor { get { return onTextColor; } set { onTextColor = value; } }
        public Color32 OffTextColor { get { return offTextColor; } set { offTextColor = value; } }

        public class Param : System.IDisposable
        {
            public string difficultText;

            public void Dispose()
            {
                difficultText = null;
            }
        }

        public void Init(Param p)
        {
            normal.text = p.difficultText;
            selected.text = p.difficultText;            
        }

        /// <summary>表示を更新する</summary>
        /// <param name="isOn">On状態</param>
        public void Refresh(bool isOn)
        {
            toggle.isOn = isOn;
            // Only the normal text is recolored; the selected text keeps its own color.
            normal.color = isOn ? onTextColor : offTextColor;
        }
    }
}
