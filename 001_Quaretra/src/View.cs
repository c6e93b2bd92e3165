/*
 * Base for views that keep their child views in lists grouped under string tags, plus a table of
 * event handlers keyed by hash code. ViewMap is created by the first add and set back to null when
 * its last tag goes, so each reader checks it for null first. The enumeration methods skip entries
 * that Unity reports as destroyed. When asked, they walk the tree depth-first, yielding each view
 * before its own children. UpdateRemovedViews purges destroyed entries, and DoEvent calls the
 * handler bound with BindEvent for a key.
 */
using Ext;
using Ext.Unity3D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public abstract class View : ManagedComponent, IEnumerable<View>, IAnimationEventListener
    {
        /// <summary>
        /// Null until the first AddView or AddViews call and reset to null when the last tag is
        /// removed. A list under a tag keeps insertion order and may hold the same view more than
        /// once.
        /// </summary>
        public Dictionary<string, LinkedList<View>> ViewMap
        {
            get;
            private set;
        }

        /// <summary>
        /// View들을 관리하기 위한 LinkedList
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private LinkedList<View> OpenList(string tag)
        {
            if (null == ViewMap)
            {
                ViewMap = new Dictionary<string, LinkedList<View>>();
            }

            LinkedList<View> view = null;
            if (false == ViewMap.TryGetValue(tag, out view))
            {
                view = new LinkedList<View>();
                ViewMap.Add(tag, view);
            }

            return view;
        }

        public void AddView(string tag, View view)
        {
            // View가 null이 아닐경우 view Tag명에 맞게
            if (view)
            {
                LinkedList<View> views = OpenList(tag);
                views.AddLast(view);
            }
        }

        public void AddViews(string tag, IEnumerable<View> views)
        {
            LinkedList<View> main = OpenList(tag);
            // views itself must not be null. Each element goes through the same null and destroyed
            // check as AddView.
            using (IEnumerator<View> iter = views.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    View view = iter.Current;
                    if (view)
                    {
                        main.AddLast(view);
                    }
                }
            }
        }

        /// <summary>
        /// View에서 에딧된 내용 Remove 해주기
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public bool RemoveView(string tag, View view)
        {
            if (null == ViewMap)
            {
                return false;
            }

            LinkedList<View> views = null;
            if (ViewMap.TryGetValue(tag, out views))
            {
                // LinkedList.Remove drops only the first occurrence, so a view added twice stays
                // listed once.
                if (views.Remove(view))
                {
                    // Removing the emptied tag means a removal leaves no empty list behind, and it
                    // may also null ViewMap.
                    if (0 == views.Count)
                    {
                        RemoveViews(tag);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// View에서 에딧된 내용 Remove 해주기
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public bool RemoveViews(string tag)
        {
            if (null == ViewMap)
            {
                return false;
            }
            // Returns false when the tag was absent, and true when it and its list were dropped.
            if (ViewMap.Remove(tag))
            {
                if (0 == ViewMap.Count)
                {
                    // With the map nulled, other methods stop at their null check instead of
                    // walking an empty dictionary.
                    ViewMap = null;
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns the stored list itself, so a caller who changes it changes the map. Returns null
        /// when the map or the tag is missing.
        /// </summary>
        public LinkedList<View> FindViews(string tag)
        {
            if (null == ViewMap)
            {
                return null;
            }

            LinkedList<View> views = null;
            if (ViewMap.TryGetValue(tag, out views))
            {
                return views;
            }

            return null;
        }
        /// <summary>
        /// Delegating to Views&lt;View&gt;(false) makes foreach over a View yield only its direct
        /// children, tag list by tag list.
        /// </summary>
        public IEnumerator<View> GetEnumerator()
        {
            using (IEnumerator<View> iter = Views<View>(false).GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    View view = iter.Current;
                    yield return view;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        /// <summary>
        /// Pre-order walk: each live view is yielded, then, with withHierarchy, all of its
        /// descendants before the next sibling. Example: if this view holds A and A holds B, the
        /// result is A, B.
        /// </summary>
        public IEnumerable<View> Views(bool withHierarchy = false)
        {
            if (null != ViewMap)
            {
                using (Dictionary<string, LinkedList<View>>.ValueCollection.Enumerator iter = ViewMap.Values.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        LinkedList<View> list = iter.Current;
                        using (LinkedList<View>.Enumerator iter2 = list.GetEnumerator())
                        {
                            while (iter2.MoveNext())
                            {
                                View view = iter2.Current;
                                // A destroyed view is skipped together with its whole subtree.
                                if (view)
                                {
                                    yield return view;

                                    if (withHierarchy)
                                    {
                                        using (IEnumerator<View> iter3 = view.Views(true).GetEnumerator())
                                        {
                                            while (iter3.MoveNext())
                                            {
                                                View viewIn = iter3.Current;
                                                yield return viewIn;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #region View List Dictionary<String, LinkedList<View>>
        /// <summary>
        /// The type filter applies only to what is yielded. The walk still descends through views
        /// that are not T, so a T nested under a non-T is found.
        /// </summary>
        public IEnumerable<T> Views<T>(bool withHierarchy = false) where T : class
        {
            if (null != ViewMap)
            {
                using (Dictionary<string, LinkedList<View>>.ValueCollection.Enumerator iter = ViewMap.Values.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        LinkedList<View> list = iter.Current;
                        using (LinkedList<View>.Enumerator iter2 = list.GetEnumerator())
                        {
                            while (iter2.MoveNext())
                            {
                                View view = iter2.Current;
                                if (view)
                                {
                                    if (view is T)
                                    {
                                        yield return (view as T);
                                    }

                                    if (withHierarchy)
                                    {
                                        using (IEnumerator<T> iter3 = view.Views<T>(true).GetEnumerator())
                                        {
                                            while (iter3.MoveNext())
                                            {
                                                T viewIn = iter3.Current;
                                                yield return viewIn;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// First yields the views under the tag at this level, each followed by its own
        /// tag-matching descendants. Then, with withHierarchy, it searches the views under every
        /// other tag for the same tag. Without withHierarchy it yields only this level's list.
        /// </summary>
        public IEnumerable<View> ViewsByTag(string tag, bool withHierarchy = false)
        {
            if (null != ViewMap)
            {
                LinkedList<View> find;
                if (ViewMap.TryGetValue(tag, out find))
                {
                    using (LinkedList<View>.Enumerator iter = find.GetEnumerator())
                    {
                        while (iter.MoveNext())
                        {
                            View view = iter.Current;
                            if (view)
                            {
                                yield return view;

                                if (withHierarchy)
                                {
                                    // The child's own call covers both its list under the tag and
                                    // its other lists, so every matching descendant below it is
                                    // reached.
                                    using (IEnumerator<View> iter2 = view.ViewsByTag(tag, true).GetEnumerator())
                                    {
                                        while (iter2.MoveNext())
                                        {
                                            View viewIn = iter2.Current;
                                            yield return viewIn;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (withHierarchy)
                {
                    using (Dictionary<string, LinkedList<View>>.ValueCollection.Enumerator iter = ViewMap.Values.GetEnumerator())
                    {
                        while (iter.MoveNext())
                        {
                            LinkedList<View> list = iter.Current;
                            // Skips the list already walked above. When the tag is missing here,
                            // find is null and no list is skipped.
                            if (find == list)
                            {
                                continue;
                            }

                            using (LinkedList<View>.Enumerator iter2 = list.GetEnumerator())
                            {
                                while (iter2.MoveNext())
                                {
                                    View view = iter2.Current;
                                    if (view)
                                    {
                                        using (IEnumerator<View> iter3 = view.ViewsByTag(tag, true).GetEnumerator())
                                        {
                                            while (iter3.MoveNext())
                                            {
                                                View viewIn = iter3.Current;
                                                yield return viewIn;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as ViewsByTag, but only matches that are T are yielded, while the search still
        /// descends through the rest.
        /// </summary>
        public IEnumerable<T> ViewsByTag<T>(string tag, bool withHierarchy = false) where T : class
        {
            if (null != ViewMap)
            {
                LinkedList<View> find;
                if (ViewMap.TryGetValue(tag, out find))
                {
                    using (LinkedList<View>.Enumerator iter = find.GetEnumerator())
                    {
                        while (iter.MoveNext())
                        {
                            View view = iter.Current;
                            if (view)
                            {
                                if (view is T)
                                {
                                    yield return (view as T);
                                }

                                if (withHierarchy)
                                {
                                    using (IEnumerator<T> iter2 = view.ViewsByTag<T>(tag, true).GetEnumerator())
                                    {
                                        while (iter2.MoveNext())
                                        {
                                            T viewIn = iter2.Current;
                                            yield return viewIn;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (withHierarchy)
                {
                    using (Dictionary<string, LinkedList<View>>.ValueCollection.Enumerator iter = ViewMap.Values.GetEnumerator())
                    {
                        while (iter.MoveNext())
                        {
                            LinkedList<View> list = iter.Current;
                            if (find == list)
                            {
                                continue;
                            }

                            using (LinkedList<View>.Enumerator iter2 = list.GetEnumerator())
                            {
                                while (iter2.MoveNext())
                                {
                                    View view = iter2.Current;
                                    if (view)
                                    {
                                        using (IEnumerator<T> iter3 = view.ViewsByTag<T>(tag, true).GetEnumerator())
                                        {
                                            while (iter3.MoveNext())
                                            {
                                                T viewIn = iter3.Current;
                                                yield return viewIn;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Returns how many destroyed entries were removed, including those in descendants when
        /// withHierarchy is set. Example: a list [A, destroyed, B] gives 1 and keeps A and B.
        /// </summary>
        public int UpdateRemovedViews(bool withHierarchy = false)
        {
            if (null == ViewMap)
            {
                return 0;
            }

            int count = 0;
            LinkedList<string> removeTags = null;
            LinkedList<View> views;
            LinkedListNode<View> view;
            LinkedListNode<View> next;

            using (Dictionary<string, LinkedList<View>>.Enumerator iter = ViewMap.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    KeyValuePair<string, LinkedList<View>> pair = iter.Current;
                    views = pair.Value;
                    view = views.First;
                    while (view != null)
                    {
                        View value = view.Value;
                        if (!value)
                        {
                            // The cursor moves on before Remove, because a removed node no longer
                            // links to its successor.
                            next = view;
                            view = view.Next;
                            views.Remove(next);
                            ++count;

                            if (0 == views.Count)
                            {
                                // Emptied tags are collected and removed after the loop, because
                                // removing dictionary entries while enumerating the dictionary
                                // throws.
                                if (null == removeTags)
                                {
                                    removeTags = new LinkedList<string>();
                                }

                                removeTags.AddLast(pair.Key);
                            }
                        }
                        else
                        {
                            view = view.Next;

                            if (withHierarchy)
                            {
                                // Recursion into live children only; a destroyed child's own map
                                // is not visited.
                                count += value.UpdateRemovedViews(true);
                            }
                        }
                    }
                }
            }

            if (null != removeTags)
            {
                using (LinkedList<string>.Enumerator iter = removeTags.GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        string tag = iter.Current;
                        ViewMap.Remove(tag);
                    }
                }

                // Same rule as RemoveViews: an emptied map becomes null.
                if (0 == ViewMap.Count)
                {
                    ViewMap = null;
                }
            }

            return count;
        }

        /// <summary>
        /// Checks only direct children that implement IWaitable, not deeper levels; with no such
        /// children it is true.
        /// </summary>
        public bool IsDoneHierarchy
        {
            get
            {
                using (IEnumerator<IWaitable> iter = Views<IWaitable>(false).GetEnumerator())
                {
                    while (iter.MoveNext())
                    {
                        IWaitable waitable = iter.Current;
                        if (!waitable.IsDone)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Keys are the hash codes of event keys, so two keys with the same hash share one entry.
        /// </summary>
        public Dictionary<int, System.Action<int, object>> Events
        {
            get;
            set;
        }

        /// <summary>
        /// Send Event
        /// </summary>
        /// <param name="key"></param>
        /// <param name="go"></param>
        public void DoEvent<T>(T key, object go = null)
        {
            if (null != Events)
            {
                System.Action<int, object> action;
                // The hash is also the first argument the handler receives, so a handler sees the
                // hash rather than the original key.
                int hash = key.GetHashCode();
                if (Events.TryGetValue(hash, out action))
                {
                    // A key bound to a null action stays in the table but does nothing when
                    // raised.
                    if (null != action)
                    {
                        action(hash, go);
                    }
                }
            }
        }

        /// <summary>
        /// Event Handler 등록
        /// </summary>
        /// <param name="key"></param>
        /// <param name="action"></param>
        public void BindEvent<T>(T key, System.Action<int, object> action)
        {
            if (null == Events)
            {
                Events = new Dictionary<int, System.Action<int, object>>();
            }

            // Dictionary.Add throws if a handler is already bound to a key with the same hash, so
            // an existing binding must be removed before rebinding.
            Events.Add(key.GetHashCode(), action);
        }

        /// <summary>
        /// Event Handler 제거
        /// </summary>
        /// <param name="key"></param>
        public bool RemoveEvent<T>(T key)
        {
            if (null == Events)
            {
                return false;
            }

            bool isRemove = Events.Remove(key.GetHashCode());
            // The table becomes null once emptied; FindEvent and DoEvent treat null as having no
            // handlers.
            if (Events.Count == 0)
            {
                Events = null;
            }
            return isRemove;
        }

        /// <summary>
        /// Returns null for an unbound key or when no table exists.
        /// </summary>
        public System.Action<int, object> FindEvent<T>(T key)
        {
            if (null == Events)
            {
                return null;
            }

            System.Action<int, object> action;
            if (Events.TryGetValue(key.GetHashCode(), out action))
            {
                return action;
            }
            return null;
        }


        /// <summary>
        /// Empty by default; subclasses override it to act on the string parameter.
        /// </summary>
        virtual public void OnEventAnimation(string param)
        {
        }

    }
}
