/*
 * Downloads text over WWW, reads and writes local text files, and compares a downloaded version
 * string with a saved one to decide whether saved data can be reused. Each public method only
 * queues a coroutine on CoroutineTaskManager and returns at once, so results arrive later through
 * the callback. Every coroutine checks the cancellable signal at its start and after each yield,
 * and once it sees a cancel it ends without calling the callback at all. CheckVersion and Update
 * run OnDownload and OnWrite inline by pumping their enumerators, and collect the inner results in
 * local variables that the inner callbacks set. Update writes the data file before the version
 * file, and can take the version string that CheckVersion passed to its callback.
 */
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Quaretra {




    public static class CustomAssetControl {
        /// <summary>
        /// Ok carries the downloaded text; Except carries a message holding the URL and either the
        /// thrown exception or the WWW error text.
        /// </summary>
        public enum DOWNLOAD_RESULT {
            Ok
            , Except
        }

        /// <summary>
        /// The callback runs from the queued coroutine on a later frame, or never if the signal is
        /// canceled first.
        /// </summary>
        public static void Download(Ext.Async.CancellableSignal signal, string url, Action<DOWNLOAD_RESULT, string> callback) {
            CoroutineTaskManager.AddTask(OnDownload(signal, url, callback));
        }

        /// <summary>
        /// Polls the request once per frame until it is done, then reports either its error or its
        /// text.
        /// </summary>
        private static IEnumerator OnDownload(Ext.Async.CancellableSignal signal, string url, Action<DOWNLOAD_RESULT, string> callback) {
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }

            WWW www = null;
            try {
                // Construction stays in its own try block because C# allows no yield return inside
                // a try that has a catch clause, so the polling loop below has to sit outside it.
                www = new WWW(url);
            }
            catch (Exception e) {
                if (null != callback) {
                    callback(DOWNLOAD_RESULT.Except, string.Format("URL:{0}, EXCEPT:{1}", url, e));
                }
                yield break;
            }

            // The cancel check follows each frame yield, so a download canceled mid-flight ends
            // silently and the request object is simply left behind.
            while (!www.isDone) {
                yield return null;

                if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }

            // A non-empty error counts as failure even though isDone is true; only an empty or
            // null error lets the text through as Ok.
            if (!string.IsNullOrEmpty(www.error)) {
                if (null != callback) {
                    callback(DOWNLOAD_RESULT.Except, string.Format("URL:{0}, ERROR:{1}", url, www.error));
                }
                yield break;
            }

            string data = www.text;

            if (null != callback) {
                callback(DOWNLOAD_RESULT.Ok, data);
            }
        }

        /// <summary>
        /// Returns true only when the file exists and is read. A missing file gives false with
        /// rawText null, while a read exception gives false with rawText holding the exception
        /// text, so callers must test the return value before using rawText as file content.
        /// </summary>
        public static bool TryReadFile(string filePath, out string rawText) {
            rawText = null;
            if (File.Exists(filePath)) {
                try {
                    rawText = File.ReadAllText(filePath);
                }
                catch (Exception e) {
                    rawText = e.ToString();
                    return false;
                }

                return true;
            }

            return false;
        }

        public enum WRITE_RESULT {
            Ok
            , Except
        }

        public static void Write(Ext.Async.CancellableSignal signal, string filePath, string rawText, Action<WRITE_RESULT, string> callback) {
            CoroutineTaskManager.AddTask(OnWrite(signal, filePath, rawText, callback));
        }

        /// <summary>
        /// Writes the text to "&lt;filePath&gt;.bak" first, then deletes the old file and renames
        /// the backup onto it. Between steps it yields a frame and checks for cancel, and each
        /// failure is reported with a tag naming the step that failed.
        /// </summary>
        private static IEnumerator OnWrite(Ext.Async.CancellableSignal signal, string filePath, string rawText, Action<WRITE_RESULT, string> callback) {
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }

            string directoryPath = Path.GetDirectoryName(filePath);

            // The directory is created only when it is missing, and the extra frame and cancel
            // check happen only on that path.
            if (false == Directory.Exists(directoryPath)) {
                try {
                    Directory.CreateDirectory(directoryPath);
                }
                catch (Exception e) {
                    if (null != callback) {
                        callback(WRITE_RESULT.Except, string.Format("CREATE_DIRECTORY_FAILED:FILE:{0}, DIRECTORY:{1}, EXCEPT:{2}", filePath, directoryPath, e));
                    }
                    yield break;
                }

                yield return null;
                if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }

            // For "save/ver.txt" the backup is "save/ver.txt.bak". A leftover backup, such as one
            // from a write canceled after the backup was written, is deleted before the new text
            // goes in.
            string backPath = filePath + ".bak";
            if (File.Exists(backPath)) {
                try {
                    File.Delete(backPath);
                }
                catch (Exception e) {
                    if (null != callback) {
                        callback(WRITE_RESULT.Except, string.Format("REMOVE_BACK_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e));
                    }
                    yield break;
                }
                yield return null;
                if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }

            try {
                File.WriteAllText(backPath, rawText);
            }
            catch (Exception e) {
                if (null != callback) {
                    callback(WRITE_RESULT.Except, string.Format("WRITE_BACK_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e));
                }
                yield break;
            }
            yield return null;
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }

            // The old file is removed first because File.Move throws when the destination already
            // exists.
            if (File.Exists(filePath)) {
                try {
                    File.Delete(filePath);
                }
                catch (Exception e) {
                    if (null != callback) {
                        callback(WRITE_RESULT.Except, string.Format("REMOVE_OLD_FILE_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e));
                    }
                    yield break;
                }
                yield return null;
                if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }

            try {
                File.Move(backPath, filePath);
            }
            catch (Exception e) {
                if (null != callback) {
                    callback(WRITE_RESULT.Except, string.Format("MOVE_BACK_TO_FILE_FAILED:FILE:{0}, BACK:{1}, EXCEPT:{2}", filePath, backPath, e));
                }
                yield break;
            }
            // A cancel seen here still skips the Ok callback, even though the file has already
            // been replaced.
            yield return null;
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }

            if (null != callback) {
                callback(WRITE_RESULT.Ok, null);
            }
        }



        /// <summary>
        /// Saved means the local version file matches the remote version and the data file exists,
        /// New means the data must be fetched, and Except means the version download failed.
        /// </summary>
        public enum CHECK_VERSION_RESULT {
            Saved
            , New
            , Except
        }

        public static void CheckVersion(Ext.Async.CancellableSignal signal, string verUrl, string verFilePath, string dataFilePath, Action<CHECK_VERSION_RESULT, string> callback) {
            CoroutineTaskManager.AddTask(OnCheckVersion(signal, verUrl, verFilePath, dataFilePath, callback));
        }

        private static IEnumerator OnCheckVersion(Ext.Async.CancellableSignal signal, string verUrl, string verFilePath, string dataFilePath, Action<CHECK_VERSION_RESULT, string> callback) {
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }

            bool readSucceed = false;
            string readData = null;
            // The lambda writes the captured locals; the inner coroutine calls it before it
            // finishes, except when it stops on cancel.
            var asyncEnumerator = OnDownload(signal, verUrl, (readRet, v) => {
                readSucceed = DOWNLOAD_RESULT.Ok == readRet;
                readData = v;
            });
            // Forwarding each value the inner coroutine yields makes this task wait the same
            // frames the download would wait on its own.
            while (asyncEnumerator.MoveNext()) {
                yield return asyncEnumerator.Current;

                if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }
            // This second check covers the inner coroutine ending on its own cancel break, when
            // its callback never ran and readSucceed is still false; without it, a cancel would be
            // reported as Except with null text.
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }
            if (false == readSucceed) {
                if (null != callback) {
                    callback(CHECK_VERSION_RESULT.Except, readData);
                }
                yield break;
            }
            string newVersion = readData;

            CHECK_VERSION_RESULT ret = CHECK_VERSION_RESULT.New;
            string currentVersion = null;
            // All three conditions must hold for Saved. Strings are compared exactly, so a saved
            // "12" against a downloaded "12\n" gives New, and a matching version with the data
            // file deleted also gives New.
            if (TryReadFile(verFilePath, out currentVersion)
                && newVersion == currentVersion
                && File.Exists(dataFilePath)
                ) {
                ret = CHECK_VERSION_RESULT.Saved;
            }

            if (null != callback) {
                // newVersion is passed on in both cases, so a caller can hand it straight to
                // Update.
                callback(ret, newVersion);
            }
        }


        public enum UPDATE_RESULT {
            Ok
            , Except
        }

        /// <summary>
        /// A null newVersion makes the coroutine download the version from verUrl itself after the
        /// data.
        /// </summary>
        public static void Update(Ext.Async.CancellableSignal signal, string verUrl, string verFilePath, string dataUrl, string dataFilePath, string newVersion, Action<UPDATE_RESULT, string> callback) {
            CoroutineTaskManager.AddTask(OnUpdate(signal, verUrl, verFilePath, dataUrl, dataFilePath, newVersion, callback));
        }

        private static IEnumerator OnUpdate(Ext.Async.CancellableSignal signal, string verUrl, string verFilePath, string dataUrl, string dataFilePath, string newVersion, Action<UPDATE_RESULT, string> callback) {
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }
            bool readSucceed = false;
            string readData = null;
            IEnumerator asyncEnumerator;

            // The data is downloaded and held in memory before anything is written, so a failed
            // download leaves both files unchanged.
            asyncEnumerator = OnDownload(signal, dataUrl, (readRet, d) => {
                readSucceed = DOWNLOAD_RESULT.Ok == readRet;
                readData = d;
            });
            while (asyncEnumerator.MoveNext()) {
                yield return asyncEnumerator.Current;

                if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }
            if (false == readSucceed) {
                if (null != callback) {
                    callback(UPDATE_RESULT.Except, readData);
                }
                yield break;
            }
            string rawText = readData;

            if (null == newVersion) {
                // readSucceed and readData are reused from the data download; rawText already
                // holds the data, so overwriting them here is harmless.
                asyncEnumerator = OnDownload(signal, verUrl, (readRet, v) => {
                    readSucceed = DOWNLOAD_RESULT.Ok == readRet;
                    readData = v;
                });
                while (asyncEnumerator.MoveNext()) {
                    yield return asyncEnumerator.Current;

                    if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                        yield break;
                    }
                }
                if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
                if (false == readSucceed) {
                    if (null != callback) {
                        callback(UPDATE_RESULT.Except, readData);
                    }
                    yield break;
                }
                newVersion = readData;
            }


            bool writeSucceed = false;
            string err = null;

            // The data file is written before the version file, so the version file is replaced
            // only once the data write has succeeded.
            asyncEnumerator = OnWrite(signal, dataFilePath, rawText, (writeRet, err_) => {
                writeSucceed = WRITE_RESULT.Ok == writeRet;
                err = err_;
            });
            while (asyncEnumerator.MoveNext()) {
                yield return asyncEnumerator.Current;

                if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }
            if (false == writeSucceed) {
                if (null != callback) {
                    callback(UPDATE_RESULT.Except, err);
                }
                yield break;
            }

            asyncEnumerator = OnWrite(signal, verFilePath, newVersion, (writeRet, err_) => {
                writeSucceed = WRITE_RESULT.Ok == writeRet;
                err = err_;
            });
            while (asyncEnumerator.MoveNext()) {
                yield return asyncEnumerator.Current;

                if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                    yield break;
                }
            }
            if (Ext.Async.CancellableSignal.IsCanceled(signal)) {
                yield break;
            }
            if (false == writeSucceed) {
                if (null != callback) {
                    callback(UPDATE_RESULT.Except, err);
                }
                yield break;
            }

            if (null != callback) {
                // On success the callback receives the downloaded data text, not the version
                // string.
                callback(UPDATE_RESULT.Ok, rawText);
            }

        }


    }
}
