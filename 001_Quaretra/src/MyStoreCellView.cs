/*
 * Shows one store item. Refresh loads the goods and cost icons from the CDN, shows the card
 * preview for card items, toggles the new, sold-out and best-product marks, and remembers the
 * item's index. OnDetail uses that index to look up MyStoreControl.StoreData, record the entry as
 * the selected item and open the detail presenter, so Refresh must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Mina.Wrapper;
namespace Quaretra
{
    public class MyStoreCellView : View
    {
        public class Param : Popup.Param
        {
            public WWWFile.DownloadPath goodsIcon;
            public WWWFile.DownloadPath costIcon;
            public string costText;
            public int cardID;
            public long itemCode;
            public bool isCard;
            public bool isNewMark;
            public bool isSoldOut;
            public bool isBestProduct;
            public int index;
            public bool isSelect;
            public CardLargeView.Param cardLargeData;
        }

        [SerializeField] private ExpandButton button;
        [SerializeField] private ExpandButton btnDetail;
        [SerializeField] private Animation specialGoods;
        [SerializeField] private Image newMark;
        [SerializeField] private Image soldOut;
        [SerializeField] private RawImage goodsIcon;
        [SerializeField] private RawImage costIcon;
        [SerializeField] private Text costText;
        [SerializeField] private CardLargeView card;
        private int itemIndex;
        
        public void Refresh (Param param)
        {
            URLsControl.SetCdnTexture (goodsIcon, param.goodsIcon);
            URLsControl.SetCdnTexture (costIcon, param.costIcon);
            
            card.gameObject.SetActive (param.isCard);
            if (param.cardLargeData != null)
            {
                card.Refresh(param.cardLargeData);
            }

            // Marks are only updated for an unselected cell; with isSelect set, they keep whatever
            // state they already had.
            if (!param.isSelect)
            {
                newMark.gameObject.SetActive (param.isNewMark);
                soldOut.gameObject.SetActive (param.isSoldOut);

                // A sold-out item never shows the best-product animation; the flag is cleared on
                // the caller's Param object itself.
                if (param.isSoldOut)
                {
                    param.isBestProduct = false;
                }
                
                specialGoods.gameObject.SetActive (param.isBestProduct);
            }
            
            // Both buttons are disabled for sold-out items regardless of isSelect.
            button.interactable = !param.isSoldOut;
            btnDetail.interactable = !param.isSoldOut;
            costText.text = param.costText;
            itemIndex = param.index;
        }

        public void OnDetail()
        {
            SoundFx.Play (AssetPathControl.SOUND_BUTTON_NORMAL);
            var store = MyStoreControl.StoreData[itemIndex];
            // SelectItem is set before the presenter opens, carrying the store entry's item, data
            // and this index.
            MyStoreControl.SelectItem = new MyStoreControl.Data(store.item, store.data, itemIndex);

            PresenterFactory.Type type = PresenterFactory.Type.MyStoreDetail;
            MyStoreDetailPresenter.Param param = new MyStoreDetailPresenter.Param ();
            param.itemIndex = itemIndex;
            // The presenter's result is ignored.
            PresenterFactory.Open (type, param, delegate(IPresenter.Result result)
                {
                });
        }
    }
}
