/*
 * Drives one channel entry in a toggle list: it sets the label, picks which platform icon the
 * toggle highlights, and recolours the icon and label for the selected or deselected state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class FlatformChannelItem : View
    {
        [SerializeField] private Image icon;
        [SerializeField] private Image deselect;
        [SerializeField] private Text channelName;
        [SerializeField] private Color32 selectColor;
        [SerializeField] private Color32 deselectColor;

        [SerializeField] private Image iconAOS;
        [SerializeField] private Image iconIOS;

        public void InitText(string text)
        {
            channelName.text = text;
        }

        public void InitIcon()
        {
            // Does nothing unless both platform icons are assigned; otherwise it hides both,
            // points the sibling Toggle at iconAOS and shows only that one, so iconIOS stays
            // hidden.
            if (iconAOS != null && iconIOS != null)
            {
                Toggle toggle = this.GetComponent<Toggle>();
                iconAOS.gameObject.SetActive(false);
                iconIOS.gameObject.SetActive(false);
                toggle.targetGraphic = iconAOS;
                iconAOS.gameObject.SetActive(true);
            }
        }
        
        public void ShowDeselect(bool isShow)
        {
            // true means deselected, so the icon and the label both take deselectColor; false
            // gives the icon selectColor and the label plain white.
            icon.color = isShow ? deselectColor : selectColor;
            if (!isShow)
            {
                channelName.color = Color.white;
            }
            else
            {
                channelName.color = deselectColor;
            }
        }
    }
}
