/*
 * Once at Start, sets this object's RectTransform anchors from a screen-sized rectangle, using the
 * RectTransform that Awake caches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ext.Unity3D.UI
{
	public class CanvasPadding : MonoBehaviour {

		RectTransform mRectTransform;
		void Awake()
		{
			mRectTransform = GetComponent<RectTransform>();
		}

		void Start()
		{
			Check();
		}

		//取出設備可用大小
		Rect GetSafeArea()
		{
			//宣告sefeArea相關參數
			float x = 0;
			float y = 0;
			// With x and y at zero, the rectangle covers the whole screen.
			float w = Screen.width-x*2;
			float h = Screen.height-y;
			y = 0;
			h = Screen.height;

			//返回設定好的安全區大小
			return new Rect(x,y,w,h);
		}

		void Check ()
		{
			Rect sefeArea= GetSafeArea ();

			//安全左下
			Vector2 anchorMin = sefeArea.position;

			//安全右上
			Vector2 anchorMax = sefeArea.position + sefeArea.size;

			//傳換安全區比例
			anchorMin.x /= Screen.width;
			// Dividing by screen size turns pixels into 0–1 anchor ratios, so a full-screen
			// rectangle gives (0,0) and (1,1).
			anchorMin.y /= Screen.height;
			anchorMax.x /= Screen.width;
			anchorMax.y /= Screen.height;

			//設置安全區比例
			mRectTransform.anchorMin = anchorMin;
			mRectTransform.anchorMax = anchorMax;
		}
	}

}
