/*
 * Pins this transform to one of nine points on a screen-sized rectangle centred on the parent's
 * origin, then adds a serialized offset. This happens in Awake and whenever OnScreenChanged fires.
 * Excute takes the anchor from half the value returned by ScreenHelper.GetScreenPosition. It then
 * passes the resulting local x and y to the first UIButtonCode found among its children.
 */
using Ext.Unity3D;
using UnityEngine;


namespace Quaretra
{
    public class SSBAnchor : EditorResolutionChecker
    {
        public enum AnchorPoint
        {
            Top,
            Top_Left,
            Top_Right,
            Left,
            Center,
            Right,
            Bottom_Left,
            Bottom,
            Bottom_Right,
        }

        [SerializeField]
        // 앵커 포인트
        AnchorPoint anchorPosition = AnchorPoint.Center;

        /// <summary>
        /// transform!!!!!!
        /// </summary>
        private Transform mTransform;

        [SerializeField]
        // 오프셋
        Vector2 offset = Vector2.zero;

        private void Awake()
        {
            Excute();
        }

        /// <summary>
        /// Every anchor case overwrites the whole position before the offset is added, so repeated
        /// calls do not pile up the offset. Example: size (1280, 720), Top_Left and offset (20,
        /// -10) give (-640, 360), then (-620, 350).
        /// </summary>
        private void Excute()
        {
            if (mTransform == null)
            {
                mTransform = GetComponent<Transform>();
            }

            // 라벨 우치 설정
            Vector2 screenPosition = ScreenHelper.GetScreenPosition();

            // A zero screen size skips positioning entirely, leaving the current position as it
            // was and adding no offset.
            if (screenPosition.Equals(Vector2.zero) == false)
            {
                switch (anchorPosition)
                {
                    case AnchorPoint.Top_Left:
                        mTransform.localPosition = new Vector3(-(screenPosition.x / 2), (screenPosition.y / 2), 0);
                        break;
                    case AnchorPoint.Top:
                        mTransform.localPosition = new Vector3(0, (screenPosition.y / 2), 0);
                        break;
                    case AnchorPoint.Top_Right:
                        mTransform.localPosition = new Vector3((screenPosition.x / 2), (screenPosition.y / 2), 0);
                        break;
                    case AnchorPoint.Left:
                        mTransform.localPosition = new Vector3(-(screenPosition.x / 2), 0, 0);
                        break;
                    case AnchorPoint.Center:
                        mTransform.localPosition = new Vector3(0, 0, 0);
                        break;
                    case AnchorPoint.Right:
                        mTransform.localPosition = new Vector3((screenPosition.x / 2), 0, 0);
                        break;
                    case AnchorPoint.Bottom_Left:
                        mTransform.localPosition = new Vector3(-(screenPosition.x / 2), -(screenPosition.y / 2), 0);
                        break;
                    case AnchorPoint.Bottom:
                        mTransform.localPosition = new Vector3(0, -(screenPosition.y / 2), 0);
                        break;
                    case AnchorPoint.Bottom_Right:
                        mTransform.localPosition = new Vector3((screenPosition.x / 2), -(screenPosition.y / 2), 0);
                        break;
                }


                // Z is forced to 0 whatever the anchor.
                mTransform.localPosition = new Vector3(mTransform.localPosition.x + offset.x, mTransform.localPosition.y + offset.y, 0);
            }

            // Runs even when positioning was skipped. The true argument includes inactive
            // children, and only the first UIButtonCode found receives the position.
            UIButtonCode code = mTransform.GetComponentInChildren<UIButtonCode>(true);
            if (code != null)
            {
                code.SetRect(mTransform.localPosition.x, mTransform.localPosition.y);
            }
        }

        public override void OnScreenChanged()
        {
            Excute();
        }
    }
}
