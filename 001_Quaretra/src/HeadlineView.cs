/*
 * Screen headline that sets the main label and lays out its subtitles from left to right. Each
 * non-empty argument shows one subtitle, and every other subtitle slot is hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;

namespace Quaretra
{
	//共通：画面の見出し
	public class HeadlineView : View
	{
		//サブタイトル
		[Serializable]
		public class SubTitle
		{
			// サブタイトルの親
			public RectTransform rectTransform;
			// サブタイトルのアイコン
			public Image icon;
			// サブタイトルのテキスト
			public Text label;
		}

		//見出し見出しラベル
		[SerializeField] Text label = null;
		//見出しサブタイトル
		[SerializeField] List<SubTitle> subTitle = null;
		//セパレータ
		[SerializeField] Image[] separator = null;

		//セット見出し
		/// <param name="headline">見出し</param>
		/// <param name="index">種類</param>
		public void SetHeadline(string headline, int index = 0)
		{
			// The index argument is not read.
			label.text = headline;
		}

		//サブタイトルをセット
		/// <param name="args">サブタイトル文字</param>
		public void SetSubTitle(params string[] args)
		{
			var x = 0f;

			// The first visible subtitle always starts at x 187.5.
			x = 187.5f;

			for (var i = 0; i < subTitle.Count; i++)
			{
				SubTitle t = subTitle[i];
				// Slots beyond the argument count, or given an empty string, are hidden and do not
				// advance x.
				if (i < args.Length)
				{
					if (!string.IsNullOrEmpty(args[i]))
					{
						t.rectTransform.gameObject.SetActive(true);

						t.rectTransform.SetAnchoredPositionX(x);
						t.label.text = args[i];

						//通常のサブ見出しはマージンを設ける
						var tx = (i == 0 ? 15 : 20);
						t.label.rectTransform.SetAnchoredPositionX(tx);

						// x advances by the slot width, the text width and the margin. For
						// example, width 30, text 100 and margin 15 move 187.5 to 332.5.
						x += t.rectTransform.sizeDelta.x + t.label.preferredWidth + tx;
					}
					else
					{
						t.rectTransform.gameObject.SetActive(false);
					}
				}
				else
				{
					t.rectTransform.gameObject.SetActive(false);
				}
			}
		}
	}
}//namespace
