using Ext.Unity3D.UI;
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// The badge and prism sprites bundled with the app, small and large, indexed by badge or
    /// prism code. A code without a bundled sprite gives null, and the card views then download
    /// the image instead. When no object in the scene holds them, an empty holder is made, so
    /// every code gives null.
    /// </summary>
    public class CardSprites : MonoBehaviour
    {
        private static CardSprites instance;

        public static CardSprites Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<CardSprites>();
                }
                if (!instance)
                {
                    GameObject go = new GameObject("CardSprites");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<CardSprites>();
                }
                return instance;
            }
        }

        [SerializeField]
        private SpritesComponent smallBadgeSprites;
        [SerializeField]
        private SpritesComponent smallPrismSprites;
        [SerializeField]
        private SpritesComponent largeBadgeSprites;
        [SerializeField]
        private SpritesComponent largePrismSprites;

        public Sprite GetSmallBadgeSprite(int badge)
        {
            return GetSprite(smallBadgeSprites, badge);
        }

        public Sprite GetSmallPrismSprite(int prism)
        {
            return GetSprite(smallPrismSprites, prism);
        }

        public Sprite GetLargeBadgeSprite(int badge)
        {
            return GetSprite(largeBadgeSprites, badge);
        }

        public Sprite GetLargePrismSprite(int prism)
        {
            return GetSprite(largePrismSprites, prism);
        }

        private void Awake()
        {
            if (!instance)
            {
                instance = this;
            }
        }

        private static Sprite GetSprite(SpritesComponent sprites, int code)
        {
            return null != sprites ? sprites.GetSprite(code) : null;
        }
    }
}
