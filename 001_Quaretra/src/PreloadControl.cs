/*
 * Groups download paths under string keys so that a group can be fetched together and later
 * dropped from the RAM cache. AddDownloadPath appends to a key's list. PreloadTexture starts one
 * load per non-null path and calls back once the whole waiting set finishes. RemoveTexture evicts
 * each path's URL from the RAM cache; the lists themselves stay until Clear.
 */
using Ext.Async;
using Ext.Debugging;
using Ext.Unity3D.Cdn;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Quaretra {
    public class PreloadControl {

        static Dictionary<string, List<WWWFile.DownloadPath>> cacheMap = new Dictionary<string, List<WWWFile.DownloadPath>>();

        /// <summary>
        /// Duplicates are kept, so adding the same path twice loads it twice.
        /// </summary>
        public static void AddDownloadPath(string key, WWWFile.DownloadPath path) {
            if (cacheMap == null)
                cacheMap = new Dictionary<string, List<WWWFile.DownloadPath>>();

            List<WWWFile.DownloadPath> work;
            if (cacheMap.TryGetValue(key, out work)) {
                work.Add(path);
            } else {
                work = new List<WWWFile.DownloadPath>();
                work.Add(path);
                cacheMap.Add(key, work);
            }
        }

        /// <summary>
        /// Appends to the shared "all" group and preloads the whole group, so paths added to "all"
        /// earlier are loaded again along with it.
        /// </summary>
        public static void PreloadTexture(WWWFile.DownloadPath path, Action callback) {
            AddDownloadPath("all", path);
            PreloadTexture("all", callback);
        }

        public static void PreloadTexture(string key, Action callback) {
            List<WWWFile.DownloadPath> work;
            if (cacheMap != null && cacheMap.TryGetValue(key, out work)) {
                var wait = new WWWFileWaiting();

                for (int i = 0; i < work.Count; i++) {
                    var item = work[i];
                    if (item == null)
                        continue;

                    wait.Add(WWWFile.LoadFrom_Ram_or_File_or_Location(item.Type(), item.Url(), item.FilePath(), item.Version(), item.Locations()));
                }

                // The callback runs when the waiting set completes; its argument is ignored.
                wait.Callback = (ext) => {
                    if (callback != null) callback();
                };

                wait.Start();
            } else {
                // An unknown key still calls back at once, so callers can chain without checking
                // first.
                if (callback != null) callback();
            }
        }

        /// <summary>
        /// Only the RAM cache is touched; the key's list stays for a later preload.
        /// </summary>
        public static void RemoveTexture(string key, Action callback) {
            List<WWWFile.DownloadPath> work;
            if (cacheMap != null && cacheMap.TryGetValue(key, out work)) {
                for (int i = 0; i < work.Count; i++) {
                    var item = work[i];
                    if (item == null)
                        continue;

                    WWWFile.RemoveRamCache(item.Url());
                }
            }

            if (callback != null)
                callback();
        }

        public static void Clear() {
            if (cacheMap != null)
                cacheMap.Clear();
        }
    }
}
