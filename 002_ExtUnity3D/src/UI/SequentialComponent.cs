using UnityEngine;

namespace Ext.Unity3D.UI
{
    /// <summary>
    /// Base of components that hold an ordered set of elements picked by index (SpritesComponent).
    /// </summary>
    public abstract class SequentialComponent : MonoBehaviour
    {
    }
}
