using com.quaretra.project.ngui;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra {
	/// <summary>
	/// 씬 컨트롤러
	/// </summary>
	public abstract class Scene {
		/** 뷰 컴포넌트 */
		public NGUIView MainViewComponent { get; private set; }
		public SceneView SceneViewComponent { get; private set; }

		/// <summary>
		/// 열림 여부
		/// </summary>
		public bool IsOpened {
			// A scene counts as open while either view is set; Close clears both.
			get { return null != SceneViewComponent || null != MainViewComponent; }
		}

		/// <summary>
		/// Holds the hash code of the last enum passed to SetState, or -1 after SetStateOpenScene.
		/// </summary>
		private int state = 0;

		/// <summary>
		/// Runs every frame in Update until the state changes or the scene closes.
		/// </summary>
		private event Action stateFunctor;
		/// <summary>
		/// Runs once when the state changes or the scene closes, and is then cleared.
		/// </summary>
		private event Action stateCloseFunctor;

		/// <summary>
		/// Runs every frame like the state task, but survives state changes; only Close or
		/// RemoveMultipleTask removes it.
		/// </summary>
		private event Action multipleTasks;

		protected Scene() {
		}

		/// <summary>
		/// 리소스 프리로드
		/// </summary>
		/// <param name="callback">콜백</param>
		public void Preload(Action callback) {
			OnPreload(callback);
		}

		/// <summary>
		/// 열리기
		/// </summary>
		/// <param name="mainView">메인 뷰</param>
		/// <param name="sceneView">씬 뷰</param>
		public void Open(NGUIView mainView, SceneView sceneView) {
			MainViewComponent = mainView;

			// Unity's bool conversion also treats destroyed objects as absent, so events are bound
			// only to live views.
			if(MainViewComponent) {
				MainViewComponent.AddEvent((int)UIEvent.Back, (evt, go) => { Back(); });
				MainViewComponent.AddEvent((int)UIEvent.AppSuspend, (evt, go) => { AppSuspend(); });
				MainViewComponent.AddEvent((int)UIEvent.AppResume, (evt, go) => { AppResume(); });
			}

			SceneViewComponent = sceneView;

			if(SceneViewComponent) {
				SceneViewComponent.BindEvent<SystemEvent>(SystemEvent.Layout, (evt, go) => { Layout(); });
				SceneViewComponent.BindEvent<SystemEvent>(SystemEvent.Back, (evt, go) => { Back(); });
				SceneViewComponent.BindEvent<SystemEvent>(SystemEvent.AppSuspend, (evt, go) => { AppSuspend(); });
				SceneViewComponent.BindEvent<SystemEvent>(SystemEvent.AppResume, (evt, go) => { AppResume(); });
			}

			// OnLayout runs after OnOpen, so the first layout sees whatever OnOpen set up.
			OnOpen();

			OnLayout();
		}

		/// <summary>
		/// 닫기
		/// </summary>
		public void Close() {
			// The close task is taken and cleared before it runs, so a task that registers a new
			// close task does not run it in this pass.
			Action task = stateCloseFunctor;

			stateCloseFunctor = null;
			stateFunctor = null;

			multipleTasks = null;

			if(null != task) {
				task();
			}

			// Views are still set during OnClose and are cleared only afterwards.
			OnClose();

			MainViewComponent = null;
			SceneViewComponent = null;
		}

		/// <summary>
		/// 현재 상태
		/// </summary>
		public int State { get { return state; } }

		public void Update() {
			// OnUpdate runs before the state task each frame.
			OnUpdate();

			if(null != stateFunctor) {
				stateFunctor();
			}

			if(null != multipleTasks) {
				multipleTasks();
			}
		}

		/// <summary>
		/// 상태 변경
		/// </summary>
		/// <typeparam name="T"><see cref="System.Enum"/></typeparam>
		/// <param name="state"><see cref="System.Enum"/></param>
		protected void SetState<T>(T state) {
			// For an enum, GetHashCode returns its underlying value, so State can be compared with
			// the enum cast to int.
			this.state = state.GetHashCode();
			// Leaving a state runs its close task once and drops its frame task; the new state
			// starts with no tasks.
			Action task = stateCloseFunctor;
			stateCloseFunctor = null;
			stateFunctor = null;

			if(null != task) {
				task();
			}
		}

		/// <summary>
		/// 상태 작업 등록
		/// </summary>
		/// <param name="task">작업</param>
		protected void AddStateTask(Action task) {
			stateFunctor += task;
		}

		/// <summary>
		/// 상태 작업 해제
		/// </summary>
		/// <param name="task">작업</param>
		protected void RemoveStateTask(Action task) {
			stateFunctor -= task;
		}

		/// <summary>
		/// 상태 작업 변경
		/// </summary>
		/// <param name="task">작업</param>
		protected void ResetStateTask(Action task) {
			stateFunctor = task;
		}
		/// <summary>
		/// 상태 작업 해제
		/// </summary>
		protected void ClearStateTask() {
			stateFunctor = null;
		}

		/// <summary>
		/// 상태 닫기 작업 등록
		/// </summary>
		/// <param name="task">작업</param>
		protected void AddStateCloseEvent(Action task) {
			stateCloseFunctor += task;
		}

		/// <summary>
		/// 상태 닫기 작업 해제
		/// </summary>
		/// <param name="task">작업</param>
		protected void RemoveStateCloseEvent(Action task) {
			stateCloseFunctor -= task;
		}

		/// <summary>
		/// 상태 닫기 작업 변경
		/// </summary>
		/// <param name="task">작업</param>
		protected void ResetStateCloseEvent(Action task) {
			stateCloseFunctor = task;
		}

		/// <summary>
		/// 상태 닫기 작업 해제
		/// </summary>
		protected void ClearStateCloseEvent() {
			stateCloseFunctor = null;
		}

		/// <summary>
		/// 씬 열기
		/// </summary>
		/// <param name="sceneType">씬 종류</param>
		/// <param name="isBackButton">백버튼 여부</param>
		/// <param name="callback">콜백</param>
		/// <param name="changing">진행중</param>
		public void SetStateOpenScene(SceneControl.SCENE_TYPE sceneType, bool isBackButton = false, SceneControl.OnOpenComplete callback = null, SceneControl.OnOpenChanging changing = null) {
			if(LocalConfig.ENABLE_STREAMING_MODE) {
				AssetPathControl.EmptySoundDirectory();
			}
			// -1 marks that the scene is switching, so it matches no state value.
			state = -1;

			// The current state is closed before switching, so its close task runs before the next
			// scene opens.
			Action task = stateCloseFunctor;
			stateCloseFunctor = null;
			stateFunctor = null;

			if(null != task) {
				task();
			}

			SceneControl.OpenScene(sceneType, callback, changing, isBackButton);
		}

		/// <summary>
		/// 다중 작업 등록
		/// </summary>
		/// <param name="task">작업</param>
		protected void AddMultipleTask(Action task) {
			multipleTasks += task;
		}

		/// <summary>
		/// 다중 작업 해제
		/// </summary>
		/// <param name="task">작업</param>
		protected void RemoveMultipleTask(Action task) {
			multipleTasks -= task;
		}

		/// <summary>
		/// 레이아웃
		/// </summary>
		public void Layout() {
			OnLayout();
		}

		/// <summary>
		/// 뒤로가기
		/// </summary>
		public void Back() {
			OnBack();
		}

		/// <summary>
		/// 앱 일시중지
		/// </summary>
		public void AppSuspend() {
			OnAppSuspend();
		}

		/// <summary>
		/// 앱 재개
		/// </summary>
		public void AppResume() {
			OnAppResume();
		}

		/// <summary>
		/// By default there is nothing to load, so the callback runs right away.
		/// </summary>
		protected virtual void OnPreload(Action callback) {
			if(null != callback) {
				callback();
			}
		}

		/// <summary>
		/// 열릴 때 처리
		/// </summary>
		protected virtual void OnOpen() {
		}

		/// <summary>
		/// 닫힐 때 처리
		/// </summary>
		protected virtual void OnClose() {
		}

		/// <summary>
		/// 레이아웃 처리
		/// </summary>
		protected virtual void OnLayout() {
		}

		/// <summary>
		/// 프레임 처리
		/// </summary>
		protected virtual void OnUpdate() {
		}

		/// <summary>
		/// 뒤로가기 처리
		/// </summary>
		protected virtual void OnBack() {
		}

		/// <summary>
		/// 앱 일시중지에 대한 처리
		/// </summary>
		protected virtual void OnAppSuspend() {
		}

		/// <summary>
		/// 앱 재개에 대한 처리
		/// </summary>
		protected virtual void OnAppResume() {
		}

		public Dictionary<string, string> Capabilities { get { return Capabilities_; } }
		private Dictionary<string, string> Capabilities_ = new Dictionary<string, string>();
	}
}
