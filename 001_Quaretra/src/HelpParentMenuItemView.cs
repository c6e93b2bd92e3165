/*
 * Builds one expandable group in the help menu. SetItem creates one child toggle per code, names
 * it after its code, puts it in the group's ToggleGroup, and turns on the child matching
 * selectCode, or the first child if no code matches. It then sizes the group at 43 per child.
 * Turning a child on passes its code to the callback, parsed back from the object name. Refresh
 * turns the first existing child on and the rest off, and RefreshArrow rotates the arrow to match
 * the open state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	//クラス：ヘルプ親メニューアイテム
	public class HelpParentMenuItemView : View
	{
		//パラメータ：ヘルプ親メニューアイテム
		public class Param : IDisposable
		{
			//アイテムコードリスト
			public List<short> codes;

			//子アイテムのタイトルリスト
			public List<string> childTitle;

			//選択中アイテムのコード
			public short selectCode;

			//タイトル
			public string title;

			//アイテム数
			public int count;

			//パラメータ破棄
			public void Dispose()
			{
				//アイテムコードリスト
				this.codes = null;

				//タイトル
				this.title = null;

				//アイテム数
				this.count = 0;
			}
		}

		//コンポーネント：ヘルプ子メニューアイテム
		[SerializeField] HelpChildMenuItemView helpChildItem;

		//変数：子メニューのグループ
		[SerializeField] LayoutElement childItemGroup; public LayoutElement ChildItemGroup { get { return this.childItemGroup; } }

		//コンポーネント：タイトル
		[SerializeField] Text title;

		//コンポーネント：アロー
		[SerializeField] GameObject arrow;

		//変数：回転値
		[SerializeField] Vector3 pressedRotation;

		//初期化
		public void Refresh()
		{
			// Every child of the group must have a Toggle, or GetComponent returns null and
			// setting isOn throws.
			for (int i = 0; i < this.childItemGroup.transform.childCount; i++)
			{
				if (i == 0)
				{
					//最初のアイテムだけをオンにする
					this.childItemGroup.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
				}
				else
				{
					//残りはオフにする
					this.childItemGroup.transform.GetChild(i).GetComponent<Toggle>().isOn = false;
				}

			}
		}

		//Arrow更新
		public void RefreshArrow(bool isOn)
		{
			if (isOn)
			{
				// When open, the arrow takes pressedRotation from the inspector. When closed it
				// returns to no rotation.
				this.arrow.transform.localEulerAngles = this.pressedRotation;
			}
			else
			{
				this.arrow.transform.localEulerAngles = Vector3.zero;
			}
		}

		//アイテムセット
		//[p]データ
		//[callback]コールバック
		public void SetItem(Param p, Action<int> callback = null)
		{
			//親アイテムタイトル
			this.title.text = p.title;

			var list = new List<HelpChildMenuItemView>();

			// p.count drives the loop, so codes and childTitle need at least count entries. For
			// example, 5 children make the group 215 high.
			for (int i = 0; i < p.count; i++)
			{
				//子のアイテムを作る
				GameObject go = GameObject.Instantiate(this.helpChildItem.gameObject) as GameObject;

				//名前
				go.name = p.codes[i].ToString();

				//親をセット
				go.transform.SetParent(this.childItemGroup.transform);

				//親から見たローカルポジションをリセット
				go.transform.localPosition = Vector3.zero;

				//スケールをリセット
				go.transform.localScale = Vector3.one;

				//コンポーネント取得
				HelpChildMenuItemView view = go.GetComponent<HelpChildMenuItemView>();
				list.Add(view);

				//Param作る
				HelpChildMenuItemView.Param p2 = new HelpChildMenuItemView.Param();

				//タイトルを取る
				p2.title = p.childTitle[i];

				//Param送って初期化
				view.Refresh(p2);

				//アイテムコンポーネント取得
				Toggle item = view.ItemToggle;

				//トグルグループセット
				item.group = this.childItemGroup.GetComponent<ToggleGroup>();

				//デフォルト
				if (p.codes.Contains(p.selectCode))
				{
					//もしセットされている
					if (p.codes[i] == p.selectCode)
					{
						// When selectCode is present, only the child with that code is turned on.
						// Otherwise the first child is turned on.
						item.isOn = true;
					}
				}
				else if (i == 0)
				{
					item.isOn = true;
				}

				// Clears listeners on the new toggle before attaching the one that reports its
				// code.
				item.onValueChanged.RemoveAllListeners();
				item.onValueChanged.AddListener((bool isOn) =>
				{
					if (isOn && callback != null)
					{
						// The name was set from the short code, so code 12 becomes the name "12"
						// and the callback receives 12.
						callback?.Invoke(int.Parse(go.name));
					}
				});


			}
			//サイズ調整
			this.childItemGroup.preferredHeight = 43 * p.count;
		}
	}
}
