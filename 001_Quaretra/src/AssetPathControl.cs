/*
 * Builds download descriptors and local file paths for remote assets, and holds the fixed folder
 * and file-name layout under the document, temp and streaming-assets roots. ToPath resolves the
 * given url through URLsControl.FindUrl and substitutes a placeholder URL when that comes back
 * empty. When a file name is given, it joins folder, file name, optional suffix and extension into
 * the local target path and stores it in a DownloadPath with the URL's query text. The typed
 * wrappers differ only in the TYPE and extension they pass, and ConvertImageURL derives a suffixed
 * variant of a png URL. ToPath and ConvertImageURL share one static StringBuilder, so they must
 * not run at the same time on different threads. The path fields form a tree built once at type
 * initialisation, where each child concatenates an already initialised parent.
 */
using System.IO;
using Ext.String;
using Ext.Unity3D.Cdn;
using static Ext.Unity3D.Cdn.WWWFile;
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// Every member is static and the class keeps no instance state, so callers use it through the
    /// type name.
    /// </summary>
    public class AssetPathControl
    {
        #region Constant

        /// <summary>
        /// This is only the starting size of the shared builder; a longer path makes it grow rather
        /// than fail.
        /// </summary>
        private const int STRING_BUILDER_CAPACITY = 512;

        #endregion

        #region Path Methods

        /// <summary>
        /// One builder is reused by ToPath and ConvertImageURL to avoid a new allocation per call.
        /// Its contents survive between calls, so every user must set Length to 0 before appending
        /// and must take the result with ToString before any other call touches it.
        /// </summary>
        private static readonly System.Text.StringBuilder sbPath = new System.Text.StringBuilder(STRING_BUILDER_CAPACITY);

        /// <summary>
        /// 실제로 경로를 만드는함수
        /// </summary>
        public static DownloadPath ToPath(TYPE type, string url, string folder, string filename, string suffix, string ext)
        {
            // The argument is replaced by whatever FindUrl resolves it to, and only that resolved
            // value is used from here on. It goes into the returned DownloadPath and is also the
            // source of the query text.
            url = URLsControl.FindUrl(url);

            // A null or empty resolution must not reach DownloadPath. The placeholder keeps the
            // same extension as the local file, e.g. ext ".i.bytes" gives a URL ending in
            // "data.i.bytes".
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://unknown-service-provider.empty-url-exception.com/unknwon/data{0}", ext);
            }

            // A local target path exists only when a file name is given. Otherwise the short
            // constructor at the else branch receives just the type and URL, and folder, suffix
            // and ext are ignored.
            if (!string.IsNullOrEmpty(filename))
            {
                sbPath.Length = 0;   // for 처럼 연속 호출 시 쓰레기가 남으므로 초기화 필요, 메모리 할당도 제거됨.
                // The folder is appended as-is with no separator added, so it must end in '/', as
                // every PATH_FOLDER_* field does. Example: PATH_FOLDER_IMAGE_ICON, "abc", suffix
                // "_s" and ext ".i.bytes" give ".../ss/image/icon/abc_s.i.bytes".
                sbPath.Append(folder);

                sbPath.Append(filename);   // += 보다 빠름, 메모리 할당이 아니라 서로 더하기 문제

                // A null or empty suffix adds nothing, so the name goes straight from filename to
                // ext, e.g. "abc.i.bytes".
                if (!string.IsNullOrEmpty(suffix))
                {
                    sbPath.Append(suffix);
                }

                sbPath.Append(ext);
                // ToString produces a separate string, so the returned path stays unchanged when
                // the shared builder is cleared by the next call.
                string targetPath = sbPath.ToString();

                // The query is taken from the resolved URL (the placeholder one if resolution
                // failed), not from the argument the caller passed.
                string query = UriQuery.ExtractQueryText(url);
                return new DownloadPath(type, url, targetPath, query, true);
            }
            else
            {
                // No local path is built here, and the shared builder is left untouched.
                return new DownloadPath(type, url);
            }
        }
        #endregion

        #region Image File Method

        public static DownloadPath ToImagePath(string url, string folder, string filename, string suffix = null)
        {
            // Images are the only kind that uses TYPE.IMAGE. The video, sound, binary and seq
            // wrappers below all use TYPE.EXTERNAL_DATA.
            return ToPath(TYPE.IMAGE, url, folder, filename, suffix, ".i.bytes");
        }

        #endregion

        #region Video File Method

        public static DownloadPath ToVideoPath(string url, string folder, string filename, string suffix = null)
        {
            // The wrappers below differ only by extension; video files get ".w.bytes".
            return ToPath(TYPE.EXTERNAL_DATA, url, folder, filename, suffix, ".w.bytes");
        }

        #endregion

        #region Sound File Method

        public static DownloadPath ToSoundPath(string url, string folder, string filename, string suffix = null)
        {
            // Sound files get ".a.bytes", which is the same ending as the BGM and SE name
            // constants further down.
            return ToPath(TYPE.EXTERNAL_DATA, url, folder, filename, suffix, ".a.bytes");
        }

        #endregion

        #region Binary File Method

        public static DownloadPath ToBinaryPath(string url, string folder, string filename, string suffix = null)
        {
            // Binary files get ".b.bytes".
            return ToPath(TYPE.EXTERNAL_DATA, url, folder, filename, suffix, ".b.bytes");
        }

        #endregion

        #region Seq File Method

        public static DownloadPath ToSeqPath(string url, string folder, string filename, string suffix = null)
        {
            // Seq is the only wrapper whose extension has no ".bytes" part.
            return ToPath(TYPE.EXTERNAL_DATA, url, folder, filename, suffix, ".seq");
        }

        #endregion

        /// <summary>
        /// Inserts "_" plus suffix between the file name and the extension of a resolved png URL.
        /// It returns string.Empty for any other extension, so callers must check for an empty
        /// result.
        /// </summary>
        public static string ConvertImageURL(string url, string suffix)
        {
            url = URLsControl.FindUrl(url);
            // The extension keeps anything after the last dot in the file name, such as a query.
            // "pic.png?v=2" yields ".png?v=2", which passes the check and is re-appended after the
            // suffix.
            string ext = Path.GetExtension(url);

            // The match is a case-sensitive substring test, so ".png" passes and ".PNG" or ".jpg"
            // returns empty.
            if (!ext.Contains("png"))
            {
                return string.Empty;
            }

            // This overwrites whatever ToPath left in the shared builder, and the reverse also
            // holds.
            sbPath.Length = 0;   // for 처럼 연속 호출 시 쓰레기가 남으므로 초기화 필요, 메모리 할당도 제거됨.
            // The directory part is rebuilt with '/' and, on some platforms, Path may return it
            // with '\\' separators or with the scheme's double slash reduced to one. The
            // replacements below undo both.
            sbPath.Append(Path.GetDirectoryName(url));
            sbPath.Append("/").Append(Path.GetFileNameWithoutExtension(url));
            sbPath.Append("_").Append(suffix);
            sbPath.Append(ext);
            // Backslashes are normalised first, so the scheme checks below only ever see '/'.
            sbPath.Replace("\\", "/");

            if (sbPath.ToString().Contains("http://") == false)
            {
                sbPath.Replace("http:/", "http://");
            }

            // "https:/" never contains "http:/", so the two repairs cannot affect each other's
            // scheme.
            if (sbPath.ToString().Contains("https://") == false)
            {
                sbPath.Replace("https:/", "https://");
            }

            return sbPath.ToString();
        }


        #region Already define path & filename

        /// <summary>
        /// Downloaded content sits under an "ss/" subfolder of the document root. Most folder
        /// fields below derive from this one, so changing it moves all of them.
        /// </summary>
        public static readonly string PATH_FOLDER_DOCUMENT = string.Concat(UnityPath.DocumentPath, "/ss/");
        public static readonly string PATH_FOLDER_TEMP = string.Concat(UnityPath.TempPath, "/ss/");
        /// <summary>
        /// The streaming-assets root is used as shipped with the app, with no "ss/" subfolder.
        /// </summary>
        public static readonly string PATH_FOLDER_BUILTIN = string.Concat(Application.streamingAssetsPath, '/');

        // [ Play Asset Delivery 적용 ] - 빌트인 bundle content
        public static readonly string PATH_FOLDER_BUILTIN_BGM     = string.Concat(PATH_FOLDER_BUILTIN, "new_bgm/");
        /// <summary>
        /// The bundled BGM and sound-effect folders hang off the streaming-assets root, not the
        /// document root.
        /// </summary>
        public static readonly string PATH_FOLDER_BUILTIN_SOUNDFX = string.Concat(PATH_FOLDER_BUILTIN, "new_soundfx/");

        /// <summary>
        /// Static initialisers run in textual order, so a child field must be declared after its
        /// parent. A parent declared later would still be null here and would be treated as empty
        /// by string.Concat.
        /// </summary>
        public static readonly string PATH_FOLDER_SEQ = string.Concat(PATH_FOLDER_DOCUMENT, "seq/");
        public static readonly string PATH_FOLDER_SOUND = string.Concat(PATH_FOLDER_DOCUMENT, "sound/");
        public static readonly string PATH_FOLDER_SOUND_PREVIEW = string.Concat(PATH_FOLDER_SOUND, "preview/");
        // 실시간으로 변경되는 파일
        public static readonly string PATH_FOLDER_DATA = string.Concat(PATH_FOLDER_DOCUMENT, "data/");


        // assettype - assetparser - jsonfile 조합으로 경로 지정.
        //*******************************************************************
        public static readonly string PATH_FOLDER_ASSET = string.Concat(PATH_FOLDER_DATA, "asset/"); // 별도 폴더 생성

        /// <summary>
        /// This nests one level deeper, under data/asset/, unlike the store image folder under
        /// image/.
        /// </summary>
        public static readonly string PATH_FOLDER_ASSET_STORE =  string.Concat(PATH_FOLDER_ASSET, "store/");

        // asset image
        public static readonly string PATH_FOLDER_IMAGE = string.Concat(PATH_FOLDER_DOCUMENT, "image/");
        /// <summary>
        /// Video sits beside image/, directly under the document "ss/" folder.
        /// </summary>
        public static readonly string PATH_FOLDER_VIDEO = string.Concat(PATH_FOLDER_DOCUMENT, "video/");
        public static readonly string PATH_FOLDER_IMAGE_TITLE = string.Concat(PATH_FOLDER_IMAGE, "title/");
        public static readonly string PATH_FOLDER_IMAGE_ICON = string.Concat(PATH_FOLDER_IMAGE, "icon/");
        public static readonly string PATH_FOLDER_IMAGE_BANNER = string.Concat(PATH_FOLDER_IMAGE, "banner/");
        public static readonly string PATH_FOLDER_IMAGE_AUTO_SYNC = string.Concat(PATH_FOLDER_IMAGE, "autoSync/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_SIGN = string.Concat(PATH_FOLDER_IMAGE, "artistSign/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_EMPTY = string.Concat(PATH_FOLDER_IMAGE, "artistEmpty/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_NAME = string.Concat(PATH_FOLDER_IMAGE, "artistName/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_NAME_STROKE = string.Concat(PATH_FOLDER_IMAGE, "artistNameStroke/");
        /// <summary>
        /// Some image folders are two levels deep, e.g. ".../image/cardName/name/" and
        /// ".../image/cardName/sign/".
        /// </summary>
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_NAME_CARDNAME = string.Concat(PATH_FOLDER_IMAGE, "cardName/name/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_SIGN_CARDNAME = string.Concat(PATH_FOLDER_IMAGE, "cardName/sign/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_BEST_ARTIST = string.Concat(PATH_FOLDER_IMAGE, "bestArtist/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_TUTORIAL = string.Concat(PATH_FOLDER_IMAGE, "tutorialArtist/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_CARD_BOOK_PHOTO = string.Concat(PATH_FOLDER_IMAGE, "cardBook/photo/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_CARD_BOOK_NAME = string.Concat(PATH_FOLDER_IMAGE, "cardBook/name/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_INGAME = string.Concat(PATH_FOLDER_IMAGE, "ingame/");
        public static readonly string PATH_FOLDER_IMAGE_ARTIST_LOBBY_WEEKLY = string.Concat(PATH_FOLDER_IMAGE, "weekly/");
        public static readonly string PATH_FOLDER_IMAGE_THEME_TYPE_GRADE = string.Concat(PATH_FOLDER_IMAGE, "themeType/grade/");
        public static readonly string PATH_FOLDER_IMAGE_ALBUM = string.Concat(PATH_FOLDER_IMAGE, "album/");
        public static readonly string PATH_FOLDER_IMAGE_ALBUMICON = string.Concat(PATH_FOLDER_IMAGE, "albumicon/");
        public static readonly string PATH_FOLDER_IMAGE_CARD = string.Concat(PATH_FOLDER_IMAGE, "card/");
        public static readonly string PATH_FOLDER_IMAGE_NEWS = string.Concat(PATH_FOLDER_IMAGE, "news/");
        public static readonly string PATH_FOLDER_IMAGE_NOTICE = string.Concat(PATH_FOLDER_IMAGE, "notice/");
        public static readonly string PATH_FOLDER_IMAGE_MUSIC_BG = string.Concat(PATH_FOLDER_IMAGE, "music/Bg/");
        public static readonly string PATH_FOLDER_IMAGE_PROFILE = string.Concat(PATH_FOLDER_IMAGE, "profile/");
        public static readonly string PATH_FOLDER_IMAGE_NATION = string.Concat(PATH_FOLDER_IMAGE, "nation/");
        public static readonly string PATH_FOLDER_IMAGE_MESSAGE = string.Concat(PATH_FOLDER_IMAGE, "message/");
        public static readonly string PATH_FOLDER_IMAGE_HELP = string.Concat(PATH_FOLDER_IMAGE, "help/");
        public static readonly string PATH_FOLDER_IMAGE_HELP_FULL = string.Concat(PATH_FOLDER_IMAGE, "helpFull/");
        public static readonly string PATH_FOLDER_IMAGE_UPDATE_NOTICE = string.Concat(PATH_FOLDER_IMAGE, "updateNotice/");
        public static readonly string PATH_FOLDER_IMAGE_ACHIEVEMENT_ICON = string.Concat(PATH_FOLDER_IMAGE, "achievement/");
        public static readonly string PATH_FOLDER_IMAGE_ACHIEVEMENT_RANGE_ICON = string.Concat(PATH_FOLDER_IMAGE, "achievementRange/");
        public static readonly string PATH_FOLDER_IMAGE_BACK_GROUND = string.Concat(PATH_FOLDER_IMAGE, "background/");
        public static readonly string PATH_FOLDER_IMAGE_STATISTICS_HEADER = string.Concat(PATH_FOLDER_IMAGE, "statistics/");
        public static readonly string PATH_FOLDER_IMAGE_COLLECT_EVENT_ITEM = string.Concat(PATH_FOLDER_IMAGE, "collectEvent/item/");
        public static readonly string PATH_FOLDER_IMAGE_COLLECT_EVENT_BG = string.Concat(PATH_FOLDER_IMAGE, "collectEvent/bg/");
        public static readonly string PATH_FOLDER_IMAGE_PRISM = string.Concat(PATH_FOLDER_IMAGE, "prism/");
        public static readonly string PATH_FOLDER_IMAGE_BADGE = string.Concat(PATH_FOLDER_IMAGE, "badge/");
        public static readonly string PATH_FOLDER_IMAGE_MYSTORE_BG = string.Concat(PATH_FOLDER_IMAGE, "mystore/bg/");

        // Store Image 폴더
        public static readonly string PATH_FOLDER_IMAGE_STORE = string.Concat(PATH_FOLDER_IMAGE, "store/");
        /// <summary>
        /// Store image folders form their own subtree under image/store/.
        /// </summary>
        public static readonly string PATH_FOLDER_IMAGE_STORE_DIAMOND = string.Concat(PATH_FOLDER_IMAGE_STORE, "diamond/");
        public static readonly string PATH_FOLDER_IMAGE_STORE_DIAMOND_EVENT = string.Concat(PATH_FOLDER_IMAGE_STORE, "diamondEvent/");
        public static readonly string PATH_FOLDER_IMAGE_STORE_RHYTHM_POINT = string.Concat(PATH_FOLDER_IMAGE_STORE, "rhythmPoint/");
        public static readonly string PATH_FOLDER_IMAGE_STORE_HEADPHONE = string.Concat(PATH_FOLDER_IMAGE_STORE, "heaphone/");
        public static readonly string PATH_FOLDER_IMAGE_STORE_CARD = string.Concat(PATH_FOLDER_IMAGE_STORE, "card/");
        public static readonly string PATH_FOLDER_IMAGE_STORE_CARD_INVEN_EXPAND = string.Concat(PATH_FOLDER_IMAGE_STORE, "cardInvenExpand/");
        public static readonly string PATH_FOLDER_IMAGE_STORE_RECOMMNEND = string.Concat(PATH_FOLDER_IMAGE_STORE, "recommend/");
        public static readonly string PATH_FOLDER_IMAGE_STORE_CONDITION = string.Concat(PATH_FOLDER_IMAGE_STORE, "condition/");
        public static readonly string PATH_FOLDER_IMAGE_STORE_COMEBACK_USER = string.Concat(PATH_FOLDER_IMAGE_STORE, "comebackUser/");
        public static readonly string PATH_FOLDER_IMAGE_STORE_RUBY = string.Concat(PATH_FOLDER_IMAGE_STORE, "ruby/");

        /// <summary>
        /// These three json files sit directly in data/, not in data/asset/ with the .bin files
        /// below.
        /// </summary>
        public static readonly string PATH_FILE_ASSET_CONTEXT_TEST = string.Concat(PATH_FOLDER_DATA, "c.json");
        public static readonly string PATH_FILE_ASSET_CONTEXT = string.Concat(PATH_FOLDER_DATA, "a.json");
        public static readonly string PATH_FILE_ASSET_BUILT_IN = string.Concat(PATH_FOLDER_DATA, "b.json");

        // BinaryData로 파서 분리하면서 모든file파일들 bin으로 저장하는거로 통일
        public static readonly string PATH_FILE_ASSET_GAME_CONFIG = string.Concat(PATH_FOLDER_ASSET, "gcd.bin");
        /// <summary>
        /// Each parsed asset table is stored as a .bin file in data/asset/ under a short fixed
        /// name. Two fields must not share a name, or they would read and write the same file.
        /// </summary>
        public static readonly string PATH_FILE_ASSET_LOCALE = string.Concat(PATH_FOLDER_ASSET, "lcd.bin");
        public static readonly string PATH_FILE_ASSET_POPUP_LOCALE = string.Concat(PATH_FOLDER_ASSET, "pld.bin");
        public static readonly string PATH_FILE_ASSET_PROVIDABLE_ITEM = string.Concat(PATH_FOLDER_ASSET, "pid.bin");
        public static readonly string PATH_FILE_ASSET_EXTRA_RESOURCE = string.Concat(PATH_FOLDER_ASSET, "erd.bin");
        public static readonly string PATH_FILE_ASSET_WORD_FILTER = string.Concat(PATH_FOLDER_ASSET, "wfd.bin");
        public static readonly string PATH_FILE_ASSET_INPUT_CHAR_RANGE = string.Concat(PATH_FOLDER_ASSET, "icd.bin");
        public static readonly string PATH_FILE_ASSET_ARTIST = string.Concat(PATH_FOLDER_ASSET, "atd.bin");
        public static readonly string PATH_FILE_ASSET_THEME_TYPE = string.Concat(PATH_FOLDER_ASSET, "ttd.bin");
        public static readonly string PATH_FILE_ASSET_THEME = string.Concat(PATH_FOLDER_ASSET, "tmd.bin");
        public static readonly string PATH_FILE_ASSET_ALBUM = string.Concat(PATH_FOLDER_ASSET, "abd.bin");
        public static readonly string PATH_FILE_ASSET_CARD_BALANCE = string.Concat(PATH_FOLDER_ASSET, "cbd.bin");
        public static readonly string PATH_FILE_ASSET_CARD_GRADE = string.Concat(PATH_FOLDER_ASSET, "cgd.bin");
        public static readonly string PATH_FILE_ASSET_CARD = string.Concat(PATH_FOLDER_ASSET, "cdd.bin");
        public static readonly string PATH_FILE_ASSET_NEWS = string.Concat(PATH_FOLDER_ASSET, "nsd.bin");
        public static readonly string PATH_FILE_ASSET_ATTENDANCE = string.Concat(PATH_FOLDER_ASSET, "add.bin");
        public static readonly string PATH_FILE_ASSET_ATTENDANCE_CONSECUTIVE = string.Concat(PATH_FOLDER_ASSET, "acd.bin");
        public static readonly string PATH_FILE_ASSET_COMEBACK_ATTENDANCE = string.Concat(PATH_FOLDER_ASSET, "cad.bin");
        public static readonly string PATH_FILE_ASSET_MUSIC = string.Concat(PATH_FOLDER_ASSET, "msd.bin");
        public static readonly string PATH_FILE_ASSET_PROFILE = string.Concat(PATH_FOLDER_ASSET, "prd.bin");
        public static readonly string PATH_FILE_ASSET_UPDATE_NOTICE = string.Concat(PATH_FOLDER_ASSET, "und.bin");
        public static readonly string PATH_FILE_ASSET_ACHIEVEMENT = string.Concat(PATH_FOLDER_ASSET, "amd.bin");
        public static readonly string PATH_FILE_ASSET_USER_LEVEL = string.Concat(PATH_FOLDER_ASSET, "urd.bin");
        public static readonly string PATH_FILE_ASSET_NATION = string.Concat(PATH_FOLDER_ASSET, "nad.bin");
        public static readonly string PATH_FILE_ASSET_BACKGROUND = string.Concat(PATH_FOLDER_ASSET, "bgd.bin");
        public static readonly string PATH_FILE_ASSET_SCHEDULE = string.Concat(PATH_FOLDER_ASSET, "sdd.bin");
        public static readonly string PATH_FILE_ASSET_MISSION = string.Concat(PATH_FOLDER_ASSET, "mid.bin");
        public static readonly string PATH_FILE_ASSET_STATISTICS = string.Concat(PATH_FOLDER_ASSET, "std.bin");
        public static readonly string PATH_FILE_ASSET_MY_ROOM = string.Concat(PATH_FOLDER_ASSET, "mrd.bin");
        public static readonly string PATH_FILE_ASSET_CARD_BOOK_REWARD = string.Concat(PATH_FOLDER_ASSET, "cbr.bin");
        public static readonly string PATH_FILE_ASSET_CARD_BOOK_CHART = string.Concat(PATH_FOLDER_ASSET, "cbc.bin");
        public static readonly string PATH_FILE_ASSET_HELP = string.Concat(PATH_FOLDER_ASSET, "hlp.bin");
        public static readonly string PATH_FILE_ASSET_LEAGUE_WEEKLY_INFO = string.Concat(PATH_FOLDER_ASSET, "lwi.bin");
        public static readonly string PATH_FILE_ASSET_NPC = string.Concat(PATH_FOLDER_ASSET, "npc.bin");
        public static readonly string PATH_FILE_ASSET_LEAGUE_WEEKLY_REWARD = string.Concat(PATH_FOLDER_ASSET, "lwr.bin");
        public static readonly string PATH_FILE_ASSET_MEMBER_SHIP = string.Concat(PATH_FOLDER_ASSET, "med.bin");
        public static readonly string PATH_FILE_ASSET_COLLECT_EVENT = string.Concat(PATH_FOLDER_ASSET, "cet.bin");

        // 상점 변경에 따른 새로운 asset 등록
        // 다이아 스토어
        public static readonly string PATH_FILE_ASSET_DIAMOND_STORE = string.Concat(PATH_FOLDER_ASSET, "dis.bin");
        // 다이아 이벤트 스토어
        public static readonly string PATH_FILE_ASSET_DIAMOND_STORE_EVENT = string.Concat(PATH_FOLDER_ASSET, "die.bin");
        // 리듬포인트 스토어
        public static readonly string PATH_FILE_ASSET_RHYTHMPOINT_STORE = string.Concat(PATH_FOLDER_ASSET, "rps.bin");
        // 사운드 헤드폰 스토어
        public static readonly string PATH_FILE_ASSET_HEADPHONE_STORE = string.Concat(PATH_FOLDER_ASSET, "hps.bin");
        // 카드 스토어
        public static readonly string PATH_FILE_ASSET_CARD_STORE = string.Concat(PATH_FOLDER_ASSET, "cds.bin");
        // 카드인벤토리 확장 스토어
        public static readonly string PATH_FILE_ASSET_CARD_INVEN_EXPAND_STORE = string.Concat(PATH_FOLDER_ASSET, "ces.bin");
        // 추천 스토어
        public static readonly string PATH_FILE_ASSET_RECOMMEND_STORE = string.Concat(PATH_FOLDER_ASSET, "rcs.bin");
        // 루비 스토어
        public static readonly string PATH_FILE_ASSET_RUBY_STORE  = string.Concat(PATH_FOLDER_ASSET, "rus.bin");
        // 조건부 판매 스토어
        public static readonly string PATH_FILE_ASSET_CONDITION_STORE = string.Concat(PATH_FOLDER_ASSET, "cos.bin");
        // 컴백유저 스토어
        public static readonly string PATH_FILE_ASSET_COMEBACK_USER_STORE = string.Concat(PATH_FOLDER_ASSET, "cus.bin");

        // url asset
        public static readonly string PATH_FILE_ASSET_URLS = string.Concat(PATH_FOLDER_ASSET, "url.bin");

        // 배지(칭호)
        public static readonly string PATH_FILE_ASSET_BADGE = string.Concat(PATH_FOLDER_ASSET, "bdg.bin");

        // 프리즘
        public static readonly string PATH_FILE_ASSET_PRISM = string.Concat(PATH_FOLDER_ASSET, "prs.bin");

        /// <summary>
        /// Both entries share the asset folder but have separate file names.
        /// </summary>
        public static readonly string PATH_FILE_ASSET_MYSTORE = string.Concat(PATH_FOLDER_ASSET, "mst.bin");
        public static readonly string PATH_FILE_ASSET_MYSTORE_INFO = string.Concat(PATH_FOLDER_ASSET, "msi.bin");

        /// <summary>
        /// This is a full file path including the ".i.bytes" ending. It lies in image/sync/, a
        /// different folder from PATH_FOLDER_IMAGE_AUTO_SYNC, which is image/autoSync/.
        /// </summary>
        public readonly static string AUTO_SYNC = string.Concat(PATH_FOLDER_IMAGE, "sync/auto_sync.i.bytes");
        #endregion

        #region BGM File Names

        /// <summary>
        /// The BGM entries are bare file names with no folder, so the caller must prepend one.
        /// </summary>
        public static readonly string BGM_MAIN = "sound_lobby_menu.a.bytes";
        public static readonly string BGM_RESULT = "result_menu_ingame.a.bytes";
        public static readonly string BGM_INVENTORY = "sound_inventory_menu.a.bytes";
        /// <summary>
        /// It names the same file as BGM_INVENTORY, so both screens resolve to one file.
        /// </summary>
        public static readonly string BGM_SELECT_MUSIC = "sound_inventory_menu.a.bytes";
        public static readonly string BGM_CREDIT = "sound_credit.a.bytes";
        public static readonly string BGM_MY_ROOM = "sound_my_room.a.bytes";

        #endregion

        #region Stream Cache Files..

        /// <summary>
        /// These are also bare file names with the ".a.bytes" ending.
        /// </summary>
        public static readonly string SOUND_RESULTSCORE2S = "resultscore2s.a.bytes";
        public static readonly string SOUND_RECIVEWIND = "recivewind.a.bytes";

        /// <summary>
        /// These four fields are not readonly and can be reassigned at runtime. Because
        /// PATH_FOLDER_DATA already ends in '/', the format yields ".../data//ns.json".
        /// </summary>
        public static string STORE_CACHE_PATH = string.Format("{0}/ns.json", PATH_FOLDER_DATA);
        public static string INVENTORY_CACHE_PATH = string.Format("{0}/ni.json", PATH_FOLDER_DATA);
        public static string CARD_BOOK_CACHE_PATH = string.Format("{0}/nc.json", PATH_FOLDER_DATA);
        public static string NPC_CACHE_PATH = string.Format("{0}/np.json", PATH_FOLDER_DATA);

        /// <summary>
        /// Deletes every file directly inside path and leaves subfolders and their files alone,
        /// because GetFiles is called without a recursive search option. A missing directory is a
        /// no-op.
        /// </summary>
        private static void EmptyFiles(string path)
        {
            var info = new System.IO.DirectoryInfo(path);

            if (!info.Exists)
            {
                return;
            }

            // The files are deleted one at a time. If a delete throws, the exception leaves the
            // loop and any files after it stay in place.
            foreach (var file in info.GetFiles("*.*"))
            {
                System.IO.File.Delete(file.FullName);
            }
        }

        /// <summary>
        /// Only files directly in sound/ are removed. The preview/ subfolder and its files survive.
        /// </summary>
        public static void EmptySoundDirectory()
        {
            EmptyFiles(PATH_FOLDER_SOUND);
        }
        #endregion

        #region SE File Names

        /// <summary>
        /// The sound-effect entries are bare file names, like the BGM ones, and the caller adds the
        /// folder.
        /// </summary>
        public readonly static string SOUND_BUTTON_NORMAL = "button_normal.a.bytes";
        public readonly static string SOUND_BUTTON_SMALL = "button_small.a.bytes";
        public readonly static string SOUND_BUTTON_CANCEL = "button_cancel.a.bytes";
        public readonly static string SOUND_GIFT = "gift.a.bytes";
        public readonly static string SOUND_CARD_OPEN = "card_open.a.bytes";
        public readonly static string SOUND_BOX_OPEN = "box_open.a.bytes";
        /// <summary>
        /// The A-card effect uses the file "get_bcard", while the S and R effects use
        /// "cardpack_*_get" files.
        /// </summary>
        public readonly static string SOUND_GET_A_CARD = "get_bcard.a.bytes";
        public readonly static string SOUND_GET_S_CARD = "cardpack_s_get.a.bytes";
        public readonly static string SOUND_GET_R_CARD = "cardpack_r_get.a.bytes";
        public readonly static string SOUND_CARD_SLIDE = "card_slide.a.bytes";
        public readonly static string SOUND_ALBUM_MUSICSELECT = "album_musicselect.a.bytes";
        public readonly static string SOUND_START_MUSICSELECT = "start_musicselect.a.bytes";
        public readonly static string SOUND_EQUIP_CARD_INVENTORY = "equip_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_1_CARD_INVENTORY = "powerup_1_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_2_CARD_INVENTORY = "powerup_2_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_3_CARD_INVENTORY = "powerup_3_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_4_CARD_INVENTORY = "powerup_4_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_5_CARD_INVENTORY = "powerup_5_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_6_CARD_INVENTORY = "powerup_6_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_7_CARD_INVENTORY = "powerup_7_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_8_CARD_INVENTORY = "powerup_8_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_9_CARD_INVENTORY = "powerup_9_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_10_CARD_INVENTORY = "powerup_10_card_inventory.a.bytes";
        public readonly static string SOUND_POWER_UP_G_CARD_INVENTORY = "powerup_g_card_inventory.a.bytes";
        public readonly static string SOUND_EVOLUTION_CARD_INVENTORY = "evolution_card_inventory.a.bytes";
        public readonly static string SOUND_LOCK_CARD_INVENTORY = "lock_card_inventory.a.bytes";
        public readonly static string SOUND_UNLOCK_CARD_INVENTORY = "unlock_card_inventory.a.bytes";
        /// <summary>
        /// Two pairs share a file: RAVE_1 and RAVE_2 both name rave_1, and RAVE_3 and RAVE_4 both
        /// name rave_3.
        /// </summary>
        public readonly static string SOUND_RAVE_1_INGAME = "rave_1_ingame.a.bytes";
        public readonly static string SOUND_RAVE_2_INGAME = "rave_1_ingame.a.bytes";
        public readonly static string SOUND_RAVE_3_INGAME = "rave_3_ingame.a.bytes";
        public readonly static string SOUND_RAVE_4_INGAME = "rave_3_ingame.a.bytes";
        public readonly static string SOUND_MISS_INGAME = "miss_ingame.a.bytes";
        public readonly static string SOUND_STAR_INGAME = "star_ingame.a.bytes";
        public readonly static string SOUND_STAMP_INGAME = "stamp_ingame.a.bytes";
        public readonly static string SOUND_GAMEOVER_INGAME = "gameover_ingame.a.bytes";
        public readonly static string SOUND_TALK_MYROOM = "talk_myroom.a.bytes";
        public readonly static string SOUND_CHANGE_CARD = "change_card.a.bytes";
        public readonly static string SOUND_RESUME_BEEP = "resume_beep.a.bytes";
        /// <summary>
        /// The pause effect plays the file "card_select", not one named after pausing.
        /// </summary>
        public readonly static string SOUND_PAUSE = "card_select.a.bytes";
        public readonly static string SOUND_LOADING_CHEER = "loading_cheer.a.bytes";
        public readonly static string SOUND_EQUIP_FAIL_CARD_INVENTORY = "equipfail_card_inventory.a.bytes";
        public readonly static string SOUND_SLIDE_SCROLL = "slide_scroll.a.bytes";
        public readonly static string SOUND_USER_LEVELUP = "userlevelup.a.bytes";
        public readonly static string SOUND_COLLECT_BOX_NORMAL = "normal_box.a.bytes";
        public readonly static string SOUND_COLLECT_BOX_PREMIUM = "premium_box.a.bytes";
        public readonly static string SOUND_WEEKLY_LEAGUE_TOP = "weekly_league_top.a.bytes";
        /// <summary>
        /// Every entry in this block ends in ".a.bytes", the same ending that ToSoundPath adds.
        /// </summary>
        public readonly static string SOUND_BLUETOOTH_SYNC = "bluetooth_sync.a.bytes";
        #endregion
    }
}
