/*
 * Builds a two-column, tabbed list of reward items with group headers in between. OnBuild copies a
 * template itemCount times, alternating between two column parents, and asks createItemCallback to
 * fill each copy. When the callback returns false, a header is inserted, pushing that item and all
 * later ones down by headerIntervalY. Content height and scroll padding come from the last row and
 * the header count. Tab changes refill the existing objects through OnRefresh, and OnClose
 * destroys them.
 */
using Ext.Unity3D;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class LeagueRewardInfoPopup : Popup
    {
        public new class Param : Popup.Param
        {
            /// <summary>
            /// The return value doubles as a header request: false means a header goes before this
            /// item.
            /// </summary>
            public delegate bool CallbackCreateItem(Popup pop, int tabIndex, int index, GameObject item);

            public int itemCount;
            public int selectedTap;
            public int index;
            public int classGradeMax;
            public int leagueListCount;

            public CallbackCreateItem createItemCallback;
            public Action<Popup, int, int, GameObject> createHeaderCallback;
        }

        public enum TouchEvent
        {
            ClickTab,
            ClickTabLock,
        }

        [SerializeField]
        private Scrollbar scrollBar;

        [SerializeField]
        private ToggleGroup toggleGroup;

        [SerializeField]
        private GameObject[] toggles;

        [SerializeField]
        private GameObject[] toggleNormal;
        [SerializeField]
        private GameObject[] toggleSelected;

        [SerializeField]
        private UnityEngine.UI.Button[] tabLocks;

        [SerializeField]
        private GameObject headerItemBase;
        [SerializeField]
        private GameObject headerItemType;

        [SerializeField]
        private GameObject[] itemBases;

        [SerializeField]
        private GameObject itemType;

        [SerializeField]
        private Vector2 itemInterval;

        [SerializeField]
        private float headerIntervalY;

        [SerializeField]
        private float defaultContentsHeight;

        [SerializeField]
        private float defaultItemBasePosY;

        [SerializeField]
        private Image scrollBottomBackground;

        /// <summary>
        /// Created in OnBuild and set to null in OnClose, as is items.
        /// </summary>
        private List<GameObject> headerItems;

        private GameObject[] items;

        public int SelectedTab { get; private set; }

        public GameObject[] Toggles
        {
            get { return toggles; }
        }

        public UnityEngine.UI.Button[] TabLocks
        {
            get { return tabLocks; }
        }

        private bool isInit = false;

        private const float headerHeight = 56;

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = this.paramBuffer as Param;

            headerItems = new List<GameObject>();
            items = new GameObject[param.itemCount];

            title.text = param.title;

            SelectedTab = param.selectedTap;

            // Without a template nothing is built, and OnBuild leaves isInit as it was.
            if (null == this.itemType) return;

            this.headerItemType.SetActive(false);
            this.itemType.SetActive(false);

            int itemNumber;
            int headerCount = 0;
            int column = 0;
            GameObject itemBase;
            Vector2 pos = Vector2.zero;

            for (int i = 0; i < param.itemCount; ++i)
            {
                // Even indexes go to the first column parent and odd ones to the second, and both
                // items of a pair share row i / 2; for example, i = 5 lands in itemBases[1] at row
                // 2.
                itemNumber = i % 2;
                column = i / 2;

                itemBase = itemBases[itemNumber];

                // y is the row times itemInterval.y plus one headerIntervalY per header so far,
                // negated to grow downward; with 100 and 56, row 2 after one header gives -256.
                pos.y = -this.getItemIntervalY(column, headerCount);

                var obj = GameObject.Instantiate(this.itemType) as GameObject;
                if (null != obj)
                {
                    obj.gameObject.name = i.ToString();

                    obj.transform.SetParent(itemBase.transform);
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = pos;
                    obj.SetActive(true);
                }

                items[i] = obj;

                bool isReturnHeader = param.createItemCallback(this, this.SelectedTab, i, obj);
                // On a header request, the item moves down one header step, and pos.x is reset to
                // 0, the only value it ever takes.
                if (false == isReturnHeader)
                {
                    headerCount++;
                    pos.x = 0;
                    pos.y = -this.getItemIntervalY(column, headerCount);

                    obj.transform.localPosition = pos;

                    // The header sits headerIntervalY above the shifted item, which is where the
                    // item stood before the shift.
                    var header = GameObject.Instantiate(this.headerItemType) as GameObject;
                    if (null != header)
                    {
                        // 헤더 위치 조정
                        pos.y += headerIntervalY;

                        header.gameObject.name = "Header" + headerCount;

                        header.transform.SetParent(this.headerItemBase.transform);
                        header.transform.localScale = Vector3.one;
                        header.transform.localPosition = new Vector2(pos.x, pos.y);
                        header.SetActive(true);
                    }

                    this.headerItems.Add(header);
                    param.createHeaderCallback(this, this.SelectedTab, i, header);
                }
            }

            float height = defaultContentsHeight;

            // Height uses the last row and the final header count; with a default of 500, last row
            // 9, interval 100 and 3 headers of 56, it is 500 + 900 + 168 = 1568.
            var posY = getItemIntervalY(column, headerCount);
            height += posY;

            ContentsHeight = height;

            // Padding is four item intervals as a fraction of the content height; with 100 and
            // 1568 it is about 0.255. Scroll targets this close to either end snap to that end.
            scrollPadding = itemInterval.y / ContentsHeight * 4;

            // scrollbar 위치 초기화 
            foreach (var obj in itemBases)
            {
                // Both column parents return to the default y, so the list starts at its top.
                obj.transform.SetLocalPositionY(defaultItemBasePosY);
            }

            this.isInit = true;

            if (0 >= param.itemCount) return;
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();

            if (false == this.isInit) return;

            var param = this.paramBuffer as Param;

            // Items are refilled in place for the current SelectedTab, so the layout and header
            // positions from OnBuild stay unchanged.
            for (int i = 0; i < this.items.Length; ++i)
                param.createItemCallback(this, this.SelectedTab, i, items[i]);

            for (int i = 0; i < this.headerItems.Count; ++i)
            {
                // Header indexes are spread evenly by integer division, not taken from where the
                // headers were inserted; 20 items and 4 headers give 0, 5, 10 and 15. After
                // refilling, the Param index is scrolled to only on the tab the popup opened with;
                // other tabs scroll to the top.
                int index = i * (param.itemCount / this.headerItems.Count);
                param.createHeaderCallback(this, this.SelectedTab, index, this.headerItems[i]);
            }

            // 초기화 상태일때만 스크롤 위치 조정
            if (param.selectedTap == this.SelectedTab)
                SetScrollPosition(param);
            else
                scroller.verticalNormalizedPosition = 1;
        }

        protected override void OnClose()
        {
            base.OnClose();

            foreach (var item in this.items)
            {
                if (null != item)
                    GameObject.Destroy(item);
            }
            this.items = null;

            foreach (var item in this.headerItems)
            {
                if (null != item)
                    GameObject.Destroy(item);
            }
            this.headerItems = null;
        }

        public void OnClickTab(GameObject go)
        {
            // Each tab is first drawn normal, and only the toggle matching go is drawn selected.
            // Refresh and the ClickTab event fire only when the selection changes. toggleNormal
            // and toggleSelected must be at least as long as toggles.
            for (int i = 0; i < this.toggles.Length; ++i)
            {
                toggleNormal[i].SetActive(true);
                toggleSelected[i].SetActive(false);

                if (go == this.toggles[i].gameObject)
                {
                    toggleNormal[i].SetActive(false);
                    toggleSelected[i].SetActive(true);

                    if (i != this.SelectedTab)
                    {
                        this.SelectedTab = i;
                        this.Refresh();

                        this.DoEvent(TouchEvent.ClickTab, this.SelectedTab);
                    }
                }
            }
        }

        public void OnClickTabLock(GameObject go)
        {
            // Reports the index of the first lock button matching go, skipping null slots.
            for (int i = 0; i < this.tabLocks.Length; ++i)
            {
                if (null != this.tabLocks[i] && go == this.tabLocks[i].gameObject)
                {
                    this.DoEvent(TouchEvent.ClickTabLock, i);
                    break;
                }
            }
        }

        public void JumpToIndex(int index)
        {
            // The scrollbar is set in a coroutine one frame later.
            this.StartCoroutine(wait(index));
        }

        private float getItemIntervalY(float row, int headerCount)
        {
            float value = row * itemInterval.y + (headerCount * headerIntervalY);
            return value;
        }

        private float scrollPadding = 0.1f;

        private void SetScrollPosition(Param p)
        {
            // Both branches give index / 2 for non-negative indexes; for example, 7 gives row 3.
            int column = p.index % 2 == 0 ? p.index / 2 : (p.index - 1) / 2;
            int classNum = 0;

            // Counts the full league lists before the index; index 25 with leagueListCount 10
            // gives class 2, so three 56-unit headers lie above it.
            classNum = p.index / p.leagueListCount;

            float headerY = headerHeight * (classNum + 1);
            var height = ContentsHeight - 466;

            float headerPer = headerY / height;

            // Spreads the height evenly over itemCount / 2 rows and adds the header share. With
            // height 1000, 20 items, row 3 and class 0: desPos is 300, endPer is 0.3 + 0.056 =
            // 0.356, and the position is 0.644.
            float desPos = height / (p.itemCount * 0.5f) * column;
            float endPer = (1 / height) * desPos + headerPer;

            var percentage = 1 - endPer;
            // Values within scrollPadding of either end snap to that end.
            if (percentage < this.scrollPadding)
            {
                percentage = 0;
            }
            else if (percentage > 1 - this.scrollPadding)
            {
                percentage = 1;
            }

            scroller.verticalNormalizedPosition = percentage;
        }

        private IEnumerator wait(int index)
        {
            yield return null;

            var param = this.paramBuffer as Param;
            if (0 >= param.itemCount)
            {
                yield break;
            }

            // Maps the index linearly from 1 at the top toward 0 at the end; index 5 of 20 gives
            // 0.75 before snapping.
            float pos = 1 - ((float)index / (float)param.itemCount);
            if (pos < scrollPadding)
            {
                pos = 0;
            }
            else if (pos > 1 - scrollPadding)
            {
                pos = 1;
            }

            scrollBar.value = pos;
        }
    }
}
