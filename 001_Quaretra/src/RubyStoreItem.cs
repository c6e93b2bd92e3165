/*
 * Adds a background choice to the shared StoreItem refresh. OnRefresh casts the stored parameter
 * to RubyStoreItem.Param and uses backgroundType as the sprite index, so Refresh must receive that
 * subtype.
 */
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class RubyStoreItem : StoreItem
    {
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private SpritesComponent backgroundSprites;

        public class Param : StoreItem.Param
        {
            public short backgroundType;
        }

        protected override void OnRefresh()
        {
            var param = (RubyStoreItem.Param)paramBuffer;
            backgroundImage.sprite = backgroundSprites.GetSprite(param.backgroundType);
        }
    }
}
