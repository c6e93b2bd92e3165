/*
 * Shows one advancement mission row with its description, a value-over-maximum count and a fill
 * gauge, and returns whether the mission is complete. A completed mission dims the row to
 * completeAlpha and shows the complete animation. An open mission restores full alpha and shows
 * the progress text passed by the caller.
 */
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class UserAdvancementMissionView : View
	{
		public class Param
		{
			public string description;

			public long value;

			public long valueMax;

			public bool isCompleted;

			public bool isAnimation;
		}

		[SerializeField]
		GameObject progressBase;

		[SerializeField]
		FlowTitle description;

		[SerializeField]
		Text number;

		[SerializeField]
		Image gaugeBackground;

		[SerializeField]
		Image gaugeBar;

		[SerializeField, Space(10)]
		Text progress;

		[SerializeField, Space(10)]
		Animation completeAnim;

		[SerializeField]
		float completeAlpha;

		public bool Refresh(string progress, Param param)
		{
			// A null param hides the row and the animation and counts as not complete.
			if(param == null)
			{
				this.progressBase.gameObject.SetActive(false);

				this.completeAnim.gameObject.SetActive(false);

				return false;
			}
			else
			{
				this.description.SetText(param.description);

				string  valueString = param.value.ToCommaSeparatedStringL();
				string resultString = param.valueMax.ToCommaSeparatedStringL();

				this.number.text = string.Format("{0}/{1}", valueString, resultString);

				// For example, value 250 with valueMax 1000 fills 0.25; both longs are cast to
				// float before dividing.
				this.gaugeBar.fillAmount = (float)param.value / (float)(param.valueMax);

				// 達成済み
				if (param.isCompleted)
				{
					this.description.SetAlpha(this.completeAlpha);

					this.number.SetAlpha(this.completeAlpha);

					this.gaugeBackground.SetAlpha(this.completeAlpha);

					this.gaugeBar.SetAlpha(this.completeAlpha);

					this.progress.gameObject.SetActive(false);

					this.completeAnim.gameObject.SetActive(true);

					// アニメーション表示
					if(param.isAnimation)
					{
						this.completeAnim.ForcePlay(true);
					}
				}
				else
				{
					// Alpha is reset to 1 explicitly, because a reused row may still carry the
					// dimmed alpha from an earlier completed mission.
					this.description.SetAlpha(1.0f);

					this.number.SetAlpha(1.0f);

					this.gaugeBackground.SetAlpha(1.0f);

					this.gaugeBar.SetAlpha(1.0f);

					this.progress.gameObject.SetActive(true);

					this.progress.text = progress;

					this.completeAnim.gameObject.SetActive(false);
				}

				return param.isCompleted;
			}
		}
	}
}
