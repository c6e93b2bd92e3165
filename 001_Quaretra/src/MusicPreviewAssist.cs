/*
 * Plays one music preview at a time through BgmPlayer and keeps track of it by music code, play
 * path and audio handle. PlayPreview replaces any other preview and does nothing if the same code
 * is already recorded. Stopping can happen at once, or as a linear fade that
 * StopPreviewWithFadeOut starts. The fade only advances while the caller keeps calling
 * UpdateStopPreviewVolume, for example once per frame, and it stops the preview when it finishes.
 */
using Mina;
using Mina.Wrapper;
using Ext.Unity3D.Cdn;
using UnityEngine;

namespace Quaretra
{
    public class MusicPreviewAssist
    {
        #region [Preview]
        private MiniAudio previewHandle;
        /// <summary>
        /// -1 means no preview is recorded; StopPreview sets it back to this value.
        /// </summary>
        private short previewMusicCode = -1;
        private string previewPath = string.Empty;

        private bool isStopPreviewWithFadeOut = false;
        /// <summary>
        /// These float.MaxValue values hold until a fade starts. Only UpdateStopPreviewVolume reads
        /// them, and only after StopPreviewWithFadeOut has set all three.
        /// </summary>
        private float stopPreviewWithFadeOutStartSec = float.MaxValue;
        private float stopPreviewWithFadeOutLengthSec = float.MaxValue;
        private float stopPreviewWithFadeOutStartVolume = float.MaxValue;
        public void PlayPreview(MusicDataWrapper.Data musicData)
        {
            if (!this.IsPlayingPreview(musicData))
            {
                // The old preview is stopped before the new code and path are recorded, because
                // StopPreview resets them.
                this.StopPreview();

                this.previewMusicCode = musicData.Code;
                this.previewPath = WWWFile.DownloadPath.GetFileInstalledUri(musicData.SoundPreviewDownloadPath);

                this.previewHandle = BgmPlayer.Play(previewPath, true, 1f, true, false);
                // A fade left pending from earlier is cancelled so it cannot lower the new
                // preview.
                this.isStopPreviewWithFadeOut = false;
            }
        }

        /// <summary>
        /// Compares only the recorded code, not whether audio is still playing. A null argument
        /// counts as playing, so PlayPreview(null) does nothing.
        /// </summary>
        public bool IsPlayingPreview(MusicDataWrapper.Data md)
        {
            if (md != null)
            {
                return previewMusicCode == md.Code;
            }
            return true;
        }

        public void PausePreview()
        {
            if (previewHandle != null)
            {
                MiniAudio.Pause(this.previewHandle.Handle);
            }
        }

        public void ResumePreview()
        {
            if (previewHandle != null)
            {
                MiniAudio.Resume(this.previewHandle.Handle);
            }
        }

        /// <summary>
        /// Stops by the stored path and resets handle, path, code and fade flag. It does nothing
        /// when no preview is recorded.
        /// </summary>
        public void StopPreview()
        {
            if (this.previewHandle != null)
            {
                BgmPlayer.Stop(this.previewPath);

                this.previewHandle = null;
                this.previewPath = string.Empty;
                this.previewMusicCode = -1;
                this.isStopPreviewWithFadeOut = false;
            }
        }

        /// <summary>
        /// Records the fade's start time, its length and the current volume. A volume already at or
        /// below 0 stops the preview at once. Calling it again restarts the fade from the current
        /// volume.
        /// </summary>
        public void StopPreviewWithFadeOut(float length)
        {
            if(this.previewHandle != null)
            {
                this.isStopPreviewWithFadeOut = true;
                this.stopPreviewWithFadeOutStartSec = Time.time;
                this.stopPreviewWithFadeOutLengthSec = length;
                this.stopPreviewWithFadeOutStartVolume = MiniAudio.GetVolume(this.previewHandle.Handle);
                if(this.stopPreviewWithFadeOutStartVolume <= 0f)
                {
                    this.StopPreview();
                }
            }
        }

        public void UpdateStopPreviewVolume()
        {
            
            if(this.isStopPreviewWithFadeOut)
            {
                // The volume falls linearly from the starting volume. With a length of 2 s and a
                // start volume of 0.8, after 0.5 s progress is 0.25, so the volume becomes 0.8 ×
                // 0.75 = 0.6. At 2 s or later the preview stops.
                float progressSec = Time.time - this.stopPreviewWithFadeOutStartSec;
                float progress = progressSec / this.stopPreviewWithFadeOutLengthSec;
                if(1f<=progress)
                {
                    this.StopPreview();
                    return;
                }

                float next = (1 - progress);
                float newVolume = this.stopPreviewWithFadeOutStartVolume * next;
                
                MiniAudio.SetVolume(this.previewHandle.Handle, newVolume);

            }
        }

        #endregion
    }
}
