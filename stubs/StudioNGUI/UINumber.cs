// Stand-in for the studio's NGUI number widget (no Unity here, nothing drawn): keeps the value shown, its digit count,
// the selected sign and the digit sprites (UICache per digit, set in the scene).
using com.quaretra.project.ngui;
using UnityEngine;

public class UINumber : MonoBehaviour
{
    public enum Sign
    {
        POS,
        NEG
    }

    /// <summary>One UICache per digit, the lowest digit first.</summary>
    public UICache[] NumberSprites = new UICache[0];

    private uint mValue;
    private int mValueLength = 1;
    private Sign mSelectedSign = Sign.POS;
    private GameObject mGameObject;

    public GameObject gameObjectCache
    {
        get
        {
            if (mGameObject == null)
            {
                mGameObject = gameObject;
            }
            return mGameObject;
        }
    }

    /// <summary>The number shown; setting another value updates the digits.</summary>
    public uint Value
    {
        get { return mValue; }
        set
        {
            if (mValue != value)
            {
                ForceSetValue(value);
            }
        }
    }

    /// <summary>How many digits the value has (1 for 0).</summary>
    public int ValueLength
    {
        get { return mValueLength; }
    }

    public Sign SelectedSign
    {
        get { return mSelectedSign; }
        set { mSelectedSign = value; }
    }

    /// <summary>Sets the value and updates the digits even when the value is unchanged.</summary>
    public void ForceSetValue(uint value)
    {
        mValue = value;

        int length = 1;
        while (10 <= value)
        {
            value /= 10;
            ++length;
        }
        mValueLength = length;
    }
}
