// Stand-in for the studio's NGUI gauge action (no Unity here, nothing drawn): the component that moves a gauge to a
// 0..1 value; the game hands it to its renderer, and nothing else is called on it.
using UnityEngine;

public class UIGaugeNormalizedAction : MonoBehaviour
{
}
