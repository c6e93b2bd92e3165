/*
 * Fills a new-record popup with an album image, title and score from its Param, and plays the
 * reward sound once built.
 */
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// 新記録達成ポップアップ
    /// </summary>
    public class NewRecordPopup : Popup
    {
        public class Param : Popup.Param
        {
            public WWWFile.DownloadPath albumPath;
            public string albumTitle;
            public string score;
            public bool isWorldRecord;
        }

        //----------------------------------------------
        [SerializeField] private RawImage album;
        [SerializeField] private Text albumTitle;
        [SerializeField] private Text score;

        [SerializeField] private GameObject world;
        [SerializeField] private GameObject myBorder;
        [SerializeField] private GameObject worldBorder;

        //----------------------------------------------
        protected override void OnBuild()
        {
            base.OnBuild();

            var p = (Param)paramBuffer;

            URLsControl.SetCdnTexture(album, p.albumPath);

            albumTitle.text = p.albumTitle;
            score.text = p.score;

            // isWorldRecord switches between two layouts: the world marker with the world border,
            // or the personal border alone; exactly one border is active.
            world.SetActive(p.isWorldRecord);
            myBorder.SetActive(!p.isWorldRecord);
            worldBorder.SetActive(p.isWorldRecord);

            PlaySound(SoundType.Reward); 
        }

    }
}
