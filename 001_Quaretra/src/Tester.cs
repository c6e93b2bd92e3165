/*
 * Shows an int kept in a SecureValue on screen, with a button that stores a new random value.
 */
using UnityEngine;
using SvWrap;

public class Tester : MonoBehaviour {

    SecureValue<int> mSvInt = new SecureValue<int>(typeof(int));

    int SvInt
    {
        get { return mSvInt.get(); }
        set { mSvInt.set(value); }
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        if(GUI.Button(new Rect(0, Screen.height*0.1f, Screen.width * 0.1f, Screen.height * 0.1f), "Random"))
        {
            // Random.Range excludes its int maximum, so int.MaxValue itself is never drawn.
            SvInt = Random.Range(int.MinValue, int.MaxValue);
        }

        GUI.Label(new Rect(0,0, Screen.width * 0.1f, Screen.height * 0.1f), SvInt.ToString());
    }
}
