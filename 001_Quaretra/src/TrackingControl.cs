/*
 * Sends analytics from game code to Tapjoy, Adjust and Firebase, and resolves numeric asset codes
 * into CDN URLs before downloads. TrackingControl is static: Open sets the app version, starts
 * Firebase, registers the cohort and device ID, and subscribes the Tapjoy placement handlers,
 * which Close removes again. Purchases and milestones become Adjust events through
 * GetAdjustEventToken. URLsControl.Open copies every stored URLs record into two dictionaries,
 * keyed by code and by URL. Find and the loaders rely on that state, so Open must run before any
 * lookup. The loader wrappers replace a numeric code with the stored URL and version, then hand
 * off to WWWFile or WWWManaged.
 */
#define USE_TRACKING
using System.Collections.Generic;
using com.adjust.sdk;
using UnityEngine;

using Tapjoy = TapjoyUnity.Tapjoy;
using TJPlacement = TapjoyUnity.TJPlacement;

namespace Quaretra
{
	/// <summary>
	/// トラッキングの管理
	/// </summary>
	public static class TrackingControl
	{
		/// <summary>
		/// GetAdjustEventToken turns each member into an Adjust token; NONE has no case and yields
		/// an empty string, and Dia_Store also needs a product SKU to resolve.
		/// </summary>
		public enum AdjustEvent
		{
			NONE = 0,
			CompleteTutorial=1,
			Purchase=2,
			Level2=3,
			Level10=4,
			Level20=5,
			Level30=6,
			Level40=7,
			Level50=8,
			Dia_Store=9,
			Popup_Store=10,		//ショップから遷移してきた場合
			Recommend_Store=11,	//ダイヤ誘導から遷移してきた場合
			Comeback_Store=12,	//カムバックショップ
			Start=13,			//ゲーム起動
			
		}

		/// <summary>
		/// These values are passed as the variableIndex argument of SetCustomCohort; Open uses
		/// Member to register the platform.
		/// </summary>
		public enum Cohort
		{
			Member = 1,
			Language = 4,
		}

		/// <summary>
		/// Category and name strings for the Tapjoy TrackEvent overloads below; they are static
		/// fields rather than const, so code can reassign them at runtime.
		/// </summary>
		public static string TrackEventCategoryVideoAds = "07_video_ads";
		public static string TrackEventNameVideoAdsHome = "01_home";
		public static string TrackEventNameVideoAdsMessage = "02_message";
		public static string TrackEventNameVideoAdsMission = "03_mission";
		public static string TrackEventNameVideoAdsMusicEnd = "04_music_end" ;
		public static void TrackEvent(ADJUST_TOKEN adjustSdkToken, double amount = 0, string currency = "")
		{   
		}
        
		#region Adjust設定

		/// <summary>
		/// Adjust・AppsFlyer Event ID
		/// パワーレベルアップ(白枠)
		/// </summary>
		public const string Event_Id_Diamond_30  = "o14svo";
		/// <summary>
		/// パワーレベルアップ(青枠)
		/// </summary>
		public const string Event_Id_Diamond_50  = "o76rpt";
		/// <summary>
		/// パワーレベルアップ(黄枠)
		/// </summary>
		public const string Event_Id_Diamond_100 = "kamtzm";
		/// <summary>
		/// パワーレベルアップ(桜枠)
		/// </summary>
		public const string Event_Id_Diamond_300 = "qlh9zt";
		/// <summary>
		/// パワーレベルアップ(紫枠)
		/// </summary>
		public const string Event_Id_Diamond_500 = "tki4h3";
		/// <summary>
		/// パワーレベルアップ(赤枠)
		/// </summary>
		public const string Event_Id_Diamond_1000= "9j67o9";
		/// <summary>
		/// GetAdjustEventToken returns these four IDs for Popup_Store, Recommend_Store,
		/// Comeback_Store and Start.
		/// </summary>
		public const string Event_Id_PopupStore  = "ycr7di";
		public const string Event_Id_RecommendStore = "i4otx9";
		public const string Event_Id_ComebackStore = "tf0425";
		public const string Event_Id_Start       = "l1v61x";

		#endregion

		/// <summary>
		/// トラッキングの開始
		/// </summary>
		/// <param name="versionString">Version string.</param>
		[System.Diagnostics.Conditional("USE_TRACKING")]
		public static void Open(string versionString)
		{
			// Calls to Open compile only where USE_TRACKING is defined at the call site, because
			// of the Conditional attribute. In other files the whole call, argument evaluation
			// included, is dropped.
			Tapjoy.SetAppDataVersion(versionString);
			FirebaseControl.Initialize();

			//メンバーの登録
			SetCustomCohort((int)TrackingControl.Cohort.Member, "Android");

			// The device identifier becomes the Tapjoy user ID through SetUserID.
			string deviceUniqueID = SystemInfo.deviceUniqueIdentifier;
			//ユーザ―IDの登録
			Quaretra.TrackingControl.SetUserID(deviceUniqueID);
			
			// Tracking Placement
			#region Tapjoy Placement Callback
			TJPlacement.OnRequestSuccess  += HandlePlacementRequestSuccess;
			// Each Open call adds one more subscription to these static events, and Close removes
			// one per handler, so Open and Close should be called in pairs or a handler runs more
			// than once per event.
			TJPlacement.OnRequestFailure  += HandlePlacementRequestFailure;
			TJPlacement.OnContentReady    += HandlePlacementContentReady;
			TJPlacement.OnContentShow     += HandlePlacementContentShow;
			TJPlacement.OnContentDismiss  += HandlePlacementContentDismiss;
			TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
			TJPlacement.OnRewardRequest   += HandleOnRewardRequest;
			#endregion
		}

		/// <summary>
		/// Only a placement whose content is available and whose name equals
		/// ADControl.OfferwallPlacementName sets the offerwall-loaded flag; all other successful
		/// requests leave state unchanged.
		/// </summary>
		public static void HandlePlacementRequestSuccess(TJPlacement placement) {
			if (placement.IsContentAvailable())
			{
				if(placement.GetName() == ADControl.OfferwallPlacementName)
				{
					ADControl.IsOfferwallLoadingComplete = true;
				}
			}
			else
			{
               // Tapjoy.getPointsでプレイスメントのタグ情報をリクエストしたとき等は、コンテンツがかえってこない。
               // これにコンテンツが返ってきたかどうかで処理を分岐するのはあり得るようだなので、エラーログは出力しない
			}
		}
		
		public static void HandlePlacementRequestFailure(TJPlacement placement, string error) {
		}
		
		public static void HandlePlacementContentReady(TJPlacement placement) {
			if (placement.IsContentAvailable())
			{
			} else {
			}
		}
		
		public static void HandlePlacementContentShow(TJPlacement placement) {
		}
		
		/// <summary>
		/// Every dismissed placement ends the loading indicator, whichever placement showed
		/// content.
		/// </summary>
		public static void HandlePlacementContentDismiss(TJPlacement placement) {
			LoadingIndicator.Complete();
		}
		
		/// <summary>
		/// The request is acknowledged with Completed, and nothing is bought or handed out here.
		/// </summary>
		private static void HandleOnPurchaseRequest(TJPlacement placement, TapjoyUnity.TJActionRequest request, string productId) {
			request.Completed();
		}
		
		private static void HandleOnRewardRequest(TJPlacement placement, TapjoyUnity.TJActionRequest request, string itemId, int quantity) {
			request.Completed();
		}
		
		/// <summary>
		/// トラッキングの終了
		/// </summary>
		public static void Close()
		{
			// Removing a delegate that is not subscribed does nothing in C#, so Close is harmless
			// before Open or when called twice.
			TJPlacement.OnRequestSuccess  -= HandlePlacementRequestSuccess;
			TJPlacement.OnRequestFailure  -= HandlePlacementRequestFailure;
			TJPlacement.OnContentReady    -= HandlePlacementContentReady;
			TJPlacement.OnContentShow     -= HandlePlacementContentShow;
			TJPlacement.OnContentDismiss  -= HandlePlacementContentDismiss;
			TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
			TJPlacement.OnRewardRequest   -= HandleOnRewardRequest;
		}

		/// <summary>
		/// ユーザーIDを設定します。
		/// </summary>
		/// <param name="userID">User I.</param>
		public static void SetUserID(string userID)
		{
			// Forwards straight to Tapjoy; Open passes the device unique identifier here.
			Tapjoy.SetUserID(userID);
		}

		/// <summary>
		/// 課金発生結果
		/// 課金の失敗、成功に合わせてAdjustに記録する。
		/// </summary>
		/// <param name="productID">Product I.</param>
		/// <param name="productName">Product Name.</param>
		/// <param name="currency">Currency.</param>
		/// <param name="price">Price.</param>
		/// <param name="quantity">quantity.</param>
		/// <param name="transactionId">Transaction I.</param>
		/// <param name="skuDetail">Sku Detail.</param>
		/// <param name="purchaseData">Purchase Data.</param>
		/// <param name="dataSignature">Data Signature.</param>
		public static void TrackPurchase(string productID, string productName, string currency, double price, int quantity, string transactionId, string skuDetail, string purchaseData, string dataSignature, AdjustEvent _select_Store, string campaignId = null)
		{
            // The token comes from the store kind plus the product ID. For Dia_Store with an
            // unlisted SKU the token is an empty string, and unlike TrackAdjustEvent no empty
            // check is made before the event is built.
            com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(GetAdjustEventToken( _select_Store, productID ));
			// Revenue is recorded as the given price in the given currency code.
			adjustEvent.setRevenue(price, currency);
            //Android StoreとiOS Storeの違いを区別するためにトランザクションIDを設定
            adjustEvent.setTransactionId (transactionId);
			// After Adjust, the same purchase goes to Tapjoy as Google Play receipt data (SKU
			// details, purchase data, signature) and then to Firebase.
			Adjust.trackEvent(adjustEvent);
			
			Tapjoy.TrackPurchaseInGooglePlayStore(skuDetail, purchaseData, dataSignature, campaignId);
			FirebaseControl.Purchase(productID, productName, price, quantity, currency);

            //LTV計算用
            TrackEvent(ADJUST_TOKEN.INGAME_REVENUE, price, currency);

			///CE(コンバージョンイベント)計算用
			TrackEvent(ADJUST_TOKEN.PU);

        }

		/// <summary>
		/// 課金を除く重要なイベントを記録します。
		/// 場所: セットアップ毎。結果が成功、失敗の場合にnameを変更する。
		/// 形式: イベントの種類（通常は定数）に対して記録する。
		/// 入力文字列：TapjoyとAdjust共にStringしかもたない。
		/// 最大表示回数: 100回（調整可能）。
		/// 用途：主要なイベントが成功した回数を記録する。
		/// 具体的用途：Result.Ok.～
		/// </summary>
		/// <param name="e">E.</param>
		[System.Diagnostics.Conditional("USE_TRACKING")]
		public static void TrackAdjustEvent(AdjustEvent e)
		{
			// An empty token means the event has no mapping and nothing is sent. Dia_Store always
			// ends here, because no SKU is passed: the null SKU matches no inner case and the
			// method returns string.Empty.
			string strAdjustEventToken = GetAdjustEventToken(e);
			if(string.IsNullOrEmpty(strAdjustEventToken))
				return;

			var evt = new com.adjust.sdk.AdjustEvent(strAdjustEventToken);
			Adjust.trackEvent(evt);
		}

		/// <summary>
		/// 課金を除く重要なイベントを記録します。
		/// プレイヤーのレベルが一定レベルに達した時に呼ばれ、イベントに対するイベント発生回数をAdjust側で演算して記録する。
		/// 場所：コールバック内の各切り替わり地点。
		/// 形式：イベントの種類（定数）で記録します。
		/// 入力文字列：TapjoyとAdjust共にStringしかもたない。
		/// 最大表示回数：100回（調整可能）。
		/// 用途：主要なイベントの記録、プレイヤー動向分析
		/// </summary>
		/// <param name="level">Level.</param>
		[System.Diagnostics.Conditional("USE_TRACKING")]
		public static void TrackAdjustLevel(int level)
		{
			// Only levels 2, 10, 20, 30, 40 and 50 send an event; a call with 3 or 51 does
			// nothing. There is no record of past sends, so calling twice for level 10 sends
			// Level10 twice.
			switch (level)
			{
			case 2:
					TrackAdjustEvent(AdjustEvent.Level2);
				break;

			case 10:
					TrackAdjustEvent(AdjustEvent.Level10);
				break;

			case 20:
					TrackAdjustEvent(AdjustEvent.Level20);
				break;

			case 30:
					TrackAdjustEvent(AdjustEvent.Level30);
				break;

			case 40:
					TrackAdjustEvent(AdjustEvent.Level40);
				break;
			case 50:
				TrackAdjustEvent(AdjustEvent.Level50);
				break;
			}
		}
			
		/// <summary>
		/// Resolves an AdjustEvent to its token string, with strSKU used only by Dia_Store;
		/// string.Empty stands for no mapping.
		/// </summary>
		private static string GetAdjustEventToken(AdjustEvent e, string strSKU = null)
		{
			switch (e)
			{
			case AdjustEvent.CompleteTutorial:
				return "xmvtfx";
			
			case AdjustEvent.Purchase:
				return "z4w4w5";
			
			case AdjustEvent.Level2:
				return "xptk6b";
			
			case AdjustEvent.Level10:
				return "buyh7b";
			
			case AdjustEvent.Level20:
				return "o7q7sn";
			
			case AdjustEvent.Level30:
				return "yshojq";
			
			case AdjustEvent.Level40:
				return "j2bj63";
			
			case AdjustEvent.Level50:
				return "8mlult";
			
			case AdjustEvent.Dia_Store: 
				// Each diamond amount accepts three product IDs that map to one event ID. For
				// example, the google_100 SKU returns Event_Id_Diamond_100, and so do its apple
				// and unknown_diamond variants. A null or unlisted SKU falls through to the break.
				switch (strSKU) 
				{
				// 無料ダイヤ
				case "ssb.unknown_diamond_30"://人魚姫大作戦
				case "jp.co.lannotro.superstarbts.apple_30"://iOS本番
				case "jp.co.lannotro.superstarbts.google_30"://Android本番
					return Event_Id_Diamond_30;
				case "ssb.unknown_diamond_50"://人魚姫大作戦
				case "jp.co.lannotro.superstarbts.apple_50"://iOS本番
				case "jp.co.lannotro.superstarbts.google_50"://Android本番
					return Event_Id_Diamond_50;
				case "ssb.unknown_diamond_100"://人魚姫大作戦
				case "jp.co.lannotro.superstarbts.apple_100"://iOS本番
				case "jp.co.lannotro.superstarbts.google_100"://Android本番
					return Event_Id_Diamond_100;
				case "ssb.unknown_diamond_300"://人魚姫大作戦
				case "jp.co.lannotro.superstarbts.apple_300"://iOS本番
				case "jp.co.lannotro.superstarbts.google_300"://Android本番
					return Event_Id_Diamond_300;
				case "ssb.unknown_diamond_500"://人魚姫大作戦
				case "jp.co.lannotro.superstarbts.apple_500"://iOS本番
				case "jp.co.lannotro.superstarbts.google_500"://Android本番
					return Event_Id_Diamond_500;
				case "ssb.unknown_diamond_1000"://人魚姫大作戦
				case "jp.co.lannotro.superstarbts.apple_1000"://iOS本番
				case "jp.co.lannotro.superstarbts.google_1000"://Android本番
					return Event_Id_Diamond_1000;
				}
				// Falls out of the outer switch into the empty-string return.
				break;
				
			case AdjustEvent.Popup_Store:
				return Event_Id_PopupStore;
			
			case AdjustEvent.Recommend_Store:
				return Event_Id_RecommendStore;
			
			case AdjustEvent.Comeback_Store:
				return Event_Id_ComebackStore;
			
			case AdjustEvent.Start:
				return Event_Id_Start;
			}
			
			return string.Empty;	
		}

		/// <summary>
		/// Backing store for TJPlacements; the property creates it on first access, so code reads
		/// the property and never this field.
		/// </summary>
		private static Dictionary<string, TapjoyUnity.TJPlacement> TJPlacements_;

		/// <summary>
		/// Maps placement names to TJPlacement objects, so each name is created once and reused by
		/// the request and show methods.
		/// </summary>
		private static Dictionary<string, TapjoyUnity.TJPlacement> TJPlacements
		{
			get
			{
				if (TJPlacements_ == null)
				{
					TJPlacements_ = new Dictionary<string, TapjoyUnity.TJPlacement>();
				}
				return TJPlacements_;
			}
		}

		/// <summary>
		/// ユーザーのレベルを登録する
		/// </summary>
		/// <param name="userLevel">User level.</param>
		public static void SetUserLevel(int userLevel) {
			Tapjoy.SetUserLevel(userLevel);
		}

		/// <summary>
		/// カスタムコホートを作成する
		/// </summary>
		/// <param name="value">Value.</param>
		public static void SetCustomCohort(int variableIndex, string value) {
			Tapjoy.SetUserCohortVariable(variableIndex, value);
		}

		/// <summary>
		/// ユーザーのフレンド数を登録する
		/// </summary>
		/// <param name="friendCount">Friend count.</param>
		public static void SetUserFriendCount(int friendCount) {
			Tapjoy.SetUserFriendCount(friendCount);
		}

		/// <summary>
		/// These overloads forward their arguments to the matching Tapjoy.TrackEvent overload, the
		/// fuller ones adding category, two string parameters and up to three named values.
		/// </summary>
		public static void TrackEvent(string name, long value = 0L) {
			Tapjoy.TrackEvent(name, value);
		}

		public static void TrackEvent(string category, string name, long value) {
			Tapjoy.TrackEvent(category, name, value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2 = null, long value = 0L) {
			Tapjoy.TrackEvent(category, name, parameter1, parameter2, value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1, string value2Name = null, long value2 = 0L, string value3Name = null, long value3 = 0L) {
			Tapjoy.TrackEvent(category, name, parameter1, parameter2, value1Name, value1, value2Name, value2, value3Name, value3);
		}

		/// <summary>
		/// These events pass subscriptions straight through to the static TJPlacement events. A
		/// subscriber therefore hears every placement's events, alongside the handlers that Open
		/// registers.
		/// </summary>
		public static event TJPlacement.OnContentDismissHandler OnContentDismiss
		{
			add { TJPlacement.OnContentDismiss += value; }
			remove { TJPlacement.OnContentDismiss -= value; }
		}

		public static event TJPlacement.OnContentReadyHandler OnContentReady
		{
			add { TJPlacement.OnContentReady += value; }
			remove { TJPlacement.OnContentReady -= value; }
		}

		public static event TJPlacement.OnContentShowHandler OnContentShow
		{
			add { TJPlacement.OnContentShow += value; }
			remove { TJPlacement.OnContentShow -= value; }
		}

		public static event TJPlacement.OnPurchaseRequestHandler OnPurchaseRequest
		{
			add { TJPlacement.OnPurchaseRequest += value; }
			remove { TJPlacement.OnPurchaseRequest -= value; }
		}

		public static event TJPlacement.OnRequestFailureHandler OnRequestFailure
		{
			add { TJPlacement.OnRequestFailure += value; }
			remove { TJPlacement.OnRequestFailure -= value; }
		}

		public static event TJPlacement.OnRequestSuccessHandler OnRequestSuccess
		{
			add { TJPlacement.OnRequestSuccess += value; }
			remove { TJPlacement.OnRequestSuccess -= value; }
		}

		public static event TJPlacement.OnRewardRequestHandler OnRewardRequest
		{
			add { TJPlacement.OnRewardRequest += value; }
			remove { TJPlacement.OnRewardRequest -= value; }
		}

		/// <summary>
		/// プレイスメントがコンテンツを持っているかどうか
		/// </summary>
		/// <returns><c>true</c>, if the placement has been requested, <c>false</c> otherwise.</returns>
		public static bool HasPlacementContent(string placement) {
			// Only the dictionary is checked and not IsContentAvailable, so a placement whose
			// request failed still counts.
			return TJPlacements.ContainsKey(placement);
		}

		/// <summary>
		/// プレイスメントにコンテンツをリクエスト
		/// </summary>
		/// <param name="placement">Placement.</param>
		public static void RequestPlacementContent(string placement) {
			// A placement object is created only the first time a name is seen. Every call after
			// that, including repeats, sends a new RequestContent on the same object.
			if (!TJPlacements.ContainsKey(placement)) {
				TJPlacement tapjoyPlacement = TJPlacement.CreatePlacement(placement);
				TJPlacements.Add(placement, tapjoyPlacement);
			}
			TJPlacements[placement].RequestContent();
		}

		/// <summary>
		/// プレイスメントに対してRequestContentがリザルトOKだったらShowContentする
		/// </summary>
		/// <param name="placement">Placement name.</param>
		public static void ShowPlacementContent(string placement) {
			// Names never passed to RequestPlacementContent are ignored silently, so that method
			// must run first.
			if (TJPlacements.ContainsKey(placement)) {
				TJPlacements[placement].ShowContent();
			}
		}
		
		/// <summary>
		/// セッションを終了する
		/// </summary>
		public static void EndSession() {
			// Both session calls forward to FirebaseControl with no state kept here.
			FirebaseControl.EndSession();
		}
		
		/// <summary>
		/// セッションを開始する
		/// </summary>
		public static void StartSession() {
			FirebaseControl.StartSession();
		}
		
		/// <summary>
		/// ユーザーの初期アクションに関して記録する
		/// </summary>
		/// <param name="name">Name.</param>
		public static void FirstTimeExperience(string name) {
		}
		
		/// <summary>
		/// ユーザーのリテンションを記録する
		/// </summary>
		/// <param name="name">Name.</param>
		public static void Retention(string name) {
		}
		
		/// <summary>
		/// ターゲティングデータをセット
		/// 
		/// ユーザーグループはFirebaseの制限上以下の文字を含めることができない
		/// _ - . / [ ] * ? # $
		/// </summary>
		/// <param name="userGroup">ユーザーのグループ名</param>
		/// <param name="userData">ユーザーデータ</param>
		public static void SetTargetingData(string userGroup, int userData) {
			// The group name goes to FirebaseControl unchanged; nothing here checks it for the
			// characters listed above.
			FirebaseControl.SetTargetingData(userGroup, userData);
		}
	}

	/// <summary>
	/// Holds the code-to-URL table built from storage and wraps the CDN loaders so callers can pass
	/// a numeric code where a URL is expected.
	/// </summary>
	public static class URLsControl
	{
		/// <summary>
		/// Find returns null while IsOpened is false; Open and Close also set IsDone to false.
		/// </summary>
		public static bool IsOpened { get; private set; }
		public static bool IsDone { get; private set; }

		/// <summary>
		/// Map looks up records by numeric code. UrlMap goes the other way, from URL string to
		/// record, and GetFileSize uses it for plain URLs.
		/// </summary>
		public static System.Collections.Generic.Dictionary<long, URLsControl.Data> Map { get; private set; }
		public static System.Collections.Generic.Dictionary<string, URLsControl.Data> UrlMap { get; private set; }

		/// <summary>
		/// Only the first location is rewritten. A numeric URL becomes the stored URL, or an empty
		/// string when the code is unknown; any other text is kept as is.
		/// </summary>
		public static Ext.Unity3D.Cdn.WWWFile.Result LoadFrom_Location(Ext.Unity3D.Cdn.WWWFile.TYPE type, Ext.Unity3D.Cdn.WWWFile.Location[] locs, uint options, Ext.Unity3D.Cdn.WWWFile.ORDER order, Ext.Unity3D.Cdn.WWWFile.OnResultCallback callback)
		{
			if (locs != null && 0 < locs.Length)
			{
				locs[0].url = URLsControl.FindUrl(locs[0].url);
			}
			return Ext.Unity3D.Cdn.WWWFile.LoadFrom_Location(type, locs, options, order, callback);
		}

		public static Ext.Unity3D.Cdn.WWWFile.Result LoadFrom_File_or_Location(Ext.Unity3D.Cdn.WWWFile.TYPE type, string filePath, string version, Ext.Unity3D.Cdn.WWWFile.Location[] locs, uint options, Ext.Unity3D.Cdn.WWWFile.ORDER order, Ext.Unity3D.Cdn.WWWFile.OnResultCallback callback)
		{
			long inputCode;
			// The location list is replaced only if the first URL parses as a long and the record
			// exists with IsExist set. In that case the version argument is also overridden, and
			// CreateAuto builds fresh locations from filePath and the record. Otherwise every
			// argument passes through unchanged.
			if(locs != null && 0 < locs.Length && long.TryParse(locs[0].url, out inputCode))
			{
				var data = URLsControl.Find(inputCode);
				if (data != null && data.IsExist)
				{
					version = data.Version;
					locs = Ext.Unity3D.Cdn.WWWFile.Location.CreateAuto(filePath, data.Url, data.Version);
				}
			}
			return Ext.Unity3D.Cdn.WWWFile.LoadFrom_File_or_Location(type, filePath, version, locs, options, order, callback);
		}

		/// <summary>
		/// Same rewrite as LoadFrom_File_or_Location, with ramKey passed along unchanged for the
		/// RAM-first lookup.
		/// </summary>
		public static Ext.Unity3D.Cdn.WWWFile.Result LoadFrom_Ram_or_File_or_Location(Ext.Unity3D.Cdn.WWWFile.TYPE type, string ramKey, string filePath, string version, Ext.Unity3D.Cdn.WWWFile.Location[] locs, uint options, Ext.Unity3D.Cdn.WWWFile.ORDER order, Ext.Unity3D.Cdn.WWWFile.OnResultCallback callback)
		{
			long inputCode;
			if(locs != null && 0 < locs.Length && long.TryParse(locs[0].url, out inputCode))
			{
				var data = URLsControl.Find(inputCode);
				if (data != null && data.IsExist)
				{
					version = data.Version;
					locs = Ext.Unity3D.Cdn.WWWFile.Location.CreateAuto(filePath, data.Url, data.Version);
				}
			}
			return Ext.Unity3D.Cdn.WWWFile.LoadFrom_Ram_or_File_or_Location(type, ramKey, filePath, version, locs, options, order, callback);
		}

		/// <summary>
		/// Extension method on RawImage. When the path holds a known existing code, its URL and
		/// version are overwritten in place before loading, so the caller's DownloadPath object is
		/// changed too.
		/// </summary>
		public static Ext.Unity3D.Cdn.WWWFile.Result SetCdnTexture(this UnityEngine.UI.RawImage target, Ext.Unity3D.Cdn.WWWFile.DownloadPath path, UnityEngine.Texture2D emptyTexture = null, System.Action<bool> handleResult = null, bool autoSize = true, bool autoEnabled = true, Ext.Unity3D.Cdn.WWWManaged.OnPostProcess processing = null)
		{
			long inputCode;
			if(path != null && long.TryParse(path._UnsafeAccess_Url(), out inputCode))
			{
				var data = URLsControl.Find(inputCode);
				if (data != null && data.IsExist)
				{
					path._UnsafeAccess_SetUrl(data.Url, data.Version);
				}
			}
			return Ext.Unity3D.Cdn.WWWManaged.SetCdnTexture(target,path, emptyTexture, handleResult, autoSize, autoEnabled, processing);
		}
		public static void Open()
		{
			// Close runs first, so calling Open again discards the old table and rebuilds it from
			// storage.
			Close();

			IsOpened = true;
			IsDone = false;

			// Both dictionaries get the storage count as their initial capacity, which avoids
			// resizing while they are filled.
			Map = new System.Collections.Generic.Dictionary<long, Data>(Network.Storage.Storage<long, Network.Model.Asset.URLs>.Count);
			UrlMap = new System.Collections.Generic.Dictionary<string, URLsControl.Data>(Network.Storage.Storage<long, Network.Model.Asset.URLs>.Count);
			var iterator = Network.Storage.Storage<long, Network.Model.Asset.URLs>.First;
			while (iterator != null)
			{
				// The iterator moves on before the record is used. Map.Add throws
				// ArgumentException if a code appears twice.
				var pair = iterator.Value;
				iterator = iterator.Next;
				var data = new URLsControl.Data(pair.Value);
				Map.Add(pair.Key, data);
				// Several codes may share one URL, so UrlMap keeps the first record seen for each
				// URL and skips the rest.
				if(!UrlMap.ContainsKey(data.Url))
				{
					UrlMap.Add(data.Url, data);
				}
			}
		}

		public static void Close()
		{
			// Close sets Map to null but only resets when open; Find checks IsOpened before
			// touching Map.
			if (IsOpened)
			{
				IsOpened = false;
				IsDone = false;
				Map = null;
			}
		}

		public class Data
		{
			/// <summary>
			/// Wraps one URLs model. When isExist is false, size is set to 0 so that Size reports
			/// zero for missing assets.
			/// </summary>
			public Data (Network.Model.Asset.URLs model)
			{
				this.urls = model;
				if (!this.urls.isExist)
				{
					this.urls.size = 0;
				}
			}

			readonly Network.Model.Asset.URLs urls;

			public long Code { get { return urls.code64; } }
			public string Url { get { return urls.url; } }
			public long Size { get { return urls.size; } }
			public string Version { get { return urls.version; } }
			public bool IsExist { get { return urls.isExist; } }
		}

		/// <summary>
		/// Returns null when the table is not open or the code is unknown; callers such as the
		/// loaders must check for null.
		/// </summary>
		public static URLsControl.Data Find(long code)
		{
			URLsControl.Data data;
			if(IsOpened && Map.TryGetValue(code, out data))
			{
				return data;
			}
			return null;
		}
		
		/// <summary>
		/// urlがコード形式だった場合に、置き換えて返す
		/// </summary>
		public static string FindUrl(string url)
		{
			// Worked cases: a numeric string with a record becomes its URL, a numeric string
			// without one becomes an empty string, and a non-numeric URL is returned unchanged.
			long code;
			if (long.TryParse(url, out code))
			{
				var data = URLsControl.Find(code);
				if(data != null) url = data.Url;else url = string.Empty;
			}
			return url;
		}

		/// <summary>
		/// Adds up download sizes, counting each asset code once. A numeric path is looked up in
		/// Map, and a path containing "http" is looked up in UrlMap and turned into its code. For
		/// example, code 7 (size 100), the URL of code 7, and code 7 again give 100. Any other path
		/// adds nothing, and Open must have run first so that Map and UrlMap exist.
		/// </summary>
		public static long GetFileSize(System.Collections.Generic.List<Ext.Unity3D.Cdn.WWWFile.DownloadPath> list)
		{
			long result = 0;
			var codeMap = new System.Collections.Generic.Dictionary<long, int>();
			foreach (var dPath in list)
			{
				long code;
				if (long.TryParse(Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.Url(dPath), out code))
				{
					int index;
					if (!codeMap.TryGetValue(code, out index))
					{
						URLsControl.Data data;
						if (URLsControl.Map.TryGetValue(code, out data))
						{
							result += data.Size;
						}
						// The code is recorded even when Map has no entry for it, so a repeated
						// unknown code is skipped without another lookup.
						codeMap.Add(code, 1);
					}
				}
				else if (Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.Url(dPath).Contains("http"))
				{
					URLsControl.Data data;
					if(URLsControl.UrlMap.TryGetValue(Ext.Unity3D.Cdn.WWWFile_DownloadPathExternalInterface.Url(dPath), out data))
					{
						code = data.Code;
						int index;
						if (!codeMap.TryGetValue(code, out index))
						{
							result += data.Size;
							codeMap.Add(code, 1);
						}
					}
					else
					{
					}
					// 手入力されたアセットだと、ファイルサイズはサーバーにないことが多いので、足さないことにしました。 # 111169
				}
				else
				{
				}
			}
			// Sum of the sizes of each distinct known code; an empty list gives 0.
			return result;
		}
	}
}
