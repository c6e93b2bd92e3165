/*
 * Message popup whose scroll content is sized to fit its first message, with the title allowed to
 * overflow horizontally.
 */
using Ext.Unity3D;

using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class StoreDetailPopup
        : MessagePopup
    {
        [SerializeField]
        ScrollRect
            scroll;

        [SerializeField]
        float
            startPosition;
        [SerializeField]
        float
            endPosition;

        protected override void OnBuild()
        {
            base.OnBuild();

            // Height is startPosition plus the first message's preferred height plus endPosition,
            // for example 20 + 300 + 40 = 360; messages must hold at least one entry.
            float height = this.startPosition;
            height += this.messages[0].preferredHeight;
            height += this.endPosition;

            scroll.content.SetSizeDeltaHeight(height);
            this.title.horizontalOverflow = HorizontalWrapMode.Overflow;
        }
    }
}
