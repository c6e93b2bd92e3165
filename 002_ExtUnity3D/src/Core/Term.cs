using System;

namespace Ext
{
    /// <summary>
    /// A time window. An open start is DateTime.MinValue and an open end DateTime.MaxValue.
    /// </summary>
    public sealed class Term
    {
        public DateTime StartAt { get; private set; }
        public DateTime EndAt { get; private set; }
        /// <summary>
        /// Whether the start instant itself is inside the window.
        /// </summary>
        public bool IsStartIncluded { get; private set; }
        /// <summary>
        /// Whether the end instant itself is inside the window.
        /// </summary>
        public bool IsEndIncluded { get; private set; }

        public Term(DateTime startAt, DateTime endAt, bool isStartIncluded = true, bool isEndIncluded = false)
        {
            this.StartAt = startAt;
            this.EndAt = endAt;
            this.IsStartIncluded = isStartIncluded;
            this.IsEndIncluded = isEndIncluded;
        }

        public bool Contains(DateTime time)
        {
            bool afterStart = this.IsStartIncluded ? time >= this.StartAt : time > this.StartAt;
            bool beforeEnd = this.IsEndIncluded ? time <= this.EndAt : time < this.EndAt;
            return afterStart && beforeEnd;
        }

        public override string ToString()
        {
            return string.Format("{0}{1:o}, {2:o}{3}", this.IsStartIncluded ? "[" : "(", this.StartAt, this.EndAt, this.IsEndIncluded ? "]" : ")");
        }
    }
}
