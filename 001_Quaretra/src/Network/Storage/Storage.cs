using System;
using System.Collections.Generic;

namespace Quaretra.Network.Storage
{
    /// <summary>
    /// Static table cache, one per (key, value) type pair: the master tables and the account data
    /// the commands receive. Entries keep their order (First walks them with Next); a key appears
    /// once, a later value for the same key replaces the earlier one in place.
    /// Count, First, Values and Find work on a storage that was never opened (empty).
    /// </summary>
    public static class Storage<K, V> where V : class
    {
        public delegate K GetKeyCallback(V value);

        /// <summary>
        /// Registered in DisposeMap under the tag given to Open; disposing it closes the storage.
        /// </summary>
        class Closer : IDisposable
        {
            public void Dispose()
            {
                Close();
            }
        }

        static LinkedList<KeyValuePair<K, V>> List_;
        static Dictionary<K, LinkedListNode<KeyValuePair<K, V>>> Map_;
        static string Tag_;
        static readonly Closer Closer_ = new Closer();

        public static bool IsOpened { get { return Map_ != null; } }

        public static int Count { get { return List_ != null ? List_.Count : 0; } }

        public static LinkedListNode<KeyValuePair<K, V>> First { get { return List_ != null ? List_.First : null; } }

        public static IEnumerable<V> Values
        {
            get
            {
                if (List_ == null)
                    yield break;
                foreach (var pair in List_)
                    yield return pair.Value;
            }
        }

        /// <summary>
        /// Replaces the contents with arr (null: empty), each keyed by getKey. A tag registers the
        /// storage in DisposeMap, so DisposeMap.DisposeAllByTag(tag) closes it.
        /// </summary>
        public static void Open(V[] arr, GetKeyCallback getKey, string tag = null)
        {
            Close();
            List_ = new LinkedList<KeyValuePair<K, V>>();
            Map_ = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>();
            if (arr != null)
            {
                foreach (var value in arr)
                    Add(getKey(value), value);
            }
            if (tag != null)
            {
                Tag_ = tag;
                DisposeMap.AddObject(tag, Closer_);
            }
        }

        /// <summary>
        /// The value stored under key, or null.
        /// </summary>
        public static V Find(K key)
        {
            LinkedListNode<KeyValuePair<K, V>> node;
            if (Map_ != null && Map_.TryGetValue(key, out node))
                return node.Value.Value;
            return null;
        }

        /// <summary>
        /// Adds value under key (replacing the value already there); opens an empty, untagged
        /// storage first if none is open.
        /// </summary>
        public static void Add(K key, V value)
        {
            if (Map_ == null)
            {
                List_ = new LinkedList<KeyValuePair<K, V>>();
                Map_ = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>();
            }

            LinkedListNode<KeyValuePair<K, V>> node;
            if (Map_.TryGetValue(key, out node))
                node.Value = new KeyValuePair<K, V>(key, value);
            else
                Map_.Add(key, List_.AddLast(new KeyValuePair<K, V>(key, value)));
        }

        /// <summary>
        /// Empties the storage and takes it out of DisposeMap.
        /// </summary>
        public static void Close()
        {
            if (Tag_ != null)
            {
                DisposeMap.RemoveObject(Tag_, Closer_);
                Tag_ = null;
            }
            List_ = null;
            Map_ = null;
        }
    }
}
