/*
 * Store item that adds a price symbol label to StoreItem's refresh, using a Param subclass that
 * carries the symbol.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class DiamondStoreItem : StoreItem
    {
        public new class Param : StoreItem.Param
        {
            public string priceSymbol;

            /// <summary>
            /// Calls the base Dispose first, so the inherited fields are cleared as well as the
            /// symbol.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();
                priceSymbol = null;
            }
        }

        [SerializeField] Text priceSymbol;
        protected override void OnRefresh()
        {
            // The cast requires the inherited paramBuffer to hold a DiamondStoreItem.Param; any
            // other type throws InvalidCastException.
            Param p = (Param)paramBuffer;
        
            if (priceSymbol != null)
            {
                priceSymbol.text = p.priceSymbol;
            }
        }
    }
} //end of namespace
