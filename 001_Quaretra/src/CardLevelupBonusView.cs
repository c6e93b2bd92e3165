/*
 * Shows one slot that compares an equipment enhancement result. With a Param, Refresh uses the
 * result type to pick the sprite and the colour of the "+" text, gives the number its filled
 * colour, hides the empty marker, and then places the "+" text to the right of the sprite. With
 * null, it hides the sprite and the "+" text, shows the empty marker and gives the number its
 * second colour. ResetPosition depends on the sprite already being set to its native size.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;

namespace Quaretra
{
	//装備強化比較
	public class CardLevelupBonusView : View
	{
		public class Param
		{
			public CardIntensifyType type;
			public string plusText = null;
		}

		[SerializeField] private Text number = null;
		[SerializeField] private Color32[] numberColors = null;
		[SerializeField] private Image image = null;
		[SerializeField] private Ext.Unity3D.UI.SpritesComponent imageSprits = null;
		[SerializeField] private Text plus = null;
		[SerializeField] private Color32[] plusColors = null;
		[SerializeField] private Image empty = null;
		[SerializeField] private float interval = 0f;

		//Refresh
		public void Refresh(Param param)
		{
			if (param != null)
			{
				//ナンバー
				if (number != null)
				{
					// Index 0 is the filled colour and index 1 is the empty colour, so
					// numberColors needs at least two entries.
					number.color = numberColors[0];
				}
                image.gameObject.SetActive(true);
                image.sprite = imageSprits.GetSprite(param.type);
				// This must run before ResetPosition, which reads the sprite's new width from
				// sizeDelta.
				image.SetNativeSize();
                plus.gameObject.SetActive(true);
                //(+1の種類)
                switch (param.type)
                {
                    //通常
                    case CardIntensifyType.GOOD:
                        // A GOOD result shows no "+" text. A type other than these three cases
                        // keeps the text and colour from the previous Refresh.
                        plus.text = string.Empty;
                        break;

                    //Perfect
                    case CardIntensifyType.PERFECT:
                        // PERFECT uses plusColors[0] and SUPER_PERFECT uses plusColors[1], so the
                        // array needs two entries.
                        plus.color = plusColors[0];
                        plus.text = param.plusText;
                        break;

                    //SuperPerfect
                    case CardIntensifyType.SUPER_PERFECT:
                        plus.color = plusColors[1];
                        plus.text = param.plusText;
                        break;
				}
                ResetPosition();
                //空
                if (empty != null)
                {
                    empty.gameObject.SetActive(false);
                }
			}
			else
            {
                //ナンバー
				if (number != null)
				{
					number.color = numberColors[1];
				}
                image.gameObject.SetActive(false);
                plus.gameObject.SetActive(false);
                //空
                if (empty != null)
                {
                    empty.gameObject.SetActive(true);
                }
            }
		}

        private void ResetPosition()
        {
            // The "+" text goes at the sprite's left x plus its scaled width plus the gap. For
            // example, x 10, width 40, scale 1.5 and interval 4 give 10 + 60 + 4 = 74.
            var l = image.rectTransform.anchoredPosition.x;
            l += image.rectTransform.sizeDelta.x * image.rectTransform.localScale.x;
            l += interval;
            plus.rectTransform.SetAnchoredPositionX(l);
        }
	}
}//namespace
