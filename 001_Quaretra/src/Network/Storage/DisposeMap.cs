/*
 * Static registry that groups IDisposable objects under string tags so they can be disposed by tag
 * or all at once. AddObject appends to a per-tag linked list, creating the list on first use.
 * RemoveObject unregisters an object without disposing it. DisposeAllByTag drops and disposes one
 * list, while DisposeAll swaps in a fresh map before disposing everything.
 */
using System;
using System.Collections.Generic;

namespace Quaretra.Network.Storage
{
    /// <summary>
    /// 자원관리 해제를 위한 저장소
    /// </summary>
    public static class DisposeMap
    {
        static Dictionary<string, LinkedList<IDisposable>> Map = new Dictionary<string, LinkedList<IDisposable>>();

        public static void AddObject(string tag, IDisposable itf)
        {
            LinkedList<IDisposable> list;
            if (!Map.TryGetValue(tag, out list))
            {
                list = new LinkedList<IDisposable>();
                Map.Add(tag, list);
            }

            list.AddLast(itf);
        }

        /// <summary>
        /// Removes only the first node equal to itf and returns false for an unknown tag or object;
        /// a tag whose list becomes empty stays in Map.
        /// </summary>
        public static bool RemoveObject(string tag, IDisposable itf)
        {
            LinkedList<IDisposable> list;
            if (Map.TryGetValue(tag, out list))
            {
                var node = list.Find(itf);
                if (node != null)
                {
                    list.Remove(node);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reset replaces Map before disposal begins, so objects registered from inside a Dispose
        /// call go into the new map and are not disposed by this pass.
        /// </summary>
        public static void DisposeAll()
        {
            var targetList = Map;
            Reset();

            foreach (var node in targetList)
                foreach (var itf in node.Value)
                    itf.Dispose();
            targetList.Clear();
        }

        /// <summary>
        /// The tag is removed before disposing, so any AddObject under the same tag during disposal
        /// starts a fresh list.
        /// </summary>
        public static bool DisposeAllByTag(string tag)
        {
            LinkedList<IDisposable> list;
            if (Map.TryGetValue(tag, out list))
            {
                Map.Remove(tag);
                foreach (var itf in list)
                    itf.Dispose();

                return true;
            }
            return false;
        }

        public static void Reset()
        {
            Map = new Dictionary<string, LinkedList<IDisposable>>();
        }
    }
}
