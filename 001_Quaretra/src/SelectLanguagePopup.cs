/*
 * Message popup that fills a language list and shifts it vertically according to how many
 * languages there are.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class SelectLanguagePopup
        : MessagePopup
    {
        new public class Param
            : MessagePopup.Param
        {
            public List< SelectLanguageItemView.StaticParam > languageParams;
        }

        public enum EventType : int
        {
            Button = 0
        }

        [SerializeField]
        SelectLanguageView
            languageView;

        [SerializeField]
        int
            scrollPosY = -90;
        [SerializeField]
        int
            intervalPosY = 20;

        public SelectLanguageView
            LanguageView
        {
            get { return languageView; }
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            // The offset starts at scrollPosY, rises by intervalPosY for each language after the
            // first, and is capped at 0. With the defaults -90 and 20, three languages give -90 +
            // 20 * 2 = -50, while six give 10, which is capped to 0. An empty list gives -110.
            var param = ( Param )paramBuffer;
            
            int posY
                = scrollPosY
                + intervalPosY
                * ( param.languageParams.Count - 1 );

            if ( posY >= 0 )
            {
                posY = 0;
            }

            languageView.SetData(
                  param.languageParams
                , posY
            );
        }
    }
}
