/*
 * One grade position in an artist's card book, holding the card definition, the grade, and whether
 * the slot is collected and newly seen.
 */
using Ext.Unity3D.Cdn;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Quaretra
{
    public class CardBookSlot
    {
        /// <summary>
        /// A registered slot built here is also flagged new; placeholders pass false for both.
        /// </summary>
        public CardBookSlot(CardDataWrapper.Data data, CardGrade grade, bool isRegist)
        {
            Data            = data;
            Grade           = grade;
            IsRegistered    = isRegist;
            IsNew           = isRegist;
        }

        /// <summary>
        /// Built from a server entry; the grade number is cast directly to CardGrade, and slots
        /// loaded this way are registered but not new.
        /// </summary>
        public CardBookSlot(JToken token)
        {
            short code = token["cardID"].Value<short>();
            short grade= token["grade"].Value<short>();
 
            Data            = CardDataWrapper.GetData(code);
            Grade           = (CardGrade)grade;
            IsRegistered    = true;
            IsNew           = false;
        }

        public CardDataWrapper.Data Data { get; private set; }
        public CardGrade Grade { get; private set; }
        public bool IsRegistered { get; private set; }
        public bool IsNew { get; set; }
    }
}
