/*
 * Cycles a background through a list of textures at a fixed interval in seconds. Play keeps the
 * list and interval and, unless the list is null or empty or the interval is not positive, queues
 * a coroutine on the shared task manager. Each tick the coroutine passes the previous and next
 * textures to the dissolve component and restarts the animation, ending once this component is
 * destroyed.
 */
using Ext.Async;
using Ext.Unity3D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    //【용도】
    //배경 이미지를 주기적으로 바꾸어 줍니다.

    public class ChangeBackgroundView : ManagedComponent
    {
        [SerializeField]
        private DissolveComponent dissolve = null;

        [SerializeField]
        private Animation anim = null;

        private List<Texture2D> textures = null;
        private int refreshTime;

        private int index;

        //【설명】
        //Play 호출 시 실행되는 함수 입니다.
        public void Play(List<Texture2D> textures, int refreshTime)
        {
            this.textures = textures;
            this.refreshTime = refreshTime;

            if (textures == null || textures.Count <= 0)
                return;

            if (refreshTime <= 0)
                return;

            Ext.Unity3D.CoroutineTaskManager.AddTask(OnPlayTask(new CancellableSignal(() => this == null)));

        }

        //【설명】
        //텍스처를 다음 텍스처로 설정해 줍니다.
        private IEnumerator OnPlayTask(CancellableSignal signal)
        {
            WaitForSeconds wfs = new WaitForSeconds(refreshTime);
            int count = textures.Count;

            dissolve.SetTextures(textures[0], null);

            while (true)
            {
                yield return wfs;

                if (CancellableSignal.IsCanceled(signal))
                    yield break;

                Texture2D texturePrev = textures[index];

                ++index;
                // With 3 textures the index runs 0, 1, 2, 0 and so on.
                index %= count;

                Texture2D textureNext = textures[index];

                dissolve.SetTextures(texturePrev, textureNext);

                anim.ForcePlay(true);
            }
        }
    }
}
