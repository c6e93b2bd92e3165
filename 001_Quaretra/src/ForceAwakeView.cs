/*
 * Awake reaches every View below this object, inactive ones included, and calls ForceAwake on each
 * one's object before OnAwake runs.
 */
using UnityEngine;
using Ext.Unity3D;


namespace Quaretra {

	public class ForceAwakeView:MonoBehaviour {

		// Virtual Func

		protected void Awake() { 
			var tr = transform;

			View[] views = tr.GetComponentsInChildren<View>( true );
			for( int i = 0, max = views.Length; i < max; ++i ) {
				views[i].gameObject.ForceAwake();
			}

			OnAwake();
        }

		protected virtual void OnAwake() { }
	}
}
