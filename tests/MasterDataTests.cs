using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Ext.Unity3D;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quaretra;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using UnityEngine;
using Xunit;
using Client = Quaretra.Network.Client;

namespace Tests
{
    /// <summary>
    /// The game started as its first scene starts it (the Application object with the coroutine runner and Startup,
    /// then SystemControl.Open), and the content server's files that the test makes: the version file, the bundle
    /// list and the tables, each packed as the asset packer does (gzip of Base64 of AES-ECB with the test's key).
    /// </summary>
    public abstract class AssetTest : GameTest
    {
        protected const string Cdn = "assets.example";
        protected const string Bucket = "asset-bucket/live/";

        protected AssetTest()
        {
            var application = new GameObject("Application");
            application.AddComponent<CoroutineTaskManager>();
            application.AddComponent<Startup>().StartSceneType = SceneControl.SCENE_TYPE.None;
            SystemControl.Open();
            // Server discovery has no manifest here; it ends before the test sets what discovery gives.
            Assert.True(RunUntil(() => NetworkControl.IsDone));
            // The data folders are fixed for the process on first use: clear what an earlier test installed.
            AssetControl.Uninstall(false);
        }

        /// <summary>One table as the asset packer writes it.</summary>
        protected static byte[] Pack(object rows, string key = CipherKey)
        {
            byte[] json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rows));
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Encoding.UTF8.GetBytes(key);
                return Gzip(Encoding.ASCII.GetBytes(Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(json, 0, json.Length))));
            }
        }

        static byte[] Gzip(byte[] data)
        {
            var output = new MemoryStream();
            using (var gzip = new GZipStream(output, CompressionMode.Compress))
                gzip.Write(data, 0, data.Length);
            return output.ToArray();
        }

        /// <summary>
        /// Serves common.ver and the bundle list naming each table (sheet, version); rows that are not bytes are packed.
        /// </summary>
        protected void ServeAssets(int assetVersion, params (string sheet, int version, object rows)[] tables)
        {
            ServeFile(Cdn, Bucket + "bundle/common.ver", assetVersion.ToString());
            var bundle = new JArray();
            foreach (var table in tables)
            {
                string name = table.sheet + "-" + table.version;
                bundle.Add(new JObject { ["sheet"] = table.sheet, ["version"] = table.version, ["encryptName"] = name });
                ServeFile(Cdn, Bucket + "asset/" + name + ".json.gz", table.rows as byte[] ?? Pack(table.rows));
            }
            ServeFile(Cdn, Bucket + "bundle/common.json.gz", Gzip(Encoding.UTF8.GetBytes(bundle.ToString())));
        }

        /// <summary>Runs AssetControl.Open as the title scene does, until it settles; returns the states seen in order.</summary>
        protected static List<AssetControl.STATE> OpenAssets()
        {
            var states = new List<AssetControl.STATE>();
            AssetControl.Open(false);
            RunUntil(() =>
            {
                if (states.Count == 0 || states[states.Count - 1] != AssetControl.State)
                    states.Add(AssetControl.State);
                return AssetControl.State == AssetControl.STATE.Done || AssetControl.State == AssetControl.STATE.Except;
            });
            return states;
        }
    }

    // AssetControl: version, bundle list, encrypted tables, data wrappers and the resource download; the built-in data.
    public class MasterDataTests : AssetTest
    {
        const string ResourceUrl = "https://assets.example/resources/1.0.0/";

        static object[] Locale(string text)
        {
            return new object[] { new { code = 5001L, koKR = text, enUS = "in English" } };
        }

        [Fact]
        public void OpenLoadsTablesOpensWrappersAndDownloadsTheQueuedResources()
        {
            StartServer();
            ServeAssets(7,
                ("urls", 1, new[] { new { code = 900001L, url = ResourceUrl + "sound/preview/1.ogg?v=3", version = "3", size = 2 * 1024 * 1024, isExist = true } }),
                ("gameconfigdata", 1, new[] { new { code = (long)GameConfig.NICKNAME_MAXIMUM_LENGTH, integerValue = 9 } }),
                ("localedata", 1, Locale("first song")),
                // The preview sound is a code into the URLs table. Sheet names match whatever their case.
                ("MusicData", 1, new[] { new { code = 1, localeName = 5001L, previewSound = "900001" } }),
                ("carddata", 1, new[] { new { code = 11, artistID = 2, cardImageSmall = ResourceUrl + "card/11_s.png?v=1", cardImageLarge = ResourceUrl + "card/11_l.png?v=1" } }));
            ServeFile(Cdn, "resources/1.0.0/sound/preview/1.ogg", "preview");
            ServeFile(Cdn, "resources/1.0.0/card/11_s.png", "small");
            ServeFile(Cdn, "resources/1.0.0/card/11_l.png", "large");

            var states = OpenAssets();

            Assert.Equal(new[] { AssetControl.STATE.Network, AssetControl.STATE.OpenStorage, AssetControl.STATE.OpenContents, AssetControl.STATE.Done }, states);
            Assert.Equal(7, Client.assetVersion);
            Assert.Equal(9, LoginControl.NicknameMaxLength);
            Assert.Equal("first song", MusicDataWrapper.GetData(1).MusicName);
            Assert.Equal(2, CardDataWrapper.GetData(11).ArtistCode);
            Assert.InRange(AssetControl.Progress, 0.01f, 0.99f);

            // The title scene starts the download; the size popup (as the scene has it) is confirmed.
            var sizePopup = new GameObject("Popup_Exception_2Btn").AddComponent<Popup>();
            AssetControl.StartResourceDownload();
            Assert.True(RunUntil(() => sizePopup.IsOpened));
            Assert.Equal(2f, AssetControl.DownloadFileSize);
            sizePopup.Ok();
            Assert.True(RunUntil(() => AssetControl.State == AssetControl.STATE.Done));

            Assert.Equal(1f, AssetControl.Progress);
            Assert.Equal(7, AssetControl.InstalledAssetVersion);
            Assert.Equal("preview", File.ReadAllText(AssetPathControl.PATH_FOLDER_SOUND_PREVIEW + "1.a.bytes"));
            Assert.Equal("small", File.ReadAllText(AssetPathControl.PATH_FOLDER_IMAGE_CARD + "11_s.i.bytes"));
            Assert.Equal("large", File.ReadAllText(AssetPathControl.PATH_FOLDER_IMAGE_CARD + "11_l.i.bytes"));
        }

        [Fact]
        public void AResourceThatCannotBeHadEndsTheDownloadInExceptWithNothingInstalled()
        {
            StartServer();
            ServeAssets(7,
                ("urls", 1, new[] { new { code = 900001L, url = ResourceUrl + "sound/preview/1.ogg?v=3", version = "3", size = 1024, isExist = true } }),
                ("localedata", 1, Locale("first song")),
                ("musicdata", 1, new[] { new { code = 1, localeName = 5001L, previewSound = "900001" } }));
            OpenAssets();
            var sizePopup = new GameObject("Popup_Exception_2Btn").AddComponent<Popup>();

            AssetControl.StartResourceDownload();
            Assert.True(RunUntil(() => sizePopup.IsOpened));
            sizePopup.Ok();
            Assert.True(RunUntil(() => AssetControl.State == AssetControl.STATE.Except));
            RunFrames(60);

            Assert.Equal(AssetControl.STATE.Except, AssetControl.State);
            Assert.Equal(0, AssetControl.InstalledAssetVersion);
        }

        [Fact]
        public void TablesAreDownloadedAgainOnlyWhenTheirVersionChanges()
        {
            StartServer();
            ServeAssets(1, ("localedata", 1, Locale("one")));
            OpenAssets();
            AssetControl.StartResourceDownload();
            Assert.True(RunUntil(() => AssetControl.InstalledAssetVersion == 1));
            Assert.Equal("one", LocaleControl.GetString(5001));

            // The installed asset version is the server's: the cached bundle list still names table version 1.
            ServeAssets(1, ("localedata", 2, Locale("two")));
            OpenAssets();
            Assert.Equal("one", LocaleControl.GetString(5001));

            ServeAssets(2, ("localedata", 2, Locale("two")));
            OpenAssets();
            Assert.Equal("two", LocaleControl.GetString(5001));

            // New content under the same table version: the installed table stays.
            ServeAssets(3, ("localedata", 2, Locale("three")));
            Assert.Equal(AssetControl.STATE.Done, OpenAssets()[^1]);
            Assert.Equal("two", LocaleControl.GetString(5001));
        }

        [Theory]
        [InlineData("other-key-0123456789abcdefghijkl")]   // does not decrypt: the table is never opened
        [InlineData(null)]                                 // decrypts to something that is not a JSON array: opened empty
        public void ATableThatFailsToDecodeStaysEmptyAndTheRestOpens(string key)
        {
            StartServer();
            byte[] music = key != null ? Pack(new[] { new { code = 1 } }, key) : Pack(new { code = 1 });
            ServeAssets(1, ("musicdata", 1, music), ("localedata", 1, Locale("one")));

            Assert.Equal(AssetControl.STATE.Done, OpenAssets()[^1]);
            Assert.Equal(0, Storage<short, MusicData>.Count);
            Assert.Empty(MusicDataWrapper.Map);
            Assert.Equal("one", LocaleControl.GetString(5001));
        }

        [Theory]
        [InlineData("bundle/common.ver", null, AssetControl.STATE.Network)]                // no version file
        [InlineData("bundle/common.json.gz", "[{", AssetControl.STATE.Network)]            // a broken bundle list
        [InlineData("asset/musicdata-1.json.gz", null, AssetControl.STATE.OpenStorage)]    // a table not there
        [InlineData("asset/diamondstoredata-1.json.gz", null, AssetControl.STATE.OpenStorage)] // a store table not there
        public void AFileThatCannotBeHadEndsOpenInExcept(string file, string content, AssetControl.STATE stage)
        {
            StartServer();
            ServeAssets(1, ("musicdata", 1, new[] { new { code = 1 } }), ("localedata", 1, Locale("one")), ("diamondstoredata", 1, new object[0]));
            string path = Path.Combine(ServerData, Cdn, Bucket + file);
            if (content == null)
                File.Delete(path);
            else
                File.WriteAllText(path, content);

            var states = OpenAssets();

            Assert.Equal(new[] { stage, AssetControl.STATE.Except }, states.GetRange(states.Count - 2, 2));
        }

        [Fact]
        public void BuiltInDataGivesConfigAndLocaleInTheChosenLanguage()
        {
            StartServer();
            string Serve(string hello)
            {
                var data = new JObject
                {
                    ["config"] = JArray.FromObject(new object[]
                    {
                        new { code = (long)GameConfig.ALLOW_LANGUAGE, stringValue = "01" },
                        new { code = (long)GameConfig.LOADING_TIP_COUNT, integerValue = 5 },
                        new { code = (long)GameConfig.LOADING_TIP_TERM, floatValue = 7.75f },
                    }),
                    ["locale"] = JArray.FromObject(new[] { new { code = 100L, koKR = "-", enUS = hello }, new { code = 101L, koKR = "-", enUS = "Download" } }),
                    ["popupLocale"] = JArray.FromObject(new[] { new { code = 6098L, title = 101L, msgs = new[] { 100L } } }),
                };
                return ServeFile(Cdn, Bucket + "builtin/data.json", data.ToString());
            }
            bool Load(string address)
            {
                // Server discovery keeps the manifest's "biv" address; its query is the version.
                VersionControl.BuiltInAddress = address;
                bool? loaded = null;
                AssetControl.SetBasicStorage(ok => loaded = ok);
                Assert.True(RunUntil(() => loaded.HasValue));
                return loaded.Value;
            }
            // The player's language, as the language popup saves it.
            LocaleControl.LanguageBuiltInType = Language.English;

            Assert.True(Load(Serve("Hello") + "?v=3"));

            Assert.Equal(5, ConfigControl.GetSafe(0, GameConfig.LOADING_TIP_COUNT));
            Assert.Equal(7, ConfigControl.GetSafe(0, GameConfig.LOADING_TIP_TERM));
            Assert.Equal(42, ConfigControl.GetSafe(42, GameConfig.TOAST_TIME));
            Assert.Equal(new[] { Language.Korean, Language.English }, LocaleControl.AllowList);
            Assert.Equal("Hello", LocaleControl.GetString(100));
            Assert.Equal("Hello", LocaleControl.TryParseString("100"));
            Assert.Equal(string.Empty, LocaleControl.TryParseString("hello"));
            Assert.Equal("Download", LocaleControl.GetString(6098, LocaleType.Title));
            Assert.Equal("Hello", LocaleControl.GetString(6098, LocaleType.Message, 0));
            Assert.Equal(string.Empty, LocaleControl.GetString(6098, LocaleType.Message, 1));

            // The same version is read from the cached copy; a new one is downloaded.
            Assert.True(Load(Serve("Hi") + "?v=3"));
            Assert.Equal("Hello", LocaleControl.GetString(100));
            Assert.True(Load(Serve("Hi") + "?v=4"));
            Assert.Equal("Hi", LocaleControl.GetString(100));
        }
    }
}
