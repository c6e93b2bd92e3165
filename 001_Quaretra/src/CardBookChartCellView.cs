/*
 * Fills one chart bar: CDN images for an artist photo and name, a gauge filled by value over
 * valueMax, and a whole-number percent label. A focused bar switches to the focus gauge and shows
 * the border, tail and focus effect, and it takes the first entry of each colour array; an
 * unfocused bar takes the second.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;


namespace Quaretra
{
	public class CardBookChartCellView : View
	{
		public class Param
		{
			public int value;
            public int valueMax;
            public bool isFocused;
			public WWWFile.DownloadPath photoPath;
			public WWWFile.DownloadPath namePath;
		}

		[SerializeField]
		Image gaugeBar = null;

        [SerializeField]
        Image gaugeFocusBar = null;

        [SerializeField]
        RectTransform gaugeFocusEffect = null;

        [SerializeField]
        RectTransform gaugeFocusTail = null;

		[SerializeField]
		RawImage artistImage = null;

		[SerializeField]
		Image border = null;

		[SerializeField]
		RawImage artistName = null;

		[SerializeField]
		Text value = null;
        /// <summary>
        /// Index 0 colours a focused value and index 1 an unfocused one, so both colour arrays need
        /// at least two entries.
        /// </summary>
        [SerializeField]
        Color32[] valueColor = null;

		[SerializeField]
		Text percent = null;
		[SerializeField]
		Color32[] percentColor = null;

		[SerializeField]
		GameObject focusEffect = null;

		[SerializeField]
		float gaugeSize = 0f;

		//===================================================================

		public void Refresh(Param param)
		{
			// Example: value 37 and valueMax 50 give a fill of 0.74 and a label of 74; the int
			// cast truncates, so 0.999 shows 99.
			float percent = param.value / (float)param.valueMax;
			int targetValue = (int)(percent * 100);
			
			URLsControl.SetCdnTexture(artistImage, param.photoPath);
			URLsControl.SetCdnTexture(artistName, param.namePath);
			gaugeBar.gameObject.SetActive(!param.isFocused);
			gaugeBar.fillAmount = percent;
            gaugeFocusBar.gameObject.SetActive(param.isFocused);
            gaugeFocusBar.fillAmount = percent;
			border.gameObject.SetActive(param.isFocused);

			if(param.isFocused)
			{
				value.color = valueColor[0];
				this.percent.color = percentColor[0];

				gaugeFocusEffect.gameObject.SetActive(true);
                // The focus effect's width and the tail's x position both scale with the fill, and
                // the tail is shifted by a further 157 units.
                gaugeFocusEffect.SetSizeDeltaWidth(this.gaugeSize * percent);

				gaugeFocusTail.gameObject.SetActive(true);
                gaugeFocusTail.SetAnchoredPositionX(157f + this.gaugeSize * percent);

				this.focusEffect.SetActive(true);
			}
            else
            {
                value.color = valueColor[1];
                this.percent.color = percentColor[1];

                gaugeFocusEffect.gameObject.SetActive(false);

                gaugeFocusTail.gameObject.SetActive(false);

                this.focusEffect.SetActive(false);
            }

			value.text = targetValue.ToString();
			// The value text is set first so that preferredWidth measures the new digits and the
			// percent sign lands right after them.
			this.percent.rectTransform.SetAnchoredPositionX(value.rectTransform.anchoredPosition.x + value.preferredWidth);
			this.percent.text = "%";
		}
	}
}
