using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ext.Debugging;
using UnityEngine;

namespace Ext.Unity3D.Cdn
{
    /// <summary>
    /// Loads data files from the CDN, from their installed copy on disk, or from a RAM cache.
    /// <para>
    /// A load gives a <see cref="Result"/> at once; the work runs in <see cref="Update"/>, which the
    /// frame loop calls. Net loads go through UnityEngine.WWW, one location after another until one
    /// answers and passes its <see cref="Location.ValidChecker"/>.
    /// </para>
    /// <para>
    /// Loads with a file path run on the workers of <see cref="LoadList"/> (each worker one load at a
    /// time); loads without one (version checks, manifests) run side by side in
    /// <see cref="SoloList"/>, so they never wait behind bulk downloads.
    /// </para>
    /// <para>
    /// A downloaded file is written to its file path, with a version file beside it
    /// (<see cref="MakeVersionPath"/>); a later load with the same version is served from that file.
    /// <see cref="LoadFrom_Ram_or_File_or_Location"/> also keeps the data in the RAM cache
    /// (<see cref="RamCacheMap"/>), so repeated loads of one key share one load.
    /// </para>
    /// Callbacks always run from <see cref="Update"/>, never inside the load call. The options bits
    /// of the load calls are accepted for the callers' sake and not interpreted.
    /// </summary>
    public static partial class WWWFile
    {
        /// <summary>
        /// What the data is. IMAGE (also written Image) is decoded to a texture when read;
        /// TEMP and TEMP_USER data is never kept in the RAM cache. Utf8, SIMPLE and EXTERNAL_DATA
        /// only differ for the reader (every Entry offers Bytes, Utf8 and Texture).
        /// </summary>
        public enum TYPE
        {
            SIMPLE,
            EXTERNAL_DATA,
            IMAGE,
            Utf8,
            TEMP,
            TEMP_USER,
            Image = IMAGE,
        }

        /// <summary>
        /// Order in which a load tries its locations: RANDOM starts at a random one (spreading the
        /// load over mirrors) and goes on in turn; every other value tries them as given.
        /// </summary>
        public enum ORDER
        {
            TYPE_0,
            TYPE_1,
            TYPE_2,
            TYPE_3,
            TYPE_4,
            TYPE_5,
            ASYNC = TYPE_0,
            RANDOM = TYPE_1,
            ANY = TYPE_2,
            LRU = TYPE_3,
            CacheOrDown = TYPE_4,
            VERSION_FIRST = TYPE_5,
        }

        public delegate void OnResultCallback(Result result);

        /// <summary>
        /// Number of workers in <see cref="LoadList"/>, i.e. of file loads running at once.
        /// </summary>
        public const int WORKER_COUNT = 4;

        /// <summary>
        /// Loads a worker may finish in one frame when they are served from disk.
        /// </summary>
        private const int WORKER_STEPS_PER_FRAME = 32;

        private const string VERSION_FILE_SUFFIX = ".ver";

        private static int capacity = 256;
        private static long memoryCapacity = 32L * 1024 * 1024;
        private static readonly Queue<Result> pendingCallbacks = new Queue<Result>();

        /// <summary>
        /// The file-load workers; null until the first load (and again after Terminate).
        /// </summary>
        public static Worker[] LoadList { get; private set; }

        /// <summary>
        /// The loads without a file path, all running side by side; null until the first load.
        /// </summary>
        public static List<Entry> SoloList { get; private set; }

        /// <summary>
        /// The RAM cache; null until the first load or capacity setting.
        /// </summary>
        public static RamCache RamCacheMap { get; private set; }

        /// <summary>
        /// Most entries the RAM cache holds before unused ones are dropped.
        /// </summary>
        public static int Capacity
        {
            get { return capacity; }
            set
            {
                capacity = value;
                Open();
                RamCacheMap.Capacity = value;
                RamCacheMap.Trim();
            }
        }

        /// <summary>
        /// Most bytes the RAM cache holds before unused entries are dropped.
        /// </summary>
        public static long MemoryCapacity
        {
            get { return memoryCapacity; }
            set
            {
                memoryCapacity = value;
                Open();
                RamCacheMap.WeightCapacity = value;
                RamCacheMap.Trim();
            }
        }

        #region loads

        /// <summary>
        /// Loads from the locations only; nothing is read from or written to disk.
        /// </summary>
        public static Result LoadFrom_Location(TYPE type, Location[] locs, uint options = 0u, ORDER order = ORDER.ASYNC, OnResultCallback callback = null)
        {
            string key = (locs != null && 0 < locs.Length && locs[0] != null) ? locs[0].url : null;
            Entry entry = new Entry(type, key, null, null, locs, order);
            Enqueue(entry);
            return Attach(entry, callback);
        }

        /// <summary>
        /// Serves the installed file when it exists with this version (a null version accepts any),
        /// otherwise loads from the locations and installs the data at filePath with its version.
        /// </summary>
        public static Result LoadFrom_File_or_Location(TYPE type, string filePath, string version, Location[] locs, uint options = 0u, ORDER order = ORDER.ASYNC, OnResultCallback callback = null)
        {
            Entry entry = new Entry(type, filePath, filePath, version, locs, order);
            Enqueue(entry);
            return Attach(entry, callback);
        }

        /// <summary>
        /// As LoadFrom_File_or_Location, but first looks in the RAM cache under ramKey: an entry of
        /// the same version (loaded or still loading) is shared instead of loaded again. TEMP types
        /// and locations without a version (Location.noCache) bypass the cache.
        /// </summary>
        public static Result LoadFrom_Ram_or_File_or_Location(TYPE type, string ramKey, string filePath, string version, Location[] locs, uint options = 0u, ORDER order = ORDER.ASYNC, OnResultCallback callback = null)
        {
            Open();
            if (string.IsNullOrEmpty(ramKey) || type == TYPE.TEMP || type == TYPE.TEMP_USER || Location.IsNoCache(locs))
            {
                return LoadFrom_File_or_Location(type, filePath, version, locs, options, order, callback);
            }

            Entry entry = RamCacheMap.Find(ramKey, version);
            if (entry == null)
            {
                entry = new Entry(type, ramKey, filePath, version, locs, order);
                RamCacheMap.Add(entry);
                Enqueue(entry);
            }
            return Attach(entry, callback);
        }

        #endregion

        #region files and versions

        /// <summary>
        /// The version file kept beside a data file.
        /// </summary>
        public static string MakeVersionPath(string filePath)
        {
            return string.Concat(filePath, VERSION_FILE_SUFFIX);
        }

        /// <summary>
        /// The version written in a version file, or null when there is none.
        /// </summary>
        public static string ReadVersion(string versionPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(versionPath) && File.Exists(versionPath))
                {
                    return File.ReadAllText(versionPath, Encoding.UTF8);
                }
            }
            catch (Exception e)
            {
                DebugX.LogWarning(e);
            }
            return null;
        }

        /// <summary>
        /// True when the file exists and, unless version is null, its version file holds version.
        /// </summary>
        public static bool FileExists(string filePath, string version)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }
            return version == null || version == ReadVersion(MakeVersionPath(filePath));
        }

        /// <summary>
        /// True when the path's file is installed with the path's version.
        /// </summary>
        public static bool DownloadPathExists(DownloadPath path)
        {
            return path != null && path.IsInstalled();
        }

        /// <summary>
        /// Writes downloaded data to filePath and its version beside it (a null version removes
        /// the version file, so only version-less checks accept the file).
        /// </summary>
        private static void Install(string filePath, string version, byte[] bytes)
        {
            string folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            string versionPath = MakeVersionPath(filePath);
            // The old version goes first, so an interrupted write never leaves new data under an
            // old version's name.
            if (File.Exists(versionPath))
            {
                File.Delete(versionPath);
            }
            File.WriteAllBytes(filePath, bytes ?? new byte[0]);
            if (version != null)
            {
                File.WriteAllText(versionPath, version, new UTF8Encoding(false));
            }
            DownloadPath.OnInstalled(filePath, version);
        }

        #endregion

        #region RAM cache

        /// <summary>
        /// Drops the RAM cache entry of a key; results still open keep their data.
        /// </summary>
        public static void RemoveRamCache(string ramKey)
        {
            if (RamCacheMap != null && !string.IsNullOrEmpty(ramKey))
            {
                RamCacheMap.Remove(ramKey);
            }
        }

        /// <summary>
        /// Drops every RAM cache entry that no open result uses.
        /// </summary>
        public static void RemoveUnusedRamCacheAll()
        {
            if (RamCacheMap != null)
            {
                RamCacheMap.ClearBackground();
            }
        }

        #endregion

        #region frame loop

        /// <summary>
        /// Runs the loads one step and then the callbacks of the loads that have finished.
        /// Called once a frame.
        /// </summary>
        public static void Update()
        {
            Open();

            for (int i = SoloList.Count - 1; 0 <= i; --i)
            {
                Entry entry = SoloList[i];
                if (entry.IsDone || entry.Step())
                {
                    SoloList.RemoveAt(i);
                    Finish(entry);
                }
            }

            for (int i = 0; i < LoadList.Length; ++i)
            {
                Worker worker = LoadList[i];
                for (int step = 0; step < WORKER_STEPS_PER_FRAME && 0 < worker.list.Count; ++step)
                {
                    Entry entry = worker.list.First.Value;
                    if (!entry.IsDone && !entry.Step())
                    {
                        break;
                    }
                    worker.list.RemoveFirst();
                    Finish(entry);
                }
                worker.state = 0 < worker.list.Count ? WorkerState.Run : WorkerState.Idle;
            }

            // Only the callbacks queued so far run now; one queued by a callback waits a frame.
            for (int count = pendingCallbacks.Count; 0 < count; --count)
            {
                Result result = pendingCallbacks.Dequeue();
                result.Notify();
            }
        }

        /// <summary>
        /// Ends every load not finished yet as failed; their callbacks run from the next Update.
        /// </summary>
        public static void StopTasks()
        {
            if (SoloList != null)
            {
                foreach (Entry entry in SoloList)
                {
                    StopEntry(entry);
                }
                SoloList.Clear();
            }
            if (LoadList != null)
            {
                foreach (Worker worker in LoadList)
                {
                    foreach (Entry entry in worker.list)
                    {
                        StopEntry(entry);
                    }
                    worker.list.Clear();
                    worker.state = WorkerState.Idle;
                }
            }
        }

        /// <summary>
        /// Stops every load without callbacks and drops the workers and the RAM cache.
        /// </summary>
        public static void Terminate()
        {
            StopTasks();
            pendingCallbacks.Clear();
            LoadList = null;
            SoloList = null;
            RamCacheMap = null;
        }

        private static void Open()
        {
            if (LoadList == null)
            {
                LoadList = new Worker[WORKER_COUNT];
                for (int i = 0; i < LoadList.Length; ++i)
                {
                    LoadList[i] = new Worker();
                }
            }
            if (SoloList == null)
            {
                SoloList = new List<Entry>();
            }
            if (RamCacheMap == null)
            {
                RamCacheMap = new RamCache(capacity, memoryCapacity);
            }
        }

        private static void Enqueue(Entry entry)
        {
            Open();
            if (string.IsNullOrEmpty(entry.FilePath))
            {
                SoloList.Add(entry);
                return;
            }
            Worker target = LoadList[0];
            for (int i = 1; i < LoadList.Length; ++i)
            {
                if (LoadList[i].list.Count < target.list.Count)
                {
                    target = LoadList[i];
                }
            }
            target.list.AddLast(entry);
            target.state = WorkerState.Run;
        }

        private static Result Attach(Entry entry, OnResultCallback callback)
        {
            Result result = new Result(entry, callback);
            entry.AddResult(result);
            if (entry.IsDone)
            {
                pendingCallbacks.Enqueue(result);
            }
            return result;
        }

        private static void StopEntry(Entry entry)
        {
            if (!entry.IsDone)
            {
                entry.Cancel("stopped");
            }
            Finish(entry);
        }

        /// <summary>
        /// Called once per entry when it is done: settles its RAM cache place and queues the
        /// callbacks of its open results.
        /// </summary>
        private static void Finish(Entry entry)
        {
            if (entry.IsFinished)
            {
                return;
            }
            entry.IsFinished = true;
            if (entry.InRam && RamCacheMap != null)
            {
                RamCacheMap.OnDone(entry);
            }
            foreach (Result result in entry.OpenResults())
            {
                pendingCallbacks.Enqueue(result);
            }
        }

        /// <summary>
        /// Called by Entry when its last open result is closed.
        /// </summary>
        private static void OnReleased(Entry entry)
        {
            if (!entry.IsDone)
            {
                // Nobody waits for it any more: the download stops; the worker drops it on its
                // next step.
                entry.Cancel("canceled");
                if (entry.InRam && RamCacheMap != null)
                {
                    RamCacheMap.Remove(entry);
                }
            }
            else if (entry.InRam && RamCacheMap != null)
            {
                RamCacheMap.OnUnused(entry);
            }
        }

        #endregion

        #region nested types

        public enum WorkerState
        {
            Idle,
            Run,
        }

        /// <summary>
        /// One file-load lane: runs the first load of its list until done, then the next.
        /// </summary>
        public sealed class Worker
        {
            public WorkerState state = WorkerState.Idle;
            public readonly LinkedList<Entry> list = new LinkedList<Entry>();
        }

        /// <summary>
        /// The handle one load call gives. Value is the (possibly shared) entry with the data;
        /// Close releases it: an entry no result holds any more stops loading, or, when it is in the
        /// RAM cache, becomes unused and may be dropped.
        /// </summary>
        public sealed class Result
        {
            private readonly OnResultCallback callback;

            internal Result(Entry value, OnResultCallback callback)
            {
                this.Value = value;
                this.callback = callback;
            }

            public Entry Value { get; private set; }

            public bool IsClosed { get; private set; }

            public void Close()
            {
                if (this.IsClosed)
                {
                    return;
                }
                this.IsClosed = true;
                this.Value.RemoveResult(this);
            }

            internal bool HasCallback { get { return this.callback != null; } }

            internal void Notify()
            {
                if (this.IsClosed || this.callback == null)
                {
                    return;
                }
                try
                {
                    this.callback(this);
                }
                catch (Exception e)
                {
                    // As with any script callback: logged, and the other loads go on.
                    DebugX.LogError(e);
                }
            }
        }

        /// <summary>
        /// One load and its data.
        /// </summary>
        public sealed class Entry
        {
            private readonly Location[] locations;
            private readonly int[] locationOrder;
            private readonly List<Result> results = new List<Result>(1);
            private int nextLocation;
            private bool fileChecked;
            private Location current;
            private WWW www;
            private string utf8;
            private Texture2D texture;
            private bool textureDecoded;

            internal Entry(TYPE type, string key, string filePath, string version, Location[] locations, ORDER order)
            {
                this.Type = type;
                this.Key = key;
                this.FilePath = filePath;
                this.Version = version;
                this.locations = locations ?? new Location[0];
                this.locationOrder = new int[this.locations.Length];
                int start = (order == ORDER.RANDOM && 1 < this.locations.Length) ? UnityEngine.Random.Range(0, this.locations.Length) : 0;
                for (int i = 0; i < this.locationOrder.Length; ++i)
                {
                    this.locationOrder[i] = (start + i) % this.locationOrder.Length;
                }
            }

            public TYPE Type { get; private set; }

            /// <summary>
            /// RAM cache key (the file path or first url for loads outside the cache).
            /// </summary>
            public string Key { get; private set; }

            public string FilePath { get; private set; }

            public string Version { get; private set; }

            /// <summary>
            /// Url of the location being tried (or last tried).
            /// </summary>
            public string Url
            {
                get
                {
                    if (this.current != null)
                    {
                        return this.current.url;
                    }
                    return 0 < this.locations.Length && this.locations[0] != null ? this.locations[0].url : null;
                }
            }

            /// <summary>
            /// Results open on this entry.
            /// </summary>
            public int RefCount { get { return this.results.Count; } }

            public bool IsDone { get; private set; }

            public bool IsSucceed { get; private set; }

            public float Progress
            {
                get
                {
                    if (this.IsDone)
                    {
                        return 1f;
                    }
                    return this.www != null ? this.www.progress : 0f;
                }
            }

            /// <summary>
            /// Error text of the last location that failed (or of the whole load).
            /// </summary>
            public string Error { get; private set; }

            /// <summary>
            /// Exception met while loading, if any.
            /// </summary>
            public Exception Except { get; private set; }

            public byte[] Bytes { get; private set; }

            /// <summary>
            /// The data as UTF-8 text (a leading byte order mark dropped); null without data.
            /// </summary>
            public string Utf8
            {
                get
                {
                    if (this.utf8 == null && this.Bytes != null)
                    {
                        int skip = (3 <= this.Bytes.Length && this.Bytes[0] == 0xEF && this.Bytes[1] == 0xBB && this.Bytes[2] == 0xBF) ? 3 : 0;
                        this.utf8 = Encoding.UTF8.GetString(this.Bytes, skip, this.Bytes.Length - skip);
                    }
                    return this.utf8;
                }
            }

            /// <summary>
            /// The data decoded as an image (once); null without data or when it is no image.
            /// </summary>
            public Texture2D Texture
            {
                get
                {
                    if (!this.textureDecoded && this.IsSucceed && this.Bytes != null)
                    {
                        this.textureDecoded = true;
                        Texture2D decoded = new Texture2D(2, 2);
                        if (decoded.LoadImage(this.Bytes))
                        {
                            this.texture = decoded;
                        }
                    }
                    return this.texture;
                }
            }

            /// <summary>
            /// Bytes the entry weighs in the RAM cache.
            /// </summary>
            public long Weight { get { return this.Bytes != null ? this.Bytes.LongLength : 0L; } }

            internal bool InRam { get; set; }

            internal bool IsFinished { get; set; }

            internal void AddResult(Result result)
            {
                this.results.Add(result);
            }

            internal void RemoveResult(Result result)
            {
                if (this.results.Remove(result) && 0 == this.results.Count)
                {
                    WWWFile.OnReleased(this);
                }
            }

            internal List<Result> OpenResults()
            {
                List<Result> open = new List<Result>(this.results.Count);
                foreach (Result result in this.results)
                {
                    if (!result.IsClosed && result.HasCallback)
                    {
                        open.Add(result);
                    }
                }
                return open;
            }

            /// <summary>
            /// Advances the load; true once it is done.
            /// </summary>
            internal bool Step()
            {
                if (this.IsDone)
                {
                    return true;
                }
                try
                {
                    if (this.www != null)
                    {
                        return this.StepDownload();
                    }

                    if (!this.fileChecked)
                    {
                        this.fileChecked = true;
                        if (FileExists(this.FilePath, this.Version))
                        {
                            this.Succeed(File.ReadAllBytes(this.FilePath), false);
                            return true;
                        }
                    }

                    if (this.locationOrder.Length <= this.nextLocation)
                    {
                        this.Fail(this.Error ?? "no location answered", this.Except);
                        return true;
                    }

                    this.current = this.locations[this.locationOrder[this.nextLocation++]];
                    if (this.current == null || string.IsNullOrEmpty(this.current.url))
                    {
                        this.Error = "empty url";
                        return false;
                    }
                    if (this.current.IsNet)
                    {
                        this.www = new WWW(this.current.url);
                        return false;
                    }
                    if (!Location.IsLocalUrl(this.current.url))
                    {
                        this.Error = "unsupported url: " + this.current.url;
                        return false;
                    }
                    string localPath = Location.ToLocalPath(this.current.url);
                    if (File.Exists(localPath))
                    {
                        this.Succeed(File.ReadAllBytes(localPath), true);
                        return true;
                    }
                    this.Error = "file not found: " + localPath;
                    return false;
                }
                catch (Exception e)
                {
                    this.DisposeWWW();
                    this.Except = e;
                    this.Error = e.Message;
                    return false;
                }
            }

            private bool StepDownload()
            {
                if (!this.www.isDone)
                {
                    return false;
                }
                WWW done = this.www;
                this.www = null;
                try
                {
                    if (string.IsNullOrEmpty(done.error) && this.current.IsValid(done))
                    {
                        this.Succeed(done.bytes, true);
                        return true;
                    }
                    this.Error = string.IsNullOrEmpty(done.error) ? "invalid response: " + this.current.url : done.error;
                    return false;
                }
                finally
                {
                    done.Dispose();
                }
            }

            private void Succeed(byte[] bytes, bool install)
            {
                if (install && !string.IsNullOrEmpty(this.FilePath))
                {
                    WWWFile.Install(this.FilePath, this.Version, bytes);
                }
                this.Bytes = bytes;
                this.IsSucceed = true;
                this.IsDone = true;
                this.Error = null;
                this.Except = null;
            }

            private void Fail(string error, Exception except)
            {
                this.Error = error;
                this.Except = except;
                this.IsSucceed = false;
                this.IsDone = true;
            }

            internal void Cancel(string reason)
            {
                this.DisposeWWW();
                this.Fail(reason, null);
            }

            private void DisposeWWW()
            {
                if (this.www != null)
                {
                    this.www.Dispose();
                    this.www = null;
                }
            }
        }

        #endregion
    }
}
