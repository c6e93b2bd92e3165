using System;
using System.Collections.Generic;

namespace Ext.Collection.AntiGC
{
    /// <summary>
    /// Array-backed list of references that keeps its storage between uses (Clear keeps the
    /// capacity), so a frame loop can refill it without allocating. Indexes are checked against
    /// Count.
    /// </summary>
    public class FastArray<T>
    {
        private T[] items;

        public int Count { get; private set; }
        public int Capacity { get { return this.items.Length; } }

        /// <param name="capacity">Initial storage.</param>
        /// <param name="count">Initial Count; those slots hold default(T).</param>
        public FastArray(int capacity, int count = 0)
        {
            this.items = new T[Math.Max(capacity, count)];
            this.Count = count;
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
            Reserve(this.Count + 1);
            this.items[this.Count++] = item;
        }

        /// <summary>
        /// Sets Count; new slots hold default(T) and dropped slots are cleared.
        /// </summary>
        public void Resize(int count)
        {
            Reserve(count);
            if (count < this.Count)
            {
                Array.Clear(this.items, count, this.Count - count);
            }
            this.Count = count;
        }

        public void Clear()
        {
            Array.Clear(this.items, 0, this.Count);
            this.Count = 0;
        }

        public void Sort(Comparison<T> comparison)
        {
            Array.Sort(this.items, 0, this.Count, Comparer<T>.Create(comparison));
        }

        public T[] ToArray()
        {
            T[] array = new T[this.Count];
            Array.Copy(this.items, array, this.Count);
            return array;
        }

        private void Reserve(int size)
        {
            if (this.items.Length < size)
            {
                Array.Resize(ref this.items, Math.Max(size, this.items.Length * 2));
            }
        }

        private void CheckIndex(int index)
        {
            if ((uint)index >= (uint)this.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "FastArray index out of range");
            }
        }
    }
}
