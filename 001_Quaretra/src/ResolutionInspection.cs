/*
 * Resizes this UI element or transform to fit the screen, following the serialized ChangeType. It
 * runs once in Awake and again whenever the inherited OnScreenChanged hook fires. Inspection reads
 * the screen size from ScreenHelper.GetScreenPosition. For the Auto modes it picks landscape or
 * portrait handling from the aspect ratio, and it derives a half size that follows the sign of the
 * current scale. With a RectTransform it writes sizeDelta; otherwise it writes localScale on the
 * plain Transform, keeping the existing z scale.
 */
using UnityEngine;

namespace Quaretra
{
    public class ResolutionInspection : EditorResolutionChecker
    {
        /// <summary>
        /// Invalid is 0, so a field left at its default value makes Inspection return without
        /// changing anything.
        /// </summary>
        public enum ChangeType
        {
            Invalid = 0,
            Auto,
            Fixed_All,
            Fixed_Width,
            Fixed_Height,
            HalfSize_Auto,
            HalfSize_Fixed,
            MaxSize,
        }

        /// <summary>
        /// 사이즈 조절 타입
        /// </summary>
        [SerializeField]
        private ChangeType mChangeType;

        [SerializeField]
        private Vector2 addValue = Vector2.zero;

        /// <summary>
        /// mRactTrancefrom
        /// </summary>
        private RectTransform mRactTransform;

        private Transform mTransform;

        /// <summary>
        /// Both components are cached before the first Inspection, so the switch can prefer the
        /// RectTransform path over the Transform path.
        /// </summary>
        private void Awake()
        {
            mRactTransform = GetComponent<RectTransform>();
            mTransform = GetComponent<Transform>();
            Inspection();
        }

        /// <summary>
        /// Inspection fetches these references again if it runs after they are cleared here.
        /// </summary>
        private void OnDestroy()
        {
            mRactTransform = null;
            mTransform = null;
        }

        /// <summary>
        /// change resolution
        /// </summary>
        private void Inspection()
        {
            if (mChangeType == ChangeType.Invalid)
            {
                return;
            }

            // Fetches the components again when Inspection is reached through OnScreenChanged
            // before Awake, or after OnDestroy cleared the caches.
            if (mRactTransform == null)
            {
                mRactTransform = GetComponent<RectTransform>();
            }

            if (mTransform == null)
            {
                mTransform = GetComponent<Transform>();
            }

            // A zero vector stands for a missing Transform, and it also turns off the sign
            // mirroring of the half size below.
            Vector3 scale = mTransform != null ? mTransform.localScale : Vector3.zero;

            Vector2 screenPosition = Ext.Unity3D.ScreenHelper.GetScreenPosition();
            bool isLandScape = false;
            bool isPortrait = false;
            // xd landscape를 기준으로 해서 폭(폭 전부 사용)이 기기에 맞게 , 높이는 고정 낮은 PC등의 해상도에서는 UI자체가 안보일수 화면내에 못들어오기에 크게 보이는 차이는 
            // Portrait를 기준으로 하면 폭 가운데는 고정, 높이만 변경
            // 가로가 16:9이상인 가로 긴 화면으로, 세로 UI가 자연스럽지 않음 이로인해 세로용UI에서는 Portrait를 사용
            if (mChangeType == ChangeType.Auto || mChangeType == ChangeType.HalfSize_Auto)
            {
                // At exactly RATIO_16V9 both this check and the next one pass. Both isPortrait and
                // isLandScape are then set, and both dimensions follow the screen.
                if (Ext.Unity3D.ScreenHelper.GetAspectRatio(new Vector2(Screen.width, Screen.height)) >= Ext.Unity3D.ScreenHelper.RATIO_16V9)
                {
                    isPortrait = true;
                }

                // 가로가 16:9 이하인 정방향에 가까운 화면으로, 가로 UI에 자연스러움 이로인해 가로용UI에서는 LandScape를 사용
                if (Ext.Unity3D.ScreenHelper.GetAspectRatio(new Vector2(Screen.width, Screen.height)) <= Ext.Unity3D.ScreenHelper.RATIO_16V9)
                {
                    isLandScape = true;
                }
            }

            // Example: a screen size of (1280, 720) gives (640, 360). With a negative scale.x the
            // block below turns it into (-640, 360), so a mirrored object stays mirrored. Only the
            // HalfSize modes use this value; the full-size modes write the screen values unsigned.
            Vector2 halfSizeVec = new Vector2(screenPosition.x / 2, screenPosition.y / 2);

            //scale 값이 마이너스 일때
            if (scale.Equals(Vector3.zero) == false)
            {
                if (scale.x < 0f)
                {
                    halfSizeVec.x *= -1;
                }

                if (scale.y < 0f)
                {
                    halfSizeVec.y *= -1;
                }
            }

            switch (mChangeType)
            {
                case ChangeType.Auto:
                    {
                        if (mRactTransform != null)
                        {
                            // Starts from BaseSize, then hands the screen height to
                            // SetSizeDeltaHeight in landscape and the screen width to
                            // SetSizeDeltaWidth in portrait.
                            mRactTransform.sizeDelta = Ext.Unity3D.ScreenHelper.BaseSize;
                            if (isLandScape)
                            {
                                mRactTransform.SetSizeDeltaHeight(screenPosition.y);
                            }

                            if (isPortrait)
                            {
                                mRactTransform.SetSizeDeltaWidth(screenPosition.x);
                            }
                        }
                        else if (mTransform != null)
                        {
                            // Restores the scale read above, so when neither flag is set the
                            // object keeps its current scale.
                            mTransform.localScale = scale;

                            if (isLandScape)
                            {
                                mTransform.localScale = new Vector3(scale.x, screenPosition.y, scale.z);
                            }

                            if (isPortrait)
                            {
                                // Reads back the y just written, so when both flags are set the
                                // result is (screen x, screen y, original z).
                                mTransform.localScale = new Vector3(screenPosition.x, mTransform.localScale.y, scale.z);
                            }
                        }

                        break;
                    }
                case ChangeType.Fixed_All:
                    {
                        if (mRactTransform != null)
                        {
                            mRactTransform.sizeDelta = new Vector2(screenPosition.x, screenPosition.y);
                        }
                        else if (mTransform != null)
                        {
                            // The screen size is used directly as a scale factor on the x and y
                            // axes.
                            mTransform.localScale = new Vector3(screenPosition.x, screenPosition.y, scale.z);
                        }
                        break;
                    }
                case ChangeType.Fixed_Width:
                    {
                        if (mRactTransform != null)
                        {
                            mRactTransform.SetSizeDeltaWidth(screenPosition.x);
                        }
                        else if (mTransform != null)
                        {
                            mTransform.localScale = new Vector3(screenPosition.x, scale.y, scale.z);
                        }

                        break;
                    }
                case ChangeType.Fixed_Height:
                    {
                        if (mRactTransform != null)
                        {
                            mRactTransform.SetSizeDeltaHeight(screenPosition.y);
                        }
                        else if (mTransform != null)
                        {
                            mTransform.localScale = new Vector3(scale.x, screenPosition.y, scale.z);
                        }

                        break;
                    }
                case ChangeType.HalfSize_Auto:
                    {

                        // With a RectTransform both HalfSize modes change nothing; only a plain
                        // Transform gets the half-size scale.
                        if (mRactTransform != null)
                        {
                        }
                        else if (mTransform != null)
                        {
                            if (isLandScape)
                            {
                                mTransform.localScale = new Vector3(scale.x, halfSizeVec.y, scale.z);
                            }

                            if (isPortrait)
                            {
                                mTransform.localScale = new Vector3(halfSizeVec.x, mTransform.localScale.y, scale.z);
                            }
                        }
                        break;
                    }
                case ChangeType.HalfSize_Fixed:
                    {
                        if (mRactTransform != null)
                        {
                        }
                        else if (mTransform != null)
                        {
                            mTransform.localScale = new Vector3(halfSizeVec.x, halfSizeVec.y, scale.z);
                        }
                        break;
                    }
                case ChangeType.MaxSize:
                    {
                        if (mRactTransform != null)
                        {
                            // Uses ScreenHelper.MaxSize in place of the measured screen size.
                            mRactTransform.sizeDelta = Ext.Unity3D.ScreenHelper.MaxSize;
                        }
                        else if (mTransform != null)
                        {
                            mTransform.localScale = new Vector3(Ext.Unity3D.ScreenHelper.MaxSize.x, Ext.Unity3D.ScreenHelper.MaxSize.y, scale.z);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Called through the base class when the screen changes; it reruns the whole sizing from
        /// the current screen values.
        /// </summary>
        public override void OnScreenChanged()
        {
            Inspection();
        }
    }
}
