/*
 * Runs one active scene at a time and switches scenes in two stages. OpenScene settles the target
 * id and the navigation stack, then closes the current Scene instance. OnNextScene then builds the
 * next Scene from the factory table, runs its Preload, and starts an asynchronous Unity load.
 * Update is called every frame and finishes the switch once that load reports done: it finds the
 * root object named after the scene, routes cameras and canvases, opens the buffered instance,
 * fires the completion callbacks, and replays at most one open request that arrived while a load
 * was pending. Open must run before use, and Close tears everything down.
 */
using Ext.Event;
using Ext.Debugging;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quaretra
{
    /// <summary>
    /// Scene들을 관리/제어. Main의 Update()에서는 아주 간단한 코드만을 호출하여 Scene 통제.
    /// 각 Scene 클래스들은 각자 관리.
    /// </summary>
    public static class SceneControl
    {
        // 화면 잠금 변경 통지 이벤트
        public const int SCREEN_LOCK = 7775;

        // 피난처 변수
        private static Scene SceneInstanceBuffer = null;

        // ================================================================
        // 개폐 처리 및 상태

        /// <summary>
        /// 개폐 상태
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// 강제 개폐
        /// </summary>
        public static void Open()
        {
            // 이전 Close()
            Close();

            // Close only cleans up when already open, so the first Open on fresh state just bumps
            // Generation and skips teardown.
            IsOpened = true;

            ClearValues();

            // Back presses are accepted again after every Open, whatever an earlier session left
            // in IsEnableBackButton.
            IsEnableBackButton = true;
        }

        /// <summary>
        /// 강제 개폐
        /// </summary>
        public static void Close()
        {
            // Generation rises on every call, even when not open, and also on every OpenScene, so
            // a saved value differs after either.
            ++Generation;

            if( true == IsOpened )
            {
                IsOpened = false;

                if( null != SceneObject )
                {
                    SceneObject.Destroy();
                    SceneObject = null;
                }

                PrevSceneId  = SCENE_TYPE.None;
                SceneId      = SCENE_TYPE.None;

                if( null != SceneInstance )
                {
                    SceneInstance.Close();
                    SceneInstance = null;
                }

                // The buffered instance is dropped without a Close call; it is only non-null
                // between OnNextScene and the Update that opens it, so its Open has not run.
                if( null != SceneInstanceBuffer )
                {
                    SceneInstanceBuffer = null;
                }

                ClearValues();
            }
        }
        private static bool IsUpdateGC_ = false;
        /// <summary>
        /// 갱신 처리
        /// </summary>
        private static void ClearValues()
        {
            IsUpdateGC = true;
            IsSceneChanging = false;
            // Zeroing HideCount means the next scene arrives visible, and clearing Callback stops
            // a completion from the previous session from firing.
            HideCount = 0;
            Callback = null;
            ChangingCallback = null;
            // Clearing both async handles unblocks OpenScene, which defers requests while either
            // is non-null.
            AsyncManager = null;
            AsyncManagerNext = null;
            // Both observers are nulled here, so they must be assigned after Open;
            // SystemControl.Open does that.
            ChangingListener = null;
            CompleteListener = null;
            IsUpdateGC_ = false;
            IsSuspended = false;
            IsResumeStart = false;
            ForceBackgroundLoading = false;
        }

        /// <summary>
        /// 최상위 컨테이너 제네레이션
        /// </summary>
        public static int Generation { get; private set; }

        /// <summary>
        /// 이전 씬 ID
        /// </summary>
        public static SCENE_TYPE PrevSceneId { get; private set; }

        /// <summary>
        /// 현재 씬 ID
        /// </summary>
        public static SCENE_TYPE SceneId { get; private set; }

        /// <summary>
        /// 현재 씬 기본 게임 오브젝트
        /// </summary>
        public static GameObject SceneObject { get; private set; }

        /// <summary>
        /// 현재 동작중이 Scene 인스턴스
        /// </summary>
        public static Scene SceneInstance { get; private set; }

        /// <summary>
        /// 씬 전환 이후 콜백
        /// </summary>
        public static OnOpenComplete Callback { get; private set; }

        /// <summary>
        /// 씬 전환 이전 대기 시간 전 콜백
        /// </summary>
        public static OnOpenChanging ChangingCallback { get; private set; }

        /// <summary>
        /// 비동기 매니저 반납
        /// </summary>
        public static AsyncOperation AsyncManager { get; private set; }

        /// <summary>
        /// 다음 씬 리소스 로딩을 위한 비동기 매니저 반납
        /// </summary>
        public static AsyncOperation AsyncManagerNext { get; private set; }

        /// <summary>
        /// 아직 전환 작업중인지 여부
        /// </summary>
        public static bool IsSceneChanging { get; private set; }

        /// <summary>
        /// 갱신 처리
        /// </summary>
        public static bool IsUpdateGC
        {
            get { return IsUpdateGC_; }
            set { IsUpdateGC_ = value; }
        }

        // ================================================================
        // 씬 관리

        /// <summary>
        /// 씬 ID
        /// </summary>
        public enum SCENE_TYPE
        {
            /// <summary>
            /// Each value is used as an index into SceneName, so the two must stay in the same
            /// order: None (0) maps to "Application", Splash (1) to "SplashScene", Store (12) to
            /// "StoreScene".
            /// </summary>
            None = 0,
            Splash,
            Title,
            Lobby,
            Inventory,
            MyRoom,
            CardBook,
            SelectMusic,
            IngameLoading,
            Ingame,
            Result,
            Profile,
            Store
        }

        /// <summary>
        /// Holds one deferred OpenScene request. It has no back-button flag, so a replayed request
        /// takes the forward-navigation path.
        /// </summary>
        public class WaitData
        {
            public SCENE_TYPE SceneId;
            public OnOpenComplete Callback;
            public OnOpenChanging Changing;
            public WaitData(SCENE_TYPE sceneId, OnOpenComplete callback, OnOpenChanging changing)
            {
                SceneId = sceneId;
                Callback = callback;
                Changing = changing;
            }
        }
        static WaitData WaitScene = null;

        /// <summary>
        /// Only the first deferred request is kept; any later one while it waits is logged and
        /// dropped.
        /// </summary>
        private static void OpenSceneWait(SCENE_TYPE sceneId, OnOpenComplete callback = null, OnOpenChanging changing = null)
        {
            if (WaitScene != null)
            {
                DebugX.LogError("OPEN_SCENE_DUPLICATED_EXCEPTION#1: {0}, WAIT: {1}, CURRENT: {2}", sceneId, WaitScene.SceneId, SceneId);
                return;
            }

            WaitScene = new WaitData(sceneId, callback, changing);
        }

        /// <summary>
        /// 씬 개방
        /// </summary>
        /// <param name="sceneId">개방할 씬 ID</param>
        /// <param name="callback">개방 후 호출될 델리게이트</param>
        public static void OpenScene(SCENE_TYPE sceneId, OnOpenComplete callback = null, OnOpenChanging changing = null, bool isBackButton = false)
        {
            HomeBarControl.Hide();

            // Generation is bumped before any early return, so even a deferred or refused request
            // changes it.
            ++Generation;

            // While either load handle exists, the request is parked in WaitScene and replayed by
            // Update once AsyncManager reports done.
            if (null != AsyncManagerNext)
            {
                OpenSceneWait(sceneId, callback, changing);
                return;
            }

            if (null != AsyncManager)
            {
                OpenSceneWait(sceneId, callback, changing);
                return;
            }

            // With no load in flight but a request still parked, the new request is refused rather
            // than overtaking it.
            if (WaitScene != null)
            {
                DebugX.LogError("OPEN_SCENE_DUPLICATED_EXCEPTION#2: {0}, WAIT: {1}, CURRENT: {2}", sceneId, WaitScene.SceneId, SceneId);
                return;
            }

            // None, Splash and Title leave sceneStack untouched. Lobby resets the stack to Lobby
            // alone, and Ingame empties it.
            if (sceneId != SCENE_TYPE.None && sceneId != SCENE_TYPE.Splash && sceneId != SCENE_TYPE.Title)
            {
                if (sceneId == SCENE_TYPE.Lobby)
                {
                    sceneStack.Clear();
                    sceneStack.Push(SCENE_TYPE.Lobby);
                }
                else if (sceneId == SCENE_TYPE.Ingame)
                {
                    sceneStack.Clear();
                }
                else
                {
                    // A forward open pushes only scenes not already on the stack. Example:
                    // [Lobby], then MyRoom gives [MyRoom, Lobby], then CardBook gives [CardBook,
                    // MyRoom, Lobby]; opening MyRoom again leaves the stack unchanged.
                    if (false == isBackButton)
                    {
                        if (false == sceneStack.Contains(sceneId))
                        {
                            sceneStack.Push(sceneId);
                        }
                    }
                    else
                    {
                        // 마이룸, 카드북 같이 연달아 Lobby가 아닌 다른 씬을 열 수도 있기 때문에...
                        if (sceneStack.Contains(sceneId))
                        {
                            // Copies of sceneId are popped only while they sit on top. One more
                            // entry is then popped, and the new top becomes the destination.
                            // Example: from [CardBook, MyRoom, Lobby] with sceneId MyRoom, the
                            // loop pops nothing, CardBook is popped, and MyRoom opens.
                            while (0 < sceneStack.Count && sceneId == sceneStack.Peek())
                            {
                                sceneStack.Pop();
                            }
                        }
                        // With an empty stack nothing is popped, and the empty-stack case below
                        // falls back to Lobby.
                        if (0 < sceneStack.Count)
                        {
                            sceneStack.Pop();
                        }

                        if (0 == sceneStack.Count)
                        {
                            sceneId = SCENE_TYPE.Lobby;
                            sceneStack.Clear();
                            sceneStack.Push(SCENE_TYPE.Lobby);
                        }
                        else
                        {
                            sceneId = sceneStack.Peek();
                            // Back never lands on Result; it redirects to Lobby and resets the
                            // stack.
                            if (SCENE_TYPE.Result == sceneId)
                            {
                                sceneId = SCENE_TYPE.Lobby;
                                sceneStack.Clear();
                                sceneStack.Push(SCENE_TYPE.Lobby);
                            }
                        }
                    }
                }
            }
            // PrevSceneId changes only when the id really differs, so reopening the same scene
            // keeps the earlier previous id.
            if (SceneId != sceneId)
            {
                PrevSceneId = SceneId;
            }
            SceneId = sceneId;

            // The old instance is closed after SceneId already names the new scene and before the
            // next instance is built.
            if (SceneInstance != null)
            {
                SceneInstance.Close();
                SceneInstance = null;
            }

            Callback = callback;
            ChangingCallback = changing;

            // This stays true until Update sees AsyncManager done.
            IsSceneChanging = true;
            OnNextScene();
        }

        /// <summary>
        /// Scene 전환시 처리
        /// </summary>
        private static void OnNextScene()
        {
            // The per-request callback is one-shot and cleared after use, while ChangingListener
            // stays set for every switch.
            if (null != ChangingCallback)
            {
                ChangingCallback.Invoke();
                ChangingCallback = null;
            }

            if (null != ChangingListener)
            {
                ChangingListener.Invoke();
            }

            // On every switch, prefs are saved and caches, presenters and preloads are cleared
            // before the next Scene is built.
            PlayerPrefs.Save();
            WWWFile.RemoveUnusedRamCacheAll();
            UnityExtension.UnloadUnusedAndGC();

            PresenterFactory.Clear();
            PreloadControl.Clear();

            // Only ids with an entry in SingleFactory can reach this line; None has no entry, and
            // the dictionary indexer would throw.
            SceneInstanceBuffer = SingleFactory[SceneId]();
            // The Unity load starts only when Preload invokes its callback. Until then
            // AsyncManager stays null, so Update does nothing for this switch.
            SceneInstanceBuffer.Preload(() =>
            {
                AsyncManager = SceneManager.LoadSceneAsync(SceneName[(int)SceneId]);
            });
        }

        public static void TouchLock(bool isLock)
        {
            Startup.Instance.TouchLock(isLock);
        }

        /// <summary>
        /// Update()는 SystemControl.Update()에서 호출됨.
        /// </summary>
        public static void Update()
        {
            // 씬 개방
            if (null == SceneObject && null != AsyncManager && true == AsyncManager.isDone)
            {
                // The root is looked up by its scene name, so each Unity scene's root object must
                // be named exactly as its SceneName entry.
                SceneObject = GameObject.Find(SceneName[(int)SceneId]);
                if ((bool)SceneObject)
                {
                    var nguiView = SceneObject.GetComponent<com.quaretra.project.ngui.NGUIView>();
                    var sceneView = SceneObject.GetComponent<SceneView>();

                    if (sceneView != null)
                    {
                        // Scenes with a SceneView lose their own cameras and render through the
                        // shared _2DSystem camera; NGUI-only scenes keep theirs and that camera is
                        // disabled.
                        Camera[] cameras = SceneObject.GetComponentsInChildren<Camera>();

                        foreach (var camera in cameras)
                        {
                            if (camera && camera.gameObject)
                            {
                                Object.Destroy(camera.gameObject);
                            }
                        }
                    }

                    // If HideScene ran during the load, the new root is hidden on arrival so the
                    // nesting count still holds.
                    if (0 < HideCount)
                    {
                        SceneObject.transform.HideTransform();
                    }

                    if (sceneView != null)
                    {
                        _2DSystem.Camera.enabled = true;

                        if (sceneView != null && sceneView.Canvases != null)
                        {
                            foreach (var canvas in sceneView.Canvases)
                            {
                                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                                canvas.worldCamera = _2DSystem.Camera;
                            }
                        }
                    }
                    else
                    {
                        _2DSystem.Camera.enabled = false;
                    }

                    // The buffered instance becomes current and is opened with whichever views
                    // were found; either may be null.
                    SceneInstance = SceneInstanceBuffer;
                    SceneInstance.Open(nguiView, sceneView);
                    SceneInstanceBuffer = null;
                }
            }

            // Suspend/Resume - Application.runInBackground의 동작이 원하는대로 동작하지 않아 처리전 상태/처리후 상태를 만들어 독자적으로 처리합니다.
            if (true == IsResumeStart)
            {
                // AppResume only sets IsResumeStart, so the instance's AppResume runs here on the
                // next Update after the flag is set.
                IsSuspended = false;
                IsResumeStart = false;
                if (null != SceneInstance)
                {
                    SceneInstance.AppResume();
                }
            }
            else if (true == IsSuspended)
            {
                // While suspended, Update stops here each frame. The root-opening step above still
                // runs, but completion callbacks, the scene's own Update and queued replays wait.
                return;
            }

            bool sceneChangeSuccess = false;

            // 씬 교체가 끝났다면...
            if (null != AsyncManager && true == AsyncManager.isDone)
            {
                sceneChangeSuccess = true;
                // 처리 완료 콜백
                if (null != Callback)
                {
                    // The completion callback runs in the same frame the instance was opened,
                    // provided its root object was found.
                    Callback.Invoke();
                }
                Callback = null;

                // 옵저버
                if (null != CompleteListener)
                {
                    CompleteListener.Invoke();
                }

                AsyncManager = null;

                IsSceneChanging = false;
            }

            // 현재 씬 갱신
            if (null != SceneInstance)
            {
                // SceneInstance is null from OpenScene until the new root opens, so no scene is
                // updated during a switch.
                SceneInstance.Update();
            }

            // 씬 전환이 성공했다면 대기중인 씬 전환을 실행.
            if( true == sceneChangeSuccess && null != WaitScene)
            {
                // WaitScene is cleared before the replay so OpenScene's duplicate check does not
                // refuse it. The replay starts in the same frame the previous load completed.
                var temp = WaitScene;
                WaitScene = null;

                OpenScene(temp.SceneId, temp.Callback, temp.Changing);
            }
        }


        // ================================================================
        // 씬 관리 옵저버

        // 씬 전환 대기 콜백
        public delegate void OnOpenChanging();
        // 씬 처리 완료 콜백
        public delegate void OnOpenComplete();

        // 씬 전환 대기 옵저버
        public delegate void OnOpenChangingListener();
        // 씬 처리 완료 옵저버
        public delegate void OnOpenCompleteListener();

        /// <summary>
        /// Observers outlive single requests but are nulled by ClearValues on Open and Close.
        /// </summary>
        public static OnOpenCompleteListener CompleteListener;
        public static OnOpenChangingListener ChangingListener;


        // ================================================================
        // 씬 Hide/Show

        /// <summary>
        /// Hide() 호출 중첩 카운트
        /// </summary>
        public static int HideCount { get; private set; }
        /// <summary>
        /// 숨겨진 화면 인가
        /// </summary>
        public static bool IsHideScene
        {
            get { return 0 < HideCount; }
        }

        /// <summary>
        /// 씬 전체 숨김 처리
        /// </summary>
        public static void HideScene()
        {
            // Calls nest: only the first HideScene hides anything. Example: Hide, Hide, Show
            // leaves the count at 1 with the scene still hidden; a second Show reveals it.
            ++HideCount;
            if (1 == HideCount)
            {
                if ((bool)SceneObject)
                {
                    SceneObject.transform.HideTransform();
                }
                ViewControl.HideSceneLayout();
            }
        }

        /// <summary>
        /// This zeroes the count without showing anything, so a hidden root stays hidden until the
        /// next reveal path.
        /// </summary>
        public static void ReSetHideCount()
        {
            HideCount = 0;
        }

        /// <summary>
        /// 씬 보임 처리
        /// </summary>
        public static void ShowScene()
        {
            if (0 < HideCount)
            {
                --HideCount;
            }
            // The count is clamped at zero, so extra ShowScene calls cannot make it negative and
            // block a later HideScene.
            if (0 > HideCount)
            {
                HideCount = 0;
            }
            if (0 == HideCount)
            {
                if ((bool)SceneObject && (bool)SceneObject.transform)
                {
                    SceneObject.transform.ShowTransform();

                    // SCREEN_LOCK false is broadcast only when a root object exists to show.
                    BroadcastTunnel<int, bool>.Notify(SCREEN_LOCK, false);
                }
                ViewControl.ShowSceneLayout();
            }
        }

        /// <summary>
        /// 현재와 비교해보기.
        /// </summary>
        /// <param name="scene">비교할 씬</param>
        /// <returns></returns>
        public static bool IsCurrentScene(SCENE_TYPE scene)
        {
            if (SceneId == scene)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// SDK 전환 여부
        /// </summary>
        public static bool IsSuspended { get; private set; }
        /// <summary>
        /// Set by AppResume and consumed by Update, which clears both flags and resumes the
        /// instance.
        /// </summary>
        public static bool IsResumeStart { get; private set; }

        // ================================================================
        // 씬 관리

        /// <summary>
        /// 사용할 씬 팩토리
        /// </summary>
        private delegate Scene FactoryFunc();

        /// <summary>
        /// 씬 이름 캐시. unity에 정의한대로 적용해야합니다.
        /// </summary>
        public static readonly string[] SceneName =
        {
            "Application", "SplashScene", "TitleScene", "LobbyScene", "InventoryScene", "MyRoomScene", "CardBookScene", "SelectMusicScene", "IngameLoadingScene", "IngameScene", "ResultScene", "ProfileScene", "StoreScene"
        };

        /// <summary>
        /// 강제 백그라운드 로딩 활성화 여부
        /// </summary>
        public static bool ForceBackgroundLoading = false;

        /// <summary>
        /// 씬을 쌓아두는 스택. add/remove 할 때에 PUSH/POP 명령을 사용.
        /// </summary>
        public static Stack<SCENE_TYPE> sceneStack = new Stack<SCENE_TYPE>();

        /// <summary>
        /// SceneID와 FactoryFunk를 Key&Value로 넣어 Factory class
        /// </summary>
        private static Dictionary<SCENE_TYPE, FactoryFunc> SingleFactory = new Dictionary<SCENE_TYPE, FactoryFunc>() {
        { SCENE_TYPE.Splash, delegate() {
            return new SplashScene();
        }},{ SCENE_TYPE.Title, delegate() {
            return new TitleScene();
        }},{ SCENE_TYPE.Lobby, delegate() {
            return new LobbyScene();
        }},{ SCENE_TYPE.Inventory, delegate() {
            return new InventoryScene();
        }},{ SCENE_TYPE.MyRoom, delegate() {
            return new MyRoomScene();
        }},{ SCENE_TYPE.CardBook, delegate() {
            return new CardBookScene();
        }},{ SCENE_TYPE.SelectMusic, delegate() {
            return new SelectMusicScene();
        }},{ SCENE_TYPE.IngameLoading, delegate() {
            return new IngameLoadingScene();
        }},{ SCENE_TYPE.Ingame, delegate() {
            return new IngameScene();
        }},{ SCENE_TYPE.Result, delegate() {
            return new ResultScene();
        }},{ SCENE_TYPE.Profile, delegate() {
            return new ProfileScene();
        }},{ SCENE_TYPE.Store, delegate() {
            return new StoreScene();
        }} };

        // ================================================================
        // 백버튼 처리

        /// <summary>
        /// 백버튼 활성화 여부
        /// </summary>
        public static bool IsEnableBackButton { get; set; }

        /// <summary>
        /// 백버튼 처리 실행.
        /// </summary>
        public static void Back()
        {
            // A visible webview gets the back press first: it navigates back when it can,
            // otherwise it hides, and nothing else sees the press.
            var root = Webview.WebviewManager.GetRoot();
            if (null != root && root.IsShow)
            {
                if (root.CanGoBack)
                {
                    root.Back();
                }
                else
                {
                    root.Hide();
                }
                return;
            }

            if (false == IsEnableBackButton)
            {
                return;
            }

            // Back is ignored while Wait, Fade or LoadingIndicator is active. A focused popup
            // takes it before the scene does.
            if (false == Wait.IsActive && false == Fade.IsActive && false == LoadingIndicator.IsActive)
            {
                if (Popup.Focused)
                {
                    Popup.Focused.OnBack();
                }
                else if (null != SceneInstance)
                {
                    SceneInstance.Back();
                }
            }
        }

        // ================================================================
        // Application.Suspend() 대체.

        public static void AppSuspend()
        {
            // Repeated suspends are ignored, so the instance's AppSuspend runs once per
            // suspension.
            if (true == IsSuspended)
            {
                return;
            }

            IsSuspended = true;

            if (null != SceneInstance)
            {
                SceneInstance.AppSuspend();
            }
        }

        public static void AppResume()
        {
            if (false == IsSuspended)
            {
                return;
            }

            // This only arms the resume; the actual AppResume call happens in the next Update, and
            // nothing is armed unless a suspend came first.
            IsResumeStart = true;
        }
    }
}
