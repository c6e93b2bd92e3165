using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// Drop-down for the inventory category (all cards or the selected album's). While open it is
    /// drawn above its siblings.
    /// </summary>
    public class InvenCategoryView : View
    {
        public enum TouchEvent
        {
            Expand,
            All,
            Album,
            Select,
        }

        /// <summary>The closed drop-down; its text is the selected category.</summary>
        [SerializeField]
        private ExpandButton btnSelect;

        /// <summary>The open list holding the All and Album buttons.</summary>
        [SerializeField]
        private GameObject list;

        [SerializeField]
        private ExpandButton btnAll;

        [SerializeField]
        private ExpandButton btnAlbum;

        [SerializeField]
        private GameObject allSelected;

        [SerializeField]
        private GameObject albumSelected;

        private int basicOrder;

        public void Initialize(string albumText, string allText)
        {
            btnAlbum.Text = albumText;
            btnAll.Text = allText;

            basicOrder = CachedTransform.GetSiblingIndex();
            list.SetActive(false);
        }

        /// <summary>
        /// Closes the list and puts the view back at its place among its siblings.
        /// </summary>
        public void SetBasicOrder()
        {
            list.SetActive(false);
            CachedTransform.SetSiblingIndex(basicOrder);
        }

        public void SelectAll()
        {
            Select(btnAll.Text, true);
        }

        public void SelectAlbum()
        {
            Select(btnAlbum.Text, false);
        }

        private void Select(string text, bool isAll)
        {
            btnSelect.Text = text;
            allSelected.SetActive(isAll);
            albumSelected.SetActive(!isAll);
            SetBasicOrder();
        }

        public void OnExpand()
        {
            CachedTransform.SetAsLastSibling();
            list.SetActive(true);
            DoEvent(TouchEvent.Expand);
        }

        /// <summary>
        /// A touch on the open drop-down closes it without changing the category.
        /// </summary>
        public void OnSelect()
        {
            SetBasicOrder();
            DoEvent(TouchEvent.Select);
        }

        public void OnAll()
        {
            DoEvent(TouchEvent.All);
        }

        public void OnAlbum()
        {
            DoEvent(TouchEvent.Album);
        }
    }
}
