/*
 * Shows an inventory-expansion offer with a state image, a message and two purchase buttons, one
 * priced in diamonds and one in emeralds, all filled from Param in OnBuild. Clicking a button
 * raises the matching EventType through DoEvent for the caller to handle.
 */
using Ext.String;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class InventoryExpandPopup : Popup
    {
        [SerializeField]
        private Image image;

        [SerializeField]
        private SpritesComponent imageSprites;

        [SerializeField]
        private Text message;

        [SerializeField]
        private ExpandButton buyDiamond;

        [SerializeField]
        private ExpandButton buyEmerald;

        #region Param & Result
        public new class Param : Popup.Param
        {
            public string message;
            public string btnBuyText;
            public int priceDiamond;
            public int priceEmerald;
            public bool isFull;
        }

        public enum EventType
        {
            Diamond,
            Emerald
        }
        #endregion

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = this.paramBuffer as Param;

            // Sprite 0 is used when isFull is set and sprite 1 otherwise, so the sprites component
            // needs at least two entries.
            this.image.sprite = this.imageSprites.GetSprite(param.isFull ? 0 : 1);
            this.message.text = param.message;
            // Both buttons share one label and differ only in the price they show.
            this.buyDiamond.Text = param.btnBuyText;
            this.buyDiamond.Price = param.priceDiamond.ToCommaSeparatedStringI();
            this.buyEmerald.Text = param.btnBuyText;
            this.buyEmerald.Price = param.priceEmerald.ToCommaSeparatedStringI();
        }

        public void OnDiamond()
        {
            this.DoEvent<EventType>(EventType.Diamond);
        }

        public void OnEmerald()
        {
            this.DoEvent<EventType>(EventType.Emerald);
        }
    }
}
