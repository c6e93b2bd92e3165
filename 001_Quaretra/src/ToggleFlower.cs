/*
 * Each frame, copies the toggle's on state to every assigned flower object, skipping null entries
 * and calling SetActive only on those whose state differs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class ToggleFlower : Ext.Unity3D.ManagedComponent
    {
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private GameObject[] flowers;

        private void Update()
        {
            bool isVisibled = toggle.isOn;
            var length = flowers.Length;
            for (int i = 0; i < length; i++)
            {
                var flower = flowers[i];
                if (flower == null) continue;
                if (flower.activeSelf == isVisibled) continue;
                flower.SetActive(isVisibled);
            }
        }
    }
}
