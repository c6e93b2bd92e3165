/*
 * Purchase confirmation popup that shows one store item view, chosen by Param.type, with the
 * item's image path and price. OnBuild hides all six item views, then activates and refreshes only
 * the one matching the type; any other value leaves every view hidden. Recommend and Diamond build
 * fresh params that also carry the price symbol. The four StoreItem types take their param from
 * the view itself and set only the path and price. Only the Recommend item routes its Detail event
 * to detailClickedCallback, and closing plays the cancel button sound.
 */
using Ext.Unity3D.Cdn;
using Mina.Wrapper;
using System;
using UnityEngine;

namespace Quaretra
{
    public class StoreBuyPopup : MessagePopup
    {
        /// <summary>
        /// priceSymbol defaults to an empty string rather than null.
        /// </summary>
        new public class Param : MessagePopup.Param
        {
            public int messageHeight;
            public TYPE type;
            public WWWFile.DownloadPath itemPath;
            public string priceSymbol = string.Empty;
            public string price;
            public System.Action<StoreBuyPopup> detailClickedCallback;
        }

        [SerializeField]
        RecommendStoreItem recommendStoreItem;
        [SerializeField]
        DiamondStoreItem diamondStoreItem;
        [SerializeField]
        StoreItem rubyStoreItem;
        [SerializeField]
        StoreItem rhythmPointStoreItem;
        [SerializeField]
        StoreItem cardPackStoreItem;
        [SerializeField]
        StoreItem headphoneStoreItem;

        [SerializeField]
        UnityEngine.Vector2 basicMessagePos;
        [SerializeField]
        UnityEngine.Vector2 basicItemPos;

        public enum TYPE
        {
            Recommend,
            Diamond,
            Ruby,
            RhythmPoint,
            CardPack,
            Headphone,
        }

        protected override void OnBuild()
        {
            base.OnBuild();
            var p = (Param)this.paramBuffer;

            // All item views are hidden first so only the one picked by the switch stays visible;
            // cardPackStoreItem is in this list too.
            recommendStoreItem.Inactive();
            diamondStoreItem.Inactive();
            rubyStoreItem.Inactive();
            rhythmPointStoreItem.Inactive();
            cardPackStoreItem.Inactive();
            headphoneStoreItem.Inactive();

            switch (p.type)
            {
                // A new param is built on every OnBuild, and igonre is set to true as it stands.
                // The Detail event passes this popup to detailClickedCallback when a callback was
                // given.
                case Quaretra.StoreBuyPopup.TYPE.Recommend:
                    {
                        var p2 = new RecommendStoreItem.Param();
                        p2.itemPath = p.itemPath;
                        p2.price = p.price;
                        p2.priceSymbol = p.priceSymbol;
                        p2.igonre = true;
                        this.recommendStoreItem.Active();
                        this.recommendStoreItem.Refresh(p2);

                        this.recommendStoreItem.BindEvent(RecommendStoreItem.EVENT.Detail,
                            (evt, arg) =>
                            {
                                if (p.detailClickedCallback != null)
                                {
                                    p.detailClickedCallback(this);
                                }
                            }
                        );
                    }
                    break;

                // Same as Recommend except for the param type: no igonre flag and no Detail
                // binding.
                case Quaretra.StoreBuyPopup.TYPE.Diamond:
                    {
                        var p2 = new DiamondStoreItem.Param();
                        p2.itemPath = p.itemPath;
                        p2.price = p.price;
                        p2.priceSymbol = p.priceSymbol;

                        this.diamondStoreItem.Active();
                        this.diamondStoreItem.Refresh(p2);
                    }
                    break;

                case Quaretra.StoreBuyPopup.TYPE.Ruby:
                    {
                        // Unlike the cases above, the param comes from the view through GetParam,
                        // only the path and price are overwritten, and priceSymbol is not passed.
                        var p2 = this.rubyStoreItem.GetParam();
                        p2.itemPath = p.itemPath;
                        p2.price = p.price;

                        this.rubyStoreItem.Active();
                        this.rubyStoreItem.Refresh(p2);
                    }
                    break;

                case Quaretra.StoreBuyPopup.TYPE.RhythmPoint:
                    {
                        var p2 = this.rhythmPointStoreItem.GetParam();
                        p2.itemPath = p.itemPath;
                        p2.price = p.price;

                        this.rhythmPointStoreItem.Active();
                        this.rhythmPointStoreItem.Refresh(p2);
                    }
                    break;

                case Quaretra.StoreBuyPopup.TYPE.CardPack:
                    {
                        var p2 = this.cardPackStoreItem.GetParam();
                        p2.itemPath = p.itemPath;
                        p2.price = p.price;

                        this.cardPackStoreItem.Active();
                        this.cardPackStoreItem.Refresh(p2);
                    }
                    break;

                case Quaretra.StoreBuyPopup.TYPE.Headphone:
                    {
                        var p2 = this.headphoneStoreItem.GetParam();
                        p2.itemPath = p.itemPath;
                        p2.price = p.price;

                        this.headphoneStoreItem.Active();
                        this.headphoneStoreItem.Refresh(p2);
                    }
                    break;
            }
        }

        /// <summary>
        /// The base close runs first, then the cancel sound plays.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);
        }
    }
}
