using System;
using System.Collections.Generic;

namespace Ext.Collection.AntiGC
{
    /// <summary>
    /// Pool of at most Capacity reusable objects. Alloc takes a free object and appends it to the
    /// in-use list (indexed 0..Count-1); RemoveAt returns one to the free objects, keeping the
    /// order of the others. Objects are made by the creator (given their creation index), the
    /// first ones up front.
    /// </summary>
    public class FixedPool<T> where T : class
    {
        private readonly List<T> used;
        private readonly Stack<T> free;
        private readonly Func<int, T> creator;
        private int created;

        public int Capacity { get; private set; }
        public int Count { get { return this.used.Count; } }
        public int FreeCount { get { return this.Capacity - this.used.Count; } }

        /// <param name="capacity">Most objects in use at once.</param>
        /// <param name="preallocCount">Objects made up front (at most capacity).</param>
        /// <param name="creator">Makes one object.</param>
        public FixedPool(int capacity, int preallocCount, Func<int, T> creator)
        {
            this.Capacity = capacity;
            this.creator = creator;
            this.used = new List<T>(capacity);
            this.free = new Stack<T>(capacity);
            for (int i = Math.Min(preallocCount, capacity); 0 < i; --i)
            {
                this.free.Push(this.creator(this.created++));
            }
        }

        public T this[int index] { get { return this.used[index]; } }

        /// <summary>
        /// A free object, now in use at index Count - 1; null when all Capacity objects are in use.
        /// </summary>
        public T Alloc()
        {
            if (this.used.Count >= this.Capacity)
            {
                return null;
            }
            T item = 0 < this.free.Count ? this.free.Pop() : this.creator(this.created++);
            this.used.Add(item);
            return item;
        }

        public void RemoveAt(int index)
        {
            T item = this.used[index];
            this.used.RemoveAt(index);
            this.free.Push(item);
        }
    }
}
