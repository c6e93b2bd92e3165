/*
 * Shows the level-up summary. The star type, level and title go into a UserLevelView. Three header
 * and value pairs follow for headphones, inventory and schedule items, each value formatted with
 * ToCommaSeparatedStringI.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.String;

namespace Quaretra
{
	public class UserLevelupStatusView : View
	{
		public struct Param
		{
			public short starType;

			public short	level;
			public string	title;

			public string headphoneHeader;
			public int	  headphone;

			public string inventoryHeader;
			public int    inventory;

			public string scheduleHeader;
			public int	  schedule;
		}

		[SerializeField]
		UserLevelView level;

		[SerializeField]
		float padding;

		[SerializeField, Space(10)]
		Text headphoneHeader;

		[SerializeField]
		Text headphone;

		[SerializeField, Space(10)]
		Text inventoryHeader;

		[SerializeField]
		Text inventory;

		[SerializeField, Space(10)]
		Text scheduleHeader;

		[SerializeField]
		Text schedule;

		public void Refresh(Param param)
		{
			// レベル
			this.level.SetData(param.starType, param.level, param.title);

			// Called after SetData, so the icon and text positions are reset once the new level
			// values are in place.
			this.level.ResetIconTextPosition();

			// ヘッドフォン
			this.headphoneHeader.text = param.headphoneHeader;
			this.headphone.text       = param.headphone.ToCommaSeparatedStringI();

			// ユーザーアイテム残高
			this.inventoryHeader.text = param.inventoryHeader;
			this.inventory.text       = param.inventory.ToCommaSeparatedStringI();

			// スケジュールで集めたアイテム残高
			this.scheduleHeader.text = param.scheduleHeader;
			this.schedule.text       = param.schedule.ToCommaSeparatedStringI();
		}
	}
}
