// Stand-in for the Tapjoy SDK for Unity's runtime callbacks component (no ad network here): the base a project derives
// to answer the SDK's questions; the stand-in never asks.
using UnityEngine;

namespace TapjoyUnity
{
    public abstract class TapjoyRuntimeCallbacks : MonoBehaviour
    {
        public virtual string GetFyberUserId()
        {
            return null;
        }
    }
}
