using System.Collections.Generic;
using System.Reflection;
using com.adjust.sdk;
using Ext.Unity3D;
using Quaretra;
using Quaretra.Network;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Model.Entity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    // The game's jobs that run through the SDK stand-ins: tracking, in-app purchase, sign-in.
    public class SdkJobTests : GameTest
    {
        /// <summary>
        /// The pack, the billing price and the PlayerPrefs entry read after a purchase all use this
        /// sku.
        /// </summary>
        const string Sku = "ssb.unknown_diamond_100";

        static DiamondStoreDataWrapper.Data Pack()
        {
            return new DiamondStoreDataWrapper.Data(new DiamondStoreData
            {
                code = 3, sku = Sku, price = 980, currencyCode = "JPY", analyticsPrice = 9.8, analyticsData = "diamond_100",
            });
        }

        // The store as the game has it after a fresh start: SSP opened with the pack's sku and initialized against the
        // billing stand-in, the client pointed at the server stand-in, and the task runner in place.
        void OpenStore(string apiJson)
        {
            StandInStore.Reset();
            // Clears the private static instance, so SSP.Open builds a new one instead of reusing
            // one initialized by an earlier fact.
            typeof(SSP).GetField("_instace", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            StandInStore.SetPrice(Sku, "¥980", 980m, "JPY");
            new GameObject("Application").AddComponent<CoroutineTaskManager>();

            Client.endpoint = StartServer(apiJson).Url + "/api";
            Client.isCryption = false;
            // stopAll drops requests left by an earlier fact, and pause(false) resumes a client
            // that an error left paused.
            Client.instance.stopAll();
            Client.instance.pause(false);
            Client.NetworkHandler.updateDisposeEnabled = true;
            ApiExceptControl.Open();

            SSP.Open();
            SSP.PushSku(Sku, 980);
            bool? failed = null;
            // The callback's flag is true on an exception. Initialization must finish without one
            // and leave IAP enabled.
            SSP.InAppInitialize(20f, isExcept => failed = isExcept);
            Assert.False(failed);
            Assert.True(StoreControl.IAP_Enabled);
        }

        // Runs frames with the network client driven as SystemControl.Update does.
        static bool Pump(System.Func<bool> done)
        {
            return RunUntil(() =>
            {
                // NetworkControl.Update runs on every frame polled, because no running system
                // drives the client here.
                NetworkControl.Update();
                return done();
            });
        }

        /// <summary>
        /// Holds the callback arguments the facts check; the other arguments are not kept.
        /// </summary>
        class Outcome
        {
            public StoreControl.IAP_RESULT result;
            public List<RecentProvide> provideList;
            public short[] events;
            public string transactionId;
            public string purchaseData;
        }

        static Outcome BuyDiamond()
        {
            Outcome outcome = null;
            StoreControl.BuyDiamond(Pack(), (result, responseCode, provideList, events, transactionId, skuDetail, purchaseData, dataSignature) =>
                outcome = new Outcome { result = result, provideList = provideList, events = events, transactionId = transactionId, purchaseData = purchaseData });
            Assert.True(Pump(() => outcome != null));
            return outcome;
        }

        [Fact]
        public void DiamondPurchaseIsTrackedWithThePacksRevenueAndCurrency()
        {
            // The recorded calls are cleared first, so Assert.Single sees only this purchase's
            // event.
            Adjust.Calls.Clear();
            DiamondStoreDataWrapper.Data data = Pack();

            // As the diamond store does once a purchase went through.
            TrackingControl.TrackPurchase(data.Sku, data.AnalyticsData, data.CurrencyCode, data.AnalyticsPrice, 1, "GPA.1", "", "{}", "sig", TrackingControl.AdjustEvent.Dia_Store);

            var call = Assert.Single(Adjust.Calls);
            var e = Assert.IsType<AdjustEvent>(call.Arguments[0]);
            // The pack's analyticsData diamond_100 selects the event token. The revenue is
            // analyticsPrice (9.8), not the price of 980.
            Assert.Equal(TrackingControl.Event_Id_Diamond_100, e.eventToken);
            Assert.Equal(9.8, e.revenue);
            Assert.Equal("JPY", e.currency);
            Assert.Equal("GPA.1", e.transactionId);
        }

        [Fact]
        public void RealMoneyPurchaseEndsUnpaidAndIsReportedAsFailed()
        {
            OpenStore("{\"Store.buyDiamondBegin\":{\"code\":1000,\"result\":77}}");

            Outcome outcome = BuyDiamond();

            Assert.Equal(StoreControl.IAP_RESULT.Except, outcome.result);
            Assert.Equal(new[] { Sku }, StandInStore.InitiatedPurchases);
            Assert.Empty(StandInStore.ConfirmedTransactions);
            Assert.False(SSP.IsRunning);
        }

        [Theory]
        [InlineData(1000, StoreControl.IAP_RESULT.Ok)]
        [InlineData(-6009, StoreControl.IAP_RESULT.AlreadyReceived)]
        public void PaidPurchaseIsConfirmedOnlyWhenTheServerAcceptsTheReceipt(int checkCode, StoreControl.IAP_RESULT expected)
        {
            // The check step answers with the code from the theory data plus one event (5) and a
            // grant of 100 of item 1. -6009 is the code expected to map to AlreadyReceived.
            OpenStore("{\"Store.buyDiamondBegin\":{\"code\":1000,\"result\":77},"
                + "\"Store.buyDiamondCheck\":{\"code\":" + checkCode + ",\"result\":{\"effectedEvent\":[5],"
                + "\"recentProvidedList\":[{\"tag\":\"dia\",\"item\":1,\"quantity\":100}]}}}");
            // The receipt's Payload is expected back as purchaseData, and GPA.7 as the transaction
            // id.
            StandInStore.PayNextPurchase("GPA.7", "{\"Store\":\"GooglePlay\",\"TransactionID\":\"GPA.7\",\"Payload\":\"order-7\"}");

            Outcome outcome = BuyDiamond();

            Assert.Equal(expected, outcome.result);
            Assert.Equal("GPA.7", outcome.transactionId);
            Assert.Equal("order-7", outcome.purchaseData);
            // The begin step's result 77 is saved as a string under the sku.
            Assert.Equal("77", PlayerPrefs.GetString(Sku));
            Assert.False(SSP.IsUncompletedProduct);
            // The transaction is confirmed only on Ok. AlreadyReceived leaves it unconfirmed with
            // an empty, non-null provide list.
            if (expected == StoreControl.IAP_RESULT.Ok)
            {
                Assert.Equal(new[] { "GPA.7" }, StandInStore.ConfirmedTransactions);
                Assert.Equal(100, Assert.Single(outcome.provideList).quantity);
                Assert.Equal(new short[] { 5 }, outcome.events);
            }
            else
            {
                Assert.Empty(StandInStore.ConfirmedTransactions);
                Assert.Empty(outcome.provideList);
            }
        }

        [Theory]
        [InlineData(false, true)]  // the dialog: the stand-in reports it cancelled
        [InlineData(true, false)]  // silent sign-in: the stand-in reports a failure
        public void GoogleSignInEndsNotSignedIn(bool isSilent, bool userCancel)
        {
            AccountControl.Open();
            AccountControl.SignInResult answer = null;
            AccountControl.SignIn(PlatformChannel.GOOGLE, isSilent, result => answer = result);

            Assert.True(RunUntil(() => answer != null, 600));
            Assert.False(answer.IsSuccess());
            Assert.Equal(userCancel, answer.IsUserCancel());
            Assert.False(AccountControl.IsSignIn(PlatformChannel.GOOGLE));
        }
    }
}
