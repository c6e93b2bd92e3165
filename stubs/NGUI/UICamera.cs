// Stand-in for the studio's copy of NGUI's UICamera (no Unity here, no input processing): the two static switches that
// say whether touches and other input are processed.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static bool EnableProcessTouch = true;
    public static bool EnableProcessOthers = true;
}
