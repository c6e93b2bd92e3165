/*
 * Runs in edit mode and offers an empty screen-change hook for subclasses.
 */
using UnityEngine;

namespace Quaretra {

	[ExecuteInEditMode]
	public class EditorResolutionChecker : MonoBehaviour {

		public virtual void OnScreenChanged() {
		}
	}

}
