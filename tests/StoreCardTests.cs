/*
 * JobTest resets the asset tables and the user when it is built. Its Connect starts the server
 * with the answers the sign-in steps need plus the fact's own answers, routes every finished
 * request through Deliver into Sent, and adds an Application object whose Startup, coroutine
 * manager and FileLoads drive the client on each frame. Dispose undoes this before the base class
 * cleans up. StoreCardTests builds a small catalog, signs in through the same requests the login
 * uses, then calls store, inventory, card and mission controls as the scenes do and checks
 * balances, grants and counters.
 */
using System;
using System.Collections.Generic;
using Quaretra;
using Quaretra.Network;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Model.Entity;
using Quaretra.Network.Storage;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Base of StoreCardTests and RuleJobTests: tables opened the way AssetControl opens them (JSON into
    /// Storage, tagged "Asset"), and the game's client driven by the frame loop (Startup -> SystemControl.Update ->
    /// NetworkControl.Update) against the server stand-in; every finished request is kept in Sent.
    /// </summary>
    public abstract class JobTest : GameTest
    {
        /// <summary>
        /// Requests are added in the order they finish, so the last entry is the most recent
        /// request.
        /// </summary>
        protected readonly List<Client.NetworkHandler> Sent = new List<Client.NetworkHandler>();

        protected JobTest()
        {
            // Disposing everything tagged as an asset drops the tables a previous fact opened.
            DisposeMap.DisposeAllByTag(AssetControl.DisposeTag);
            UserControl.Close();
        }

        /// <summary>A table as JSON with ' for ", opened as AssetControl.OpenStorage opens a downloaded one.</summary>
        protected static void Table<K, V>(string json, Storage<K, V>.GetKeyCallback getKey) where V : class
        {
            // The quotes are swapped before parsing. OpenStorage must return true, so a malformed
            // table fails the fact right here.
            Assert.True(AssetControl.OpenStorage(json.Replace('\'', '"'), getKey));
        }

        /// <summary>
        /// Starts the server stand-in with these answers ("Class.method": {...}, ' for ") after the ones the sign-in
        /// steps need, and a host object whose frames run the client.
        /// </summary>
        protected void Connect(string answers = "")
        {
            // The fact's answers are spliced in after a comma. They must be empty or begin with a
            // quoted key, and must not end with a comma.
            StartServer(("{'Schedule.getScheduleData':{'result':[]},'CardInventory.getCardList':{'result':[]}," +
                         "'CardBook.getList':{'result':{'albumPoint':0,'rewardCode':0,'card':[]}}," + answers + "}").Replace('\'', '"'));
            Client.endpoint = server.Url + "/api";
            Client.instance.stopAll();
            Client.registExceptionHandler(Deliver);
            var application = new GameObject("Application");
            application.AddComponent<Ext.Unity3D.CoroutineTaskManager>();
            // StartSceneType None keeps Startup from requesting a scene.
            application.AddComponent<Startup>().StartSceneType = SceneControl.SCENE_TYPE.None;
            application.AddComponent<FileLoads>();
        }

        // The part of SystemControl.Update that runs once the whole system is open (the tests don't open the
        // manifest check and the SDKs): file loads, e.g. the card images shown before a reward popup.
        class FileLoads : MonoBehaviour
        {
            void Update()
            {
                // File downloads only make progress while this is called each frame.
                Ext.Unity3D.Cdn.WWWFile.Update();
            }
        }

        void Deliver(Client.NetworkHandler handle)
        {
            Sent.Add(handle);
            // A request may have no callback. It is still recorded in Sent.
            if (handle.request.callback != null)
                handle.request.callback(handle);
        }

        protected static void Until(Func<bool> condition)
        {
            // The message names the cause when the frame limit passes first.
            Assert.True(RunUntil(condition), "not done within the frame limit");
        }

        public override void Dispose()
        {
            // Unregistering first stops further requests from landing in this instance's Sent
            // while the client shuts down.
            Client.unregistExceptionHandler(Deliver);
            Client.instance.stopAll();
            UserControl.Close();
            base.Dispose();
        }
    }

    // Game-currency purchases and card work: StoreControl buys, the inventory, card levels, mission counters.
    public class StoreCardTests : JobTest
    {
        // The card tables the card book, the inventory and the reward popups read, and two products on sale: code 1
        // for 100 free rhythm points (providable item 4), code 2 for 30 rubies.
        static void OpenCatalog()
        {
            Table<long, ProvidableItemData>("[{'code':4,'category':4},{'code':10,'category':10}]", v => v.code64);
            Table<short, AlbumData>("[{'code':1,'equipableSlot':1}]", v => v.code);
            Table<short, ThemeData>("[{'code':1}]", v => v.code);
            Table<short, ThemeTypeData>("[{'code':1}]", v => v.code);
            Table<short, ArtistData>("[{'code':1,'chartCode':1},{'code':2,'chartCode':1}]", v => v.code);
            Table<short, CardBookChartData>("[{'code':1}]", v => v.code);
            // Grade 2 (A) has normalAP 3 and signAP 7. These are the heart counts the card-pack
            // fact expects for a normal card and a sign card.
            Table<short, CardGradeData>("[{'code':0,'maxLevel':10},{'code':2,'maxLevel':30,'normalAP':3,'prizmAP':5,'signAP':7}]", v => v.code);
            Table<short, CardData>("[{'code':11,'albumID':1,'theme':1,'themeTypeLarge':1,'themeTypeSmall':1,'artistID':1}," +
                                   " {'code':12,'albumID':1,'theme':1,'themeTypeLarge':1,'themeTypeSmall':1,'artistID':2}," +
                                   " {'code':13,'albumID':1,'theme':1,'themeTypeLarge':1,'themeTypeSmall':1,'artistID':1,'type':1}]", v => v.code);
            // Both store tables are read from this same JSON: code 1 is paid with item 4, code 2
            // with item 10.
            const string products = "[{'code':1,'price':100,'quantity':1,'paymentType':4},{'code':2,'price':30,'quantity':10,'paymentType':10}]";
            Table<short, CardStoreData>(products, v => v.code);
            Table<short, RubyStoreData>(products, v => v.code);
            AlbumDataWrapper.Open();
            ThemeDataWrapper.Open();
            ThemeTypeDataWrapper.Open();
            ArtistDataWrapper.Open();
            CardBookChartDataWrapper.Open();
            CardGradeDataWrapper.Open();
            CardDataWrapper.Open();
            CardStoreDataWrapper.Open();
            RubyStoreDataWrapper.Open();
        }

        /// <summary>The login steps that give the account to the controls: user, schedule, notices, cards, card book
        /// (after OpenCatalog).</summary>
        static void SignIn(Player player)
        {
            UserControl.Open(player);
            int done = 0;
            // Each of the three answered steps adds 1000, so done reaches 3000 only when all three
            // succeed. LocalNoticeControl.Open takes no callback.
            ScheduleControl.GetSchedule(code => done += code);
            LocalNoticeControl.Open();
            // The inventory opens only after the card list has come back.
            InventoryControl.GetCardList(code => InventoryControl.Open(() => done += code));
            CardBookControl.GetList(player.objectId, (code, book) => done += code);
            Until(() => done == 3000);
        }

        static CardEntity CardOf(long objectId, short code, CardGrade grade, int level)
        {
            return new CardEntity { objectId = objectId, card = code, grade = grade, level = level };
        }

        [Fact]
        public void CardPackBoughtWithRhythmPointsPutsItsCardsAndBonusRubiesOnTheAccountAndCountsMissions()
        {
            OpenCatalog();
            Table<short, MissionData>("[{'code':1,'type':7},{'code':2,'type':8}]", v => v.code);
            MissionDataWrapper.Open();
            Table<short, ScheduleData>("[{'code':1,'conditionCode':1,'value':5,'uri':'ss://store'}," +
                                       " {'code':2,'conditionCode':2,'value':1,'uri':'ss://store'}]", v => v.code);
            ScheduleDataWrapper.Open();
            Connect("'Schedule.getScheduleData':{'result':[{'code':1,'progressId':100,'status':1,'progress':0}," +
                    "                                      {'code':2,'progressId':101,'status':1,'progress':0}]}," +
                    "'CardInventory.getCardList':{'result':[{'objectID':1,'cardID':11,'grade':0,'level':1}]}," +
                    "'Store.buyCardPack':{'result':[{'item':14,'quantity':1,'context':[{'objectID':900,'cardID':11,'grade':2,'level':1}]}," +
                    "                               {'item':10,'quantity':5}]}");
            // The player starts with 150 free rhythm points, enough for the 100-point pack.
            SignIn(new Player { objectId = 7, freeRhythmPoint = 150, favoriteCard = CardOf(1, 11, CardGrade.C, 1) });

            // What StoreScene.OnBuyCardPack does once the player confirms.
            int result = 0;
            bool shown = false;
            StoreControl.BuyCardPack(CardStoreDataWrapper.GetData(1), (code, provideList) =>
            {
                result = code;
                // Missions are counted only on success. The purchase popup is shown in either
                // case.
                if (code == 1000)
                    MissionControl.BuyCardPack();
                ViewControl.PlayPurchaseDonePopup(provideList, () => shown = true, false);
            });
            Until(() => shown);

            Assert.Equal(1000, result);
            // 150 − 100 leaves 50 rhythm points, and the bonus of item 10 × 5 becomes 5 free
            // rubies. The new card 900 has grade 2 (A) and joins card 1, making 2. Grade A's
            // normalAP gives 3 hearts. Mission 1 (target 5) stands at 1, and mission 2 (target 1)
            // is full and awaits its reward.
            Assert.Equal(50, UserControl.RhythmPoint);
            Assert.Equal(5, UserControl.FreeRuby);
            Assert.Equal(CardGrade.A, InventoryControl.GetCard(900).Grade);
            Assert.Equal(2, InventoryControl.CardCount);
            Assert.Equal(3, CardBookControl.CardBook.Heart);
            Assert.Equal(1, ScheduleControl.Map[100].Value);
            Assert.Equal(ScheduleStatus.BEFORE_REWARD, ScheduleControl.Map[101].Status);

            // A sign card earns the grade's signature hearts.
            int registered = 0;
            CardBookControl.Regist(new Card(CardOf(901, 13, CardGrade.A, 1)), code => registered = code);
            Until(() => registered != 0);
            // Card 13 has type 1, the sign card, so grade A's signAP of 7 is added to the 3 hearts
            // already there.
            Assert.Equal(3 + 7, CardBookControl.CardBook.Heart);
        }

        [Fact]
        public void InOrderRewardsCreditEachGrantOnceEvenAfterAnExpEntry()
        {
            OpenCatalog();
            Table<short, UserLevelData>("[{'code':1,'exp':1000,'expAccrue':0}]", v => v.code);
            UserLevelDataWrapper.Open();
            Connect();
            SignIn(new Player { objectId = 7, favoriteCard = CardOf(1, 11, CardGrade.C, 1) });
            var list = new List<RecentProvide> {
                new RecentProvide { item = ItemCategory.NicknameChanger, quantity = 1 },
                new RecentProvide { item = ItemCategory.NicknameChanger, quantity = 1 },
                new RecentProvide { item = ItemCategory.PassTicket, quantity = 1 },
                new RecentProvide { item = ItemCategory.PassTicket, quantity = 1 },
                new RecentProvide { item = ItemCategory.Exp, quantity = 10 },
                new RecentProvide { item = ItemCategory.Exp, quantity = 10 },
                new RecentProvide { item = ItemCategory.FreeRuby, quantity = 5 },
                new RecentProvide { item = ItemCategory.FreeRuby, quantity = 5 } };
            bool shown = false;

            // What a store purchase shows: one popup per grant, each credited when it closes.
            ViewControl.PlayPurchaseDonePopup(list, () => shown = true, true);
            Until(() => shown);

            // The grants come in pairs: 2 nickname changers, 2 pass tickets, 5 + 5 free rubies and
            // 10 + 10 exp. Each entry is credited exactly once, including those after the exp
            // entries.
            Assert.Equal((2, 2, 10, 20), (UserControl.NicknameChanger, UserControl.PassTicket, UserControl.FreeRuby, UserControl.AccrueExp));
        }

        [Fact]
        public void BuyIsRefusedBeforeAnyRequestWhenTheBalanceIsShortAndChangesNothingWhenTheServerRefuses()
        {
            OpenCatalog();
            Connect("'Store.buyRubyStore':{'code':-6007}");
            SignIn(new Player { objectId = 7, freeRuby = 20, favoriteCard = CardOf(1, 11, CardGrade.C, 1) });
            RubyStoreDataWrapper.Data thirtyRubies = RubyStoreDataWrapper.GetData(2);
            int result = 0;
            List<RecentProvide> provided = null;

            // Twenty free rubies can't pay 30, so the purchase is refused with NOT_ENOUGH_RUBY
            // before any Store request is sent.
            StoreControl.BuyRuby(thirtyRubies, (code, provideList) => result = code);
            Assert.Equal(ResponseCode.NOT_ENOUGH_RUBY, result);
            Assert.DoesNotContain(Sent, handle => handle.request.clazz == "Store");

            // Twenty free plus 15 paid rubies make 35, so the request goes out. The server refuses
            // it with -6007, the provide list is null and the balance stays at 35.
            UserControl.PaidRuby = 15;
            result = 0;
            StoreControl.BuyRuby(thirtyRubies, (code, provideList) => { result = code; provided = provideList; });
            Until(() => result != 0);
            Assert.Equal(-6007, result);
            Assert.Null(provided);
            Assert.Equal(35, UserControl.Ruby);
            Client.NetworkHandler sent = Sent[Sent.Count - 1];
            // The request names buyRubyStore with the product code 2, as a short, for its first
            // parameter.
            Assert.Equal(("buyRubyStore", (object)(short)2), (sent.request.method, sent.request.paramz[0]));
        }

        [Fact]
        public void InventoryAddsAndRemovesByObjectIdAndItsBestCardIsTheHighestGradeThenLevel()
        {
            OpenCatalog();
            Connect("'CardInventory.getCardList':{'result':[{'objectID':1,'cardID':11,'grade':0,'level':9}," +
                    "                                       {'objectID':2,'cardID':11,'grade':2,'level':1}]}");
            SignIn(new Player { objectId = 7, favoriteCard = CardOf(1, 11, CardGrade.C, 9) });
            // Card 2, grade 2 at level 1, beats card 1, grade 0 at level 9, so grade is compared
            // before level.
            Assert.Equal(2, InventoryControl.GetBestCard().ObjectId);

            var higherLevel = new Card(CardOf(3, 12, CardGrade.A, 5));
            // The new card ties card 2 on grade A but has level 5, so it becomes the best card. It
            // is also marked new.
            InventoryControl.AddCard(higherLevel);
            Assert.True(higherLevel.IsNew && InventoryControl.IsNewMark);
            Assert.Same(higherLevel, InventoryControl.GetBestCard());

            InventoryControl.RemoveCard(higherLevel);
            // The second removal changes nothing: the count is back to 2 and card 2 is the best
            // card again.
            InventoryControl.RemoveCard(higherLevel);
            Assert.Equal(2, InventoryControl.CardCount);
            Assert.Equal(2, InventoryControl.GetBestCard().ObjectId);

            // The auto-select filter: any nonzero flag is on, a nonzero level means every level.
            InventoryControl.AutoOptionSetting(3, 0, 2, 5);
            Assert.Equal((3, false, true, 99), (InventoryControl.MaxGrade, InventoryControl.IsQuality, InventoryControl.IsLimited, InventoryControl.MaxLevel));
            InventoryControl.AutoSelectDefault();
            Assert.Equal((0, false, false, 1), (InventoryControl.MaxGrade, InventoryControl.IsQuality, InventoryControl.IsLimited, InventoryControl.MaxLevel));
        }

        [Fact]
        public void MaterialExpMovesTheCardToTheLevelWhoseExpSpanHoldsTheNewTotal()
        {
            OpenCatalog();
            // Grade A: level 1 from 0 (100 to go), level 2 from 100 (150 to go), level 3 from 250 (the top); a grade C
            // level 1 card gives 60 as material.
            Table<short, CardBalanceData>("[{'code':1,'grade':2,'level':1,'cardExp':100,'cardAccrueExp':0,'score':10}," +
                                          " {'code':2,'grade':2,'level':2,'cardExp':150,'cardAccrueExp':100,'score':20}," +
                                          " {'code':3,'grade':2,'level':3,'cardExp':0,'cardAccrueExp':250,'score':30}," +
                                          " {'code':4,'grade':0,'level':1,'cardExp':40,'cardAccrueExp':0,'materialExp':60}]", v => v.code);
            CardBalanceDataWrapper.Open();
            var card = new Card(CardOf(1, 11, CardGrade.A, 1));
            var sameArtist = new Card(CardOf(2, 11, CardGrade.C, 1));
            var otherArtist = new Card(CardOf(3, 12, CardGrade.C, 1));

            // Cumulative exp runs 0, 90, 156 (100 + 56) and 276 (250 + 26). The same 60 material
            // exp therefore added 90, then 66, then 120, depending on the intensify type and the
            // artist. The level is the row whose span holds the total, and Score follows that row.
            card.AddExp(otherArtist, CardIntensifyType.PERFECT);
            Assert.Equal((1, 90, 10), (card.Level, card.Exp, card.Score));
            card.AddExp(sameArtist, CardIntensifyType.GOOD);
            Assert.Equal((2, 56, 150), (card.Level, card.Exp, card.MaxExp));
            card.AddExp(otherArtist, CardIntensifyType.SUPER_PERFECT);
            Assert.Equal((3, 26, 30), (card.Level, card.Exp, card.Score));

            // 249 is still inside level 2's span, while 250 starts level 3. Grade B has no rows,
            // so the lookup gives null.
            Assert.Equal(2, CardBalanceDataWrapper.GetDataWithAccrueExp(CardGrade.A, 249).Level);
            Assert.Equal(3, CardBalanceDataWrapper.GetDataWithAccrueExp(CardGrade.A, 250).Level);
            Assert.Null(CardBalanceDataWrapper.GetDataWithAccrueExp(CardGrade.B, 0));
        }

        [Fact]
        public void AScheduleWithoutALinkStillLeavesEveryScheduleListed()
        {
            Table<short, ScheduleData>("[{'code':1,'uri':''},{'code':2,'uri':'ss://store'}]", v => v.code);
            ScheduleDataWrapper.Open();

            // An empty uri gives a null Uri, yet the schedule still appears in DisplayList.
            Assert.Null(ScheduleDataWrapper.GetData(1).Uri);
            Assert.Equal("store", ScheduleDataWrapper.GetData(2).Uri.Host);
            Assert.Equal(2, ScheduleDataWrapper.DisplayList.Count);
        }

        [Fact]
        public void MissionConditionsDecideWhatEachEventAddsAndAFullCounterAwaitsItsReward()
        {
            OpenCatalog();
            // Inside the C# string, \\' becomes \', and after the quote swap it becomes \". So
            // each conditionScript holds JSON text such as {"upgrade":3}.
            Table<short, MissionData>("[{'code':1,'type':3,'conditionScript':'{\\'upgrade\\':3}'}," +
                                      " {'code':2,'type':20,'conditionScript':'{\\'grade\\':2}'}," +
                                      " {'code':3,'type':5,'conditionScript':'{\\'levelupchance\\':1}'}," +
                                      " {'code':4,'type':6}]", v => v.code);
            MissionDataWrapper.Open();
            Table<short, ScheduleData>("[{'code':1,'conditionCode':1,'value':2,'uri':'ss://mission'}," +
                                       " {'code':2,'conditionCode':2,'value':9,'uri':'ss://mission'}," +
                                       " {'code':3,'conditionCode':3,'value':9,'uri':'ss://mission'}," +
                                       " {'code':4,'conditionCode':4,'value':9,'uri':'ss://mission'}]", v => v.code);
            ScheduleDataWrapper.Open();
            LocalNoticeControl.Open();
            // As Schedule.getScheduleData answers: the last one is not paid for yet.
            ScheduleControl.Open(Newtonsoft.Json.Linq.JArray.Parse(
                "[{'code':1,'progressId':1,'status':1,'progress':0},{'code':2,'progressId':2,'status':1,'progress':0}," +
                " {'code':3,'progressId':3,'status':1,'progress':0},{'code':4,'progressId':4,'status':1,'progress':0}," +
                " {'code':4,'progressId':5,'status':0,'progress':0}]"));

            // An upgrade to A adds nothing to mission 1, while one to S adds 1.
            MissionControl.CardUpgrade(CardGrade.A);
            MissionControl.CardUpgrade(CardGrade.S);
            Assert.Equal(1, ScheduleControl.Map[1].Value);
            MissionControl.CardUpgrade(CardGrade.S);
            MissionControl.CardUpgrade(CardGrade.S);
            MissionControl.GetCard_Achievement(new List<Card> { new Card(CardOf(1, 11, CardGrade.C, 1)),
                                                                new Card(CardOf(2, 11, CardGrade.A, 1)),
                                                                new Card(CardOf(3, 11, CardGrade.R, 1)) }, false);
            MissionControl.CardLevelup(3, new[] { 0, 1, 2 });

            // Two more upgrades to S stop at the target of 2. The mission turns to BEFORE_REWARD
            // and raises a single local notice.
            Assert.Equal((2, ScheduleStatus.BEFORE_REWARD), (ScheduleControl.Map[1].Value, ScheduleControl.Map[1].Status));
            Assert.Single(LocalNoticeControl.LocalNotices);
            // Two of the three cards meet mission 2's grade condition. The level-up call adds 2 to
            // mission 3 and 3 to mission 4, which has no condition.
            Assert.Equal(2, ScheduleControl.Map[2].Value);
            Assert.Equal(2, ScheduleControl.Map[3].Value);
            Assert.Equal(3, ScheduleControl.Map[4].Value);
            // Progress 5 has status 0, so none of the events reach it.
            Assert.Equal(0, ScheduleControl.Map[5].Value);
        }

        [Fact]
        public void CardPackListDuringTheAdCoolTimeKeepsEveryPackWhenNoneHasTheAdCode()
        {
            OpenCatalog();
            // The CARDPACK1 ad (type 6) is on and its cool time runs until 2100; no pack has the ad's code (600).
            Connect("'Promotion.getAdminInfo':{'result':[{'code':6,'isEnable':true,'dateTime':4102444800000,'coolTimeHour':1}]}");
            // A completion code is awaited, so the ad info is in place before the pack list is
            // built.
            int? code = null;
            ADControl.GetAdminInfo(c => code = c);
            Until(() => code.HasValue);

            StoreControl.UpdateCardpackList();

            // Both packs stay in the list, in code order.
            Assert.Equal(new short[] { 1, 2 }, StoreControl.CardPackList.ConvertAll(d => d.Code));
        }

        [Fact]
        public void TheConditionStoreTickedForTodayStaysClosedForTheRestOfTheLocalDayEastOfUtc()
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            // The process time zone is set to UTC+9, and the cache is cleared so DateTime.Now
            // follows it. The finally block restores both.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                // What ConditionStorePresenter does when its popup closes with "today" ticked.
                StoreControl.CheckConditionStoreTime = DateTime.Now.Date;
                // With today's local date stored as the tick, the condition store stays closed.
                Assert.False(StoreControl.IsAvailableConditionStore);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
