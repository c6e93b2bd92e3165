/*
 * Fills a tutorial name card with profile and nation images fetched from the CDN, the nickname,
 * and the level shown as "Lv. " followed by the number.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    public class TutorialNamecardItemView : View
    {
        [SerializeField] private RawImage profileImage;
        [SerializeField] private RawImage nationImage;
        [SerializeField] private Text nickname;
        [SerializeField] private Text level;
        
        public void UpdateNamecard (WWWFile.DownloadPath profilePath, WWWFile.DownloadPath nationPath, string nickname, int level)
        {
            // A null path skips the load, leaving whatever texture the image already had.
            if (profilePath != null)
            {
                URLsControl.SetCdnTexture (profileImage, profilePath);
            }
            
            if (nationPath != null)
            {
                URLsControl.SetCdnTexture (nationImage, nationPath);
            }
            
            this.nickname.text = nickname;
            this.level.text = string.Format ("Lv. {0}", level);
        }
    }
}
