/*
 * Draws one step of a level advancement track, styled by where index sits relative to
 * currentIndex. Past steps show the before star in enabled colors. Future steps show the after
 * icon in disabled colors. The current step shows the now marker with its title. Each step's
 * color, and the gradient of its bar toward the next step, cycle through the serialized color
 * arrays by index.
 */
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class UserAdvancementStatusView : View
	{
		/// <summary>
		/// Indexed by position modulo this array's length, so disabledColors must have at least as
		/// many entries.
		/// </summary>
		[SerializeField]
		private Color32[] enabledColors;

		[SerializeField]
		private Color32[] disabledColors;

		[SerializeField, Space(10)]
		private SpritesComponent starSprites;

		[SerializeField]
		private Image bar;

		[SerializeField]
		private UIGradient barGradient;

		[SerializeField]
		private Image circle;

		[SerializeField]
		private Text level;

		[SerializeField, Space(10)]
		private Image before;

		// 現在の状態
		[SerializeField, Space(10)]
		private Image now;
		[SerializeField]
		private Image nowLine;
		[SerializeField]
		private Image nowStar;
		[SerializeField]
		private Text nowTitle;

		[SerializeField, Space(10)]
		private Image after;

		[SerializeField]
		private SpritesComponent afterSprites;

		public void Refresh(int index, int currentIndex, string starTitle, string level)
		{
			// The alpha of the gradient's second color is saved and restored below, so replacing
			// the colors does not change it.
			var backup = this.barGradient.m_color2.a;

			// 色決め
			var ii = index % this.enabledColors.Length;
			// With four colors, index 5 gives ii 1 and li 2, while index 3 gives ii 3 and li 0.
			// The gradient therefore runs toward the next step's color and wraps at the end. An
			// empty array makes % throw DivideByZeroException.
			var li = (index + 1) % this.enabledColors.Length;

			var enableColor  = Color.white;
			var gauge1Color  = Color.white;
			var gauge2Color  = Color.white;

			// ステータスによって非表示するオブジェクトが変わる
			this.before.gameObject.SetActive(false);
			this.after.gameObject.SetActive(false);
			this.now.gameObject.SetActive(false);

			// 過去、完了済み
			if (index < currentIndex)
			{
				enableColor = this.enabledColors[ii];

				gauge1Color = this.enabledColors[ii];
				gauge2Color = this.enabledColors[li];

				this.before.gameObject.SetActive(true);

				this.before.sprite = this.starSprites.GetSprite(index);

				this.before.SetNativeSize();
			}
			// 未来
			else if (index > currentIndex)
			{
				enableColor = this.disabledColors[ii];

				gauge1Color = this.disabledColors[ii];
				gauge2Color = this.disabledColors[li];

				this.after.gameObject.SetActive(true);

				this.after.sprite = this.afterSprites.GetSprite(ii);

				this.after.SetNativeSize();
			}
			// 現在の状態
			else
			{
				// The current step uses the enabled color for its own marks, while its bar uses
				// disabled colors like a future step.
				enableColor = this.enabledColors[ii];

				gauge1Color = this.disabledColors[ii];
				gauge2Color = this.disabledColors[li];

				this.now.gameObject.SetActive(true);

				this.now.color           = enableColor;
				this.nowLine.color       = enableColor;

				this.nowStar.sprite = this.starSprites.GetSprite(index);

				this.nowStar.SetNativeSize();

				this.nowTitle.text       = starTitle;
				this.nowTitle.color = enableColor;
			}

			this.barGradient.m_color1 = gauge1Color;
			this.barGradient.m_color2 = gauge2Color;
			this.barGradient.m_color2.a = backup;

			// The gradient fields are written directly, so the bar is marked dirty to rebuild its
			// mesh with the new colors.
			this.bar.SetAllDirty();

			this.circle.color = enableColor;

			this.level.text = level;
			this.level.color = enableColor;
		}
	}
}
