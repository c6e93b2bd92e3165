/*
 * Draws one comeback store item from a Param: a CDN image, the price, an optional price symbol, a
 * sold-out overlay, remaining days text and an optional count label. OnDetail forwards the Detail
 * event through View.DoEvent with the given GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class ComebackUserStoreItem : View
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
            public string remainingDay;
            public bool isSoldOut;
            public string count;

            /// <summary>
            /// Only the reference fields are cleared; isCouting, remainingDay and isSoldOut keep
            /// their last values, so whoever fills the buffer must set them every time.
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
        [SerializeField] Text remainingDay;
        [SerializeField] Text count;

        [SerializeField] GameObject soldOut;

        public delegate Param OnEventListener(ComebackUserStoreItem view, int dataIndex);

        /// <summary>
        /// Hands out a single reused buffer, cleared on every call after the first.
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
            // priceSymbol may be left unassigned in the prefab, so its text is set only when the
            // label exists.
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

            remainingDay.text = p.remainingDay;
            // The count text is written even when its label is hidden.
            count.gameObject.SetActive(p.isCouting ? true : false);
            count.text = p.count;
        }

        public void OnDetail(GameObject go)
        {
            DoEvent(EVENT.Detail, go);
        }
    }
} //end of namespace
