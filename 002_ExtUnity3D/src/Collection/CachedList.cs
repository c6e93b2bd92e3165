using System.Collections.Generic;

namespace Ext.Collection.AntiGC
{
    /// <summary>
    /// Linked list that reuses its nodes: removed nodes go to a cache and AddLast takes from it
    /// before allocating. Walk it with First / node.Next.
    /// </summary>
    public class CachedList<T>
    {
        private readonly LinkedList<T> list = new LinkedList<T>();
        private readonly Stack<LinkedListNode<T>> cache;

        /// <param name="capacity">Nodes made up front.</param>
        public CachedList(int capacity)
        {
            this.cache = new Stack<LinkedListNode<T>>(capacity);
            for (int i = 0; i < capacity; ++i)
            {
                this.cache.Push(new LinkedListNode<T>(default(T)));
            }
        }

        public int Count { get { return this.list.Count; } }
        public LinkedListNode<T> First { get { return this.list.First; } }
        public LinkedListNode<T> Last { get { return this.list.Last; } }

        public LinkedListNode<T> AddLast(T value)
        {
            LinkedListNode<T> node = 0 < this.cache.Count ? this.cache.Pop() : new LinkedListNode<T>(default(T));
            node.Value = value;
            this.list.AddLast(node);
            return node;
        }

        /// <summary>
        /// Unlinks a node of this list and keeps it for reuse.
        /// </summary>
        public void Remove(LinkedListNode<T> node)
        {
            this.list.Remove(node);
            node.Value = default(T);
            this.cache.Push(node);
        }

        public void Clear()
        {
            while (null != this.list.First)
            {
                Remove(this.list.First);
            }
        }
    }
}
