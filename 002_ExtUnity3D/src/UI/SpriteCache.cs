using System;
using UnityEngine;

namespace Ext.Unity3D.UI
{
    /// <summary>
    /// A sprite with the UV rect it covers in its texture (for RawImage).
    /// </summary>
    [Serializable]
    public class SpriteCache
    {
        public Sprite sprite;
        public Rect uvRect;

        /// <summary>
        /// True for an existing cache, as Unity objects test in conditions.
        /// </summary>
        public static implicit operator bool(SpriteCache sc)
        {
            return !ReferenceEquals(sc, null);
        }
    }
}
