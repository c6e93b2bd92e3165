/*
 * Stores struct values in an array that grows on demand and never shrinks; Add, RemoveAt,
 * Contains, Sort and the indexer all work against Count, so slots past Count are spare storage.
 */
using System;
using System.Collections.Generic;

namespace Ext.Collection.AntiGC
{
    /// <summary>
    /// Array-backed list of values that keeps its storage between uses (Clear keeps the
    /// capacity). Indexes are checked against Count.
    /// </summary>
    public class FastValueArray<T> where T : struct
    {
        private T[] items;

        public int Count { get; private set; }
        public int Capacity { get { return this.items.Length; } }

        public FastValueArray(int capacity)
        {
            // Math.Max keeps a negative capacity from throwing; capacity 0 gives an empty array,
            // which the first Add grows.
            this.items = new T[Math.Max(0, capacity)];
        }

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return this.items[index];
            }
            set
            {
                CheckIndex(index);
                this.items[index] = value;
            }
        }

        public void Add(T item)
        {
            if (this.items.Length <= this.Count)
            {
                // Count + 1 covers the empty array, which doubling alone cannot grow: lengths go
                // 0, 1, 2, 4, 8.
                Array.Resize(ref this.items, Math.Max(this.Count + 1, this.items.Length * 2));
            }
            this.items[this.Count++] = item;
        }

        /// <summary>
        /// Removes the element and moves the later ones down, keeping their order.
        /// </summary>
        public void RemoveAt(int index)
        {
            CheckIndex(index);
            --this.Count;
            if (index < this.Count)
            {
                Array.Copy(this.items, index + 1, this.items, index, this.Count - index);
            }
            // Resets the vacated last slot, e.g. removing index 1 of [a,b,c] copies c down to
            // [a,c] and clears slot 2.
            this.items[this.Count] = default(T);
        }

        public bool Contains(T item)
        {
            // Searches only the first Count slots, so values Clear left beyond Count are not
            // found.
            return 0 <= Array.IndexOf(this.items, item, 0, this.Count);
        }

        public void Clear()
        {
            // Only Count is reset; old values stay in the array until Add overwrites them.
            this.Count = 0;
        }

        public void Sort(Comparison<T> comparison)
        {
            Array.Sort(this.items, 0, this.Count, Comparer<T>.Create(comparison));
        }

        private void CheckIndex(int index)
        {
            // The uint cast turns a negative index into a large value, so one comparison rejects
            // both negative and too-large indexes.
            if ((uint)index >= (uint)this.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "FastValueArray index out of range");
            }
        }
    }
}
