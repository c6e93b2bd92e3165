using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	//クラス：ヘルプ子メニューアイテム
	public class HelpChildMenuItemView : View
	{
		//パラメータ：ヘルプ子メニューアイテム
		public class Param : IDisposable
		{
			//タイトル
			public string title;

			//パラメータ破棄
			public void Dispose()
			{
				//タイトル
				this.title = null;
			}
		}

		//変数：トグルアイテム
		[SerializeField] Toggle itemToggle; public Toggle ItemToggle { get { return this.itemToggle; } }

		//コンポーネント：タイトル
		[SerializeField] Text title;

		//スタート時の処理
		void Awake()
		{
		}

		//初期化
		public void Refresh(Param p)
		{
			//タイトル
			this.title.text = p.title;
		}
	}
}
