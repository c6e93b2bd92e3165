// Stand-in for the EnhancedScroller SDK's SmallList<T> (no Unity here): a growable array with a public Count, as the
// scroller's delegates use it for their data.
using System;

namespace EnhancedUI
{
    public class SmallList<T>
    {
        public T[] data;

        public int Count = 0;

        public T this[int i]
        {
            get { return data[i]; }
            set { data[i] = value; }
        }

        public void Add(T item)
        {
            if (data == null)
            {
                data = new T[64];
            }
            else if (Count >= data.Length)
            {
                Array.Resize(ref data, data.Length << 1);
            }

            data[Count] = item;
            Count++;
        }

        public void Clear()
        {
            if (data != null)
            {
                Array.Clear(data, 0, Count);
            }
            Count = 0;
        }
    }
}
