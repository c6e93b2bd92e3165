/*
 * Exercises the studio framework against files served by the base class's local server
 * (StartServer, ServeFile). The constructor resets WWWFile and creates the CoroutineTaskManager
 * that downloads run on. Dispose closes the static controls and clears ForcedServerCode, so no
 * test sees state left by another. Downloads only advance while WWWFile.Update is called, so the
 * tests wait through Pump, which calls it before each frame's check. Table loads go through
 * URLsControl, which resolves a code of the URLs table to that row's url and version.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Ext;
using Ext.Event;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Newtonsoft.Json;
using Quaretra;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Model.Entity;
using Quaretra.Network.Storage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The studio framework (002_ExtUnity3D) as the game uses it: WWWFile downloads and caches,
    // BroadcastTunnel channels, Term/ITiming windows, CancellableSignal, GZipCompressor.
    public class FrameworkTests : GameTest
    {
        /// <summary>
        /// WWWFile is terminated first, so that no download queued by an earlier test keeps running
        /// into this one.
        /// </summary>
        public FrameworkTests()
        {
            WWWFile.Terminate();
            new GameObject("Application").AddComponent<CoroutineTaskManager>();
        }

        /// <summary>
        /// Clearing ForcedServerCode returns AssetControl to its normal server path for the next
        /// test, and closing the URLs storage lets the next test open its own rows.
        /// </summary>
        public override void Dispose()
        {
            AssetControl.Close();
            AssetControl.ForcedServerCode = null;
            URLsControl.Close();
            Storage<long, URLs>.Close();
            ViewControl.Close();
            WWWFile.Terminate();
            base.Dispose();
        }

        // Frames as SystemControl.Update drives them outside play: WWWFile.Update, then the engine.
        static bool Pump(Func<bool> done, int maxFrames = 1200)
        {
            // Gives true once done holds. Tests assert the result, so reaching maxFrames (1200 by
            // default) without done fails them.
            return RunUntil(() => { WWWFile.Update(); return done(); }, maxFrames);
        }

        static void OpenUrls(long code, string url, string version)
        {
            // One row, keyed by its code64 and marked as existing. Opening it again with a new
            // version is how the test publishes a newer file.
            Storage<long, URLs>.Open(new[] { new URLs { code64 = code, url = url, version = version, isExist = true } }, v => v.code64, "Asset");
            URLsControl.Open();
        }

        // As AssetControl's table task loads a table: the bundle url may be a code of the URLs table.
        static WWWFile.Result LoadTable(string url, string filePath)
        {
            // The url passed in is a code of the URLs table, such as "4001". The test shows that
            // the row's version decides whether the installed copy or the server answers.
            WWWFile.Result r = URLsControl.LoadFrom_File_or_Location(WWWFile.TYPE.SIMPLE, filePath, "0", WWWFile.Location.CreateNet(url, false), 48u, WWWFile.ORDER.RANDOM, null);
            Assert.True(Pump(() => r.Value.IsDone));
            return r;
        }

        [Fact]
        public void DownloadedFileIsServedFromItsInstalledCopyUntilANewerVersion()
        {
            StartServer();
            string url = ServeFile("cdn.example", "table/u.bin", "first");
            string filePath = Path.Combine(Root, "device", "asset", "u.bin");
            OpenUrls(4001, url, "1");

            // The first load downloads the file, writes it to filePath and writes the row's
            // version "1" to the path MakeVersionPath gives for it.
            WWWFile.Result first = LoadTable("4001", filePath);
            Assert.True(first.Value.IsSucceed, first.Value.Error);
            Assert.Equal("first", first.Value.Utf8);
            Assert.Equal("first", File.ReadAllText(filePath));
            Assert.Equal("1", WWWFile.ReadVersion(WWWFile.MakeVersionPath(filePath)));

            // Gone from the server: only the installed copy can answer.
            File.Delete(Path.Combine(ServerData, "cdn.example", "table", "u.bin"));
            WWWFile.Result cached = LoadTable("4001", filePath);
            Assert.True(cached.Value.IsSucceed, cached.Value.Error);
            Assert.Equal("first", cached.Value.Utf8);

            // With new content and version "2", the installed copy no longer counts: the file is
            // downloaded again, overwritten, and its version file reads "2".
            ServeFile("cdn.example", "table/u.bin", "second");
            OpenUrls(4001, url, "2");
            WWWFile.Result newer = LoadTable("4001", filePath);
            Assert.True(newer.Value.IsSucceed, newer.Value.Error);
            Assert.Equal("second", newer.Value.Utf8);
            Assert.Equal("second", File.ReadAllText(filePath));
            Assert.Equal("2", WWWFile.ReadVersion(WWWFile.MakeVersionPath(filePath)));
        }

        [Fact]
        public void SpriteUVRectIsTrimmedOnEachSideByThatSidesPixelOffset()
        {
            // The 100×50 sprite rect sits at the origin of a 200×100 texture. The offsets (4, 2,
            // 6, 8) trim the left, bottom, right and top in pixels, then divide by the texture
            // size. That gives xMin 4/200 = 0.02, xMax (100−6)/200 = 0.47, yMin 2/100 = 0.02 and
            // yMax (50−8)/100 = 0.42.
            var sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 100, 50), Vector2.zero);

            Rect uv = sprite.GetUVRect(new Vector4(4, 2, 6, 8));

            Assert.Equal(0.02, uv.xMin, 4);
            Assert.Equal(0.47, uv.xMax, 4);
            Assert.Equal(0.02, uv.yMin, 4);
            Assert.Equal(0.42, uv.yMax, 4);
        }

        [Fact]
        public void BroadcastsReachViewControlHandlersOnlyWhileOpen()
        {
            TopView top = new GameObject("TopView").AddComponent<TopView>();
            Text nickname = new GameObject("Nickname").AddComponent<Text>();
            // nickname is a private instance field, so it is set by reflection, as the prefab
            // would set it.
            typeof(TopView).GetField("nickname", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(top, nickname);

            ViewControl.Open();
            // Sending false on channels 7771 to 7775 clears any lock bit set earlier, so
            // IsScreenLocked starts false.
            for (int id = 7771; id <= 7775; ++id)
            {
                BroadcastTunnel<int, bool>.Notify(id, false);
            }

            // User channel, as UserControl notifies it: the handler shows UserControl's value.
            nickname.text = "stale";
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.nickname", null);
            Assert.Equal(UserControl.Nickname, nickname.text);

            // Screen-lock channels, as LoadingIndicator (7773) and Wait (7774) notify them: one bit a source.
            BroadcastTunnel<int, bool>.Notify(LoadingIndicator.SCREEN_LOCK, true);
            BroadcastTunnel<int, bool>.Notify(7774, true);
            Assert.True(ViewControl.IsScreenLocked);
            // The lock holds after 7773 turns off, because 7774 is still on. Only when both are
            // off is the screen unlocked.
            BroadcastTunnel<int, bool>.Notify(LoadingIndicator.SCREEN_LOCK, false);
            Assert.True(ViewControl.IsScreenLocked);
            BroadcastTunnel<int, bool>.Notify(7774, false);
            Assert.False(ViewControl.IsScreenLocked);

            // Close takes every handler off again (a fresh delegate of the same method removes it).
            ViewControl.Close();
            nickname.text = "stale";
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.nickname", null);
            // After Close, neither notification reaches a handler: the text stays "stale" and 7774
            // no longer locks the screen.
            BroadcastTunnel<int, bool>.Notify(7774, true);
            Assert.Equal("stale", nickname.text);
            Assert.False(ViewControl.IsScreenLocked);
        }

        [Fact]
        public void RowTimesMakeTheWindowsTheWrappersTest()
        {
            // The window is one hour (3,600,000 ms) from a fixed millisecond timestamp. window is
            // the JSON fragment shared by the rows below.
            const long start = 1700000000000L, end = start + 3600000L;
            DateTime startAt = start.MsToDateTime(), endAt = end.MsToDateTime();
            string window = "\"startAt\":" + start + ",\"endAt\":" + end;

            // ToTerm(): start included, end excluded.
            var notice = new NoticeControl.Data(JsonConvert.DeserializeObject<Notice>("{\"code\":1," + window + "}"));
            Assert.False(notice.IsDisplayed(startAt.AddMilliseconds(-1)));
            Assert.True(notice.IsDisplayed(startAt));
            Assert.True(notice.IsDisplayed(endAt.AddMilliseconds(-1)));
            Assert.False(notice.IsDisplayed(endAt));
            // A row with an end time counts as time-limited.
            Assert.True(notice.IsTimeLimit);

            // Open ends: no start is open since ever, no end is open for good.
            var open = new NoticeControl.Data(JsonConvert.DeserializeObject<Notice>("{\"code\":2,\"startAt\":null}"));
            Assert.True(open.IsDisplayed(DateTime.MinValue));
            Assert.True(open.IsDisplayed(new DateTime(9000, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
            Assert.False(open.IsTimeLimit);

            // ToTerm(5, -5): opens 5 s late and closes 5 s early.
            var background = new BackgroundDataWrapper.Data(JsonConvert.DeserializeObject<BackgroundData>("{\"code\":1," + window + "}"));
            // With start S, the row is hidden at S+5s−1ms and shown at S+5s. With end E, it is
            // shown at E−5s−1ms and hidden at E−5s.
            Assert.False(background.IsDisplayed(startAt.AddSeconds(5).AddMilliseconds(-1)));
            Assert.True(background.IsDisplayed(startAt.AddSeconds(5)));
            Assert.True(background.IsDisplayed(endAt.AddSeconds(-5).AddMilliseconds(-1)));
            Assert.False(background.IsDisplayed(endAt.AddSeconds(-5)));

            // ToTerm(AfterOrEqual, BeforeOrEqual): both ends included.
            var store = new MyStoreInfoDataWrapper.Data(JsonConvert.DeserializeObject<MyStoreInfoData>(
                "{\"code\":1,\"eventStartAt\":" + start + ",\"eventEndAt\":" + end + "}"));
            Assert.True(store.IsDisplayed(startAt));
            Assert.True(store.IsDisplayed(endAt));
            // The end itself is included, but one millisecond after it is not.
            Assert.False(store.IsDisplayed(endAt.AddMilliseconds(1)));
        }

        [Fact]
        public void ClosingAssetControlCancelsARunningNoticeDownload()
        {
            StartServer();
            // A fresh query makes the url different on every run.
            string url = ServeFile("cdn.example", "notice/n.png", new byte[] { 1, 2, 3 }) + "?v=" + Guid.NewGuid().ToString("N");
            var notice = new NoticeControl.Data(JsonConvert.DeserializeObject<Notice>("{\"code\":31,\"imageUrl\":\"" + url + "\"}"));
            bool ended = false;
            AssetControl.Open(true);

            // The signal DownloadNotice passes cancels once AssetControl is closed.
            NoticeControl.DownloadNotice(notice, (done, failed) => ended |= done);
            // One Update starts the download before Close.
            WWWFile.Update();
            AssetControl.Close();
            // Sixty frames pass without the callback ever reporting done, and IsDonwload stays
            // false.
            Pump(() => false, 60);
            Assert.False(ended);
            Assert.False(notice.IsDonwload);

            // The same download left alone ends and installs the image.
            AssetControl.Open(true);
            bool isFailed = true;
            // The same notice downloaded again ends without failing and is then marked as
            // downloaded.
            NoticeControl.DownloadNotice(notice, (done, failed) => { ended |= done; isFailed = failed; });
            Assert.True(Pump(() => ended));
            Assert.False(isFailed);
            Assert.True(notice.IsDonwload);
        }

        // The table path of AssetControl.Open: common.ver, the sheet list, then each table
        // (gzip of the Base64 AES-ECB text of its JSON rows) through URLsControl/WWWFile.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TableDownloadIsUnzippedAndDecrypted_OrEndsInExceptOn404(bool served)
        {
            StartServer();
            // A random version from 2 to int.MaxValue−1 also names the table file, u followed by
            // the version.
            int version = new System.Random().Next(2, int.MaxValue);
            // Fixes the server code at "t", so every path is served under asset-bucket/t/.
            AssetControl.ForcedServerCode = "t";
            // Closed first, so that IsOpened on the 404 path reflects this run only.
            Storage<long, URLs>.Close();
            ServeFile("assets.example", "asset-bucket/t/bundle/common.ver", version.ToString());
            ServeFile("assets.example", "asset-bucket/t/bundle/common.json.gz",
                "[{\"sheet\":\"urls\",\"version\":" + version + ",\"encryptName\":\"u" + version + "\"}]");
            if (served)
            {
                // The served table has one URLs row, code 77, which the success path later looks
                // up.
                ServeFile("assets.example", "asset-bucket/t/asset/u" + version + ".json.gz",
                    PackTable("[{\"code\":77,\"url\":\"https://cdn.example/x.png?v=3\",\"version\":\"3\",\"size\":10,\"isExist\":true}]"));
            }

            AssetControl.Open(false);
            // Waits until AssetControl settles in Done or Except, whichever comes first.
            Assert.True(Pump(() => AssetControl.State == AssetControl.STATE.Done || AssetControl.State == AssetControl.STATE.Except));

            if (served)
            {
                Assert.Equal("https://cdn.example/x.png?v=3", Storage<long, URLs>.Find(77).url);
            }
            else
            {
                // A missing table ends in Except, and the URLs storage is never opened.
                Assert.Equal(AssetControl.STATE.Except, AssetControl.State);
                Assert.False(Storage<long, URLs>.IsOpened);
            }
        }

        /// <summary>
        /// Builds a table the way it is served: the JSON rows are encrypted with AES-ECB and PKCS7
        /// padding under the UTF-8 bytes of CipherKey. The ciphertext is Base64-encoded, and the
        /// UTF-8 bytes of that text are gzipped.
        /// </summary>
        static byte[] PackTable(string json)
        {
            string base64;
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Encoding.UTF8.GetBytes(CipherKey);
                byte[] plain = Encoding.UTF8.GetBytes(json);
                base64 = Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
            using (var output = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray, so that the compressed data and
                // the gzip trailer are flushed into output.
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    byte[] text = Encoding.UTF8.GetBytes(base64);
                    gzip.Write(text, 0, text.Length);
                }
                return output.ToArray();
            }
        }
    }
}
