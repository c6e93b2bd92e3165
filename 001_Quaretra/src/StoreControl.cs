/*
 * Keeps the store's client-side state in static members and runs its purchase flows. Open and
 * Close bracket a store session. Open creates the count maps that server replies and setters fill
 * and the Find methods read, and Close drops them along with the SKU handlers registered through
 * PutApiInfo, so registration has to follow Open. Purchases paid in game currency go through Buy,
 * which checks the local balance, calls a server command and deducts the price on success.
 * Real-money purchases go through IAP_StartPurchase: the server gives a purchase id, the id is
 * saved in PlayerPrefs under the SKU, SSP runs the store purchase, and the server checks the
 * receipt. UpdateIncompleteTransaction repeats that receipt check for pending transactions using
 * the saved ids, and granted items and events gather in shared buffers until IAP_Close hands them
 * to the caller.
 */
using System;
using System.Collections.Generic;
using Ext;
using Ext.Debugging;
using Ext.String;
using Ext.Unity3D.Cdn;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Quaretra
{
public class StoreControl
{
	/// <summary>
	/// Orders condition-store items ascending by PrintSight, then ActionType, then Index, then
	/// Code, and returns 0 only when all four are equal. For example, two items with the same
	/// PrintSight and ActionType and Index values 2 and 5 sort with the Index 2 item first,
	/// whatever their codes.
	/// </summary>
	private static System.Comparison<ConditionStoreDataWrapper.Data> Simulate_storeDataSortPredicate = delegate (ConditionStoreDataWrapper.Data l, ConditionStoreDataWrapper.Data r) {
		if(l.PrintSight > r.PrintSight)
		{
			return 1;
		}
		if(l.PrintSight < r.PrintSight)
		{
			return -1;
		}
		if(l.ActionType > r.ActionType)
		{
			return 1;
		}
		if(l.ActionType < r.ActionType)
		{
			return -1;
		}
		if(l.Index > r.Index)
		{
			return 1;
		}
		if(l.Index < r.Index)
		{
			return -1;
		}
		if(l.Code > r.Code)
		{
			return 1;
		}
		if(l.Code < r.Code)
		{
			return -1;
		}
		return 0;
	};
    /// <summary>
    /// Buy counts keyed by recommend item code, refilled by GetBuyCount. Open creates the map and
    /// Close sets it to null, which is why every reader checks IsOpened first.
    /// </summary>
    public static Dictionary<short, long> CountMap { get; private set; }
    /// <summary>
    /// Buy counts keyed by condition-store code, filled by GetConditionStoreBuyCount and read by
    /// CheckConditionStoreItem through FindConditionCount.
    /// </summary>
    public static Dictionary<short, long> ConditionCountMap { get; private set; }
    /// <summary>
    /// Unlike the other maps, Open reuses an existing instance here, so counts written by
    /// SetComebackUserData while the store is closed survive the next Open.
    /// </summary>
    public static Dictionary<short, long> ComebackUserCountMap { get; private set; }
	/// <summary>
	/// Set of condition codes bought during this session, with each code stored as both key and
	/// value. Open does not create it: AddBuyConditionItemMap creates it on first use and Close
	/// sets it to null.
	/// </summary>
	public static Dictionary<short,short> BuyConditionItemMap{get;private set;}
    /// <summary>
    /// Remaining stock keyed by item code, filled by SetLimitedData and seeded on demand by
    /// FindLimitedCount.
    /// </summary>
    public static Dictionary<short, long> LimitedCountMap { get; private set; }
    public static StoreScene.TYPE TabType { get; private set; }
    public static bool IsOpened { get; private set; }


	//付箋表示
	public static bool IsNewMark
	{
		get{
			return RecommendStoreDataWrapper.IsNewMark;
		}
	}

	//前回開いた時より日付が変更しているか
	public static bool IsAvailableConditionStore
	{
		get{
			DateTime temp = DateTime.Now;
			// The day, month and year are compared one at a time, and any difference returns true,
			// so the same day number in another month still counts as a new date. The local
			// DateTime.Now is used here, not TimeControl.CurrentTime.
			if(temp.Day != CheckConditionStoreTime.Day)
			{
				return true;
			}
			if(temp.Month != CheckConditionStoreTime.Month)
			{
				return true;
			}
			if(temp.Year != CheckConditionStoreTime.Year)
			{
				return true;
			}
			return false;
		}
	}
	//最後に開いた時刻
	public static DateTime CheckConditionStoreTime
	{
		get{
			// Stored as a Unix-time millisecond string through the extension methods. The default
			// "-1" is parsed when the key has never been written.
			return PlayerPrefs.GetString("juiityebnhz","-1").MsStringToDateTime();
		}
		set{
			PlayerPrefs.SetString("juiityebnhz",value.DateTimeToUnixTimeMsString());
		}
	}
	private static bool isForceAvailableConditionStore = false;
	public static bool IsForceAvailableConditionStore
	{
		get{
			return isForceAvailableConditionStore;
		}
		set{
			isForceAvailableConditionStore = value;
		}
	}

	//前回開いた時より日付が変更しているか
	public static bool IsAvailableComebackUserStore
	{
		get{
			DateTime temp = DateTime.Now;
			// Same calendar-date test as IsAvailableConditionStore, against a separate PlayerPrefs
			// key.
			if(temp.Day != CheckComebackUserStoreTime.Day)
			{
				return true;
			}
			if(temp.Month != CheckComebackUserStoreTime.Month)
			{
				return true;
			}
			if(temp.Year != CheckComebackUserStoreTime.Year)
			{
				return true;
			}
			return false;
		}
	}
	//最後に開いた時刻
	public static DateTime CheckComebackUserStoreTime
	{
		get{
			return PlayerPrefs.GetString("hhy5grdwqa","-1").MsStringToDateTime();
		}
		set{
			PlayerPrefs.SetString("hhy5grdwqa",value.DateTimeToUnixTimeMsString());
		}
	}

	//付箋確認
	public static void CheckNewMark()
	{
		RecommendStoreDataWrapper.CheckNewMark();
	}

	public static void SetStoreTabType(StoreScene.TYPE type)
	{
	    TabType = type;
    }

	/// <summary>
	/// Calling Close first means a second Open discards the previous session's maps and registered
	/// API info instead of mixing the two. When the store was not open, Close returns at once and
	/// keeps everything as it was.
	/// </summary>
	public static void Open()
	{
        Close();

		IsOpened = true;

		CountMap = new Dictionary<short, long>();
		ConditionCountMap = new Dictionary<short, long>();
		if(ComebackUserCountMap == null)
		{
			ComebackUserCountMap = new Dictionary<short, long>();
		}
		
		LimitedCountMap = new Dictionary<short, long>();

		// Counts how many times Open has run.
		Generation += 1;
	}
	
	public static void Close()
	{
        // Because of this early return, API info put in while the store is closed is not cleared
        // here.
        if (!IsOpened) { return; }
		
		CountMap = null;
		ConditionCountMap = null;
		ComebackUserCountMap = null;
		BuyConditionItemMap = null;
		LimitedCountMap = null;

		ClearApiInfo();

		IsOpened = false;
	}

	//表示されるアイテムに購入した
	public static void AddBuyConditionItemMap(short code)
	{
		if(BuyConditionItemMap == null)
		{
			BuyConditionItemMap = new Dictionary<short, short>();
		}
		//既に購入しているかチェックが必要
		if(!BuyConditionItemMap.ContainsKey(code))
		{
			// Duplicate codes are ignored, so buying the same item twice leaves a single entry.
			BuyConditionItemMap.Add(code,code);
		}
	}
	//クリア
	public static void ClearBuyConditionItemMap()
	{
		if(BuyConditionItemMap != null)
		{
			// Empties the set but keeps the instance, unlike Close, which sets it to null.
			BuyConditionItemMap.Clear();
		}
	}
	//表示されるアイテムに購入しているか
	public static bool IsBuyConditionItem(short code)
	{
		if(BuyConditionItemMap != null)
		{
			if(BuyConditionItemMap.ContainsKey(code))
			{
				return true;
			}
			
		}
		return false;
	}
	/// <summary>
	/// 限定品があるかチェック
	/// </summary>
	/// <value><c>true</c> if this instance is exist limited item; otherwise, <c>false</c>.</value>
	public static bool IsExistLimitedItem
	{
		get
		{
			// Scans the current recommend display list and returns false when that list is empty.
			List<RecommendStoreDataWrapper.Data> recommend_StoreItemList = RecommendStoreDataWrapper.DisplayList;
			
			for (int i = 0; i < recommend_StoreItemList.Count; i++)
			{
				if (recommend_StoreItemList[i].SellType == ItemSellType.Limited)
				{
					return true;
				}
			}
			return false;
		}
	}

	public static List<ConditionStoreDataWrapper.Data> GetConditionStoreItemList()
	{
		// Returns null, not an empty list, when the condition store is not opened, so callers have
		// to check for null.
		if (ConditionStoreDataWrapper.IsOpened == false) { return null; }
		
		ConditionStoreDataWrapper.UpdateDisplayList();
		PrintSight printSight = PrintSight.None;
		// Only the Lobby scene during the first-lobby tutorial selects Lobby items, and the Result
		// scene selects Result items. Every other scene, including a Lobby outside that tutorial,
		// selects items whose PrintSight is None.
		switch(SceneControl.SceneId)
		{
			case SceneControl.SCENE_TYPE.Lobby:
			{
				printSight = TutorialControl.isTutorialFisrtLobby ? PrintSight.Lobby : PrintSight.None;
				break;
			}
			case SceneControl.SCENE_TYPE.Result:
			{
				printSight = PrintSight.Result;
				break;
			}
		}
		
		List<ConditionStoreDataWrapper.Data> list = new List<ConditionStoreDataWrapper.Data>();
		
		for (int i = 0; i < ConditionStoreDataWrapper.DisplayList.Count; i++)
		{
			ConditionStoreDataWrapper.Data data = ConditionStoreDataWrapper.DisplayList[i];
			if(data.PrintSight != printSight)
			{
				continue;
			}
			if (CheckConditionStoreItem(data))
			{
				list.Add(data);
			}
		}
		
		// All kept items share one PrintSight, so in practice the sort orders them by ActionType,
		// then Index, then Code.
		list.Sort(Simulate_storeDataSortPredicate);

		return list;
	}

	/// <summary>
	/// Raises the ActionCount of CardLevel items to the highest level seen and never lowers it. For
	/// example, with an ActionCount of 3, maxLevel 5 sets it to 5, while maxLevel 2 leaves it at 3.
	/// </summary>
	public static void SetCardLevelConditionItem(int maxLevel)
	{
		if (ConditionStoreDataWrapper.IsOpened == false) { return; }

		for (int i = 0; i < ConditionStoreDataWrapper.DisplayList.Count; i++)
		{
			ConditionStoreDataWrapper.Data data = ConditionStoreDataWrapper.DisplayList[i];
			if(data.ActionType == ActionType.CardLevel
				 && maxLevel > data.ActionCount)
			{
				data.ActionCount = maxLevel;
			}
		}
	}
	
	public static void ConditionIncrease(PrintSight sight, ActionType actionType)
	{
		if (ConditionStoreDataWrapper.IsOpened == false) { return; }

		DateTime now_time = TimeControl.CurrentTime;
		for (int i = 0; i < ConditionStoreDataWrapper.DisplayList.Count; i++)
		{
			ConditionStoreDataWrapper.Data data = ConditionStoreDataWrapper.DisplayList[i];
			// PrintSight.None as the argument matches items of every sight. Any other sight must
			// equal the item's own PrintSight.
			if(sight == PrintSight.None)
			{
				if (data != null
					&& data.ActionType == actionType)
				{
					//日時が変わっていたら日数をリセット
					int storeDay = data.OpenTime.Day;
					// When the day of the month differs from OpenTime's, OpenTime moves to now and
					// both counters restart, so the increment below leaves ActionCount at 1.
					if(now_time.Day != storeDay)
					{
						data.OpenTime = now_time;
						data.ActionCount = 0;
						data.DayCount = 0;
					}
					data.ActionCount += 1;
				}
			}else
			{
				if (data != null
					&& data.PrintSight == sight
					&& data.ActionType == actionType)
				{
					//日時が変わっていたら日数をリセット
					int storeDay = data.OpenTime.Day;
					if(now_time.Day != storeDay)
					{
						data.OpenTime = now_time;
						data.ActionCount = 0;
						data.DayCount = 0;
					}
					data.ActionCount += 1;
				}
			}
		}
	}
	
	public static List<WWWFile.DownloadPath> GetMembershipImagesPath()
	{
		// Walks the whole recommend map, not just the displayed items, and collects the
		// extra-resource download path for each membership item.
		Dictionary<short, RecommendStoreDataWrapper.Data>.Enumerator itr = RecommendStoreDataWrapper.Map.GetEnumerator();
		List<WWWFile.DownloadPath> path_list = new List<WWWFile.DownloadPath>();
		while (itr.MoveNext())
		{
			try{
				RecommendStoreDataWrapper.Data temp = itr.Current.Value;
				if(temp.IsMembership)
				{
					short code = temp.Code;
					path_list.Add(ExtraResourceDataWrapper.GetData(code).DownloadPath);
				}
			}catch(Exception x)
			{
				DebugX.LogWarning(x);
			}
		}

		return path_list;
	}
	

    public static long FindCount(short code)
	{
		long value;
		// The IsOpened test runs first, so a closed store, whose map is null, returns 0 without
		// touching the map. An unknown code also returns 0.
		if (IsOpened && CountMap.TryGetValue(code, out value))
		{
			return value;
		}
		return 0;
	}
	
	public static long FindConditionCount(short code)
	{
		long value;
		if (IsOpened && ConditionCountMap.TryGetValue(code, out value))
		{
			return value;
		}
		return 0;
	}
	
	/// <summary>
	/// Reports only that an entry exists. A code stored with a count of 0 returns true here but 0
	/// from FindConditionCount.
	/// </summary>
	public static bool FindConditionData(short code)
	{
		long value;
		if (IsOpened && ConditionCountMap.TryGetValue(code, out value))
		{
			return true;
		}
		return false;
	}
	
	public static long FindComebackUserCount(short code)
	{
		long value;
		if (IsOpened && ComebackUserCountMap.TryGetValue(code, out value))
		{
			return value;
		}
		return 0;
	}
	
	public static bool FindComebackUserData(short code)
	{
		long value;
		if (IsOpened && ComebackUserCountMap.TryGetValue(code, out value))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Replaces the map's contents with the server list, and a null list leaves the map empty.
	/// Dictionary.Add throws if the list holds the same code twice.
	/// </summary>
	public static void SetComebackUserData(List<Quaretra.Network.Model.Entity.ComebackUserStoreBuyCount> list)
	{
		if(ComebackUserCountMap == null)
		{
			ComebackUserCountMap = new Dictionary<short, long>();
		}else
		{
			ComebackUserCountMap.Clear();
		}
		if(list != null)
		{
			foreach(Quaretra.Network.Model.Entity.ComebackUserStoreBuyCount data in list)
			{	
				ComebackUserCountMap.Add(data.code,data.buyCount);
			}
		}
	}
	/// <summary>
	/// Adds one purchase to a code's count, and a new code starts at 0 so it ends at 1. The map
	/// must already exist, through Open or SetComebackUserData.
	/// </summary>
	public static void AddComebackUserCountMap(ComebackUserStoreDataWrapper.Data data)
	{
		if(ComebackUserCountMap.ContainsKey(data.Code))
		{
			ComebackUserCountMap[data.Code]++;
		}else
		{
			ComebackUserCountMap.Add(data.Code,0);
			ComebackUserCountMap[data.Code]++;
		}
	}
	/// <summary>
	/// Each argument is cast to a Newtonsoft JObject, so an argument of any other type throws.
	/// LimitedCountMap must exist, which needs an opened store, and a duplicate code makes Add
	/// throw.
	/// </summary>
	public static void SetLimitedData(params object[] args)
    {
		LimitedCountMap.Clear();
		foreach(object o in args)
		{
			JObject jo = (JObject)o;
			Quaretra.Network.Model.Entity.LimitedBuyCount data = jo.ToObject<Quaretra.Network.Model.Entity.LimitedBuyCount>();
			LimitedCountMap.Add(data.code,data.remainingCount);
		}
	}

	/// <summary>
	/// If the server has sent no remaining count for a code, the item's TotalStock is stored and
	/// returned, so later calls read that seeded value. For example, with TotalStock 10 and no
	/// entry, this returns 10 and stores 10. A closed store returns 0.
	/// </summary>
	public static long FindLimitedCount(short code)
    {
		if (IsOpened)
        {
			RecommendStoreDataWrapper.Data item = RecommendStoreDataWrapper.GetData(code);
			long value;
			if (LimitedCountMap.TryGetValue(code, out value))
			{
				return value;
			}else
			{
	            LimitedCountMap.Add(code, item.TotalStock);
				return item.TotalStock;
			}
		}
        return 0;
    }

	/// <summary>
	/// Ordered copies of the card and emerald display lists, rebuilt by UpdateCardpackList and
	/// UpdateEmeraldList.
	/// </summary>
	public static List<CardStoreDataWrapper.Data> CardPackList = new List<CardStoreDataWrapper.Data>();
	public static List<RubyStoreDataWrapper.Data> EmeraldList = new List<RubyStoreDataWrapper.Data>();

	/// <summary>
	/// Orders the card display list around the pack whose code ConfigControl.GetSafe returns. With
	/// the ad enabled and its cooldowns passed, that pack goes first. With the ad enabled but
	/// cooling down, it moves to the end. With the ad disabled, it is left out. For a display list
	/// [A, P, B] with P as the configured pack, these cases give [P, A, B], [A, B, P] and [A, B].
	/// </summary>
	public static void UpdateCardpackList()
	{
		if(CardPackList != null)
		{
			// A fresh list is assigned, so a caller still holding the previous instance keeps its
			// old contents.
			CardPackList = new List<CardStoreDataWrapper.Data>();
		}
		List<CardStoreDataWrapper.Data> cardStoreData = CardStoreDataWrapper.DisplayList;

		ADControl.Data data = ADControl.GetData(ADType.CARDPACK1);
		DateTime dateTime = data.data.dateTime.MsToDateTime();
		// The cooldown is given in hours and converted to seconds. For example, coolTimeHour 2
		// adds 7200 s to both the ad's start time and the last open time.
		DateTime nextOpenTime = dateTime.AddSeconds(data.data.coolTimeHour * 3600);
		DateTime currentTime = TimeControl.CurrentTime;
		DateTime lastOpenTime = data.LastOpenTime.AddSeconds(data.data.coolTimeHour * 3600);

		if(data.data.isEnable == true)
		{
			int cardPackIndex = -1;
			// Both times must have passed. nextOpenTime must be strictly earlier than now, while
			// lastOpenTime may equal now.
			if(nextOpenTime < currentTime 
				&& lastOpenTime <= currentTime)
			{
				for(int i = 0; i < cardStoreData.Count; i++)
				{
					if(cardStoreData[i].Code == ConfigControl.GetSafe(600, GameConfig.CARDPACK_CODE))
					{
						CardPackList.Add(cardStoreData[i]);
						cardPackIndex = i;
						break;
					}
				}
				for(int i = 0; i < cardStoreData.Count; i++)
				{
					if(i==cardPackIndex)
					{
						continue;
					}
					CardPackList.Add(cardStoreData[i]);
				}
			}else
			{
				for(int i = 0; i < cardStoreData.Count; i++)
				{
					if(cardStoreData[i].Code != ConfigControl.GetSafe(600, GameConfig.CARDPACK_CODE))
					{
						CardPackList.Add(cardStoreData[i]);
					}else
					{
						cardPackIndex = i;
					}
				}
				// cardPackIndex stays -1 if no item has the configured code, and then nothing is
				// appended.
				if(cardPackIndex >= 0)
				{
					CardPackList.Add(cardStoreData[cardPackIndex]);
				}
			}	
		}else
		{
			for(int i = 0; i < cardStoreData.Count; i++)
			{
				if(cardStoreData[i].Code == ConfigControl.GetSafe(600, GameConfig.CARDPACK_CODE))
				{
					continue;
				}

				CardPackList.Add(cardStoreData[i]);
			}	
		}
	}

	/// <summary>
	/// Same ordering as UpdateCardpackList, applied to the ruby display list with the CARDPACK2 ad
	/// data and its own configured code.
	/// </summary>
	public static void UpdateEmeraldList()
	{
		if(EmeraldList != null)
		{
			EmeraldList = new List<RubyStoreDataWrapper.Data>();
		}
		List<RubyStoreDataWrapper.Data> cardStoreData = RubyStoreDataWrapper.DisplayList;

		ADControl.Data data = ADControl.GetData(ADType.CARDPACK2);
		DateTime dateTime = data.data.dateTime.MsToDateTime();
		DateTime nextOpenTime = dateTime.AddSeconds(data.data.coolTimeHour * 3600);
		DateTime currentTime = TimeControl.CurrentTime;
		DateTime lastOpenTime = data.LastOpenTime.AddSeconds(data.data.coolTimeHour * 3600);

		if(data.data.isEnable == true)
		{
			int cardPackIndex = -1;
			if(nextOpenTime < currentTime 
				&& lastOpenTime <= currentTime)
			{
				for(int i = 0; i < cardStoreData.Count; i++)
				{
					if(cardStoreData[i].Code == ConfigControl.GetSafe(601, GameConfig.EMERALD_CODE))
					{
						EmeraldList.Add(cardStoreData[i]);
						cardPackIndex = i;
						break;
					}
				}
				for(int i = 0; i < cardStoreData.Count; i++)
				{
					if(i==cardPackIndex)
					{
						continue;
					}
					EmeraldList.Add(cardStoreData[i]);
				}
			}else
			{
				for(int i = 0; i < cardStoreData.Count; i++)
				{
					if(cardStoreData[i].Code != ConfigControl.GetSafe(601, GameConfig.EMERALD_CODE))
					{
						EmeraldList.Add(cardStoreData[i]);
					}else
					{
						cardPackIndex = i;
					}
				}
				if(cardPackIndex >= 0)
				{
					EmeraldList.Add(cardStoreData[cardPackIndex]);
				}
			}	
		}else
		{
			for(int i = 0; i < cardStoreData.Count; i++)
			{
				if(cardStoreData[i].Code == ConfigControl.GetSafe(601, GameConfig.EMERALD_CODE))
				{
					continue;
				}

				EmeraldList.Add(cardStoreData[i]);
			}	
		}
	}
	
	/// <summary>
	/// Registers the server begin and check commands for a SKU so that UpdateIncompleteTransaction
	/// can finish pending purchases of it. Dictionary.Add throws if the SKU is registered twice,
	/// and Close clears all entries. Only code and the two functions are set, so the struct's other
	/// fields keep their default values.
	/// </summary>
	public static void PutApiInfo(string sku, short code, BeginFunc beginFunc, CheckFunc checkFunc)
	{
		apiInfo.Add(sku, new StoreApiInfo() {
			code = code,
			beginFunc = beginFunc,
			checkFunc = checkFunc,
		});
	}

	public static void ClearApiInfo()
	{
		apiInfo.Clear();
	}
	
	/// <summary>
	/// These real-money wrappers differ only in the begin and check server commands they pass. The
	/// item's Code is sent to the server and its Sku to SSP.
	/// </summary>
	public static void BuyDiamond(DiamondStoreDataWrapper.Data data, OnPurchaseResultCallback callback)
	{
		IAP_StartPurchase(
			Network.Command.StoreCommand.buyDiamondBegin,
			Network.Command.StoreCommand.buyDiamondCheck,
			data.Code,
			data.Sku,
			callback
		);
	}

	//特売
	public static void BuySpecial(ConditionStoreDataWrapper.Data data, OnPurchaseResultCallback callback)
	{
		IAP_StartPurchase(
			Network.Command.StoreCommand.buyPopupStoreBegin,
			Network.Command.StoreCommand.buyPopupStoreCheck,
			data.Code,
			data.Sku,
			callback
		);
	}

	//カムバックラブ
	public static void BuyComebackUser(ComebackUserStoreDataWrapper.Data data, OnPurchaseResultCallback callback)
	{
		IAP_StartPurchase(
			Network.Command.StoreCommand.buyComebackUserStoreBegin,
			Network.Command.StoreCommand.buyComebackUserStoreCheck,
			data.Code,
			data.Sku,
			callback
		);
	}

	public static void BuyRecommendCash(RecommendStoreDataWrapper.Data data, OnPurchaseResultCallback callback)
	{
		IAP_StartPurchase(
			Network.Command.StoreCommand.buyRecommendItemBegin,
			Network.Command.StoreCommand.buyRecommendItemCheck,
			data.Code,
			data.Sku,
			callback
		);
	}
	/// <summary>
	/// BuyRhythmPoint and BuyHeadphone always charge PaidDiamond and BuyRuby always charges
	/// PaidRuby. BuyRecommend and BuyCardPack use the item's own PaymentType, and BuyRecommend
	/// narrows its price to int.
	/// </summary>
	public static void BuyRhythmPoint(RhythmPointStoreDataWrapper.Data data, Action<int, List<Quaretra.Network.Model.Entity.RecentProvide>> callback)
	{
		Buy(Network.Command.StoreCommand.buyRhythmPoint, data.Code, data.Price , ItemCategory.PaidDiamond , callback);
	}
	public static void BuyHeadphone(HeadphoneStoreDataWrapper.Data data, Action<int, List<Quaretra.Network.Model.Entity.RecentProvide>> callback)
	{
		Buy(Network.Command.StoreCommand.buyHeadphone, data.Code, data.Price , ItemCategory.PaidDiamond , callback);
	}
	public static void BuyRuby(RubyStoreDataWrapper.Data data, Action<int, List<Quaretra.Network.Model.Entity.RecentProvide>> callback)
	{
		Buy(Network.Command.StoreCommand.buyRubyItem, data.Code, data.Price , ItemCategory.PaidRuby , callback);
	}
	public static void BuyRecommend(RecommendStoreDataWrapper.Data data, Action<int, List<Quaretra.Network.Model.Entity.RecentProvide>> callback)
	{
		Buy(Network.Command.StoreCommand.buyRecommendItem, data.Code, (int)data.Price, data.PaymentType, callback);
	}
	public static void BuyCardPack(CardStoreDataWrapper.Data data, Action<int, List<Quaretra.Network.Model.Entity.RecentProvide>> callback)
	{
		Buy(Network.Command.StoreCommand.buyCardPack, data.Code, data.Price, data.PaymentType, callback);
	}
	/// <summary>
	/// Does not go through Buy, so the balance is not checked before the request. On success, both
	/// inventory counts grow by Quantity + BonusQuantity, for example 10 + 5 adds 15, and the price
	/// is deducted only for diamond or ruby payment types. The callback receives the raw handle
	/// code on both success and failure.
	/// </summary>
	public static void BuyCardInvenExpand(CardInvenExpandStoreDataWrapper.Data data, Action<int> callback)
	{
		Network.Command.StoreCommand.buyInvenExpand(
			delegate(Network.Client.NetworkHandler handle)
			{
				if (handle.isSucceed)
				{
					int buyCount = data.Quantity + data.BonusQuantity;
					UserControl.CardInvenExpandCount += buyCount;
					UserControl.CardInvenMaxCount += buyCount;

					switch(data.PaymentType)
					{
						case ItemCategory.PaidDiamond:
						case ItemCategory.FreeDiamond:
							UserControl.DecreaseDiamond(data.Price);
							TrackingControl.TrackEvent(
								"01_economy",
								"05_useDiamond",
								data.EventCode,
								"CardInvenExpandStore",
								"Quantity",
								data.Price,
								data.AnalyticsData,data.Price,null,0
							);
						break;
						case ItemCategory.PaidRuby:
						case ItemCategory.FreeRuby:
							UserControl.DecreaseRuby(data.Price);
							TrackingControl.TrackEvent(
								"01_economy",
								"08_useEmerald",
								data.EventCode,
								"CardInvenExpandStore",
								"Quantity",
								data.Price,
								data.AnalyticsData,data.Price,null,0
							);
						break;
					}

					TrackingBusinessControl.SendBuyInvenExpand("Buy", UserControl.CardInvenMaxCount);
				}
				if (callback != null)
				{
					callback(handle.code);
				}
			},
			data.Code
		).
		setTimer(60f, -1f);
	}
	/// <summary>
	/// Copies the server's payment counts into the matching diamond event entries and skips codes
	/// that have no local entry. Every failure code is reported to the callback as EXCEPT.
	/// </summary>
	public static void GetPurchaseEvent(Action<int> callback)
	{
		Network.Command.StoreCommand.getPurchaseEvent(
			delegate(Network.Client.NetworkHandler handle, List<Quaretra.Network.Model.Entity.PurchaseEventStatus> list)
			{
				if (handle.isSucceed)
				{
					foreach(Quaretra.Network.Model.Entity.PurchaseEventStatus data in list)
					{
						DiamondStoreEventDataWrapper.Data diamond_store_event_data = DiamondStoreEventDataWrapper.GetData(data.code);
						if(diamond_store_event_data != null)
						{
							diamond_store_event_data.PaymentCount = data.count;
						}
					}
					if (callback != null)
					{
						callback(ResponseCode.OK);
					}
				}
				else
				{
					switch (handle.code)
					{
						default:
						{
							if (callback != null)
							{
								callback(ResponseCode.EXCEPT);
							}
							break;
						}
					}
				}
			}
		);
	}
	public static void GetBuyCount(Action<int> callback)
	{
		// Every failure code is reported as EXCEPT, and on success the callback gets OK once the
		// counts have been stored.
		Network.Command.StoreCommand.getBuyCount(
			delegate(Network.Client.NetworkHandler handle, List<Quaretra.Network.Model.Entity.RecommendBuyCount> list)
			{
				if (handle.isSucceed)
				{
					// If CountMap is null because the store is closed, the counts are not stored.
					if(CountMap != null)
					{
						CountMap.Clear();
						foreach(Quaretra.Network.Model.Entity.RecommendBuyCount data in list)
						{	
							CountMap.Add(data.code,data.buyCount);
						}
					}
					if (callback != null)
					{
						callback(ResponseCode.OK);
					}
				}
				else
				{
					switch (handle.code)
					{
						default:
						{
							if (callback != null)
							{
								callback(ResponseCode.EXCEPT);
							}
							break;
						}
					}
				}
			}
		);
	}
	/// <summary>
	/// Stores nothing itself and only turns the request outcome into OK or EXCEPT for the callback.
	/// </summary>
	public static void GetLimitedBuyCount(Action<int> callback)
	{
		Network.Command.StoreCommand.getLimitedBuyCount(
			delegate(Network.Client.NetworkHandler handle)
			{
				if (handle.isSucceed)
				{
					if (callback != null)
					{
						callback(ResponseCode.OK);
					}
				}
				else
				{
					switch (handle.code)
					{
						default:
						{
							if (callback != null)
							{
								callback(ResponseCode.EXCEPT);
							}
							break;
						}
					}
				}
			}
		);
	}
	/// <summary>
	/// Replaces the condition counts with the server's list. This needs an opened store, because
	/// the adding loop writes into ConditionCountMap.
	/// </summary>
	public static void GetConditionStoreBuyCount(Action<int> callback)
	{
		Network.Command.StoreCommand.getConditionStoreBuyCount(
			delegate(Network.Client.NetworkHandler handle, List<Quaretra.Network.Model.Entity.ConditionStoreBuyCount> list)
			{
				if (handle.isSucceed)
				{
					if(ConditionCountMap != null)
					{
						ConditionCountMap.Clear();
					}
					foreach(Quaretra.Network.Model.Entity.ConditionStoreBuyCount data in list)
					{	
						ConditionCountMap.Add(data.code,data.buyCount);
					}
					if (callback != null)
					{
						callback(ResponseCode.OK);
					}
				}
				else
				{
					switch (handle.code)
					{
						default:
						{
							if (callback != null)
							{
								callback(ResponseCode.EXCEPT);
							}
							break;
						}
					}
				}
			}
		);
	}
	//ポップアップストア購入が可能かどうかを取得する
	public static void IsAvailablePopupStore(List<ConditionStoreDataWrapper.Data> dataList, Action<int> callback)
	{
		// A null or empty list is answered with EXCEPT right away, without a request.
		if(dataList == null
			|| dataList.Count <= 0)
		{
			if(callback != null)
			{
				callback(ResponseCode.EXCEPT);
			}
			return;
		}
		// Codes are collected in dataList order, so the index passed to resultCallback refers to
		// the same position in dataList.
		List<short> list = new List<short>();
		for(int i = 0; i < dataList.Count; i++)
		{
			list.Add(dataList[i].Code);
		}
		Action<int, bool> resultCallback = delegate(int index, bool isAvailable)
        {
			// Availability is only ever switched off here and never back on, so an item marked
			// unavailable stays that way until its data is rebuilt.
			if(isAvailable == false)
			{
				dataList[index].IsAvailable = false;
			}
		};

		Network.Command.StoreCommand.isAvailablePopupStore(
			delegate(Network.Client.NetworkHandler handle)
			{
				if (handle.isSucceed)
				{
					if (callback != null)
					{
						callback(ResponseCode.OK);
					}
				}
				else
				{
					switch (handle.code)
					{
						default:
						{
							if (callback != null)
							{
								callback(ResponseCode.EXCEPT);
							}
							break;
						}
					}
				}
			},
			list,
			resultCallback
		);
	}
	

	/// <summary>
	/// Decides whether a condition item may be shown, and returns false at the first rule that
	/// fails. A MaxDayCount of 0 means there is no day limit. For example, MaxDayCount 3 with
	/// DayCount 3 hides the item.
	/// </summary>
	private static bool CheckConditionStoreItem(ConditionStoreDataWrapper.Data data)
	{
		if(data.MaxDayCount != 0
			&& data.DayCount >= data.MaxDayCount)
		{
			return false;
		}
		//特売は認証時点で購入できる数を制限してあるのでスルー
		switch(data.ActionType)
		{
			case ActionType.Entry:
			case ActionType.GameOver:
			case ActionType.GameClear:
			case ActionType.CardLevel:
			{
				// Count-based actions show the item only once ActionCount reaches MaxActionCount,
				// and 0 means no requirement. For example, with MaxActionCount 5, an ActionCount
				// of 4 hides the item and 5 shows it. ActionTypes not listed in this switch skip
				// the action rule.
				if(data.MaxActionCount != 0 
					&& data.ActionCount < data.MaxActionCount)
				{
					return false;
				}
				break;
			}
			case ActionType.StarLevel:
			{
				// For StarLevel, MaxActionCount holds the player level needed, so a level below it
				// hides the item.
				if(UserControl.Level < data.MaxActionCount)
				{
					return false;
				}
				break;
			}
		}
		
		// A LimitedDay of 0 disables the account-age rule. Otherwise the item stays visible while
		// the account is at most LimitedDay days old. For example, LimitedDay 3 hides it once the
		// account is 3.5 days old.
		if(data.LimitedDay != 0)
		{
			long passTime = TimeControl.CurrentTimeMs - UserControl.CreatedAt;
			// The elapsed time is measured in days. For example, 36 h since the account was
			// created gives 1.5.
			if(data.LimitedDay < TimeSpan.FromMilliseconds(passTime).TotalDays)
			{
				return false;
			}
		}
		if(data.LimitedCount != 0)
		{
			long buyCount = FindConditionCount(data.Code);
			// An item bought in this session may reach its limit and still show. With LimitedCount
			// 1 and a server count of 1, an item bought this session passes (1 > 1 is false),
			// while one not bought this session is hidden (1 >= 1).
			if(IsBuyConditionItem(data.Code))
			{
				if(buyCount > data.LimitedCount)
				{
					return false;
				}
			}else
			{
				if(buyCount >= data.LimitedCount)
				{
					return false;
				}
			}
		}
		// Items whose IsLimited is false are hidden after any recorded purchase.
		if(data.IsLimited == false)
		{
			long buyCount = FindConditionCount(data.Code);
			if(buyCount > 0)
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Checks the local balance for diamond, rhythm-point and ruby payments before calling the
	/// server. When the balance is short, the matching NOT_ENOUGH code is returned with a null list
	/// and no request is sent, while other payment types are not checked. On success the price is
	/// deducted locally, and the granted items are registered with CardBookControl before the
	/// caller gets that registration's response code and the list.
	/// </summary>
	private static void Buy(buyFunc func, short code, int price, ItemCategory paymentType, Action<int, List<Quaretra.Network.Model.Entity.RecentProvide>> callback, float timer = 60f)
	{
		if(paymentType == ItemCategory.PaidDiamond
				|| paymentType == ItemCategory.FreeDiamond)
		{
			if(UserControl.Diamond < price)
			{
				if (callback != null)
				{
					callback(ResponseCode.NOT_ENOUGH_DIAMOND, null);
				}
				return;
			}
		}else
		if(paymentType == ItemCategory.PaidRhythmPoint
			|| paymentType == ItemCategory.FreeRhythmPoint)
		{
			if(UserControl.RhythmPoint < price)
			{
				if (callback != null)
				{
					callback(ResponseCode.NOT_ENOUGH_RHYTHM_POINT, null);
				}
				return;
			}
		}else
		if(paymentType == ItemCategory.PaidRuby
			|| paymentType == ItemCategory.FreeRuby)
		{
			if(UserControl.Ruby < price)
			{
				if (callback != null)
				{
					callback(ResponseCode.NOT_ENOUGH_RUBY, null);
				}
				return;
			}
		}
		
		func(
			delegate(Network.Client.NetworkHandler handle, List<Quaretra.Network.Model.Entity.RecentProvide> list)
			{
				if (handle.isSucceed)
				{
					if(paymentType == ItemCategory.PaidDiamond
				|| paymentType == ItemCategory.FreeDiamond)
					{
						UserControl.DecreaseDiamond(price);
					}else
					if(paymentType == ItemCategory.PaidRhythmPoint
						|| paymentType == ItemCategory.FreeRhythmPoint
						|| paymentType == ItemCategory.FreeDiamond)
					{
						UserControl.DecreaseRhythmPoint(price);
						MissionControl.UseRhythmPoint(price);//ミッションも使用済みポイントを減らすため
					}else
					if(paymentType == ItemCategory.PaidRuby
						|| paymentType == ItemCategory.FreeRuby)
					{
						UserControl.DecreaseRuby(price);
					}

					CardBookControl.Regist(
						list,
						delegate(int responseCode) 
						{
							if (callback != null)
							{
								callback(responseCode, list);
							}
						}
					);
				}
				else
				{
					if (callback != null)
					{
						// On failure the server's code is passed on with a null list and nothing
						// is deducted.
						callback(handle.code, null);
					}
				}
			},
			code
		).
		setTimer(timer, -1f);
	}
	
	// 課金WRAPPERAPI...処理
	
	public static bool IAP_Enabled { get { return SSP.IsAvailable; } }
	
	/// <summary>
	/// Uses the store's localized symbol and amount when SSP knows the SKU. Otherwise it falls back
	/// to the locale's default currency symbol and the given price, formatted locally.
	/// </summary>
	public static void GetLocalizedPriceString(string sku, double price, out string symbolText, out string priceText)
	{
		SSP.PriceInfo priceInfo = SSP.GetPrice(sku);
		if (priceInfo != null)
		{
			symbolText = priceInfo.Symbol;
			priceText = priceInfo.LocalizedAmount;
		}
		else
		{
			symbolText = LocaleControl.GetString(LocaleCodes.STORE_POP_TEXT_DEFAULT_CURRENCY_SYMBOL);
			priceText = price.ToCommaSeparatedStringR(3, 2);
		}
	}
	
	private static void IAP_Close(IAP_RESULT ret, int responseCode,
		string transactionId, string skuDetail, string purchaseData, string dataSignature,
		OnPurchaseResultCallback resultCallback)
	{
		// The caller gets copies and the shared buffers are emptied first, so the result stays
		// intact even if the callback starts another purchase that clears the buffers.
		List<Quaretra.Network.Model.Entity.RecentProvide> tempProvideList = new List<Quaretra.Network.Model.Entity.RecentProvide>(keepProvideList);
		keepProvideList.Clear();

		short[] tempEventList = keepEventList.ToArray();
		keepEventList.Clear();

		if (resultCallback != null)
		{
			resultCallback(ret, responseCode, tempProvideList, tempEventList,
				transactionId, skuDetail, purchaseData, dataSignature);
		}
	}
	
	private static void IAP_Except(IAP_RESULT ret, int responseCode, OnPurchaseResultCallback resultCallback)
	{
		// Used when there is no store transaction, so every transaction field reaches the caller
		// as null.
		IAP_Close(ret, responseCode, null, null, null, null, resultCallback);
	}
	
	private static void IAP_StartPurchase(BeginFunc beginFunc, CheckFunc checkFunc, short code, string sku,
		OnPurchaseResultCallback resultCallback)
	{
		// The buffers are shared by every purchase flow, so starting this one discards anything an
		// earlier unfinished flow had gathered.
		keepProvideList.Clear();
		keepEventList.Clear();
		
		IAP_CallBegin(beginFunc, code,
			delegate(long? purchaseObjectId, int NetworkCode)
			{
				if (purchaseObjectId.HasValue)
				{
					// The id is saved under the SKU as a decimal string so that
					// UpdateIncompleteTransaction can read it back with long.Parse if the app
					// stops before the check finishes.
					PlayerPrefs.SetString(sku, purchaseObjectId.Value.ToString());
					
					SSP.StartPurchase(sku, purchaseObjectId.Value.ToString(), null,
						delegate(string sku_, string receipt, object extraArgs, SSP.OnResponseFromGameServerCallback responseCallback)
						{
							// SSP supplies the receipt, and the server check's granted items and
							// events are added to the buffers that IAP_Close later hands over.
							IAP_CallCheck(checkFunc, purchaseObjectId.Value, receipt,
								delegate(int responseCode_, List<Quaretra.Network.Model.Entity.RecentProvide> provideList, short[] events)
								{
									if (provideList != null && 0 < provideList.Count)
									{
										keepProvideList.AddRange(provideList);
									}
									if (events != null && 0 < events.Length)
									{
										keepEventList.AddRange(events);
									}

									SSP.Response ret = IAP_ParseCheckCode(responseCode_);

									// The server's code is turned into an SSP.Response so that SSP
									// can decide how to finish the transaction.
									responseCallback(ret, responseCode_);
								}
							);
						},
						delegate(SSP.Result result)
						{
							IAP_RESULT ret = IAP_ParseResultValue(result);
							// SSP's final result ends the flow, and its state decides the
							// IAP_RESULT the caller sees.
							IAP_Close(ret, result.gameServerRespondeCode,
								result.transactionId, result.skuDetail, result.purchaseData, result.dataSignature, resultCallback);
						}
					);
				}
				else
				{
					// The begin step failed, so no store purchase starts and the caller gets -1 as
					// the response code.
					switch (NetworkCode)
					{
						case ResponseCode.EXCEED_PURCHASE_PACKAGE_ITEM:
							IAP_Except(IAP_RESULT.ExceededNumberOfPurchases, -1, resultCallback);
                            break;
						default:
							IAP_Except(IAP_RESULT.Except, -1, resultCallback);
							break;
					}
				}
			}
		);
	}
	
	private static void IAP_CallBegin(BeginFunc beginFunc, short code,
		Action<long?, int> nextStep)
	{
		beginFunc(
			delegate(Network.Client.NetworkHandler handle, long? purchaseObjectId)
			{
				// An id is accepted only on success and when it is 0 or greater. For example, a
				// returned id of -1 is treated as a failure and sent on as null.
				if (handle.isSucceed && -1 < purchaseObjectId.Value)
				{
					nextStep(purchaseObjectId, handle.code);
				}
				else
				{
					nextStep(null, handle.code);
				}
			},
			code,
			VersionControl.VersionString,
			VersionControl.TargetDevice
		);
	}
	
	private static void IAP_CallCheck(CheckFunc checkFunc, long purchaseObjectId, string receipt,
		Action<int, List<Quaretra.Network.Model.Entity.RecentProvide>, short[]> nextStep)
	{
		// On success the granted items are registered with CardBookControl before nextStep runs.
		// If that registration fails, ApiExceptControl.Except handles the code and nextStep is
		// never called on that path.
		checkFunc(
			delegate(Network.Client.NetworkHandler handle, Quaretra.Network.Model.Entity.RecentProvideWithEvents recentProvideWithEvents)
			{
				if (handle.isSucceed)
				{
					CardBookControl.Regist(recentProvideWithEvents.recentProvidedList,
						delegate(int responseCode)
						{
							if (responseCode == ResponseCode.OK)
							{
								nextStep(handle.code, recentProvideWithEvents.recentProvidedList, recentProvideWithEvents.effectedEvent);
							}
							else
							{
								ApiExceptControl.Except(handle.code, null);
							}
						}
					);
				}
				else
				{
					// A failed check passes the server code on with no items or events.
					nextStep(handle.code, null, null);
				}
			},
			purchaseObjectId,
			receipt,
			VersionControl.TargetDevice
		).
		setTimer(60f, -1f);
	}
	
	private static SSP.Response IAP_ParseCheckCode(int responseCode, bool forceFinish = false)
	{
		// Any code of 0 or more counts as Success, for example 0 or 5. The negative codes listed
		// below map to specific responses.
		if (0 <= responseCode)
		{
			return SSP.Response.Success;
		}
		else
		{
			switch (responseCode)
			{
				case ResponseCode.ALREADY_PROCEEDED_TRANSACTION:
					return SSP.Response.DuplicateExcept;
				case ResponseCode.EXCEED_PURCHASE_PACKAGE_ITEM:
					return SSP.Response.ExceededNumberOfPurchases;
				case ResponseCode.IAP_UNDEFINED_PURCHASE:
				case ResponseCode.IAP_RETRY_FINISH:
				case ResponseCode.IAP_VERIFY_FAILED:
				case ResponseCode.IAP_APPLE_EXCEPT:
				case ResponseCode.IAP_GOOGLE_EXCEPT:
				case ResponseCode.IAP_EXCEPT:
				case ResponseCode.IAP_ILLEGAL_REQUEST:
					return SSP.Response.InvalidPurchaseExcept;
				default:
					// Negative codes not listed above normally give NetworkExcept. With
					// forceFinish set they give InvalidPurchaseExcept.
					if (forceFinish)
					{
						return SSP.Response.InvalidPurchaseExcept;
					}
					else
					{
						return SSP.Response.NetworkExcept;
					}
			}
		}
	}
	
	private static IAP_RESULT IAP_ParseResultValue(SSP.Result result)
	{
		// Except is the starting value, so Fail_INAPP_Error, which only breaks out of the switch,
		// also ends as Except, like the default case.
		IAP_RESULT ret = StoreControl.IAP_RESULT.Except;
		
		switch (result.state)
		{
			// 使用できるENUM(IAP)
			case SSP.ResultState.Success:
				ret = StoreControl.IAP_RESULT.Ok;
				break;
			case SSP.ResultState.Canceled:
				ret = StoreControl.IAP_RESULT.Cancel;
				break;

            // A receipt decode error and a server-side duplicate both map to AlreadyReceived.
            case SSP.ResultState.Fail_ReceiptDecodeError:
            case SSP.ResultState.Fail_GameServer_Duplicated:

                ret = StoreControl.IAP_RESULT.AlreadyReceived;
				break;


            case SSP.ResultState.Fail_GameServer_ExceededNumberOfPurchases:
                ret = StoreControl.IAP_RESULT.ExceededNumberOfPurchases;
                break;

            case SSP.ResultState.Fail_GameServer_NetworkExcept:
                ret = StoreControl.IAP_RESULT.NetworkExcept;
				break;

            case SSP.ResultState.Fail_GameServer_InvalidPurchaseExcept:

                ret = StoreControl.IAP_RESULT.InvalidPurchaseExcept;
				break;

			case SSP.ResultState.Fail_GameServer_IapSystemExcept:

				ret = StoreControl.IAP_RESULT.IapExcept;
				break;

			case SSP.ResultState.Fail_INAPP_Error:
				break;
            default:
                return StoreControl.IAP_RESULT.Except;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Set only after an initialization that reported no error, so a failed attempt is retried by
	/// the next call.
	/// </summary>
	private static bool isSSPInitialize = false;
    public static int ReadProductTimeout = 20;

    /// <summary>
    /// Once initialization has succeeded, later calls answer Ok at once without pushing SKUs again.
    /// Otherwise it pushes the SKU and price of every diamond, condition and comeback item, and of
    /// each recommend item paid in cash, before starting SSP.
    /// </summary>
    public static void InAppInitialize(float timeout, Action<READ_PRODUCT_INFOS_RESULT> callback)
	{
		if (isSSPInitialize)
		{
			if (callback != null)
			{
				callback(READ_PRODUCT_INFOS_RESULT.Ok);
			}
			
			return;
		}
		
		foreach (DiamondStoreDataWrapper.Data data in DiamondStoreDataWrapper.Map.Values)
		{
			SSP.PushSku(data.Sku, data.Price);
		}
		
		foreach (RecommendStoreDataWrapper.Data data in RecommendStoreDataWrapper.Map.Values)
		{
			if (data.IsPayCash)
			{
				SSP.PushSku(data.Sku, data.Price);
			}
		}
		
		foreach (ConditionStoreDataWrapper.Data data in ConditionStoreDataWrapper.Map.Values)
		{
			SSP.PushSku(data.Sku, data.Price);
		}
		
		foreach (ComebackUserStoreDataWrapper.Data data in ComebackUserStoreDataWrapper.Map.Values)
		{
			SSP.PushSku(data.Sku, data.Price);
		}
		
		SSP.InAppInitialize(timeout,
			delegate(bool isExcept)
			{
				isSSPInitialize = !isExcept;
				if (callback != null)
				{
					callback(isExcept ? READ_PRODUCT_INFOS_RESULT.Except : READ_PRODUCT_INFOS_RESULT.Ok);
				}
			}
		);
	}
	
	private static int Generation = 0;
	/// <summary>
	/// Per-SKU handlers read by UpdateIncompleteTransaction, filled by PutApiInfo and emptied by
	/// Close.
	/// </summary>
	private static Dictionary<string, StoreApiInfo> apiInfo = new Dictionary<string, StoreApiInfo>();
	
	/// <summary>
	/// Items and event codes gathered by receipt checks, held until IAP_Close copies and clears
	/// them.
	/// </summary>
	private static List<Quaretra.Network.Model.Entity.RecentProvide> keepProvideList = new List<Quaretra.Network.Model.Entity.RecentProvide>();
	private static List<short> keepEventList = new List<short>();
	
	/// <summary>
	/// Finishes purchases SSP reports as pending. A SKU without registered API info ends with
	/// ApiNotImplementedExcept, and SSP's response callback is not called for it. A SKU with a
	/// saved purchase id is checked on the server again. A SKU without one is answered as OK
	/// without any request.
	/// </summary>
	public static void UpdateIncompleteTransaction(OnPurchaseResultCallback resultCallback, bool forceFinish = false)
	{
		keepProvideList.Clear();
		keepEventList.Clear();
		
		SSP.StartIncompletePurchase(null,
			delegate (string sku_, string receipt, object extraArgs, SSP.OnResponseFromGameServerCallback responseCallback)
			{
				StoreApiInfo api_info;
				
				if (apiInfo.TryGetValue(sku_, out api_info) == false)
				{
					IAP_Close(IAP_RESULT.ApiNotImplementedExcept, 0, string.Empty, string.Empty, string.Empty, string.Empty, resultCallback);

					return;
				}

				if (PlayerPrefs.HasKey(sku_))
				{
					// The saved value was written by IAP_StartPurchase as
					// purchaseObjectId.ToString(), and long.Parse throws if it is not a number.
					long purchaseObjectId = long.Parse(PlayerPrefs.GetString(sku_));
					
					IAP_CallCheck(api_info.checkFunc, purchaseObjectId, receipt,
						delegate(int responseCode, List<Quaretra.Network.Model.Entity.RecentProvide> provideList, short[] events)
						{
							if (provideList != null && 0 < provideList.Count)
							{
								keepProvideList.AddRange(provideList);
							}
							if (events != null && 0 < events.Length)
							{
								keepEventList.AddRange(events);
							}
							
							// The saved id is removed once the check answers, whatever the
							// response code was, so the same id is not checked again.
							PlayerPrefs.DeleteKey(sku_);

							// Reports revenue with the price and currency code held in the
							// registered StoreApiInfo.
							TrackingControl.TrackEvent(ADJUST_TOKEN.INGAME_REVENUE, api_info.price, api_info.currencyCode);
							TrackingControl.TrackEvent(ADJUST_TOKEN.PU, 0, string.Empty);
							
							SSP.Response ret = IAP_ParseCheckCode(responseCode, forceFinish);
							
							responseCallback(ret, responseCode);
						}
					);
				}
				else
				{
					// With no saved id, the transaction is acknowledged as OK, which
					// IAP_ParseCheckCode turns into Success.
					int responseCode = ResponseCode.OK;
					
					SSP.Response ret = IAP_ParseCheckCode(responseCode, forceFinish);
					
					responseCallback(ret, responseCode);
				}
			},
			delegate (SSP.Result result)
			{
				IAP_RESULT ret = IAP_ParseResultValue(result);
				// The final result goes through IAP_Except, so the caller gets no transaction
				// fields on this path.
				IAP_Except(ret, result.gameServerRespondeCode, resultCallback);
			}
		);
	}
	
	/// <summary>
	/// Results handed to OnPurchaseResultCallback. In this class, IAP_ParseResultValue and the
	/// purchase flows produce only Ok, Cancel, AlreadyReceived, NetworkExcept,
	/// InvalidPurchaseExcept, ExceededNumberOfPurchases, IapExcept, ApiNotImplementedExcept and
	/// Except.
	/// </summary>
	public enum IAP_RESULT
	{
		/// <summary>
		/// 成功
		/// </summary>
		Ok = 0,

		/// <summary>
		/// キャンセル時
		/// </summary>
		Cancel = -21001,

		/// <summary>
		/// 既に受け取りった
		/// </summary>
		AlreadyReceived = -21000,
		
		/// <summary>
		/// ネットワークエラー
		/// </summary>
		NetworkExcept = -20999,
		
		/// <summary>
		/// 購入予約の受け渡しにエラーが発生する。
		/// </summary>
		InvalidPurchaseExcept = -20998,
		
		/// <summary>
		/// アプリ内課金機能が利用不可能
		/// </summary>
		IapUnavailableExcept = -20997,

		/// <summary>
		/// ストアエラー
		/// </summary>
		IapStoreFailedExcept = -20996,

		/// <summary>
		/// unityIAP apple用エラー JSONパースエラー
		/// </summary>
		IapAppleExcept_BadJson = -20995,
		
		/// <summary>
		/// unityIAP apple用エラー 情報が座っていない または空
		/// </summary>
		IapAppleExcept_BadData = -20994,

		/// <summary>
		/// unityIAP apple用エラー 特定のエラーコードを返してくる奴
		/// </summary>
		IapAppleExcept_InvalidReceipt = -20993,

		IapAppleExcept_InvalidSharedSecretKey = -20992,

		/// <summary>
		/// unityIAP apple用エラー 故障。環境によってエラーが発生する余地があり 平時は発生しない エラーを来ても直接コード接続してわざと便宜を提供。.
		/// </summary>
		IapAppleExcept_InvalidReceiveServer = -20991,

		/// <summary>
		/// アップル定期購読が受け入れられない
		/// </summary>
		IapAppleExcept_Subscription = -20990,

		/// <summary>
		/// unityIAP android用エラー 安定性のためにユーザーにトークンがサーバー-sideにアップロードされたエラーが再試行されたとき。
		/// </summary>
		IapGoogleExcept_GoogleIabV3AlreadyOwned = -20989,

		/// <summary>
		/// 未実装 取消しトランザクションのブロードキャスト（プロビジョニングリソースをロールバックする必要がある場合。
		/// </summary>
		NotImplementedExcept = -20988,

		/// <summary>
		/// API未実装
		/// </summary>
		ApiNotImplementedExcept = -20987,

		/// <summary>
		/// 制限回数の超過
		/// </summary>
		ExceededNumberOfPurchases = -20986,
		
		/// <summary>
		/// 例外
		/// </summary>
		Except = -20985,
        /// <summary>
		/// 復号失敗
		/// </summary>
		Client_Market_ReciptDecodeError = -20984,

        //以下マーケット共通
        /// <summary>
		/// 課金時、還付発生。（SKErrorUnknown）
		/// </summary>
		Client_Market_SKErrorUnknown = 100000,
		
		/// <summary>
		/// 課金時、トランザクションを送信した呼び出し側のデバイスが、トランザクションを実行できない(※未使用)。（SKErrorClientInvalid）
		/// </summary>
		Client_Market_SKErrorClientInvalid = 100001,
		
		/// <summary>
		/// 意図しない課金キャンセル発生。（SKErrorPaymentCancelled）
		/// </summary>
		Client_Market_SKErrorPaymentCancelled = 100002,
		
		/// <summary>
		/// 課金時、不正な支払い識別子を提出。（SKErrorPaymentInvalid）
		/// </summary>
		Client_Market_SKErrorPaymentInvalid = 100003,
		
		/// <summary>
		/// デバイスのApp内課金は許可されていない(※未使用)。（SKErrorPaymentNotAllowed）
		/// </summary>
		Client_Market_SKErrorPaymentNotAllowed = 100004,
		
		/// <summary>
		/// 課金時、AppleのiTunes Connectで登録していないIDを発行した。（SKErrorStoreProductNotAvailable）
		/// </summary>
		Client_Market_SKErrorStoreProductNotAvailable = 100005,
		
		/// <summary>
		/// 課金時、デバイスの権限が使用するサービスに必要となる権限を持っていない(※未使用)。（SKErrorCloudServicePermissionDenied）
		/// </summary>
		Client_Market_SKErrorCloudServicePermissionDenied = 100006,
		
		/// <summary>
		/// 課金時、iCloudのサーバへの接続に失敗(※未使用)。（SKErrorCloudServiceNetworkConnectionFailed）
		/// </summary>
		Client_Market_SKErrorCloudServiceNetworkConnectionFailed = 100007,
		
		/// <summary>
		/// 課金時、使用していたサービスが取り消された(※未使用)。（SKErrorCloudServiceRevoked）
		/// </summary>
		Client_Market_SKErrorCloudServiceRevoked = 100008,
		
		/// <summary>
		/// 課金時、有効な応答が返ってきたことを示すコード(※未使用)。（SKErrorOk）
		/// </summary>
		Client_Market_BILLING_RESPONSE_RESULT_OK = 100009,
		
		/// <summary>
		/// 課金時、意図しない課金キャンセル発生。（BILLING_RESPONSE_RESULT_USER_CANCELED）
		/// </summary>
		Client_Market_BILLING_RESPONSE_RESULT_USER_CANCELED = 100010,
		
		/// <summary>
		/// 課金時、流通に責任があるとサービスが利用できない(※未使用)。（BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE）
		/// </summary>
		Client_Market_BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE = 100011,
		
		/// <summary>
		/// 課金時、決済機能のAPI（apiVersionの）v3またはバージョンがサポートしない開発者のアカウントが連絡に失敗（（※未使用）BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE）
		/// </summary>
		Client_Market_BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 100012,
		
		/// <summary>
		/// 課金時、要求された商品は、Google Playで利用できない(※未使用)。（BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE）
		/// </summary>
		Client_Market_BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 100013,
		
		/// <summary>
		/// 課金時、APIコールの無効な引数を提供される。（BILLING_RESPONSE_RESULT_DEVELOPER_ERROR）
		/// </summary>
		Client_Market_BILLING_RESPONSE_RESULT_DEVELOPER_ERROR = 100014,
		
		/// <summary>
		/// 課金時、致命的なエラーペイメントの方法で発生した。（BILLING_RESPONSE_RESULT_ERROR）
		/// </summary>
		Client_Market_BILLING_RESPONSE_RESULT_ERROR = 100015,
		
		/// <summary>
		/// 課金時、アイテムは、ユーザーによって既に購入されている(※未使用)。（BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED）
		/// </summary>
		Client_Market_BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 100016,
		
		/// <summary>
		/// 課金時、そのユーザは、請求書が詰め物に消費購入ていません(※未使用)。（BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED）
		/// </summary>
		Client_Market_BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 100017,
		
		/// <summary>
		/// 課金時、IablabHelper関連のエラー（）IABHELPER_ERROR_BASE
		/// </summary>
		Client_Market_IABHELPER_ERROR_BASE = 100018,
		
		/// <summary>
		/// 課金時、課金に参加する他のプロセスやサーバーで発生するエラー(※未使用)。（IABHELPER_REMOTE_EXCEPTION）
		/// </summary>
		Client_Market_IABHELPER_REMOTE_EXCEPTION = 100019,
		
		/// <summary>
		/// 課金時、得られない回答(※未使用)。（IABHELPER_BAD_RESPONSE）
		/// </summary>
		Client_Market_IABHELPER_BAD_RESPONSE = 100020,
		
		/// <summary>
		/// 課金時、受信した応答の署名を確認できませんでした(※未使用)。（IABHELPER_VERIFICATION_FAILED）
		/// </summary>
		Client_Market_IABHELPER_VERIFICATION_FAILED = 100021,
		
		/// <summary>
		/// 課金時、購入フローを送信する取り組みで任意のエラー。（IABHELPER_SEND_INTENT_FAILED）
		/// </summary>
		Client_Market_IABHELPER_SEND_INTENT_FAILED = 100022,
		
		/// <summary>
		/// 課金時、意図しない課金キャンセル発生。（IABHELPER_USER_CANCELLED）
		/// </summary>
		Client_Market_IABHELPER_USER_CANCELLED = 100023,
		
		/// <summary>
		/// 課金時、予期しない応答の購入を発行する際に発生する。（IABHELPER_UNKNOWN_PURCHASE_RESPONSE）
		/// </summary>
		Client_Market_IABHELPER_UNKNOWN_PURCHASE_RESPONSE = 100024,
		
		/// <summary>
		/// 課金時、トークンは、その応答の提供を実行するのに必要な購入が欠落している。（IABHELPER_MISSING_TOKEN）
		/// </summary>
		Client_Market_IABHELPER_MISSING_TOKEN = 100025,
		
		/// <summary>
		/// 課金時、予期しないエラー(※未使用)。（IABHELPER_UNKNOWN_ERROR）
		/// </summary>
		Client_Market_IABHELPER_UNKNOWN_ERROR = 100026,
		
		/// <summary>
		/// 課金時、定期購入はこのデバイスではサポートされていません(※未使用)。（IABHELPER_SUBSCRIPTIONS_NOT_AVAILABLE）
		/// </summary>
		Client_Market_IABHELPER_SUBSCRIPTIONS_NOT_AVAILABLE = 100027,
		
		/// <summary>
		/// 課金時、無効な消費(※未使用)。（IABHELPER_INVALID_CONSUMPTION）
		/// </summary>
		Client_Market_IABHELPER_INVALID_CONSUMPTION = 100028,
		
		/// <summary>
		/// 課金時、すでに購入済み。（Amazon_ALREADY_PURCHASED）
		/// </summary>
		Client_Market_Amazon_ALREADY_PURCHASED = 100029,
		
		/// <summary>
		/// 課金時、失敗。（Amazon_FAILED）
		/// </summary>
		Client_Market_Amazon_FAILED = 100030,
		
		/// <summary>
		/// 課金時、無効なSKU。（Amazon_INVALID_SKU）
		/// </summary>
		Client_Market_Amazon_INVALID_SKU = 100031,
		
		/// <summary>
		/// 課金時、要求を実行できない(※未使用)。（Amazon_NOT_SUPPORTED）
		/// </summary>
		Client_Market_Amazon_NOT_SUPPORTED = 100032,
		
		/// <summary>
		/// 課金時、UnKnownエラー。（Market_Unknown）
		/// </summary>
		Client_Market_Unknown = 100033,
		
		/// <summary>
		/// アプリ内課金を行うために行われる手続きの仕方で、非特定のエラーが発生した
		/// </summary>
		IapExcept = -99999,
	}
	
	/// <summary>
	/// provideList and events are snapshots made by IAP_Close. The four transaction strings are
	/// null when the flow ended without a store transaction and empty when the SKU had no
	/// registered API info.
	/// </summary>
	public delegate void OnPurchaseResultCallback(IAP_RESULT result, int responseCode,
        List<Quaretra.Network.Model.Entity.RecentProvide> provideList,
		short[] events,
		string transactionId, string skuDetail, string purchaseData, string dataSignature);
	
	/// <summary>
	/// Outcome reported by InAppInitialize, where Ok is also returned when an earlier
	/// initialization had already succeeded.
	/// </summary>
	public enum READ_PRODUCT_INFOS_RESULT
	{
		Ok = 0,
		Except = 1,
	}

	/// <summary>
	/// Per-SKU entry in apiInfo, where checkFunc re-checks pending receipts and price and
	/// currencyCode feed the revenue tracking.
	/// </summary>
	private struct StoreApiInfo
	{
		public short code;
		public BeginFunc beginFunc;
		public CheckFunc checkFunc;
		public double price;
		public string currencyCode;
	}

	/// <summary>
	/// Server command that starts a real-money purchase and returns a purchase id through the
	/// callback, or a negative or missing id on failure.
	/// </summary>
	public delegate Network.Client.NetworkHandler BeginFunc(Action<Network.Client.NetworkHandler, long?> callback, short code, string clientVersion, Device device);
	/// <summary>
	/// Server command that checks a store receipt against the purchase id and returns the granted
	/// items with their affected events.
	/// </summary>
	public delegate Network.Client.NetworkHandler CheckFunc(Action<Network.Client.NetworkHandler, Quaretra.Network.Model.Entity.RecentProvideWithEvents> callback, long purchaseObjectID, string base64EncodedReceipt, Device device);
	/// <summary>
	/// Server command for a purchase in game currency, returning the granted items.
	/// </summary>
	private delegate Network.Client.NetworkHandler buyFunc(Action<Network.Client.NetworkHandler, List<Quaretra.Network.Model.Entity.RecentProvide>> callback, short code);
}
}
