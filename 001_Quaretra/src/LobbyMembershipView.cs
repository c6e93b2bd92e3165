using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// Lobby buttons of the player's memberships, one per membership with its icon. A touch raises
    /// Membership with the item's GameObject, named by its index in the membership list.
    /// </summary>
    public class LobbyMembershipView : View
    {
        public enum TouchEvent
        {
            Membership,
        }

        [Serializable]
        public class Item
        {
            public Button button;
            public RawImage icon;
        }

        [SerializeField]
        private List<Item> items;

        /// <summary>
        /// Items past the membership count are hidden, and the view itself only shows with at least
        /// one membership.
        /// </summary>
        public void SetMembershipItem(List<Membership> memberships)
        {
            int count = (null != memberships ? memberships.Count : 0);
            gameObject.SetActive(0 < count);

            for (int i = 0; i < items.Count; ++i)
            {
                Item item = items[i];
                GameObject go = item.button.gameObject;
                go.SetActive(i < count);
                if (i >= count)
                {
                    continue;
                }

                go.name = string.Format("{0}", i);
                URLsControl.SetCdnTexture(item.icon, memberships[i].IconPath);

                item.button.onClick.RemoveAllListeners();
                item.button.onClick.AddListener(() =>
                {
                    DoEvent(TouchEvent.Membership, go);
                });
            }
        }
    }
}
