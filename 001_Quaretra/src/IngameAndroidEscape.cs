/*
 * Each frame, forwards an Escape key press to the IngameView on the same GameObject, which
 * RequireComponent keeps present.
 */
using Ext.Unity3D;
using UnityEngine;

namespace Quaretra
{
	[RequireComponent(typeof(IngameView))]
	public class IngameAndroidEscape : MonoBehaviour
	{
        private IngameView mIngameView;
		
		private void Awake()
		{
			mIngameView = GetComponent<IngameView>();
		}

        private void Update()
        {
            if (null != mIngameView &&
                Input.GetKeyDown(KeyCode.Escape)) {
                mIngameView.PushedEscapeKey();
            }
        }
	}
}
