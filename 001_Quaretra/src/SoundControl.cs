/*
 * Stores the BGM and effect-sound on/off choices in PlayerPrefs as integers and mirrors them into
 * BgmPlayer. Open copies the stored values into the player's flags, SetBGM writes the pref and
 * applies the volume at once, and BluetoothResume restarts audio based on the current scene.
 */
using Mina.Wrapper;
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// 사운드 설정 관리.
    /// </summary>
    public static class SoundControl
    {
        /// <summary>
        /// 개폐 상태
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// 개폐 대기
        /// </summary>
        public static void Open()
        {
            Close();

            IsOpened = true;

            // Any nonzero stored value counts as on, and a missing key reads as 1, so sound starts
            // enabled on a fresh install.
            BgmPlayer.isBGM = 0 == BGM ? false : true;
            BgmPlayer.isEffectSound = 0 == EffectSound ? false : true;
        }

        /// <summary>
        /// 개별 리소스 처리용 개폐기
        /// </summary>
        public static void Close()
        {
            if (true == IsOpened)
            {
                IsOpened = false;
            }
        }

        public static int BGM
        {
            get { return PlayerPrefs.GetInt("setting_bgm", 1); }
            set { PlayerPrefs.SetInt("setting_bgm", value); }
        }

        public static int EffectSound
        {
            get { return PlayerPrefs.GetInt("setting_effect_sound", 1); }
            set { PlayerPrefs.SetInt("setting_effect_sound", value); }
        }

        /// <summary>
        /// 현재 BGM 설정중 여부.
        /// </summary>
        public static bool isBGM
        {
            get { return 0 == BGM ? false : true; }
        }

        /// <summary>
        /// 현재 EFFECT SOUND 설정중 여부
        /// </summary>
        public static bool isEffectSound
        {
            get { return 0 == EffectSound ? false : true; }
        }

        /// <summary>
        /// 저장된 세팅 변경.
        /// </summary>
        /// <param name="isOn"></param>
        public static void SetBGM(bool isOn)
        {
            BGM = isOn ? 1 : 0;
            
            BgmPlayer.isBGM = isOn;
            // On plays at volume 0.7 and off sets 0. Only BGM has a setter that applies
            // immediately; EffectSound is written through its property.
            BgmPlayer.SetVolume(isOn ? 0.7f : 0f, true);
        }

        public static bool IsBluetoothSetting = false;
        /// <summary>
        /// 블루투스 연결 복구시 BGM 재생 종료 처리
        /// </summary>
        public static bool BeforeBGM = false;

        public static void BluetoothResume()
        {
            // In SelectMusic outside the Info state, the track preview restarts instead of the
            // saved BGM. A null instance, as during a switch, falls back to the saved BGM.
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
