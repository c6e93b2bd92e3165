/*
 * On enable, adds the local y positions of two referenced transforms. When the sum is nonzero and
 * the screen aspect ratio is at least ScreenHelper.RATIO_16V10, it moves this object to x 0, z 0,
 * with the absolute sum as y. Unity runs Awake, which caches the transform, before OnEnable.
 */
using UnityEngine;
using Ext.Unity3D;

namespace Quaretra
{
    public class FeverImagePosition : MonoBehaviour 
	{
        [SerializeField] private Transform anchorTransform;
        [SerializeField] private Transform parentTransform;
        
        private Transform mTransform;

        void Awake() 
		{
            mTransform = this.transform;
        }
        void OnEnable() 
		{
            float anchorYPosition = anchorTransform.localPosition.y;
            float parentYPosition = parentTransform.localPosition.y;

            float sumValue = anchorYPosition + parentYPosition;
            if (sumValue != 0)
            {
                Inspection(sumValue);
            }
        }

        void Inspection(float sumValue) 
		{
            var screenAspectRatio = ScreenHelper.GetAspectRatio(new Vector2(Screen.width, Screen.height));
            if (screenAspectRatio >= ScreenHelper.RATIO_16V10) 
			{
                mTransform.localPosition = new Vector3(0, Mathf.Abs(sumValue), 0);
            }
        }
	}
}
