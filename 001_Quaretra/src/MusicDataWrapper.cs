/*
 * Wraps each stored MusicData record in a Data object that exposes its fields, builds and caches
 * its download paths and reports whether the files for each difficulty are present. Open fills Map
 * from the Storage linked list and then builds DisplayList for GameControl.SelectedDifficult;
 * DisplayList is the filtered list that GetMusicDataAsDisplayIndex reads by position. Every Data
 * constructor also passes its preview sound path to AssetControl.AddDownloadPath, so opening the
 * wrapper does this once per record. The static queries walk Map and return empty results, zero or
 * null while the wrapper is closed.
 */
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext;
using Ext.Unity3D.Cdn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public static class MusicDataWrapper
    {
        /// <summary>
        /// One record's view. Plain fields are read straight from MusicData, while the download
        /// paths are built on demand and cached in the fields below.
        /// </summary>
        public class Data
        {
            private MusicData data;

            /// <summary>
            /// Lazily built paths. Each stays null until its property is first read, and then holds
            /// whatever AssetPathControl returned.
            /// </summary>
            private WWWFile.DownloadPath imagePath;
            private WWWFile.DownloadPath seqDownloadPathEasy;
            private WWWFile.DownloadPath seqDownloadPathNormal;
            private WWWFile.DownloadPath seqDownloadPathHard;
            private WWWFile.DownloadPath soundDownloadPath;
            private WWWFile.DownloadPath soundPreviewDownloadPath;

            public Data(MusicData data)
            {
                this.data = data;

                // Album is looked up once, here, so it reflects AlbumDataWrapper at the time Open
                // runs, not later changes to it.
                this.Album = AlbumDataWrapper.GetData(AlbumCode);
                this.Link = null;

                if (this.LinkCode.HasValue)
                {
                    this.Link = MusicDataWrapper.GetData(this.LinkCode.Value);
                }

                //true == this.IsLocked 이여도 SoundPreview 파일은 받을 수 있도록...
                AssetControl.AddDownloadPath(SoundPreviewDownloadPath);
            }
            /// <summary>
            /// 앨범
            /// </summary>
            public AlbumDataWrapper.Data Album
            {
                get;
                private set;
            }
            /// <summary>
            /// 고유번호
            /// </summary>
            public short Code
            {
                get { return data.code; }
            }
            /// <summary>
            /// 앨범 고유번호
            /// </summary>
            public short AlbumCode
            {
                get { return data.album; }
            }
            /// <summary>
            /// 앨범 인덱스(화면 표시 순서): 앨범 출력 시 사용
            /// </summary>
            public short Index
            {
                get { return data.index; }
            }
            /// <summary>
            /// 잠김 여부
            /// </summary>
            public bool IsLocked
            {
                get
                {
                    return data.isLocked;
                }
            }
            /// <summary>
            /// 변경가능한 음악 고유정보. 있다면 Wrapper
            /// </summary>
            public short? LinkCode
            {
                get
                {
                    return null;
                }
            }
            public MusicDataWrapper.Data Link
            {
                get;
                private set;
            }
            /// <summary>
            /// 음악명
            /// </summary>
            public string MusicName
            {
                // The locale key is resolved through LocaleControl on each read; the name itself
                // is not stored.
                get
                {
                    return LocaleControl.GetString(data.localeName);
                }
            }
            /// <summary>
            /// 헤드폰 마크 Easy
            /// </summary>
            public short EasyHeadphone
            {
                get { return data.easyHeadphone; }
            }
            /// <summary>
            /// 헤드폰 마크 Normal
            /// </summary>
            public short NormalHeadphone
            {
                get { return data.normalHeadphone; }
            }
            /// <summary>
            /// 헤드폰 마크 Hard
            /// </summary>
            public short HardHeadphone
            {
                get { return data.hardHeadphone; }
            }
            /// <summary>
            /// 1성
            /// </summary>
            public double OneStarMaxMiss
            {
                get { return data.oneStarMaxMiss; }
            }
            /// <summary>
            /// 2성
            /// </summary>
            public double TwoStarMaxMiss
            {
                get { return data.twoStarMaxMiss; }
            }
            /// <summary>
            /// 3성
            /// </summary>
            public double ThreeStarMaxMiss
            {
                get { return data.threeStarMaxMiss; }
            }
            /// <summary>
            /// 팔레트에 사용함
            /// </summary>
            public bool IsHighQuality
            {
                get
                {
                    return data.highQuality;
                }
            }
            /// <summary>
            /// 쉬움 난이도 지원
            /// </summary>
            public bool IsEasyMusic
            {
                get
                {
                    // A difficulty counts as supported when its sequence file name is neither null
                    // nor empty. The Normal and Hard checks follow the same rule, and DisplayList
                    // filtering and GetMusicDataCount rely on all three.
                    return false == string.IsNullOrEmpty(this.data.seqEasy);
                }
            }
            /// <summary>
            /// 보통 난이도 지원
            /// </summary>
            public bool IsNormalMusic
            {
                get
                {
                    return false == string.IsNullOrEmpty(this.data.seqNormal);
                }
            }
            /// <summary>
            /// 어려움 난이도 지원
            /// </summary>
            public bool IsHardMusic
            {
                get
                {
                    return false == string.IsNullOrEmpty(this.data.seqHard);
                }
            }
            /// <summary>
            /// 멀티템포 지원 여부 
            /// </summary>
            public bool IsMultiTempo
            {
                get { return this.data.isMultiTempo; }
            }


            /// <summary>
            /// Built on the first read and cached afterwards. If AssetPathControl returns null, the
            /// call is repeated on the next read. The record code, as text, is passed along with
            /// the background image folder.
            /// </summary>
            public WWWFile.DownloadPath BackgroundImagePath
            {
                get
                {
                    if (null == this.imagePath)
                    {
                        this.imagePath = AssetPathControl.ToImagePath(data.image, AssetPathControl.PATH_FOLDER_IMAGE_MUSIC_BG, Code.ToString(), null);
                    }
                    return this.imagePath;
                }
            }

            public WWWFile.DownloadPath SeqDownloadPathEasy
            {
                get
                {
                    if (null == this.seqDownloadPathEasy)
                    {
                        // Each sequence path passes the code string and its own difficulty suffix
                        // to ToSeqPath. It is built even for an unsupported difficulty, because
                        // GetAllMusicData and IsInstalled(difficult) read all three paths.
                        this.seqDownloadPathEasy = AssetPathControl.ToSeqPath(data.seqEasy, AssetPathControl.PATH_FOLDER_SEQ, Code.ToString(), "_4");
                    }
                    return this.seqDownloadPathEasy;
                }
            }
            public WWWFile.DownloadPath SeqDownloadPathNormal
            {
                get
                {
                    if (null == this.seqDownloadPathNormal)
                    {
                        this.seqDownloadPathNormal = AssetPathControl.ToSeqPath(data.seqNormal, AssetPathControl.PATH_FOLDER_SEQ, Code.ToString(), "_7");
                    }
                    return this.seqDownloadPathNormal;
                }
            }

            public WWWFile.DownloadPath SeqDownloadPathHard
            {
                get
                {
                    if (null == this.seqDownloadPathHard)
                    {
                        this.seqDownloadPathHard = AssetPathControl.ToSeqPath(data.seqHard, AssetPathControl.PATH_FOLDER_SEQ, Code.ToString(), "_13");
                    }
                    return this.seqDownloadPathHard;
                }
            }

            /// <summary>
            /// 배경음악
            /// </summary>
            public WWWFile.DownloadPath SoundDownloadPath
            {
                get
                {
                    if (null == this.soundDownloadPath)
                    {
                        this.soundDownloadPath = AssetPathControl.ToSoundPath(data.sound, AssetPathControl.PATH_FOLDER_SOUND, Code.ToString(), null);
                    }
                    return this.soundDownloadPath;
                }
            }
            /// <summary>
            /// 팔레트 배경음악
            /// </summary>
            public WWWFile.DownloadPath SoundPreviewDownloadPath
            {
                // First computed during construction, so the cache is filled before any caller
                // reads it. It uses the preview folder, kept apart from the full sound path.
                get
                {
                    if (null == this.soundPreviewDownloadPath)
                    {
                        this.soundPreviewDownloadPath = AssetPathControl.ToSoundPath(data.previewSound, AssetPathControl.PATH_FOLDER_SOUND_PREVIEW, Code.ToString(), null);
                    }
                    return this.soundPreviewDownloadPath;
                }
            }
            /// <summary>
            /// Image and full sound are required for every record, but a sequence is checked only
            /// for the difficulties the record supports. A record with only easy and hard sequences
            /// is complete once image, sound, easy and hard are present; its normal path is never
            /// tested. The preview sound is not part of this check.
            /// </summary>
            public bool IsInstalledAll
            {
                get
                {
                    if (false == this.IsInstalled_Image) return false;
                    if (false == this.IsInstalled_Sound) return false;

                    if (this.IsEasyMusic && false == this.IsInstalled_SeqEasy) return false;
                    if (this.IsNormalMusic && false == this.IsInstalled_SeqNormal) return false;
                    if (this.IsHardMusic && false == this.IsInstalled_SeqHard) return false;

                    return true;
                }
            }

            public bool IsInstalled_Image
            {
                // A path counts as installed when it is built in or a downloaded file exists for
                // it. The built-in test runs first and short-circuits the file check. The four
                // properties below apply the same test to their own paths.
                get { return WWWFile_DownloadPathExternalInterface.IsBuiltIn(this.BackgroundImagePath) || WWWFile.DownloadPathExists(this.BackgroundImagePath); }
            }
            public bool IsInstalled_SeqEasy
            {
                get { return WWWFile_DownloadPathExternalInterface.IsBuiltIn(this.SeqDownloadPathEasy) || WWWFile.DownloadPathExists(this.SeqDownloadPathEasy); }
            }
            public bool IsInstalled_SeqNormal
            {
                get { return WWWFile_DownloadPathExternalInterface.IsBuiltIn(this.SeqDownloadPathNormal) || WWWFile.DownloadPathExists(this.SeqDownloadPathNormal); }
            }
            public bool IsInstalled_SeqHard
            {
                get { return WWWFile_DownloadPathExternalInterface.IsBuiltIn(this.SeqDownloadPathHard) || WWWFile.DownloadPathExists(this.SeqDownloadPathHard); }
            }
            public bool IsInstalled_Sound
            {
                get { return WWWFile_DownloadPathExternalInterface.IsBuiltIn(this.SoundDownloadPath) || WWWFile.DownloadPathExists(this.SoundDownloadPath); }
            }
            /// <summary>
            /// 분석용
            /// </summary>
            public string AnalyticsData
            {
                get { return data.analyticsData; }
            }

            public Term DisplayTerm
            {
                // A new Term is produced from the record on each read, not cached.
                get { return data.ToTerm(); }
            }


            public bool IsEvent(System.DateTime now)
            {
                // True only when a start time is set and now falls within DisplayTerm. A record
                // without timeStartAt is never an event, whatever its term says.
                return data.timeStartAt.HasValue && this.DisplayTerm.Contains(now);
            }

            public WWWFile.DownloadPath SeqDownloadPath(Difficult difficult)
            {
                switch (difficult)
                {
                    case Difficult.EASY:
                        return this.SeqDownloadPathEasy;
                    case Difficult.NORMAL:
                        return this.SeqDownloadPathNormal;
                    case Difficult.HARD:
                        return this.SeqDownloadPathHard;
                }
                // Reached for any value other than EASY, NORMAL or HARD.
                return null;
            }

            /// <summary>
            /// Unlike IsInstalledAll, this checks the requested difficulty's sequence even when the
            /// record does not support that difficulty. A value outside the three cases checks only
            /// image and sound.
            /// </summary>
            public bool IsInstalled(Difficult difficult)
            {
                if (false == this.IsInstalled_Image) return false;
                if (false == this.IsInstalled_Sound) return false;

                switch (difficult)
                {
                    case Difficult.EASY:
                        if (false == this.IsInstalled_SeqEasy) return false;
                        break;
                    case Difficult.NORMAL:
                        if (false == this.IsInstalled_SeqNormal) return false;
                        break;
                    case Difficult.HARD:
                        if (false == this.IsInstalled_SeqHard) return false;
                        break;
                }

                return true;
            }
        }


        public static bool IsOpened
        {
            get;
            private set;
        }

        public static Dictionary<short, Data> Map
        {
            get;
            private set;
        }

        public static List<Data> DisplayList
        {
            get;
            private set;
        }



        public static void Open()
        {
            // Close runs first, so a repeated Open rebuilds everything from scratch.
            Close();

            IsOpened = true;
            // Capacity is preset to the storage count, so filling the map does not resize it. A
            // repeated key would make Dictionary.Add throw.
            Map = new Dictionary<short, Data>(Storage<short, MusicData>.Count);

            var l = Storage<short, MusicData>.First;
            for (; null != l; l = l.Next)
            {
                var p = l.Value;
                Data d = new Data(p.Value);
                Map.Add(p.Key, d);
            }
            // DisplayList is built only after Map is complete, using the difficulty currently
            // selected in GameControl.
            UpdateDisplayList(GameControl.SelectedDifficult);
        }

        public static void Close()
        {
            // Only Map is dropped here. DisplayList keeps its last contents until the next
            // UpdateDisplayList.
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        /// <summary>
        /// Null when the wrapper is closed or when the code has no entry.
        /// </summary>
        public static Data GetData(short code)
        {
            if (IsOpened)
            {
                Data data = null;
                if (Map.TryGetValue(code, out data))
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects five paths per record: the image, all three sequences and the full sound,
        /// whether or not a difficulty is supported. Three records give fifteen entries. The
        /// preview sound is not included, and an empty list comes back while closed.
        /// </summary>
        public static List<WWWFile.DownloadPath> GetAllMusicData()
        {
            List<WWWFile.DownloadPath> d = new List<WWWFile.DownloadPath>();

            if (IsOpened)
            {
                foreach (var pair in Map)
                {
                    d.Add(pair.Value.BackgroundImagePath);
                    d.Add(pair.Value.SeqDownloadPathEasy);
                    d.Add(pair.Value.SeqDownloadPathNormal);
                    d.Add(pair.Value.SeqDownloadPathHard);
                    d.Add(pair.Value.SoundDownloadPath);
                }
            }

            return d;
        }

        public static List<WWWFile.DownloadPath> GetNeedDownloadMusicData()
        {
            List<WWWFile.DownloadPath> d = new List<WWWFile.DownloadPath>();

            if (IsOpened)
            {
                foreach (var pair in Map)
                {
                    // A record whose easy sequence URL contains this fixed marker text is skipped
                    // as a whole, so none of its paths are listed.
                    if (WWWFile_DownloadPathExternalInterface.Url(pair.Value.SeqDownloadPathEasy).Contains("unknown-service-provider.empty-url-exception.com/unknwon/data"))
                        continue;

                    // A file counts as present only when WWWFile.FileExists accepts both its path
                    // and its version, so the version is part of the test. Built-in status is not
                    // consulted here, unlike the IsInstalled properties.
                    if (false == WWWFile.FileExists(WWWFile_DownloadPathExternalInterface.FilePath(pair.Value.BackgroundImagePath), WWWFile_DownloadPathExternalInterface.Version(pair.Value.BackgroundImagePath)))
                    {
                        d.Add(pair.Value.BackgroundImagePath);
                    }
                    if (false == WWWFile.FileExists(WWWFile_DownloadPathExternalInterface.FilePath(pair.Value.SeqDownloadPathEasy), WWWFile_DownloadPathExternalInterface.Version(pair.Value.SeqDownloadPathEasy)))
                    {
                        d.Add(pair.Value.SeqDownloadPathEasy);
                    }
                    if (false == WWWFile.FileExists(WWWFile_DownloadPathExternalInterface.FilePath(pair.Value.SeqDownloadPathNormal), WWWFile_DownloadPathExternalInterface.Version(pair.Value.SeqDownloadPathNormal)))
                    {
                        d.Add(pair.Value.SeqDownloadPathNormal);
                    }
                    if (false == WWWFile.FileExists(WWWFile_DownloadPathExternalInterface.FilePath(pair.Value.SeqDownloadPathHard), WWWFile_DownloadPathExternalInterface.Version(pair.Value.SeqDownloadPathHard)))
                    {
                        d.Add(pair.Value.SeqDownloadPathHard);
                    }
                    if (false == WWWFile.FileExists(WWWFile_DownloadPathExternalInterface.FilePath(pair.Value.SoundDownloadPath), WWWFile_DownloadPathExternalInterface.Version(pair.Value.SoundDownloadPath)))
                    {
                        d.Add(pair.Value.SoundDownloadPath);
                    }
                }
            }

            return d;
        }

        /// <summary>
        /// Headphone marks are stored as short and widened to int. The count stays 0 when the
        /// wrapper is closed, when the code is unknown, or for a difficulty outside the three
        /// cases.
        /// </summary>
        public static int PlayHeadphoneCount(short code, Difficult difficult)
        {
            int count = 0;

            if (IsOpened)
            {
                Data data = null;
                if (Map.TryGetValue(code, out data))
                {
                    switch (difficult)
                    {
                        case Difficult.EASY:
                            count = data.EasyHeadphone;
                            break;
                        case Difficult.NORMAL:
                            count = data.NormalHeadphone;
                            break;
                        case Difficult.HARD:
                            count = data.HardHeadphone;
                            break;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Applies the same difficulty filter as UpdateDisplayList but only counts the matches; the
        /// list just holds them until Count is read. An entry whose property read throws is skipped
        /// instead of failing the whole count.
        /// </summary>
        public static int GetMusicDataCount(Difficult difficult)
        {
            if (IsOpened)
            {
                List<Data> list = new List<Data>();
                var e = Map.GetEnumerator();
                while (e.MoveNext())
                {
                    try
                    {
                        var data = e.Current.Value;
                        bool isMusic = false;
                        switch (difficult)
                        {
                            case Difficult.EASY:
                                isMusic = data.IsEasyMusic;
                                break;
                            case Difficult.NORMAL:
                                isMusic = data.IsNormalMusic;
                                break;
                            case Difficult.HARD:
                                isMusic = data.IsHardMusic;
                                break;
                        }
                        if (isMusic)
                        {
                            list.Add(data);
                        }
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                }
                return list.Count;
            }
            return 0;
        }

        /// <summary>
        /// The index refers to DisplayList, not Map: the code found at that position is looked up
        /// again in Map. DisplayList must have been built, and index must lie in 0 to Count-1, or
        /// the list indexer throws.
        /// </summary>
        public static Data GetMusicDataAsDisplayIndex(int index)
        {
            if (IsOpened)
            {
                Data data = null;
                if (Map.TryGetValue(DisplayList[index].Code, out data))
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Map must be non-null, so call this only after Open. The first pass copies every Map
        /// value and the second keeps only those that support the difficulty. DisplayList order
        /// therefore follows dictionary enumeration order, not Index.
        /// </summary>
        public static void UpdateDisplayList(Difficult difficult)
        {
            List<Data> list = new List<Data>();
            var e = Map.GetEnumerator();
            while (e.MoveNext())
            {
                try
                {
                    var data = e.Current.Value;
                    list.Add(data);
                }
                catch (System.Exception)
                {
                    continue;
                }
            }

            // A fresh list replaces the old one, presized to the full record count as an upper
            // bound on matches.
            DisplayList = new List<Data>(list.Count);

            for (int i = 0; i < list.Count; i++)
            {
                try
                {
                    var data = list[i];
                    bool isMusic = false;
                    switch (difficult)
                    {
                        case Difficult.EASY:
                            isMusic = data.IsEasyMusic;
                            break;
                        case Difficult.NORMAL:
                            isMusic = data.IsNormalMusic;
                            break;
                        case Difficult.HARD:
                            isMusic = data.IsHardMusic;
                            break;
                    }
                    if (isMusic)
                    {
                        DisplayList.Add(data);
                    }
                }
                catch (System.Exception)
                {
                    continue;
                }
            }
        }
    }
}
