using System.Collections.Generic;

namespace Ext.Unity3D.Cdn
{
    public static partial class WWWFile
    {
        /// <summary>
        /// RAM cache of LoadFrom_Ram_or_File_or_Location. Entries some open result uses (or that are
        /// still loading) sit in Foreground; loaded entries no result uses any more sit in
        /// Background, least recently used first, and are dropped from there when the cache holds
        /// more than Capacity entries or more than WeightCapacity bytes.
        /// </summary>
        public sealed class RamCache
        {
            private readonly Dictionary<string, LinkedListNode<Entry>> backgroundIndex = new Dictionary<string, LinkedListNode<Entry>>();

            internal RamCache(int capacity, long weightCapacity)
            {
                this.Capacity = capacity;
                this.WeightCapacity = weightCapacity;
                this.Foreground = new Dictionary<string, Entry>();
                this.Background = new LinkedList<Entry>();
            }

            public Dictionary<string, Entry> Foreground { get; private set; }

            public LinkedList<Entry> Background { get; private set; }

            public int Capacity { get; set; }

            public long WeightCapacity { get; set; }

            /// <summary>
            /// Entries in the cache, loading or loaded.
            /// </summary>
            public int Count { get { return this.Foreground.Count + this.Background.Count; } }

            /// <summary>
            /// Entries whose data is loaded and held.
            /// </summary>
            public int CommitCount { get; private set; }

            /// <summary>
            /// Bytes of the loaded entries.
            /// </summary>
            public long WeightCurrent { get; private set; }

            /// <summary>
            /// The entry of key with this version, moved to Foreground; null when there is none (an
            /// entry of another version is dropped).
            /// </summary>
            internal Entry Find(string key, string version)
            {
                Entry entry;
                if (this.Foreground.TryGetValue(key, out entry))
                {
                    if (entry.Version == version)
                    {
                        return entry;
                    }
                    this.Remove(entry);
                    return null;
                }
                LinkedListNode<Entry> node;
                if (this.backgroundIndex.TryGetValue(key, out node))
                {
                    entry = node.Value;
                    if (entry.Version != version)
                    {
                        this.Remove(entry);
                        return null;
                    }
                    this.Background.Remove(node);
                    this.backgroundIndex.Remove(key);
                    this.Foreground.Add(key, entry);
                    return entry;
                }
                return null;
            }

            internal void Add(Entry entry)
            {
                entry.InRam = true;
                this.Foreground.Add(entry.Key, entry);
                this.Trim();
            }

            /// <summary>
            /// The entry finished loading: a loaded one is counted in, a failed one leaves the cache
            /// so the next load tries again.
            /// </summary>
            internal void OnDone(Entry entry)
            {
                if (!entry.IsSucceed)
                {
                    this.Remove(entry);
                    return;
                }
                this.CommitCount++;
                this.WeightCurrent += entry.Weight;
                if (0 == entry.RefCount)
                {
                    this.OnUnused(entry);
                }
                this.Trim();
            }

            /// <summary>
            /// No open result uses the loaded entry any more.
            /// </summary>
            internal void OnUnused(Entry entry)
            {
                Entry held;
                if (!entry.IsFinished || !this.Foreground.TryGetValue(entry.Key, out held) || held != entry)
                {
                    return;
                }
                this.Foreground.Remove(entry.Key);
                this.backgroundIndex.Add(entry.Key, this.Background.AddLast(entry));
                this.Trim();
            }

            internal void Remove(string key)
            {
                Entry entry;
                if (this.Foreground.TryGetValue(key, out entry))
                {
                    this.Remove(entry);
                    return;
                }
                LinkedListNode<Entry> node;
                if (this.backgroundIndex.TryGetValue(key, out node))
                {
                    this.Remove(node.Value);
                }
            }

            internal void Remove(Entry entry)
            {
                Entry held;
                LinkedListNode<Entry> node;
                if (this.Foreground.TryGetValue(entry.Key, out held) && held == entry)
                {
                    this.Foreground.Remove(entry.Key);
                }
                else if (this.backgroundIndex.TryGetValue(entry.Key, out node) && node.Value == entry)
                {
                    this.Background.Remove(node);
                    this.backgroundIndex.Remove(entry.Key);
                }
                else
                {
                    return;
                }
                entry.InRam = false;
                if (entry.IsFinished && entry.IsSucceed)
                {
                    this.CommitCount--;
                    this.WeightCurrent -= entry.Weight;
                }
            }

            internal void ClearBackground()
            {
                while (0 < this.Background.Count)
                {
                    this.Remove(this.Background.First.Value);
                }
            }

            /// <summary>
            /// Drops the least recently used unused entries while the cache is over its limits.
            /// </summary>
            internal void Trim()
            {
                while (0 < this.Background.Count && (this.Capacity < this.Count || this.WeightCapacity < this.WeightCurrent))
                {
                    this.Remove(this.Background.First.Value);
                }
            }
        }
    }
}
