/*
 * Collects rewards the player has just received into totals kept per tag, while the control is
 * open. AddRewards walks a received list and hands each entry to AddReward. AddReward fetches or
 * creates the Data for the tag through GetData, then, by item category, either adds to a paid or
 * free counter or turns the entry into cards or profile codes. Card rewards are also passed to
 * InventoryControl as they are recorded. Map is the shared state: Open replaces it with an empty
 * dictionary, Close drops it, and while IsOpened is false nothing is recorded and lookups return
 * null. ScheduleControl.GetReward calls Clear and then AddRewards with the default tag.
 */
#region

using System.Collections.Generic;
using Quaretra.Network.Model.Entity;
using Ext.Event;
using UnityEngine;

#endregion

namespace Quaretra
{
    /// <summary>
    /// Every field and method of this class is static, so the whole program shares one reward map.
    /// </summary>
    public class ProvideControl
    {
        //
        //----------------------------------------------------------------------
        #region PROPERTY

        /// <summary>
        ///     접속 여부를 가집니다. 
        /// </summary>
        public static bool IsOpened { get; private set; }

        #endregion

        //
        //----------------------------------------------------------------------
        #region PREDICATE

        /// <summary>
        ///     접속합니다. 
        /// </summary>
        public static void Open()
        {
            // Closing first drops any previous map, so a second Open starts from an empty
            // dictionary instead of keeping earlier rewards.
            Close();

            IsOpened = true;
            Map = new Dictionary<string, Data> ();
        }

        /// <summary>
        ///     접속을 해제합니다. 
        /// </summary>
        public static void Close()
        {
            if(IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        /// <summary>
        ///     목록을 초기화합니다. 
        /// </summary>
        public static void Clear()
        {
            // Clear works even when the control is closed: it creates the map if needed but leaves
            // IsOpened alone, so GetData keeps returning null until Open is called.
            if(null == Map)
                Map = new Dictionary<string, Data> ();

            Map.Clear ();
        }

        /// <summary>
        ///     보상 목록을 가져옵니다. 
        /// </summary>
        /// <param name="tag">구분 용 태그정보.</param>
        public static Data GetData(string tag)
        {
            // This overload only reads: a missing tag gives null, and so does a closed control.
            // The tag must not be null, since a null key makes the dictionary lookup throw.
            if(IsOpened)
            {
                Data data = null;
                if(Map.TryGetValue (tag, out data))
                    return data;
            }

            return null;
        }

        /// <summary>
        ///     보상 목록을 가져옵니다. 
        /// </summary>
        /// <param name="provide">배분 개체 정보.</param>
        /// <param name="tag">구분 용 태그정보.</param>
        public static Data GetData(RecentProvide provide, string tag)
        {
            if(IsOpened)
            {
                // Get-or-create: the first request for a tag adds a fresh, zeroed Data under it,
                // so later calls with the same tag accumulate into the same object.
                Data data = GetData (tag);
                if(null == data)
                {
                    data = new Data ();
                    Map.Add (tag, data);
                }

                return data;
            }

            return null;
        }

        /// <summary>
        ///     보상 목록을 추가합니다. 
        /// </summary>
        /// <param name="provideList">보상 목록.</param>
        /// <param name="tag">구분 용 태그정보.</param>
        public static void AddRewards(List<RecentProvide> provideList, string tag = "all")
        {
            // A null list is ignored entirely, and LastProvideList keeps its previous value.
            if(null == provideList)
                return;

            // 최근에 획득한 보상 목록에 추가합니다. 
            LastProvideList = provideList;

            // Entries are recorded in list order under one tag, and null entries are skipped.
            // Example: on a freshly opened control, a FreeRuby entry with quantity 5 followed by
            // one with quantity 3 leaves FreeRuby at 8 under the tag "all".
            for(int i = 0; i < provideList.Count; ++i)
            {
                RecentProvide provide = provideList[i];
                if(null == provide)
                    continue;

                AddReward (provide, tag);
            }
        }

        /// <summary>
        ///     보상 목록을 초기화합니다. 
        /// </summary>
        /// <param name="provideList">보상 목록.</param>
        /// <param name="tag">구분 용 태그정보.</param>
        public static void ClearRewards(List<RecentProvide> provideList, string tag = "all")
        {
            if(null == provideList)
                return;

            // This zeroes the counters and empties the card and profile lists of the tag's Data,
            // creating an empty Data first if the tag is new; when the control is closed, GetData
            // returns null and nothing changes.
            Data data = GetData (null, tag);
            if(null != data)
            {
                data.CardPack.Clear ();
                data.CardSheet.Clear ();
                data.PaidRuby = 0;
                data.FreeRuby = 0;
                data.PaidDiamond = 0;
                data.FreeDiamond = 0;
                data.PaidRhythmPoint = 0;
                data.FreeRhythmPoint = 0;
                data.PaidHeadphone = 0;
                data.FreeHeadphone = 0;
                data.NicknameChanger = 0;
                data.PassTicket = 0;
                data.Profiles.Clear();
            }
        }

        /// <summary>
        ///     보상 목록을 추가합니다. 
        /// </summary>
        /// <param name="provide">배분 개체 정보.</param>
        /// <param name="tag">구분 용 태그정보.</param>
        public static void AddReward(RecentProvide provide, string tag = "all")
        {
            if(null == provide)
                return;

            // Nothing is recorded when the control is closed, because GetData then returns null.
            Data data = GetData (provide, tag);
            if(null != data)
            {
                // Categories with no case here fall through the switch and are ignored. Each
                // quantity is added as it is to the matching counter, so several entries of one
                // category sum up.
                switch(provide.item)
                {
                    //------------------------------
                    // 카드팩
                    //

                    case ItemCategory.CardPackNormal:
                    case ItemCategory.CardPackPremium:
                    case ItemCategory.CardPackRuby:
                    case ItemCategory.CardPackSign:
                    case ItemCategory.CardPackPrism:
                        // These five pack categories are the ones AddCardPack maps to a sprite
                        // index, so through this path each lands in CardPack as its own node.
                        data.AddCardPack (provide);

                        break;

                    //------------------------------
                    // 카드
                    //

                    case ItemCategory.CardPackSpecial:
                    case ItemCategory.CardPackC:
                    case ItemCategory.CardPackB:
                    case ItemCategory.CardPackA:
                    case ItemCategory.CardPackS:
                    case ItemCategory.CardPackR:
                    case ItemCategory.CardPackDesign:
                        // These card categories get no sprite index, and their cards are merged
                        // into the running CardSheet entry.
                        data.AddSpecialCard (provide);

                        break;


                    //------------------------------
                    // 루비
                    //

                    case ItemCategory.PaidRuby:     data.PaidRuby += provide.quantity; break;
                    case ItemCategory.FreeRuby:     data.FreeRuby += provide.quantity; break;


                    //------------------------------
                    // 다이아
                    //

                    case ItemCategory.PaidDiamond:  data.PaidDiamond += provide.quantity; break;
                    case ItemCategory.FreeDiamond:  data.FreeDiamond += provide.quantity; break;


                    //------------------------------
                    // 리듬포인트
                    //

                    case ItemCategory.PaidRhythmPoint:  data.PaidRhythmPoint += provide.quantity; break;
                    case ItemCategory.FreeRhythmPoint:  data.FreeRhythmPoint += provide.quantity; break;


                    //------------------------------
                    // 헤드폰
                    //

                    case ItemCategory.PaidHeadphone: data.PaidHeadphone += provide.quantity; break;
                    case ItemCategory.FreeHeadphone: data.FreeHeadphone += provide.quantity; break;

                    // 닉네임 변경권
                    case ItemCategory.NicknameChanger: data.NicknameChanger += provide.quantity; break;

                    // 패스권
                    case ItemCategory.PassTicket: data.PassTicket += provide.quantity; break;

                    // 경험치
                    case ItemCategory.Exp: data.Exp += provide.quantity; break;

                    //======================
                    // 프로필
                    //
                    case ItemCategory.Profile:
                        // Each Profile entry adds one ProfileRaw to Profiles, even when it carries
                        // no profile codes.
                        data.AddProfile(provide);
                     break;
                }
            }
        }

        #endregion

        //
        //----------------------------------------------------------------------
        #region INTERNAL

        //====================================================================================================
        #region 카드 구초체

        /// <summary>
        ///     카드 구초체입니다.
        /// </summary>
        public class CardRaw
        {
            /// <summary>
            /// Holds the converted card list; for the CardSheet entry built by ExtractCardSheet,
            /// this same list grows as later cards are appended to it.
            /// </summary>
            public List<Card> Cards;
            public ItemCategory ItemType;
            /// <summary>
            /// Set to -1 for loose cards and to 0 through 11 for a recognised pack, as assigned in
            /// AddCardPack.
            /// </summary>
            public int PackSpriteIndex;
        }

        #endregion
        //====================================================================================================
        //====================================================================================================
        #region 프로필 구초체

        /// <summary>
        ///     프로필 구초체입니다.
        /// </summary>
        public class ProfileRaw
        {
            /// <summary>
            /// Holds the profile codes taken from one reward entry.
            /// </summary>
            public List<int> Profiles;
        }

        #endregion

        #endregion

        //
        //----------------------------------------------------------------------
        #region 데이터

        /// <summary>
        ///     데이터입니다.
        /// </summary>
        public class Data
        {
            /// <summary>
            ///     카드팩 목록입니다.
            /// </summary>
            public LinkedList<CardRaw> CardPack;

            /// <summary>
            ///     카드 목록입니다.
            /// </summary>
            public LinkedList<CardRaw> CardSheet;

            /// <summary>
            ///     프로필 목록입니다.
            /// </summary>
            public LinkedList<ProfileRaw> Profiles;

            /// <summary>
            /// The counters start at zero in the constructor and are raised by AddReward. The Ruby,
            /// Diamond, RhythmPoint and Headphone properties add each paid and free pair; for
            /// example, PaidRuby 30 and FreeRuby 20 give Ruby 50.
            /// </summary>
            public int PaidRuby;
            public int FreeRuby;
            public int PaidDiamond;
            public int FreeDiamond;
            public int PaidRhythmPoint;
            public int FreeRhythmPoint;
            public int PaidHeadphone;
            public int FreeHeadphone;
            public int Exp;
            public int NicknameChanger;
            public int PassTicket;

            /// <summary>
            ///     생성자입니다.
            /// </summary>
            public Data()
            {
                // The three lists are created here so that the Add methods and ClearRewards can
                // use them without null checks.
                this.CardPack = new LinkedList<CardRaw>();
                this.CardSheet = new LinkedList<CardRaw>();
                this.Profiles = new LinkedList<ProfileRaw>();
                this.PaidRuby = 0;
                this.FreeRuby = 0;
                this.PaidDiamond = 0;
                this.FreeDiamond = 0;
                this.PaidRhythmPoint = 0;
                this.FreeRhythmPoint = 0;
                this.PaidHeadphone = 0;
                this.FreeHeadphone = 0;
                this.NicknameChanger = 0;
                this.PassTicket = 0;
                this.Exp = 0;
            }

            /// <summary>
            ///    유료 및 무료 루비 개수에 대한 정보입니다.
            /// </summary>
            public int Ruby { get { return this.PaidRuby + this.FreeRuby; } }

            /// <summary>
            ///    유료 및 무료 다이아 개수에 대한 정보입니다.
            /// </summary>
            public int Diamond { get { return this.PaidDiamond + this.FreeDiamond; } }

            /// <summary>
            ///    유료 및 무료 리듬포인트 개수에 대한 정보입니다.
            /// </summary>
            public int RhythmPoint { get { return this.PaidRhythmPoint + this.FreeRhythmPoint; } }

            /// <summary>
            ///    유료 및 무료 헤드폰 개수에 대한 정보입니다.
            /// </summary>
            public int Headphone { get { return this.PaidHeadphone + this.FreeHeadphone; } }

            /// <summary>
            ///     프로필 획득 정보를 추가합니다.
            /// </summary>
            /// <param name="provide"></param>
            public void AddProfile(RecentProvide provide)
            {
                if (null == provide)
                    return;

                // ToProfile may give null; in that case the ProfileRaw is still appended, with an
                // empty list.
                var profileEntity = provide.ToProfile();
                var profileRaw = new ProfileRaw();
                {
                    profileRaw.Profiles = new List<int>();

                    if (null != profileEntity)
                        for (var i = 0; i < profileEntity.Count; ++i)
                        {
                            var profile = profileEntity[i];
                            profileRaw.Profiles.Add(profile.profileCode);
                        }
                }
                this.Profiles.AddLast(profileRaw);
            }
            /// <summary>
            ///     카드팩 획득 정보를 추가합니다.
            /// </summary>
            /// <param name="provide"></param>
            public void AddCardPack(RecentProvide provide)
            {
                if(null == provide)
                    return;

                // A null or empty conversion records nothing and adds nothing to the inventory.
                List<Card> cardList = Card.ConvertCardList (provide);
                if(null != cardList && 0 < cardList.Count)
                {
                    // Cards go into the inventory as soon as they are converted, whichever list
                    // the record ends up in.
                    InventoryControl.AddCardList (cardList);
                    CardRaw raw = new CardRaw ();
                    {
                        raw.Cards = cardList;
                        raw.ItemType = provide.item;
                        raw.PackSpriteIndex = -1;

                        // The sprite index depends on category and quantity. Normal and Premium
                        // use 0 to 3, Sign and Ruby use 4 to 7, and Prism uses 8 to 11. Within
                        // each range, quantities 1, 10 and 20 take the first three slots and any
                        // other quantity takes the fourth. Example: CardPackSign with quantity 10
                        // gives 4 + 1 = 5, and CardPackPrism with quantity 5 gives 11.
                        if(ItemCategory.CardPackNormal == provide.item)
                        {
                            switch(provide.quantity)
                            {
                                case 1: raw.PackSpriteIndex = 0; break;
                                case 10: raw.PackSpriteIndex = 1; break;
                                case 20: raw.PackSpriteIndex = 2; break;
                                default: raw.PackSpriteIndex = 3; break;
                            }
                        }
                        else if(ItemCategory.CardPackSign == provide.item)
                        {
                            switch(provide.quantity)
                            {
                                case 1: raw.PackSpriteIndex = 4; break;
                                case 10: raw.PackSpriteIndex = 5; break;
                                case 20: raw.PackSpriteIndex = 6; break;
                                default: raw.PackSpriteIndex = 7; break;
                            }
                        }
                        else if(ItemCategory.CardPackPrism == provide.item)
                        {
                            switch(provide.quantity)
                            {
                                case 1: raw.PackSpriteIndex = 8; break;
                                case 10: raw.PackSpriteIndex = 9; break;
                                case 20: raw.PackSpriteIndex = 10; break;
                                default: raw.PackSpriteIndex = 11; break;
                            }
                        }
                        else if(ItemCategory.CardPackPremium == provide.item)
                        {
                            switch(provide.quantity)
                            {
                                case 1: raw.PackSpriteIndex = 0; break;
                                case 10: raw.PackSpriteIndex = 1; break;
                                case 20: raw.PackSpriteIndex = 2; break;
                                default: raw.PackSpriteIndex = 3; break;
                            }
                        }
                        else if(ItemCategory.CardPackRuby == provide.item)
                        {
                            switch(provide.quantity)
                            {
                                case 1: raw.PackSpriteIndex = 4; break;
                                case 10: raw.PackSpriteIndex = 5; break;
                                case 20: raw.PackSpriteIndex = 6; break;
                                default: raw.PackSpriteIndex = 7; break;
                            }
                        }
                    }
                    // A pack with an index is kept as its own node; any other category stays at -1
                    // and is merged into the card sheet.
                    if(-1 != raw.PackSpriteIndex)
                    {
                        this.CardPack.AddLast (raw);
                    }
                    else
                    {
                        ExtractCardSheet (raw);
                    }
                }
            }

            /// <summary>
            ///     스폐셜카드 획득 정보를 추가합니다.
            /// </summary>
            /// <param name="provide"></param>
            public void AddSpecialCard(RecentProvide provide)
            {
                if(null == provide)
                    return;

                // This uses the same conversion as AddCardPack, but the result never gets a sprite
                // index and always goes through ExtractCardSheet.
                List<Card> cardList = Card.ConvertCardList (provide);
                if(null != cardList && 0 < cardList.Count)
                {
                    InventoryControl.AddCardList (cardList);
                    CardRaw raw = new CardRaw ();
                    {
                        raw.Cards = cardList;
                        raw.ItemType = provide.item;
                        raw.PackSpriteIndex = -1;
                    }
                    ExtractCardSheet (raw);
                }
            }

            /// <summary>
            ///     스폐셜카드 획득 정보를 리스트에 추가합니다.
            /// </summary>
            /// <param name="provide"></param>
            public void AddSpecialCardInOrder(RecentProvide provide)
            {
                if (null == provide)
                    return;

                List<Card> cardList = Card.ConvertCardList(provide);
                if (null != cardList && 0 < cardList.Count)
                {
                    InventoryControl.AddCardList(cardList);
                    CardRaw raw = new CardRaw();
                    {
                        raw.Cards = cardList;
                        raw.ItemType = provide.item;
                        raw.PackSpriteIndex = -1;
                    }
                    // Unlike AddSpecialCard, each call appends its own CardSheet node, so the
                    // cards keep one entry per reward, in the order received.
                    CardSheet.AddLast(raw);
                }
            }

            /// <summary>
            ///     카드 획득 정보를 합산합니다.
            /// </summary>
            /// <param name="raw"></param>
            private void ExtractCardSheet(CardRaw raw)
            {
                List<Card>     cardList = null;
                // Only a call on an empty CardSheet adds a node. Later calls append their cards to
                // the last node's list, so that node keeps the ItemType of the record that created
                // it. Example: a reward of 2 cards followed by a reward of 3 leaves one node
                // holding 5 cards.
                LinkedListNode<CardRaw> node = this.CardSheet.Last;
                if(null != node)
                {
                    cardList = node.Value.Cards;
                    cardList.AddRange (raw.Cards);
                }
                else
                {
                    this.CardSheet.AddLast (raw);
                }
            }
        }

        #endregion
        //
        //----------------------------------------------------------------------
        #region MEMBER

        /// <summary>
        ///     구분 용 맵입니다. 
        /// </summary>
        public static Dictionary<string, Data> Map { get; private set; }

        /// <summary>
        ///     보상 목록입니다. 
        /// </summary>
        private static List<RecentProvide> LastProvideList = new List<RecentProvide> ();

        #endregion
    }
}
