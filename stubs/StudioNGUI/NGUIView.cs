// Stand-in for the studio's NGUI view base class (no Unity here, nothing drawn): keeps handlers per event id and
// dispatches them on DoEvent (system events are UIEvent values, a view's own events LocalEvent.Value casts of its
// enums), and caches its Transform.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.project.ngui
{
    public class NGUIView : MonoBehaviour
    {
        /// <summary>A view's own events: subclasses cast their event enums to LocalEvent.Value.</summary>
        public class LocalEvent
        {
            public enum Value
            {
            }
        }

        private Dictionary<int, Action<int, GameObject>> events;
        private Transform cachedTransform;

        public Transform CachedTransform
        {
            get
            {
                if (cachedTransform == null)
                {
                    cachedTransform = transform;
                }
                return cachedTransform;
            }
        }

        /// <summary>Adds a handler for the event id; every handler added for an id runs on DoEvent(id).</summary>
        public void AddEvent(int id, Action<int, GameObject> handler)
        {
            if (null == events)
            {
                events = new Dictionary<int, Action<int, GameObject>>();
            }

            Action<int, GameObject> current;
            events.TryGetValue(id, out current);
            events[id] = current + handler;
        }

        /// <summary>Runs the handlers of the event id with the id and this view's GameObject.</summary>
        public void DoEvent(int id)
        {
            if (null == events)
            {
                return;
            }

            Action<int, GameObject> handler;
            if (events.TryGetValue(id, out handler) && null != handler)
            {
                handler(id, gameObject);
            }
        }

        public void DoEvent(LocalEvent.Value id)
        {
            DoEvent((int)id);
        }
    }
}
