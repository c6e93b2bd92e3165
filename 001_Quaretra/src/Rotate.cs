using UnityEngine;

public class Rotate : MonoBehaviour {

	private Vector3 angle;
	// Use this for initialization
	void Start () {
	
		angle = transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {

		// Turns 100 degrees per second about Y, independent of frame rate. X and Z keep their
		// values from Start.
		angle.y += Time.deltaTime * 100;
		transform.eulerAngles = angle;
	}
}
