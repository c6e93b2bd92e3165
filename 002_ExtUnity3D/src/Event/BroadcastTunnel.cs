using System;
using System.Collections.Generic;

namespace Ext.Event
{
    /// <summary>
    /// Process-wide broadcast channel: listeners register under a key and each Notify on that key
    /// calls them in the order they were added. One channel exists per TKey/TArg pair.
    /// </summary>
    public static class BroadcastTunnel<TKey, TArg>
    {
        private static readonly Dictionary<TKey, List<Action<TArg>>> Listeners = new Dictionary<TKey, List<Action<TArg>>>();

        public static void Add(TKey key, Action<TArg> listener)
        {
            if (null == listener)
            {
                return;
            }
            List<Action<TArg>> list;
            if (!Listeners.TryGetValue(key, out list))
            {
                list = new List<Action<TArg>>();
                Listeners.Add(key, list);
            }
            list.Add(listener);
        }

        /// <summary>
        /// Removes one registration equal to the listener (same method and target).
        /// </summary>
        public static void Remove(TKey key, Action<TArg> listener)
        {
            List<Action<TArg>> list;
            if (Listeners.TryGetValue(key, out list))
            {
                list.Remove(listener);
                if (0 == list.Count)
                {
                    Listeners.Remove(key);
                }
            }
        }

        /// <summary>
        /// Calls every listener of the key with the argument. Listeners added or removed during
        /// the call take effect from the next Notify.
        /// </summary>
        public static void Notify(TKey key, TArg arg)
        {
            List<Action<TArg>> list;
            if (Listeners.TryGetValue(key, out list))
            {
                Action<TArg>[] listeners = list.ToArray();
                for (int i = 0; i < listeners.Length; ++i)
                {
                    listeners[i](arg);
                }
            }
        }

        /// <summary>
        /// Argument-list form: when TArg is object[], the values themselves are the argument
        /// (none gives an empty array); otherwise the first value is, or default(TArg) when there
        /// is none.
        /// </summary>
        public static void Notify(TKey key, params object[] args)
        {
            TArg arg;
            if (args is TArg whole)
            {
                arg = whole;
            }
            else if (null != args && 0 < args.Length)
            {
                arg = (TArg)args[0];
            }
            else
            {
                arg = default(TArg);
            }
            Notify(key, arg);
        }
    }
}
