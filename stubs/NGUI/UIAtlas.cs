// Stand-in for NGUI's UIAtlas (no Unity here, nothing drawn): an atlas texture with its list of named sprites, each with
// its pixel rectangles; GetSprite finds one by name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [System.Serializable]
    public class Sprite
    {
        public string name = "Unity Bug";
        /// <summary>The sprite's rectangle in the atlas texture, in pixels.</summary>
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
        /// <summary>The inner (sliced) rectangle, in pixels.</summary>
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
    }

    public List<Sprite> spriteList = new List<Sprite>();

    /// <summary>The atlas texture.</summary>
    public Texture texture { get; set; }

    /// <summary>The sprite of that name, or null when the atlas has none.</summary>
    public Sprite GetSprite(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            for (int i = 0; i < spriteList.Count; ++i)
            {
                Sprite s = spriteList[i];
                if (s != null && s.name == name)
                {
                    return s;
                }
            }
        }
        return null;
    }
}
