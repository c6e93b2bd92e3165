/*
 * Shows one card slot for the selected song: a card when card data is given, otherwise an empty
 * placeholder with the artist name.
 */
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>選択中楽曲のカード</summary>
    public class SelectMusicCardView : View
    {
        [SerializeField]  private Image empty;

        [SerializeField]  private Text artistName;
        [SerializeField]  private CardSmallView card;

        public class Param
        {
            public CardSmallView.Param cardParam;

            public string artistName = string.Empty;
        }

        /// <summary>
        /// empty and artistName may be left unassigned and are null-checked, while card is
        /// required. The artist name is written only in the empty branch, so a filled slot keeps
        /// whatever name text it had before.
        /// </summary>
        public void Refresh(SelectMusicCardView.Param param)
        {
            if(param.cardParam != null)
            {
                if(empty != null)
                {
                    empty.gameObject.SetActive(false);
                }
                card.Active();
                card.Refresh(param.cardParam);
            }
            else
            {
                if(empty != null)
                {
                    empty.gameObject.SetActive(true);
                }

                if(artistName != null)
                {
                    artistName.text = param.artistName;
                }
                card.Inactive();
            }
        }
    }
}
