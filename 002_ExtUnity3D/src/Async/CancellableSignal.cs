namespace Ext.Async
{
    /// <summary>
    /// Cancellation token for coroutine tasks. A signal is canceled once Cancel is called on it,
    /// once its condition returns true, or once its parent is canceled; after that it stays
    /// canceled. A null signal is never canceled.
    /// </summary>
    public sealed class CancellableSignal
    {
        /// <summary>
        /// Condition polled by IsCanceled; true means the work should stop.
        /// </summary>
        public delegate bool BooleanFunction();

        private readonly BooleanFunction condition;
        private readonly CancellableSignal parent;
        private bool isCanceled;

        /// <summary>
        /// Tag given by the creator; it does not change how the signal behaves.
        /// </summary>
        public int Tag { get; private set; }

        public CancellableSignal(BooleanFunction condition = null, CancellableSignal parent = null, int tag = 0)
        {
            this.condition = condition;
            this.parent = parent;
            this.Tag = tag;
        }

        /// <summary>
        /// True once the signal was canceled; polls the condition and the parent while it is not.
        /// </summary>
        public bool IsCanceled()
        {
            if (!this.isCanceled)
            {
                if ((null != this.condition && this.condition()) || IsCanceled(this.parent))
                {
                    this.isCanceled = true;
                }
            }
            return this.isCanceled;
        }

        public static bool IsCanceled(CancellableSignal signal)
        {
            return null != signal && signal.IsCanceled();
        }

        public static void Cancel(CancellableSignal signal)
        {
            if (null != signal)
            {
                signal.isCanceled = true;
            }
        }
    }
}
