using System;
using System.Collections.Generic;
using Ext.Unity3D;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// Base of every popup. Popups are opened by GameObject name: a popup object that already
    /// exists (placed in a scene or created by code) is reused, and when none exists the prefab
    /// "Prefab/{name}" is loaded from Resources. A popup that is already open under the same name
    /// is copied, and the copy is destroyed when it closes. Open popups are kept in one stack; the
    /// last one opened (foremost ones stay above the others) is Focused and gets the back key.
    /// Closing reports the result through the callback given to Open.
    /// </summary>
    public class Popup : View
    {
        #region Param / Result

        /// <summary>
        /// What the caller asks of the popup. The common fields are applied before OnBuild.
        /// </summary>
        public class Param
        {
            public string title;
            public string btnOkText;
            public string btnCancelText;
            /// <summary>
            /// Text shown beside the title; empty hides it.
            /// </summary>
            public string icon;
            /// <summary>
            /// Keeps the popup above popups opened later without this flag.
            /// </summary>
            public bool foremost;
            /// <summary>
            /// Shows the blind behind the popup.
            /// </summary>
            public bool useBlind;
            public bool useBtnClose = true;
            /// <summary>
            /// While set, the back key does nothing to this popup.
            /// </summary>
            public bool backBtnLock;
            /// <summary>
            /// The OK button shows its image instead of its text.
            /// </summary>
            public bool btnOkIsImage;
        }

        /// <summary>
        /// How the popup ended. Cleared each time the popup opens.
        /// </summary>
        public class Result
        {
            public bool isOk;
            /// <summary>
            /// Set when a button of the popup was pressed; false when code closed it.
            /// </summary>
            public bool isUserAction;

            public virtual void Clear()
            {
                isOk = false;
                isUserAction = false;
            }
        }

        public delegate void OnResultCallback(Popup popup, Result result);
        public delegate void OnLoadedCallback(Popup popup);

        /// <summary>
        /// Sounds the popups ask for; SoundPlayListener turns them into effects. The level-up
        /// combine sounds are reached as 13 + (number of materials - 1).
        /// </summary>
        public enum SoundType
        {
            Select,
            Reward,
            Small,
            Equip,
            Close,
            Cancel,
            OpenNormalCard,
            OpenPremiumCard,
            CardTurnA,
            CardTurnR,
            CardTurnS,
            CardJackpot,
            CardLevelupCombine1 = 13,
            CardLevelupCombine2,
            CardLevelupCombine3,
            CardLevelupCombine4,
            CardLevelupCombine5,
            CardLevelupCombine6,
            CardLevelupCombine7,
            CardLevelupCombine8,
            CardLevelupCombine9,
            CardLevelupCombine10,
            CardLevelupResult,
            ReceiveCard,
            ReceiveWind,
            UserLevelup,
        }

        #endregion

        #region Static

        /// <summary>
        /// Raised when the first popup becomes visible.
        /// </summary>
        public static event Action PopupShowListener;
        /// <summary>
        /// Raised when the last visible popup goes away.
        /// </summary>
        public static event Action PopupHideListener;
        public static event Action<SoundType> SoundPlayListener;

        /// <summary>
        /// Every popup that has woken up, open or not, so that closed ones can be opened again.
        /// </summary>
        private static readonly List<Popup> popups = new List<Popup>();
        /// <summary>
        /// Open popups from the bottom to the top.
        /// </summary>
        private static readonly List<Popup> openList = new List<Popup>();

        private static int shownCount;
        private static bool isVisible;
        private static bool active = true;

        /// <summary>
        /// False puts the popups away: open popups stay open but are hidden and get no back key
        /// until it is set to true again.
        /// </summary>
        public static new bool Active
        {
            get { return active; }
            set
            {
                if (active == value)
                {
                    return;
                }
                active = value;

                Prune(openList);
                Popup[] opened = openList.ToArray();
                for (int i = 0; i < opened.Length; ++i)
                {
                    opened[i].gameObject.SetActive(value);
                }

                UpdateVisible();
            }
        }

        /// <summary>
        /// The top open popup, or null when none is open or the popups are put away.
        /// </summary>
        public static Popup Focused
        {
            get
            {
                Prune(openList);
                if (!active || 0 == openList.Count)
                {
                    return null;
                }
                return openList[openList.Count - 1];
            }
        }

        public static int OpenCount
        {
            get
            {
                Prune(openList);
                return openList.Count;
            }
        }

        /// <summary>
        /// True while at least one popup can be seen.
        /// </summary>
        public static new bool IsShown
        {
            get { return isVisible; }
        }

        /// <summary>
        /// Opens the popup named name. onLoaded runs once the popup is built and shown; callback
        /// runs when it closes. When no popup of that name can be found, the error is logged and
        /// callback reports a result that is not ok on the next frame.
        /// </summary>
        public static Popup Open(string name, Param param, OnResultCallback callback = null, OnLoadedCallback onLoaded = null)
        {
            return Open(name, param, callback, onLoaded, false);
        }

        /// <summary>
        /// Like Open, but a popup loaded from a prefab belongs to the current scene and goes away
        /// with it.
        /// </summary>
        public static Popup OpenByScene(string name, Param param, OnResultCallback callback = null, OnLoadedCallback onLoaded = null)
        {
            return Open(name, param, callback, onLoaded, true);
        }

        /// <summary>
        /// Closes every open popup, top first. With isCallback each one reports a result that is
        /// not ok to its callback; without it the callbacks are dropped.
        /// </summary>
        public static void CloseAll(bool isCallback)
        {
            Prune(openList);
            Popup[] opened = openList.ToArray();
            for (int i = opened.Length - 1; 0 <= i; --i)
            {
                Popup popup = opened[i];
                if (popup && popup.IsOpened)
                {
                    popup.retBuffer.isOk = false;
                    popup.Close(isCallback);
                }
            }
        }

        private static Popup Open(string name, Param param, OnResultCallback callback, OnLoadedCallback onLoaded, bool byScene)
        {
            Popup popup = Find(name, byScene);
            bool isFound = null != popup;
            if (!isFound)
            {
                Debug.LogError(string.Format("Popup.Open: no popup named \"{0}\" was found.", name));

                // A bare popup stands for the missing one, so the caller still gets an object and
                // its callback a result.
                GameObject go = new GameObject(name);
                if (!byScene)
                {
                    DontDestroyOnLoad(go);
                }
                popup = go.AddComponent<Popup>();
                popup.isTransient = true;
            }

            popup.Setup(param, callback);

            if (isFound)
            {
                popup.Build();

                if (null != onLoaded)
                {
                    onLoaded(popup);
                }
            }
            else
            {
                // Nothing to show: the stand-in only closes again on the next frame.
                Wait.Active(0f, false, (data) =>
                {
                    if (popup && popup.IsOpened)
                    {
                        popup.Abort();
                    }
                });
            }

            return popup;
        }

        private static Popup Find(string name, bool byScene)
        {
            Popup opened = null;

            Prune(popups);
            for (int i = 0; i < popups.Count; ++i)
            {
                Popup popup = popups[i];
                if (popup.isTransient || popup.name != name)
                {
                    continue;
                }
                if (!popup.IsOpened)
                {
                    return popup;
                }
                opened = popup;
            }

            // Popups that have never been active have not woken up yet.
            UnityEngine.Object[] all = Resources.FindObjectsOfTypeAll(typeof(Popup));
            if (null != all)
            {
                for (int i = 0; i < all.Length; ++i)
                {
                    Popup popup = all[i] as Popup;
                    if (!popup || popup.isTransient || popup.name != name)
                    {
                        continue;
                    }
                    if (!popup.IsOpened)
                    {
                        return popup;
                    }
                    opened = popup;
                }
            }

            if (opened)
            {
                GameObject copy = (GameObject)Instantiate(opened.gameObject, opened.transform.parent);
                copy.name = name;
                Popup popup = copy.GetComponent<Popup>();
                popup.isTransient = true;
                popup.ResetState();
                return popup;
            }

            GameObject prefab = Resources.Load<GameObject>("Prefab/" + name);
            if (prefab)
            {
                GameObject go = (GameObject)Instantiate(prefab);
                go.name = name;
                Popup popup = go.GetComponent<Popup>();
                if (popup)
                {
                    if (!byScene)
                    {
                        DontDestroyOnLoad(go);
                    }
                    popup.ResetState();
                    return popup;
                }
                Destroy(go);
            }

            return null;
        }

        private static void Prune(List<Popup> list)
        {
            list.RemoveAll(popup => !popup);
        }

        private static void UpdateVisible()
        {
            bool visible = active && 0 < shownCount;
            if (visible == isVisible)
            {
                return;
            }
            isVisible = visible;

            if (visible)
            {
                if (null != PopupShowListener)
                {
                    PopupShowListener();
                }
            }
            else
            {
                if (null != PopupHideListener)
                {
                    PopupHideListener();
                }
            }
        }

        #endregion

        #region Inspector

        [SerializeField]
        protected Text title;
        [SerializeField]
        protected Text icon;
        [SerializeField]
        protected ExpandButton btnOk;
        [SerializeField]
        protected ExpandButton btnCancel;
        [SerializeField]
        protected ExpandButton btnClose;
        [SerializeField]
        protected GameObject blind;
        [SerializeField]
        protected ScrollRect scroller;
        [SerializeField]
        protected RectTransform contentsBase;

        #endregion

        #region Instance

        protected Param paramBuffer;
        protected Result retBuffer;

        protected OnResultCallback ResultCallback { get; set; }

        public bool IsOpened { get; private set; }

        /// <summary>
        /// A copy or a stand-in for a missing popup: destroyed when it closes, never reused.
        /// </summary>
        private bool isTransient;
        /// <summary>
        /// Counted in shownCount.
        /// </summary>
        private bool isShownCounted;

        private bool isDefaultsRead;
        private bool btnOkVisibleDefault;
        private bool btnCancelVisibleDefault;
        private ExpandButton.LayoutType btnOkLayoutDefault;
        private bool isBtnOkImage;

        public bool BtnOkEnable
        {
            get { return null != btnOk && btnOk.interactable; }
            set { if (null != btnOk) btnOk.interactable = value; }
        }

        public bool BtnOkVisible
        {
            get { return null != btnOk && btnOk.gameObject.activeSelf; }
            set { if (null != btnOk) btnOk.gameObject.SetActive(value); }
        }

        public bool BtnCancelVisible
        {
            get { return null != btnCancel && btnCancel.gameObject.activeSelf; }
            set { if (null != btnCancel) btnCancel.gameObject.SetActive(value); }
        }

        public bool BtnCloseVisible
        {
            get { return null != btnClose && btnClose.gameObject.activeSelf; }
            set { if (null != btnClose) btnClose.gameObject.SetActive(value); }
        }

        public string BtnOkString
        {
            get { return null != btnOk ? btnOk.Text : string.Empty; }
            set { if (null != btnOk) btnOk.Text = value; }
        }

        public string TitleString
        {
            get { return null != title ? title.text : string.Empty; }
            set { if (null != title) title.text = value; }
        }

        public RectTransform ContentsBaseTransform
        {
            get { return contentsBase; }
        }

        public float ContentsHeight
        {
            get { return null != contentsBase ? contentsBase.sizeDelta.y : 0f; }
            set { if (null != contentsBase) contentsBase.SetSizeDeltaHeight(value); }
        }

        public Param GetParam()
        {
            return paramBuffer;
        }

        public Result GetResult()
        {
            return retBuffer;
        }

        public void Refresh()
        {
            OnRefresh();
        }

        /// <summary>
        /// Closes with an ok result.
        /// </summary>
        public void Ok()
        {
            if (!IsOpened)
            {
                return;
            }
            retBuffer.isOk = true;
            Close();
        }

        /// <summary>
        /// Closes with a result that is not ok.
        /// </summary>
        public void Abort()
        {
            if (!IsOpened)
            {
                return;
            }
            retBuffer.isOk = false;
            Close();
        }

        /// <summary>
        /// Closes with the result as it stands and reports it to the callback.
        /// </summary>
        public void Close()
        {
            Close(true);
        }

        public override void Show()
        {
            base.Show();

            if (IsOpened && !isShownCounted)
            {
                isShownCounted = true;
                ++shownCount;
                UpdateVisible();
            }
        }

        public override void Hide()
        {
            base.Hide();

            if (isShownCounted)
            {
                isShownCounted = false;
                --shownCount;
                UpdateVisible();
            }
        }

        /// <summary>
        /// The handler of the popup's buttons: the OK button gives an ok result, any other object
        /// one that is not ok. The popup closes unless OnClickOverride returns false.
        /// </summary>
        public void OnClick(GameObject go)
        {
            if (!IsOpened)
            {
                return;
            }

            bool isOk = null != btnOk && go == btnOk.gameObject;
            retBuffer.isOk = isOk;
            retBuffer.isUserAction = true;

            if (isOk)
            {
                PlaySound(SoundType.Select);
            }
            else if (null != btnClose && go == btnClose.gameObject)
            {
                PlaySound(SoundType.Close);
            }
            else
            {
                PlaySound(SoundType.Cancel);
            }

            if (OnClickOverride(go))
            {
                Close();
            }
        }

        /// <summary>
        /// Raises the event bound to key and tells whether a handler was bound.
        /// </summary>
        public bool DoEvent(Enum key, object arg = null)
        {
            Action<int, object> action = FindEvent(key);
            if (null == action)
            {
                return false;
            }
            action(key.GetHashCode(), arg);
            return true;
        }

        protected void PlaySound(SoundType type)
        {
            if (null != SoundPlayListener)
            {
                SoundPlayListener(type);
            }
        }

        /// <summary>
        /// Centres the icon and the title together, the icon on the left.
        /// </summary>
        public void ResetIconTitlePosition()
        {
            if (null == title)
            {
                return;
            }

            float iconWidth = (null != icon && icon.gameObject.activeSelf) ? icon.preferredWidth : 0f;
            float titleWidth = title.preferredWidth;
            float left = -(iconWidth + titleWidth) * 0.5f;

            if (0f < iconWidth)
            {
                icon.rectTransform.SetAnchoredPositionX(left + iconWidth * 0.5f);
            }
            title.rectTransform.SetAnchoredPositionX(left + iconWidth + titleWidth * 0.5f);
        }

        /// <summary>
        /// Back closes the popup with a result that is not ok, unless backBtnLock is set.
        /// </summary>
        public virtual void OnBack()
        {
            if (null != paramBuffer && paramBuffer.backBtnLock)
            {
                return;
            }
            Abort();
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Fills the popup from paramBuffer; runs on every opening.
        /// </summary>
        protected virtual void OnBuild()
        {
        }

        /// <summary>
        /// Runs after OnBuild and on every Refresh.
        /// </summary>
        protected virtual void OnRefresh()
        {
        }

        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// Called by OnClick after the result is set; false keeps the popup open.
        /// </summary>
        protected virtual bool OnClickOverride(GameObject go)
        {
            return true;
        }

        protected virtual Result AllocResultType()
        {
            return new Result();
        }

        private void Awake()
        {
            if (!popups.Contains(this))
            {
                popups.Add(this);
            }
            ReadDefaults();
            OnAwake();
        }

        private void Start()
        {
            OnStart();
        }

        private void OnDestroy()
        {
            popups.Remove(this);

            if (IsOpened)
            {
                IsOpened = false;
                openList.Remove(this);
            }
            if (isShownCounted)
            {
                isShownCounted = false;
                --shownCount;
                UpdateVisible();
            }
        }

        /// <summary>
        /// Remembers how the buttons were made, so that each opening starts from there.
        /// </summary>
        private void ReadDefaults()
        {
            if (isDefaultsRead)
            {
                return;
            }
            isDefaultsRead = true;

            btnOkVisibleDefault = null != btnOk && btnOk.gameObject.activeSelf;
            btnCancelVisibleDefault = null != btnCancel && btnCancel.gameObject.activeSelf;
            btnOkLayoutDefault = ExpandButton.LayoutType.None;
            if (null != btnOk)
            {
                if (btnOk.IsIcon && btnOk.IsText)
                {
                    btnOkLayoutDefault = ExpandButton.LayoutType.Both;
                }
                else if (btnOk.IsIcon)
                {
                    btnOkLayoutDefault = ExpandButton.LayoutType.Icon;
                }
                else if (btnOk.IsText)
                {
                    btnOkLayoutDefault = ExpandButton.LayoutType.Text;
                }
            }
        }

        /// <summary>
        /// Forgets the state of an earlier opening; needed after a copy, which copies it too.
        /// </summary>
        private void ResetState()
        {
            IsOpened = false;
            isShownCounted = false;
            ResultCallback = null;
            paramBuffer = null;
            Events = null;
        }

        private void Setup(Param param, OnResultCallback callback)
        {
            ReadDefaults();

            paramBuffer = null != param ? param : new Param();
            if (null == retBuffer)
            {
                retBuffer = AllocResultType();
            }
            retBuffer.Clear();
            ResultCallback = callback;
            IsOpened = true;

            // Foremost popups stay on top of the stack.
            Prune(openList);
            int index = openList.Count;
            if (!paramBuffer.foremost)
            {
                while (0 < index && null != openList[index - 1].paramBuffer && openList[index - 1].paramBuffer.foremost)
                {
                    --index;
                }
            }
            openList.Insert(index, this);
            if (index == openList.Count - 1)
            {
                transform.SetAsLastSibling();
            }

            gameObject.SetActive(true);
        }

        private void Build()
        {
            Param p = paramBuffer;

            if (null != title && null != p.title)
            {
                title.text = p.title;
            }
            if (null != icon)
            {
                icon.text = p.icon;
                icon.gameObject.SetActive(!string.IsNullOrEmpty(p.icon));
            }
            if (null != btnOk)
            {
                btnOk.gameObject.SetActive(btnOkVisibleDefault);
                btnOk.interactable = true;
                if (p.btnOkIsImage != isBtnOkImage)
                {
                    isBtnOkImage = p.btnOkIsImage;
                    btnOk.SetLayoutType(isBtnOkImage ? ExpandButton.LayoutType.Icon : btnOkLayoutDefault);
                }
                if (null != p.btnOkText)
                {
                    btnOk.Text = p.btnOkText;
                }
            }
            if (null != btnCancel)
            {
                btnCancel.gameObject.SetActive(btnCancelVisibleDefault);
                if (null != p.btnCancelText)
                {
                    btnCancel.Text = p.btnCancelText;
                }
            }
            BtnCloseVisible = p.useBtnClose;
            if (null != blind)
            {
                blind.SetActive(p.useBlind);
            }
            if (!string.IsNullOrEmpty(p.icon))
            {
                ResetIconTitlePosition();
            }

            OnBuild();
            OnRefresh();

            // OnBuild may already have closed the popup.
            if (IsOpened)
            {
                Show();

                if (!active)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        private void Close(bool isCallback)
        {
            if (!IsOpened)
            {
                return;
            }
            IsOpened = false;
            openList.Remove(this);

            OnResultCallback callback = ResultCallback;
            ResultCallback = null;

            Hide();
            OnClose();

            // Handlers bound for this opening end with it, so the next opening can bind again.
            View[] views = GetComponentsInChildren<View>(true);
            for (int i = 0; i < views.Length; ++i)
            {
                views[i].Events = null;
            }
            Events = null;

            gameObject.SetActive(false);
            if (isTransient)
            {
                Destroy(gameObject);
            }

            if (isCallback && null != callback)
            {
                callback(this, retBuffer);
            }
        }

        #endregion
    }
}
