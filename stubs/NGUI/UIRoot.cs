// Stand-in for NGUI's UIRoot (no Unity here): the root of an NGUI hierarchy; no screen scaling is applied.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
