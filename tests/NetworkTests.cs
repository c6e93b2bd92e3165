using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ext;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Newtonsoft.Json.Linq;
using Quaretra;
using Quaretra.Network;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using Quaretra.Network.Storage;
using StandInServer;
using UnityEngine;
using Xunit;
using NetworkHandler = Quaretra.Network.Client.NetworkHandler;

namespace Tests
{
    // The network layer: the client against the server stand-in on loopback, server discovery, time sync,
    // ApiExceptControl's routing of error codes, timeouts and HTTP failures, and the Storage rules.
    public class NetworkTests : GameTest
    {
        /// <summary>
        /// Set as the endpoint by the constructor and served as the manifest's "api" value, so the
        /// discovery test can check that the endpoint was copied from it.
        /// </summary>
        const string Api = "https://api.game.example/";

        /// <summary>
        /// A successful login whose invoke list asks the client to run refreshAccessToken with
        /// "new-token". The tests check that the token, user object 77 and auth object 501 land in
        /// the client.
        /// </summary>
        static readonly string LoginAnswer = @"{ ""code"": 1000,
            ""result"": { ""user"": { ""objectID"": 77 }, ""nickname"": ""nick"", ""createdAt"": 1700000000000, ""sns"": -1,
                          ""authObjectID"": 501, ""myStoreLastEnterTime"": """" },
            ""invoke"": [ { ""method"": ""refreshAccessToken"", ""params"": [ ""new-token"" ] } ] }";

        Server second;
        /// <summary>
        /// A listener that accepts and never answers, made only for the timeout case.
        /// </summary>
        TcpListener silent;

        /// <summary>
        /// xUnit builds one instance per test, so this resets the static client state before each
        /// test.
        /// </summary>
        public NetworkTests()
        {
            Client.instance.stopAll();
            Client.instance.pause(false);
            NetworkHandler.updateDisposeEnabled = true;
            // The expired-token test waits for this static to read -3000, so a value left by an
            // earlier test would end that wait at once.
            NetworkHandler.lastErrorCode = 0;
            Client.endpoint = Api;
            Client.accessToken = null;
            UserControl.Close();
            // Opens the error-code routing the tests below rely on; Dispose closes it again.
            ApiExceptControl.Open();
        }

        public override void Dispose()
        {
            NetworkControl.Close();
            // A served cut-line outlives the test (AssetControl.Open ends at once below it).
            VersionControl.SetCutlineVersion(VersionControl.VersionString, VersionControl.VersionString);
            ApiExceptControl.Close();
            UserControl.Close();
            Client.instance.stopAll();
            if (second != null)
                second.Stop();
            if (silent != null)
                silent.Stop();
            base.Dispose();
        }

        // One frame of the program: the engine, then what SystemControl.Update runs for the network (the client, the
        // clock, file loads).
        static bool Frames(Func<bool> until, float deltaTime = 1f / 60f, int maxFrames = 1200)
        {
            // The condition is checked before each frame, so one that already holds runs no frame.
            // At the default 1/60 s, 1200 frames are 20 s of game time.
            for (int i = 0; i < maxFrames && !until(); ++i)
            {
                EngineLoop.RunFrame(deltaTime);
                NetworkControl.Update();
                TimeControl.Update();
                WWWFile.Update();
                Thread.Sleep(1);
            }
            return until();
        }

        /// <summary>
        /// Binding port 0 lets the system pick an unused port, which is read back and released for
        /// the test to use.
        /// </summary>
        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void CreateAuthenticationThenLoginSetsTheTokenBeforeTheCallback()
        {
            StartServer(@"{ ""Account.createAuthentication"": { ""code"": 1000,
                ""result"": { ""userObjectID"": 501, ""provider"": 0, ""userID"": ""u-501"", ""localPassword"": ""pw"" } },
                ""Account.login"": " + LoginAnswer + " }");

            Authentication auth = null;
            Player player = null;
            long authObjectId = 0;
            string tokenInCallback = null;
            // Login is sent only from inside the createAuthentication callback, with the provider,
            // user ID and password that call returned.
            AccountCommand.createAuthentication((handle, result) =>
            {
                auth = result;
                AccountCommand.login((h, p, id) =>
                {
                    // Read inside the callback, so the test proves the invoked refreshAccessToken
                    // ran before the caller was told.
                    tokenInCallback = Client.accessToken;
                    player = p;
                    authObjectId = id;
                }, result.provider, result.userID, result.localPassword, Device.ANDROID, true);
            });

            Assert.True(Frames(() => player != null));
            Assert.Equal("u-501", auth.userID);
            Assert.Equal("pw", auth.localPassword);
            Assert.Equal("new-token", tokenInCallback);
            Assert.Equal(77, player.objectId);
            Assert.Equal("nick", player.nickname);
            Assert.Equal(501, authObjectId);
            Assert.Equal(77, Client.userObjectId);
        }

        [Theory]
        [InlineData(null, null, NetworkControl.ServerState.Online)]
        [InlineData("not", "https://web.game.example/notice/xxxxxx", NetworkControl.ServerState.Maintenance)]
        [InlineData("aos", "9.0.0", NetworkControl.ServerState.Updated)]
        [InlineData("dob", null, NetworkControl.ServerState.Failed)]
        public void OpenReadsTheManifestIntoAServerState(string key, string value, NetworkControl.ServerState expected)
        {
            StartServer(@"{ ""Platform.getTimestamp"": { ""code"": 1000, ""result"": 1700000000000 } }");
            // Holds every key. The cases either remove one ("dob", giving Failed) or overwrite
            // one: a notice URL under "not" gives Maintenance, and an "aos" version above 1.0.0
            // gives Updated.
            var manifest = JObject.Parse(@"{ ""permit"": """", ""not"": """", ""api"": """ + Api + @""", ""ios"": ""1.0.0"",
                ""aos"": ""1.0.0"", ""cry"": ""false"", ""biv"": ""https://assets.example/b.json?b=1"", ""trm_kr"": ""t"",
                ""pri_kr"": ""p"", ""trm_en"": ""t"", ""pri_en"": ""p"", ""webnotice"": ""w"", ""dob"": 1 }");
            if (value != null)
                manifest[key] = value;
            else if (key != null)
                manifest.Remove(key);   // a required key missing
            // Served under the running version string, which is where discovery looks for the
            // manifest.
            ServeFile("manifest-storage.example", "game/live/manifest/" + VersionControl.VersionString + ".json", manifest.ToString());
            // Cleared so the assertion proves Open set the endpoint from the manifest.
            Client.endpoint = null;
            // Unlike AssetTest, this class adds no coroutine runner, so the discovery test adds
            // its own.
            new GameObject("CoroutineTaskManager").AddComponent<CoroutineTaskManager>();

            NetworkControl.Open();

            Assert.True(Frames(() => NetworkControl.IsDone));
            Assert.Equal(expected, NetworkControl.State);
            // A failed discovery leaves the endpoint set to "except" instead of the manifest's
            // address.
            Assert.Equal(expected == NetworkControl.ServerState.Failed ? "except" : Api, Client.endpoint);
        }

        [Fact]
        public void TimeFollowsTheServedEpochAndOnlyTheLatestRefreshReports()
        {
            const long served = 1700000000000;
            StartServer(@"{ ""Platform.getTimestamp"": { ""code"": 1000, ""result"": " + served + " } }");
            int first = 0, latest = 0;

            // Two refreshes in a row: only the later callback may fire.
            TimeControl.Refresh(handle => first++);
            TimeControl.Refresh(handle => latest++);

            Assert.True(Frames(() => latest == 1));
            // Five more frames give a late first callback the chance to show up before it is
            // checked.
            Frames(() => false, maxFrames: 5);
            Assert.Equal(0, first);
            Assert.True(TimeControl.IsSynced);
            long now = TimeControl.CurrentTimeMs;
            // The clock starts at the served epoch and advances only by elapsed time, so it must
            // be within 10 s of it.
            Assert.InRange(now, served, served + 10000);
            Assert.Equal(now.MsToDateTime(), TimeControl.CurrentTime);
        }

        [Fact]
        public void ExpiredTokenIsRefreshedByLoginAndTheRequestRetriedWithTheNewToken()
        {
            // -3000 is the expired-token code. The login answer supplies the replacement token.
            StartServer(@"{ ""Account.changeLanguage"": { ""code"": -3000 }, ""Account.login"": " + LoginAnswer + " }");
            // The server that accepts the new token: every call succeeds there.
            string empty = Path.Combine(Root, "empty.json");
            File.WriteAllText(empty, "{}");
            second = Server.Start(FreePort(), ServerData, empty);
            LoginControl.SetupAccount(AuthProvider.TEMP, "u-501", "pw");
            UserControl.Open(JObject.Parse(@"{ ""objectID"": 77, ""mainCard"": { ""objectID"": 1, ""cardID"": 1 } }").ToObject<Player>());
            Client.accessToken = "old-token";
            NetworkHandler answered = null;

            var request = AccountCommand.changeLanguage(handle => answered = handle, 1);

            // Once -3000 is seen, the login has already gone to the first server, so switching the
            // endpoint sends only the retried changeLanguage to the second server.
            Assert.True(Frames(() => NetworkHandler.lastErrorCode == -3000));
            Client.endpoint = second.Url + "/";   // the login is on its way; the retry goes here
            Assert.True(Frames(() => answered != null));
            Assert.True(answered.isSucceed);
            // The retried request is the original handler object, not a new one, and its second
            // parameter now carries the new token.
            Assert.Same(request, answered);
            Assert.Equal("new-token", Client.accessToken);
            Assert.Equal("new-token", answered.request.paramz[1]);
        }

        [Fact]
        public void FailedUserDataCallReachesTheCallerWithNoPlayer()
        {
            StartServer(@"{ ""Account.getUserData"": { ""code"": -5101 } }");
            NetworkHandler answered = null;
            // Starts non-null so the Null assertion proves the callback was given null.
            Player player = new Player();

            AccountCommand.getUserData((handle, p) => { answered = handle; player = p; });

            Assert.True(Frames(() => answered != null));
            Assert.True(answered.isFailed);
            Assert.Null(player);
        }

        [Fact]
        public void ListedGameCodeReachesTheCallersCallback()
        {
            StartServer(@"{ ""Account.changeNickname"": { ""code"": -5101 } }");
            NetworkHandler answered = null;

            AccountCommand.changeNickname(handle => answered = handle, "taken");

            Assert.True(Frames(() => answered != null));
            Assert.Equal(-5101, answered.code);
            Assert.True(answered.isFailed);
            // -5101 is handed back to the caller. The client staying unpaused shows it was not
            // routed to a popup.
            Assert.False(Client.instance.isPaused);   // no popup was opened
        }

        [Theory]
        // Frames of 1 s reach the 15 s timer at once; frames of 1 ms leave the refused connection the time to fail.
        [InlineData(true, 1f, -32003, NetworkHandler.STATUS.FailedTimeout)]
        [InlineData(false, 0.001f, -32002, NetworkHandler.STATUS.FailedHttp)]
        public void TimeCheckWithNoAnswerEndsInItsErrorCode(bool listening, float frameTime, int code, NetworkHandler.STATUS status)
        {
            // When nothing listens on this port, the connection is refused and the HTTP failure
            // -32002 follows.
            int port = FreePort();
            if (listening)
            {
                // Accepts connections and never answers.
                silent = new TcpListener(IPAddress.Loopback, port);
                silent.Start();
            }
            Client.endpoint = "http://127.0.0.1:" + port + "/";
            NetworkHandler answered = null;

            TimeControl.Open(handle => answered = handle);

            // At 1 s frames the 15 s timer fires within 15 frames. At 1 ms frames, 5000 frames are
            // only 5 s, so only the refused connection can end the wait.
            Assert.True(Frames(() => answered != null, frameTime, 5000));
            Assert.Equal(code, answered.code);
            Assert.Equal(status, answered.status);
            Assert.False(TimeControl.IsSynced);
        }

        class Row
        {
            public int code;
        }

        /// <summary>
        /// Never passed to Storage.Open, so its storage shows the empty defaults.
        /// </summary>
        class NeverOpened
        {
        }

        [Fact]
        public void StorageRules()
        {
            Assert.Equal(0, Storage<int, NeverOpened>.Count);
            Assert.Null(Storage<int, NeverOpened>.First);
            Assert.Null(Storage<int, NeverOpened>.Find(1));

            Storage<int, Row>.Open(new[] { new Row { code = 1 }, new Row { code = 2 } }, row => row.code, "NetworkTests");
            var third = new Row { code = 3 };
            // A second Open replaces the rows instead of adding to them, so only code 3 remains.
            Storage<int, Row>.Open(new[] { third }, row => row.code, "NetworkTests");
            Assert.Equal(1, Storage<int, Row>.Count);
            Assert.Null(Storage<int, Row>.Find(1));
            Assert.Same(third, Storage<int, Row>.Find(3));
            // First is a key and row pair, and its Value.Value is the row itself.
            Assert.Same(third, Storage<int, Row>.First.Value.Value);

            // Open registered the storage under the tag. Disposing by tag closes it, and a second
            // call finds nothing, so it returns false.
            Assert.True(DisposeMap.DisposeAllByTag("NetworkTests"));
            Assert.False(Storage<int, Row>.IsOpened);
            Assert.Equal(0, Storage<int, Row>.Count);
            Assert.False(DisposeMap.DisposeAllByTag("NetworkTests"));
        }
    }
}
