/*
 * Holds a serialized array of SpriteCache entries and looks them up by index, by a generic key's
 * hash code, or by sprite name. The name map is built lazily from the array on the first read of
 * SpriteMap and is not rebuilt later, so changes to the array after that are not reflected in it.
 * ResetPixelOffset recomputes each entry's uvRect from its sprite, trimmed by the per-index pixel
 * offset a subclass supplies through AccessPixelOffset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ext.Unity3D.UI
{
    public class SpritesComponent : SequentialComponent
    {
        [SerializeField] protected SpriteCache[] sprites = null;

        private Dictionary<string, SpriteCache> spriteMap = null;

        public SpriteCache[] Sprites { get { return sprites; } }

        public Dictionary<string, SpriteCache> SpriteMap
        {
            get
            {
                // Stays null when the array is null or empty, so callers must check for null, as
                // GetSpriteCache(string) does.
                if (spriteMap == null && sprites != null && 0 < sprites.Length)
                {
                    spriteMap = new Dictionary<string, SpriteCache>(sprites.Length);
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        SpriteCache sc = sprites[i];
                        // Null entries and entries without a sprite are skipped, and a duplicate
                        // name keeps the first entry: two entries named icon at indices 1 and 4
                        // map icon to index 1.
                        if (sc != null && sc.sprite != null && !spriteMap.ContainsKey(sc.sprite.name))
                            spriteMap.Add(sc.sprite.name, sc);
                    }
                }
                return spriteMap;
            }
        }

        public SpriteCache GetSpriteCache(int index)
        {
            if (sprites != null && 0 <= index && index < sprites.Length)
                return sprites[index];
            return null;
        }

        public Sprite GetSprite(int index)
        {
            SpriteCache sc = GetSpriteCache(index);
            if (sc != null) return sc.sprite;
            return null;
        }

        public SpriteCache GetSpriteCache<T>(T index)
        {
            // For an int-based enum the hash code is its underlying value, so an enum value of 2
            // selects sprites[2]; negative or out-of-range hashes give null.
            int hash = index.GetHashCode();
            if (sprites != null && 0 <= hash && hash < sprites.Length)
                return sprites[hash];
            return null;
        }

        public Sprite GetSprite<T>(T index)
        {
            int hash = index.GetHashCode();
            SpriteCache sc = GetSpriteCache(hash);
            if (sc != null) return sc.sprite;
            return null;
        }

        public SpriteCache GetSpriteCache(string name)
        {
            SpriteCache sc = null;
            if (SpriteMap != null && 0 < SpriteMap.Count && SpriteMap.TryGetValue(name, out sc))
                return sc;
            return null;
        }

        public Sprite GetSprite(string name)
        {
            SpriteCache sc = GetSpriteCache(name);
            if (sc != null) return sc.sprite;
            return null;
        }

        public int SpriteCount { get { return sprites != null ? sprites.Length : 0; } }

        /// <summary>
        /// A null or empty array gives 0, the same as a one-element array, so use SpriteCount to
        /// tell them apart.
        /// </summary>
        public int SpriteLast { get { return sprites != null && 0 < sprites.Length ? sprites.Length - 1 : 0; } }

        /// <summary>
        /// The default trims nothing; GetUVRect reads x as the left trim, y bottom, z right and w
        /// top, all in pixels.
        /// </summary>
        protected virtual Vector4 AccessPixelOffset(int index)
        {
            return Vector4.zero;
        }

        public void ResetPixelOffset()
        {
            if (sprites == null) return;
            for (int i = 0; i < sprites.Length; i++)
            {
                SpriteCache sc = sprites[i];
                // Entries without a sprite keep their current uvRect.
                if (sc && sc.sprite)
                {
                    sc.uvRect = sc.sprite.GetUVRect(this.AccessPixelOffset(i));
                }
            }
        }
    }
}
