/*
 * Brings the app's subsystems up and down in a fixed order, pumps them each frame, and handles app
 * pause and resume. Open calls Close, opens the services with SceneControl last, and only then
 * installs the scene-change listener, because SceneControl.Open clears listeners. Update always
 * pumps network and time, then, when open, audio, caches, users and scenes, and maps Escape to
 * SceneControl.Back. AppSuspend stops or pauses audio and stamps RestartTimer. AppResume restores
 * audio and may trigger a full restart or a time resync before SceneControl is allowed to resume.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Ext.Unity3D.Cdn;
using Mina;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Mina.Wrapper;
using Ext.String;

namespace Quaretra
{
    /// <summary>
    /// 서비스 전반을 준비하는 클래스. Main에서 실행.
    /// </summary>
    public static class SystemControl
    {
        /// <summary>
        /// 개폐 상태
        /// </summary>
        public static bool IsOpened { get; private set; }
        
        /// <summary>
        /// 주요 개폐 처리
        /// </summary>
        public static void Open()
        {
            Close();

            IsOpened = true;

            HockeyAppControl.Open();

            TrackingControl.Open(VersionControl.VersionString);
            ADControl.Open();
            OpenFramework();
            DebugControl.Open();
            NetworkControl.Open();
            ViewControl.Open();
            SoundControl.Open();
            SSP.Open();
            SceneControl.Open();
            
            // This must follow SceneControl.Open, whose ClearValues nulls the listener. It runs on
            // every scene switch before the next scene is built.
            SceneControl.ChangingListener = delegate 
            {
                NetworkControl.CheckTimeSync();
            };
        }

        /// <summary>
        /// 주요 개폐 처리
        /// </summary>
        public static void Close()
        {
            if (true == IsOpened)
            {
                IsOpened = false;
                ForcedRestart = false;

                // AssetControl is not opened here. If it is open it is closed fully; otherwise
                // only its storages are closed.
                if ( AssetControl.IsOpened)
                {
                    AssetControl.Close();
                }
                else
                {
                    AssetControl.CloseAssetStorages();
                }
                SceneControl.Close();
                SSP.Close();
                NetworkControl.Close();
                ViewControl.Close();
                LocaleControl.Close();
                SoundControl.Close();
                CloseFramework();
                TrackingControl.Close();
                ADControl.Close();
                HockeyAppControl.Close();
                DebugControl.Close();
            }
        }

        /// <summary>
        /// (silver) 시스템 개시
        /// </summary>
		public static void Start( SceneControl.SCENE_TYPE sceneType )
        {
            // Only the first scene is opened here; the caller must have run Open, or SceneControl
            // state is uninitialised.
            SceneControl.OpenScene(sceneType);
        }

        // ================================================================
        // 프레임워크 스테이지

        /// <summary>
        /// 시스템 개폐
        /// </summary>
        private static void OpenFramework()
        {
            SSNative.Setup();

            Quaretra.Network.Cipher.Cipher.open();
            Quaretra.Network.Cipher.CipherSimple.open();

            pthread_win.Setup();
            // MiniAudio starts before BgmPlayer and SoundFx are created from the built-in asset
            // folders.
            MiniAudio.StartUp(Debug.Log, Debug.LogWarning, Debug.LogWarning);
            
            // 캐시 -> 바이너리 번들 에셋 
            BgmPlayer.Create(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_BGM));
            SoundFx.Create(MakeFileUri.Rebuild(AssetPathControl.PATH_FOLDER_BUILTIN_SOUNDFX));

            // 시스템 개시
            SEQ.seq.seq_open(2, 2, 2);

            // calling your java import
            SEQ.SeqContext.OpenJni("com.unity3d.player.UnityPlayer");

            // 설정
            WWWFile.Capacity = 1024;
            // 64 * 1024 * 1024 is 67,108,864 bytes of memory cache.
            WWWFile.MemoryCapacity = 64 * 1024 * 1024;
        }

        /// <summary>
        /// 시스템 폐쇄
        /// </summary>
        private static void CloseFramework()
        {
            // 종료
            WWWFile.Terminate();

            // Teardown runs roughly in reverse of OpenFramework, ending with an asset unload and a
            // forced GC.
            SEQ.SeqContext.CloseJni();
            SEQ.seq.seq_close();


            // 소리 제거
            SoundFx.Destroy();
            BgmPlayer.Destroy();

            // 남은 소리 정리
            MiniAudio.StopAll();
            MiniAudio.CleanUp();

            Quaretra.Network.Cipher.Cipher.close();
            Quaretra.Network.Cipher.CipherSimple.close();

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// 루프
        /// </summary>
        public static void Update()
        {
            // Network and time are pumped even when closed; TimeControl.Update advances the frame
            // counter that its per-frame time cache compares against.
            NetworkControl.Update();
            TimeControl.Update();

            if (false == IsOpened)
            {
                return;
            }

            // Exceptions from the pumped services and SceneControl.Update are caught and
            // discarded, so the Escape check below still runs that frame.
            try
            {
                MiniAudio.Update(Time.deltaTime);

                // During Ingame, WWWFile, BgmPlayer and UserControl are not pumped.
                if (SceneControl.SceneId != SceneControl.SCENE_TYPE.Ingame)
                {
                    WWWFile.Update();
                    BgmPlayer.Update();
                    UserControl.Update();
                }

                SceneControl.Update();
            }
            catch (Exception)
            {
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneControl.Back();
            }
        }

        // ================================================================
        // 플랫폼 권한 확보 기준의 Suspend 구현


        /// <summary>
        /// 복귀후 강제 재시작 대기 시간
        /// </summary>
        public static float RestartDelay = 1200;

        /// <summary>
        /// 응용 프로그램 일시 중지 상태
        /// </summary>
        public static bool IsPaused { get; private set; }

        /// <summary>
        /// 강제 종료 발동 여부
        /// </summary>
        public static bool ForcedRestart = false;



        /// <summary>
        /// 일시 중지 처리
        /// </summary>
        public static void AppSuspend()
        {
            if (false == IsPaused)
            {
                IsPaused = true;

                // With a restart pending, any sequential login in progress is cancelled on
                // suspend.
                if (ForcedRestart && 0 < LoginControl.SequentialLoginID)
                {
                    LoginControl.SequentialLoginCancel();
                }

                // Stamped at suspend; CheckRestart measures the time away from this moment.
                RestartTimer = DateTime.UtcNow;

                // Outside Ingame, IngameLoading and Splash, the audio engine is terminated,
                // stopping any SelectMusic preview first. In those three scenes, or when closed,
                // playback is only paused.
                if (SceneControl.SceneId != SceneControl.SCENE_TYPE.Ingame && SceneControl.SceneId != SceneControl.SCENE_TYPE.IngameLoading &&
                    SceneControl.SceneId != SceneControl.SCENE_TYPE.Splash && IsOpened)
                {
                    if (SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic)
                    {
                        SelectMusicScene selectScene = (SelectMusicScene)SceneControl.SceneInstance;
                        if (selectScene != null)
                        {
                            if (selectScene.State != (int)SelectMusicScene.StateType.Info)
                            {
                                selectScene.StopPreview();
                            }
                        }
                        
                    }
                    BgmPlayer.TerminateMina();
                }
                else
                {
                    BgmPlayer.PauseAll();
                }

                SceneControl.AppSuspend();

                TrackingControl.EndSession();
                NotificationControl.AppSuspend();
            }
        }

        /// <summary>
        /// 복귀후 경과 시간
        /// </summary>
        private static DateTime RestartTimer = DateTime.UtcNow;
        

        /// <summary>
        /// 복귀 처리
        /// </summary>
        public static void AppResume()
        {
            if (true == IsPaused)
            {
                IsPaused = false;
                
                MiniAudio.mina_restore();

                // A Bluetooth timing popup found by name suppresses any BGM restart below.
                GameObject parentObject = GameObject.Find("Popup_BluetoothTiming");

                // These conditions match AppSuspend, so InitMina undoes the TerminateMina done
                // there and ResumeAll undoes PauseAll.
                if (SceneControl.SceneId != SceneControl.SCENE_TYPE.Ingame && SceneControl.SceneId != SceneControl.SCENE_TYPE.IngameLoading &&
                    SceneControl.SceneId != SceneControl.SCENE_TYPE.Splash && IsOpened)
                {
                    BgmPlayer.InitMina();

                    if (parentObject == null)
                    {
                        // An open credit popup restores its own audio instead of the scene's BGM
                        // or preview.
                        if (Popup.Focused != null && Popup.Focused.name == "Popup_Credit")
                        {
                            CreditPopup credit = (CreditPopup)Popup.Focused;
                            credit.ResetAudio();
                        }
                        else
                        {
                            if (SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic)
                            {
                                SelectMusicScene selectScene = (SelectMusicScene)SceneControl.SceneInstance;
                                if (selectScene != null && selectScene.State != (int)SelectMusicScene.StateType.Info)
                                {
                                    selectScene.PlayPreview();
                                }
                                else
                                {
                                    BgmPlayer.PlaySaveBgm(0.7f);
                                }
                            }
                            else
                            {
                                BgmPlayer.PlaySaveBgm(0.7f);
                            }
                        }
                    }
                }
                else
                {
                    BgmPlayer.ResumeAll();
                }
                FirebaseControl.CheckAppOpenByNotification();

                // When a restart starts, SceneControl.AppResume is skipped, so SceneControl stays
                // suspended and its Update keeps returning early.
                if (CheckRestart())
                {
                    return;
                }

                // A true result here also skips the scene resume and session start.
                if (NetworkControl.CheckTimeSync())
                {
                    return;
                }

                SceneControl.AppResume();

                TrackingControl.StartSession();
                NotificationControl.AppResume();
            }
        }

        public static void ApplicationQuit()
        {
            NotificationControl.ApplicationQuit();
        }

        /// <summary>
        /// 재시작 강제 처리 여부 확인
        /// </summary>
        /// <returns></returns>
        private static bool CheckRestart()
        {
            // In Ingame and IngameLoading no restart happens, whatever the time away;
            // ForcedRestart stays set for a later resume.
            if (SceneControl.SceneId != SceneControl.SCENE_TYPE.Ingame && SceneControl.SceneId != SceneControl.SCENE_TYPE.IngameLoading)
            {
                // RestartDelay is compared in seconds, so 1200 means 20 minutes. Example: resuming
                // after 25 minutes gives 1500, which exceeds 1200, so Reset runs. Abs keeps a wall
                // clock moved backwards from producing a negative value.
                float elapsed = Mathf.Abs((float)(DateTime.UtcNow - RestartTimer).TotalSeconds);
                if (RestartDelay < elapsed)
                {
                    Reset();
                    return true;
                }
                if (ForcedRestart)
                {
                    // ForcedRestart is cleared before Reset so it fires only once.
                    ForcedRestart = false;
                    Reset();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 종료 처리
        /// </summary>
        public static void Quit()
        {
            NotificationControl.ApplicationQuit();
            Ext.Unity3D.UnityExtension.Quit();
        }

        public static void Reset()
        {
            Restart.Open();
        }
    }
}
