/*
 * Confirms a store purchase for the item held in MyStoreControl.SelectItem. Each refresh rebuilds
 * the preview cell's Param from that item's data and adds large card data when the store entry
 * carries a card ID. Closing clears SelectItem, so the selection must be set again before the next
 * refresh.
 */
using Ext.String;
using UnityEngine;

namespace Quaretra
{
    public class MyStoreBuyPopup : Popup
    {
        [SerializeField]MyStoreCellView item;

        protected override void OnRefresh()
        {
            base.OnRefresh();

            var p = paramBuffer;
            
            btnOk.Text = p.btnOkText;
            btnCancel.Text = p.btnCancelText;
            title.text = p.title;

            MyStoreDataWrapper.Data data = MyStoreControl.SelectItem.item;

            // The preview is always drawn as selected, not sold out and without the new mark,
            // whatever the stored entry says.
            MyStoreCellView.Param itempParam = new MyStoreCellView.Param();
            itempParam.goodsIcon = data.ProductIconPath;
            itempParam.costIcon = data.ValueIconPath;
            itempParam.costText = data.Price.ToCommaSeparatedStringI();
            // Goods type 0 is drawn as a card, and BestProduct 1 turns on the best-product badge.
            itempParam.isCard = data.GoodsType == 0 ? true : false;
            itempParam.isSoldOut = false;
            itempParam.isNewMark = false;
            itempParam.isBestProduct = data.BestProduct == 1 ? true : false;
            itempParam.index = MyStoreControl.SelectItem.index;
            itempParam.isSelect = true;

            // The nullable cardID decides whether the cell receives large card data built from the
            // card table and the store entry.
            if (MyStoreControl.StoreData[itempParam.index].data.cardID != null)
            {
                CardDataWrapper.Data cardData = CardDataWrapper.GetData(MyStoreControl.StoreData[itempParam.index].data.cardID.Value);
                MyStoreDataWrapper.Data mystore = MyStoreDataWrapper.GetData(itempParam.itemCode);
                itempParam.cardLargeData = ViewControl.GetMyStoreCardParam(cardData, MyStoreControl.StoreData[itempParam.index].data);
            }

            item.Refresh(itempParam);
        }

        protected override void OnClose()
        {
            MyStoreControl.SelectItem = null;
        }
    }
}
