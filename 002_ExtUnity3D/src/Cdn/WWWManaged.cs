using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ext.Unity3D.Cdn
{
    /// <summary>
    /// Keeps the CDN texture load of one RawImage: a new SetCdnTexture on the same image closes the
    /// previous load (its late answer is ignored), and destroying the image closes it too, so the
    /// RAM cache may drop the texture once nothing shows it.
    /// </summary>
    public sealed class WWWManaged : MonoBehaviour
    {
        /// <summary>
        /// Changes a loaded texture before it is shown; returns the texture to show.
        /// </summary>
        public delegate Texture2D OnPostProcess(Texture2D texture);

        private WWWFile.Result current;

        /// <summary>
        /// Shows the path's texture in target, from the RAM cache, the installed file or the CDN.
        /// While loading and on failure target shows emptyTexture (with autoEnabled, target is
        /// hidden when there is none). On success the texture goes through processing, autoSize
        /// gives target its native size and autoEnabled shows target. handleResult gets the outcome.
        /// </summary>
        public static WWWFile.Result SetCdnTexture(RawImage target, WWWFile.DownloadPath path, Texture2D emptyTexture = null, Action<bool> handleResult = null, bool autoSize = true, bool autoEnabled = true, OnPostProcess processing = null)
        {
            if (!target)
            {
                return null;
            }
            WWWManaged managed = target.GetComponent<WWWManaged>();
            if (!managed)
            {
                managed = target.gameObject.AddComponent<WWWManaged>();
            }
            managed.Release();

            ShowEmpty(target, emptyTexture, autoEnabled);
            if (path == null)
            {
                if (handleResult != null)
                {
                    handleResult(false);
                }
                return null;
            }

            WWWFile.Result result = null;
            result = WWWFile.LoadFrom_Ram_or_File_or_Location(path.Type(), path.Url(), path.FilePath(), path.Version(), path.Locations(), 0u, WWWFile.ORDER.ASYNC, ret =>
            {
                if (ret != managed.current || !target)
                {
                    return;
                }
                bool isSucceed = ret.Value.IsSucceed && ret.Value.Texture != null;
                if (isSucceed)
                {
                    Texture2D texture = ret.Value.Texture;
                    if (processing != null)
                    {
                        texture = processing(texture);
                    }
                    target.texture = texture;
                    if (autoSize)
                    {
                        target.SetNativeSize();
                    }
                    if (autoEnabled)
                    {
                        target.enabled = true;
                    }
                }
                else
                {
                    ShowEmpty(target, emptyTexture, autoEnabled);
                }
                if (handleResult != null)
                {
                    handleResult(isSucceed);
                }
            });
            managed.current = result;
            return result;
        }

        private static void ShowEmpty(RawImage target, Texture2D emptyTexture, bool autoEnabled)
        {
            target.texture = emptyTexture;
            if (autoEnabled)
            {
                target.enabled = emptyTexture != null;
            }
        }

        private void Release()
        {
            if (this.current != null)
            {
                this.current.Close();
                this.current = null;
            }
        }

        private void OnDestroy()
        {
            this.Release();
        }
    }
}
