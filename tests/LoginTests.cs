using System;
using Newtonsoft.Json.Linq;
using Quaretra;
using Quaretra.Network.Model.Entity;
using Xunit;
using Client = Quaretra.Network.Client;

namespace Tests
{
    // LoginControl: sign-up, auto login and the login chain against the game server stand-in, after the master data.
    public class LoginTests : AssetTest
    {
        const string Api = "https://api.example/v1";

        // What a new guest's server answers: the login object with its access token, and every chain step.
        static JObject Answers()
        {
            var card = new JObject { ["objectID"] = 9001, ["cardID"] = 11, ["grade"] = 0, ["level"] = 1 };
            var user = new JObject { ["objectID"] = 5001, ["nickname"] = "tester", ["level"] = 1, ["language"] = 0, ["tutorialStep"] = -1, ["mainCard"] = card };
            return new JObject
            {
                ["Account.createAuthentication"] = new JObject { ["result"] = new JObject { ["userObjectID"] = 5001, ["provider"] = 0, ["userID"] = "guest-1", ["localPassword"] = "pw-1" } },
                ["Account.login"] = new JObject
                {
                    ["result"] = new JObject { ["user"] = user, ["nickname"] = "tester", ["createdAt"] = 1767225600000, ["sns"] = -1, ["authObjectID"] = 77, ["myStoreLastEnterTime"] = "" },
                    ["invoke"] = new JArray(new JObject { ["method"] = "refreshAccessToken", ["params"] = new JArray("token-1") }),
                },
                ["MyRoom.getAchievements"] = new JObject { ["result"] = new JArray() },
                ["Schedule.getScheduleData"] = new JObject { ["result"] = new JArray() },
                ["CardInventory.getCardList"] = new JObject { ["result"] = new JArray(card) },
                ["CardBook.getList"] = new JObject { ["result"] = new JObject { ["albumPoint"] = 0, ["rewardCode"] = 1, ["card"] = new JArray() } },
                ["Store.getBuyCount"] = new JObject { ["result"] = new JArray() },
                ["Store.getPopupStoreBuyCount"] = new JObject { ["result"] = new JArray() },
                ["Promotion.getNoticePopupData"] = new JObject { ["result"] = new JArray() },
            };
        }

        // The master data the chain reads, opened as the title scene opens it; then what the boot gives: the built-in
        // language (the user's, so the chain skips changeLanguage) and the API address of the manifest.
        void Start(JObject answers)
        {
            StartServer(answers.ToString());
            // The user's card and what the card book joins it to: grade, artist (with its chart), album and theme.
            ServeAssets(1,
                ("userleveldata", 1, new[] { new { code = 1 } }),
                ("artistdata", 1, new[] { new { code = 2, chartCode = 3 } }),
                ("albumdata", 1, new[] { new { code = 4, equipableSlot = 1 } }),
                ("themedata", 1, new[] { new { code = 5 } }),
                ("cardalbumchartdata", 1, new[] { new { code = 3 } }),
                ("cardgradedata", 1, new[] { new { code = 0 } }),
                ("cardalbumrewarddata", 1, new[] { new { code = 1 } }),
                ("carddata", 1, new[] { new { code = 11, artistID = 2, albumID = 4, theme = 5 } }));
            Assert.Equal(AssetControl.STATE.Done, OpenAssets()[^1]);
            LocaleControl.LanguageBuiltInType = Language.Korean;
            Client.endpoint = Api;
        }

        static int Run(Action<Action<int>> call)
        {
            int? result = null;
            call(code => result = code);
            Assert.True(RunUntil(() => result.HasValue));
            return result.Value;
        }

        static int LoginAuto()
        {
            return Run(done => LoginControl.LoginAuto((code, list) => done(code)));
        }

        [Fact]
        public void GuestSignsUpAndLogsInThroughTheWholeChain()
        {
            Start(Answers());
            Assert.Equal(-1000, LoginAuto());

            Assert.Equal(1000, Run(done => LoginControl.SignUp(0, done)));
            Assert.Equal("guest-1", LoginControl.AccountCode);

            Assert.Equal(1000, LoginAuto());
            Assert.True(LoginControl.IsLogined);
            Assert.Equal("tester", UserControl.Me.nickname);
            Assert.Equal(5001, UserControl.ObjectId);
            Assert.Equal("token-1", Client.accessToken);
            Assert.Equal(77, LoginControl.AuthObjectId);
            Assert.Equal(11, InventoryControl.CardMap[9001].Code);
            // The card book steps fetched the book and registered the user's card in it.
            Assert.Equal(1, CardBookControl.CardBook.GetCardCount());
        }

        [Fact]
        public void ALoginWithNoChannelSigningInKeepsTheSavedChannel()
        {
            Start(Answers());
            LoginControl.SetupAccount(AuthProvider.TEMP, "guest-1", "pw-1");
            AccountControl.ChangeSaveAccountChannel(PlatformChannel.GUEST);
            AccountControl.TempChannel = PlatformChannel.NONE;

            Assert.Equal(1000, LoginAuto());
            Assert.Equal(PlatformChannel.GUEST, AccountControl.SaveAccountChannel);
        }

        [Theory]
        [InlineData("Account.login", -3001, -3001, false)]            // invalid account: auto login forgets it
        [InlineData("Account.login", -5002, -5002, false)]            // birth date not accepted: forgotten too
        [InlineData("Account.login", -3002, -3002, true)]             // terms changed: kept for the next try
        [InlineData("Account.login", -5000, -1000, true)]             // any other code becomes -1000
        [InlineData("Schedule.getScheduleData", -3001, -1000, true)]  // a failing chain step ends it with -1000
        public void AFailureEndsTheLoginWithTheCodeLoginControlGivesIt(string call, int code, int result, bool kept)
        {
            var answers = Answers();
            answers[call] = new JObject { ["code"] = code };
            Start(answers);
            LoginControl.SetupAccount(AuthProvider.TEMP, "guest-1", "pw-1");

            Assert.Equal(result, LoginAuto());
            Assert.Equal(kept, LoginControl.IsAccountExists);
        }

        [Fact]
        public void TermsAreCutAtTheFirstNewlineOfTheMiddleThirdAndOfTheLastThird()
        {
            StartServer();
            // 75 characters: the middle third (25..49) has its newline at 45, the last third (50..74) at 60.
            string first = new string('a', 45), second = new string('b', 14), third = new string('c', 14);
            string url = ServeFile("terms.example", "kr.txt", first + "\n" + second + "\n" + third);
            Assert.True(AssetControl.OpenStorage<long, Quaretra.Network.Model.Asset.GameConfigData>(
                new JArray(new JObject { ["code"] = (long)GameConfig.TRM_KR_URL, ["stringValue"] = url }).ToString(), v => v.code64));
            LocaleControl.LanguageBuiltInType = Language.Korean;

            string[] terms = null;
            new TermsAndPolicyPresenter().GetTerms((t1, t2, t3) => terms = new[] { t1, t2, t3 });
            Assert.True(RunUntil(() => terms != null));

            Assert.Equal(new[] { first, second, third }, terms);
        }
    }
}
