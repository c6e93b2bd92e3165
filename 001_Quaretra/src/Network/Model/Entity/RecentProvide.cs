/*
 * Describes one granted reward: an item category, a quantity, a tag and a raw JArray context whose
 * element shape depends on the category. ToCard and ToProfile turn context into card or profile
 * lists. They return null when context is null, when it is empty, or when the category does not
 * match. IsCardPack applies the same card-pack test as ToCard without deserializing anything.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Quaretra.Network.Model.Entity
{
	public class RecentProvide
	{
        public string tag;
		public ItemCategory item; // 보상 종류
		public int quantity; //보상 개수
		public JArray context;
		public class ProfileEntity
		{
			public int profileCode;
		}

        /// <summary>
        /// Context is checked first, so an empty array returns null even for a card-pack category.
        /// The twelve card-pack categories listed here must stay in step with IsCardPack, or the
        /// two will disagree.
        /// </summary>
        public List<CardEntity> ToCard()
        {
            if (context != null && 0 < context.Count)
            {
                switch (item)
                {
                    case ItemCategory.CardPackNormal:
                    case ItemCategory.CardPackPremium:
                    case ItemCategory.CardPackSpecial:
					case ItemCategory.CardPackC:
					case ItemCategory.CardPackB:
					case ItemCategory.CardPackA:
					case ItemCategory.CardPackS:
						case ItemCategory.CardPackR:
							case ItemCategory.CardPackDesign:
							case ItemCategory.CardPackRuby:
							case ItemCategory.CardPackSign:
								case ItemCategory.CardPackPrism:
									return context.ToObject<List<CardEntity>>();
								}
                    }
            return null;
        }

        /// <summary>
        /// True exactly when ToCard would attempt conversion; a card-pack category with an empty
        /// context yields false.
        /// </summary>
        public bool IsCardPack
        {
            get
            {
                if (context != null && 0 < context.Count)
                {
                    switch (item)
                    {
                        case ItemCategory.CardPackNormal:
                        case ItemCategory.CardPackPremium:
                        case ItemCategory.CardPackSpecial:
                        case ItemCategory.CardPackC:
                        case ItemCategory.CardPackB:
                        case ItemCategory.CardPackA:
                        case ItemCategory.CardPackS:
                        case ItemCategory.CardPackR:
                        case ItemCategory.CardPackDesign:
                        case ItemCategory.CardPackRuby:
                        case ItemCategory.CardPackSign:
                        case ItemCategory.CardPackPrism:
                            return true;
                    }
            }

                return false;
            }
        }

        /// <summary>
        /// Only the Profile category converts; each context element deserializes into a
        /// ProfileEntity read through profileCode.
        /// </summary>
        public List<ProfileEntity> ToProfile()
        {
            if (context != null && 0 < context.Count && item == ItemCategory.Profile)
            {
                return context.ToObject<List<ProfileEntity>>();
            }
            return null;
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
