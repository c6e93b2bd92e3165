/*
 * Draws one condition store item from a Param: a CDN image, the price, an optional price symbol, a
 * sold-out overlay, a time limit label and a count label. The time limit label's visibility comes
 * from Refresh while its text comes from RefreshRemainingTime, so the two are set separately.
 * OnDetail raises the Detail event through View.DoEvent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class ConditionStoreItem : View
    {
        public enum EVENT
        {
            Detail,
        }
        public class Param : System.IDisposable
        {
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath imagePath;
            public string price;
            public string priceSymbol;
            public bool isCouting;
            public bool isTimeLimit;
            public bool isSoldOut;
            public string count;

            /// <summary>
            /// Only references are nulled; isCouting, isTimeLimit and isSoldOut keep their previous
            /// values, so every fill must set them.
            /// </summary>
            public void Dispose()
            {
                imagePath = null;
                price = null;
                priceSymbol = null;
                count = null;
            }
        }

        private OnEventListener onEventListener;

        protected Param paramBuffer;
        [SerializeField] RawImage image;
        [SerializeField] Text price;
        [SerializeField] Text priceSymbol;
        [SerializeField] Text timeLimit;
        [SerializeField] Text count;

        [SerializeField] GameObject soldOut;

        public delegate Param OnEventListener(ConditionStoreItem view, int dataIndex);

        /// <summary>
        /// Returns the same buffer each time, cleared on every call after the first.
        /// </summary>
        public Param GetParam()
        {
            if (paramBuffer == null) return paramBuffer = new Param();
            paramBuffer.Dispose();
            return paramBuffer;
        }

        public void Refresh(Param p)
        {
            URLsControl.SetCdnTexture(image, p.imagePath);

            price.text = p.price;
            // priceSymbol is optional in the prefab; it is written only when present.
            if (priceSymbol != null)
            {
                priceSymbol.text = p.priceSymbol;
            }

            if (p.isSoldOut)
            {
                soldOut.SetActive(true);
            }
            else
            {
                soldOut.SetActive(false);
            }
            // The time limit label is shown only when isTimeLimit is true; its text is left as
            // RefreshRemainingTime last wrote it.
            timeLimit.gameObject.SetActive(p.isTimeLimit ? true : false);
            count.gameObject.SetActive(p.isCouting ? true : false);
            // The count text is set even while the label is hidden.
            count.text = p.count;
        }

        public void RefreshRemainingTime(string text)
        {
            timeLimit.text = text;
        }
        
        public void OnDetail(GameObject go)
        {
            DoEvent(EVENT.Detail, go);
        }
    }
} //end of namespace
