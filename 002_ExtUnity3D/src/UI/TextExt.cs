/*
 * A UI Text that, when showLimit is on, cuts its content to fit the rect width and appends two
 * dots. UpdateGeometry computes the cut string into editText before the base class builds the
 * mesh, and the text getter returns editText while showLimit is set, so the base rendering uses
 * the shortened string. With showLimit off, the getter returns m_Text and no cutting is done.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Ext.Unity3D.UI
{
    [AddComponentMenu("UI/Ext/TextExt")]
    public class TextExt : Text
    {
        /// <summary>
        /// 是否显示省略号（..）
        /// </summary>
        public bool showLimit = false;

        private const string STR_LIMIT_WIDTH_CHAR = "..";

        private string editText = string.Empty;
        private StringBuilder SB = new StringBuilder(1024);

        public override string text
        {
            get
            {
                return this.showLimit ? editText : m_Text;
            }
            set
            {
                base.text = value;
            }
        }

        protected override void UpdateGeometry()
        {
            if (font != null && this.showLimit)
            {
                CharacterInfo ch = new CharacterInfo();
                float width = this.rectTransform.GetWidth();
                // Cutting happens only when the full text would be wider than the rect.
                if (width < this.preferredWidth)
                {
                    this.font.RequestCharactersInTexture(STR_LIMIT_WIDTH_CHAR, fontSize);
                    // The dots' width is counted first, so characters are kept only while text
                    // plus dots fits. Example: width 50, dots 6 wide in total, characters 10 wide:
                    // four characters reach 46, the fifth would reach 56 and ends the loop,
                    // leaving four characters and the dots.
                    int overWidth = 0;
                    foreach (char c in STR_LIMIT_WIDTH_CHAR)
                    {
                        this.font.GetCharacterInfo(c, out ch, fontSize);
                        overWidth += ch.advance;
                    }

                    this.font.RequestCharactersInTexture(m_Text, fontSize);
                    // The builder is reused across calls, so it is emptied before each pass.
                    this.SB.Length = 0;
                    foreach (char c in m_Text)
                    {
                        this.font.GetCharacterInfo(c, out ch, fontSize);
                        overWidth += ch.advance;
                        if (width < overWidth)
                            break;
                        SB.Append(c);
                    }
                    this.editText = SB.Append(STR_LIMIT_WIDTH_CHAR).ToString();
                }
                else
                {
                    // When everything fits, the full text is shown without dots.
                    this.editText = m_Text;
                }
            }
            base.UpdateGeometry();
        }
    }
}
