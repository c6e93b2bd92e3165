/*
 * Wraps the Unity IAP store listener in a lazily created singleton that is driven through static
 * methods. The order is Open, then PushSku per product, then InAppInitialize, then StartPurchase.
 * The store reports each payment to ProcessPurchase, which saves it as the single pending product
 * and answers Pending. ProcessPurchaseComplete then sends the receipt to the game server through
 * the caller's request callback and confirms the purchase with the store only on Success. It
 * reports a Result to the close callback. A payment arriving while no purchase runs waits for
 * StartIncompletePurchase.
 */
using System;
using System.Collections;
using UnityEngine.Purchasing;
using Ext.Debugging;
using UnityEngine;

using System.Collections.Generic;
using Ext.Async;
using Ext.Unity3D;
using Ext.String;

public class SSP : IStoreListener
{
    /// <summary>
    /// Holds a product id and its local price, pushed before initialization. OnInitialized copies
    /// the price into PriceInfo.LocalPrice.
    /// </summary>
    public class AddProductInfo
    {
        public string sku;
        public double price;
        public AddProductInfo(string s, double p)
        {
            sku = s;
            price = p;
        }
    }

    // 미완료 결제가 있다면, 완료처리를 하고 싶으시면 무조건 Pending 처리해주세요.
    // Pending 처리된 상품을 받는 시점: OnInitialized
    [System.Serializable]
    public class PendingProductInfo
    {
        public class Info
        {
            public string sku;
            public string transactionID;
            public string receipt;

            public Info(string s, string t, string r)
            {
                sku = s;
                transactionID = t;
                receipt = r;
            }

            public bool IsSameProduct(string s, string t, string r)
            {
                return sku == s
                    && transactionID == t
                    && receipt == r;
            }
        }

        /// <summary>
        /// Holds at most one purchase. Both save overloads log and refuse a second entry, and
        /// RemoveInfo clears the entry only when the sku, transaction id and receipt all match.
        /// </summary>
        public Info pendingProduct = null;

        public PendingProductInfo()
        {
        }

        public void SavePendingInfo(Info info)
        {
            if (pendingProduct != null)
            {
                DebugX.LogError("이미 저장한 상품이 있습니다. 호출 로직을 수정해주세요.");
                return;
            }
            pendingProduct = info;
        }

        /// <summary>
        /// Returns true only when the slot was empty and the new info was stored.
        /// </summary>
        public bool SavePendingInfo(string s, string t, string r)
        {
            bool isSave = false;

            if (pendingProduct != null)
            {
                DebugX.LogError("이미 저장한 상품이 있습니다. 호출 로직을 수정해주세요.");
            }
            else
            {
                pendingProduct = new Info(s, t, r);
                isSave = true;
            }
            return isSave;
        }

        /// <summary>
        /// Returns false, keeping the entry, when nothing is stored or when any of the three
        /// strings differs from the stored ones.
        /// </summary>
        public bool RemoveInfo(string s, string t, string r)
        {
            bool isRemove = false;

            if (pendingProduct == null)
            {
                DebugX.LogError("저장한 상품이 없습니다. 호출 로직을 수정해주세요.");
            }
            else if (pendingProduct.IsSameProduct(s, t, r))
            {
                pendingProduct = null;
                isRemove = true;
            }
            else
            {
                DebugX.LogError("저장된 상품과 다른 상품입니다.. 호출 로직을 수정해주세요. \nSKU:{0}-TransactionID:{1}-Receipt:{2}/SKU:{3}-TransactionID:{4}-Receipt:{5}",
                    pendingProduct.sku, pendingProduct.transactionID, pendingProduct.receipt, s, t, r);
            }
            return isRemove;
        }

    }

    public class PriceInfo
    {
        public string Sku;                          // 상품 SKU
        public string CurrencyString;               // 화명명+가격
        public string LocalizedAmount;              // 실제구매 금액
        public string Symbol;                       // 화폐기호
        public double Amount;                       // 구매금액
        public double LocalPrice;                   // 로컬 결제 금액
        public string ISOCurrencyCode;              // 결제 화폐 타입

        /// <summary>
        /// The decimal store price becomes a double in Amount. LocalizedAmount is the currency
        /// string with the Symbol text removed, so if Symbol is "$" then "$0.99" gives "0.99".
        /// </summary>
        public PriceInfo(string productId, string currencyString, decimal amount, double localPrice, string isoCurrencyCode)
        {
            Sku = productId;
            CurrencyString = currencyString;
            Amount = (double)amount;
            Symbol = currencyString.ToCurrenySymbol();
            LocalizedAmount = currencyString.Replace(Symbol, string.Empty);
            LocalPrice = localPrice;
            ISOCurrencyCode = isoCurrencyCode;
        }

        public override string ToString()
        {

            // Serializes the public fields as indented JSON for logging.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
    }

    /// <summary>
    /// Passed to the close callback. Only ProcessPurchaseComplete fills the last four fields.
    /// </summary>
    public struct Result
    {
        public bool incompletePurchase;
        public int gameServerRespondeCode;
        public ResultState state;
        public StoreSpecificPurchaseErrorCode storeSpecificPurchaseErrorCode;
        public string errorMsg;
        public object extraArgs;

        public string transactionId;//Transaction Id
        public string skuDetail;//Sku detail
        public string purchaseData;//Original JSON
        public string dataSignature; //signature for the JSON

        public Result(
            bool incompletePurchase,
            int gameServerRespondeCode,
            ResultState state,
            StoreSpecificPurchaseErrorCode sspe,
            string errorMsg,
            object extraArgs,
            string transactionId = "",
            string skuDetail = "",
            string purchaseData = "",
            string dataSignature = "")
        {
            this.incompletePurchase = incompletePurchase;
            this.gameServerRespondeCode = gameServerRespondeCode;
            this.state = state;
            this.storeSpecificPurchaseErrorCode = sspe;
            this.errorMsg = errorMsg;
            this.extraArgs = extraArgs;

            this.transactionId = transactionId;
            this.skuDetail = skuDetail;
            this.purchaseData = purchaseData;
            this.dataSignature = dataSignature;
        }

        /// <summary>
        /// Maps the game server's answer to a ResultState and records its code;
        /// UnknownProductExcept becomes Fail_GameServer_IapSystemExcept. Every Response member has
        /// a case, so the throw is reached only for values outside the enum.
        /// </summary>
        public void SetResponse(Response response, int responseCode)
        {
            gameServerRespondeCode = responseCode;
            switch (response)
            {
                case Response.Success:
                    state = ResultState.Success;
                    break;
                case Response.DuplicateExcept:
                    state = ResultState.Fail_GameServer_Duplicated;
                    break;
                case Response.ExceededNumberOfPurchases:
                    state = ResultState.Fail_GameServer_ExceededNumberOfPurchases;
                    break;
                case Response.NetworkExcept:
                    state = ResultState.Fail_GameServer_NetworkExcept;
                    break;
                case Response.InvalidPurchaseExcept:
                    state = ResultState.Fail_GameServer_InvalidPurchaseExcept;
                    break;
                case Response.UnknownProductExcept:
                    state = ResultState.Fail_GameServer_IapSystemExcept;
                    break;
                default:
                    throw new System.Exception("SSP_UNKNOWN_RESPONSE:" + response + ", RESPONSE_CODE:" + gameServerRespondeCode);
            }
        }

        public override string ToString()
        {
            return string.Format("{{INCOMP:{0}, RESP:{1}, STATE:{2}, STORE_ERROR:{3}, STORE_MSG:{4}, EXTRA:{5}}}", incompletePurchase, gameServerRespondeCode, state, storeSpecificPurchaseErrorCode, errorMsg, extraArgs);
        }
    }

    public enum ResultState
    {
        Success,//성공
        Canceled,// google/apple inbox activity return result cancel
        Fail,//실패
        Fail_ReceiptDecodeError,//구매내역 Json decode 실패 
        Fail_INAPP_Error,//인앱러오류
        Fail_GameServer_Duplicated,//게임서버처리: 중복구매(이미 Inbox로 처리된 구매)
        Fail_GameServer_NetworkExcept,//게임서버처리: 네트워크오류로 실패 
        Fail_GameServer_InvalidPurchaseExcept,//게임서버처리: 실패 (구글 Play스토어에서 Invalid Purchase라고 판단되는경우)
        Fail_GameServer_IapSystemExcept,//게임서버처리: 실패 (애플에서 영수증을 보내줬지만, 승인처리된 내역이 없다고 판단되는 경우)
        Fail_GameServer_ExceededNumberOfPurchases,//게임서버처리: 해당 상품의 구매횟수를 초과하여 구매할 수 없습니다.
    }

    /// <summary>
    /// The answer the game server gives through OnResponseFromGameServerCallback; SetResponse
    /// translates it.
    /// </summary>
    public enum Response
    {
        Success,
        NetworkExcept,
        InvalidPurchaseExcept,
        DuplicateExcept,
        ExceededNumberOfPurchases,
        UnknownProductExcept,
    }

    private static SSP _instace;
    /// <summary>
    /// Created on first access; this same object is the listener handed to
    /// UnityPurchasing.Initialize.
    /// </summary>
    private static SSP Instance { get { if (_instace == null) { _instace = new SSP(); } return _instace; } }

    /// <summary>
    /// A HashSet of references does not compare sku strings, so PushSku scans it to keep one entry
    /// per sku.
    /// </summary>
    private HashSet<AddProductInfo> SkuList; // 인앱 상품 목록
    private Dictionary<string, PriceInfo> PriceMap;      // 상품별 가격 정보
    private PendingProductInfo pendingInfo = new PendingProductInfo();

    // google only method
    private Dictionary<string, string> googleSKUDetailInfo = null;    //product join json data (sku: google sku/override)

    private IStoreController mController = null;

    // apple  only
    private IAppleExtensions m_AppleExtensions;
    // google/amazon only
    private ITransactionHistoryExtensions m_TransactionHistoryExtensions;

    // ssp system
    private bool isOpen;
    /// <summary>
    /// Always false in the editor. It needs a completed OnInitialized and an Open call that has not
    /// been followed by Close.
    /// </summary>
    public static bool IsAvailable { get { return Instance.mController != null && Application.isEditor == false && IsOpened; } }
    public static bool IsOpened { get { return Instance.isOpen; } }
    public static bool IsRunning { get; private set; }
    /// <summary>
    /// True while a store purchase is saved but not yet completed with the game server.
    /// </summary>
    public static bool IsUncompletedProduct { get { return Instance.pendingInfo.pendingProduct != null; } }

    /// <summary>
    /// Must run before PushSku and InAppInitialize, which use the collections created here; it also
    /// clears both callbacks. Repeated calls keep existing entries.
    /// </summary>
    public static void Open()
    {
        if (Instance.SkuList == null)
        {
            Instance.SkuList = new HashSet<AddProductInfo>();
        }
        if (Instance.PriceMap == null)
        {
            Instance.PriceMap = new Dictionary<string, PriceInfo>();
        }
        Instance.mServerRequestCallback = null;
        Instance.mCloseCallback = null;
        Instance.isOpen = true;
    }

    public static void Close()
    {
        Instance.isOpen = false; 
        IsRunning = false;
    }

    /// <summary>
    /// The first price pushed for a sku wins; later calls with the same sku are ignored.
    /// </summary>
    public static void PushSku(string sku, double price)
    {
        foreach (var item in Instance.SkuList)
        {
            if (item.sku == sku) { return; }
        }
        Instance.SkuList.Add(new AddProductInfo(sku, price));
    }

    /// <summary>
    /// Logs and returns null when the sku was never pushed.
    /// </summary>
    public static AddProductInfo GetLocalPrice(string sku)
    {
        foreach (var item in Instance.SkuList)
        {
            if (item.sku == sku)
            {
                return item;
            }
        }
        DebugX.LogError("로컬 가격 정보 없음");
        return null;
    }

    /// <summary>
    /// Returns null when the store did not list the sku as purchasable or initialization has not
    /// finished.
    /// </summary>
    public static PriceInfo GetPrice(string sku)
    {
        PriceInfo priceInfo = null;
        if (Instance.PriceMap != null && Instance.PriceMap.TryGetValue(sku, out priceInfo))
        {
        }
        return priceInfo;
    }

    private static Action<bool> initializeCallback = (a) => { };
    /// <summary>
    /// Registers every pushed sku as a consumable and starts asynchronous initialization. The
    /// outcome arrives in OnInitialized or OnInitializeFailed, which call the saved callback with
    /// false on success and true on failure. When already available, the callback gets false at
    /// once and nothing restarts. The timer argument is not used.
    /// </summary>
    public static void InAppInitialize(float timer, Action<bool> callback)
    {
        // 이미 초기화 되어 있다면?
        if (IsAvailable)
        {
            DebugX.LogWarning("SSP_ALREADY_INITIALIZED");
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        // 판매 상품 리스트 구성
        List<string> pid = new List<string>(Instance.SkuList.Count);
        foreach (var item in Instance.SkuList)
        {
            pid.Add(item.sku);
        }

        // 초기화 시작
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        // Remembered so that OnInitialized fetches the Google Play product JSON only on Android
        // builds targeting that store.
        Instance.mIsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.appStore == AppStore.GooglePlay;

        for (int i = 0; i < pid.Count; i++)
        {
            builder.AddProduct(pid[i], ProductType.Consumable);
        }
        initializeCallback = callback;
        UnityPurchasing.Initialize(Instance, builder);
    }

    public delegate void OnRequestToGameServerCallback(string sku, string purchaseData, object extraArgs, OnResponseFromGameServerCallback responseCallback);
    public delegate void OnResponseFromGameServerCallback(Response response, int responseCode);

    /// <summary>
    /// Fails at once through closeCallback when the store is unavailable. Otherwise the state is
    /// reset, IsRunning is set and the store purchase flow begins. The outcome comes back later
    /// through ProcessPurchase or OnPurchaseFailed, not from this call.
    /// </summary>
    public static void StartPurchase(string sku, string storeAuthToken, object extraArgs, OnRequestToGameServerCallback requestCallback, OnCloseCallback closeCallback)
    {
        if (IsAvailable == false)
        {
            if (closeCallback != null)
            {
                closeCallback(new Result(false, -1, ResultState.Fail, StoreSpecificPurchaseErrorCode.Unknown, string.Empty, extraArgs));
            }
            return;
        }

        // Resets the callbacks and the kept server response before the new callbacks are stored.
        Instance.InitVariable();

        IsRunning = true;

        Instance.mServerRequestCallback = requestCallback;
        Instance.mCloseCallback = closeCallback;

        Instance.mController.InitiatePurchase(Instance.mController.products.WithID(sku), storeAuthToken);
    }

    public delegate void OnCloseCallback(Result result);
    /// <summary>
    /// Resumes a purchase the store delivered while IsRunning was false. It sends the saved sku,
    /// transaction id and receipt to the game server just as ProcessPurchase would have.
    /// </summary>
    public static void StartIncompletePurchase(object extraArgs, OnRequestToGameServerCallback requestCallback, OnCloseCallback closeCallback)
    {
        if (IsAvailable == false)
        {
            if (closeCallback != null)
            {
                closeCallback(new Result(true, -1, ResultState.Fail,StoreSpecificPurchaseErrorCode.Unknown, string.Empty, extraArgs));
            }
            return;
        }

        if (IsUncompletedProduct == false)
        {
            DebugX.LogError("Pending 처리된 아이템이 없습니다. 호출 로직을 수정해주세요.");
            if (closeCallback != null)
            {
                closeCallback(new Result(true, -1, ResultState.Fail, StoreSpecificPurchaseErrorCode.Unknown, string.Empty, extraArgs));
            }
            return;
        }

        Instance.mServerRequestCallback = requestCallback;
        Instance.mCloseCallback = closeCallback;

        IsRunning = true;

        CoroutineTaskManager.AddTask(Instance.ProcessPurchaseComplete(
            Instance.pendingInfo.pendingProduct.sku,
            Instance.pendingInfo.pendingProduct.transactionID,
            Instance.pendingInfo.pendingProduct.receipt));
    }

    private void InitVariable()
    {
        mServerRequestCallback = null;
        mCloseCallback = null;
        keepServerResponse = Response.UnknownProductExcept;
        keepServerResponseCode = -1;
        IsRunning = false;
    }

    //product kso detail get function : sku input, unallowed category or not exist skus return string.Empty
    private string GetSKUDetail(string SKU)
    {
        if (googleSKUDetailInfo != null && googleSKUDetailInfo.ContainsKey(SKU))
            return googleSKUDetailInfo[SKU];

        return string.Empty;
    }

    #region IStoreListener
    // IStoreListener Method
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Storing the controller here is what lets IsAvailable turn true.
        mController = controller;

        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_TransactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();
        // Deferred Apple purchases are routed to OnDeferred, which takes no action.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        if(Instance.mIsGooglePlayStoreSelected)
            Instance.googleSKUDetailInfo = extensions.GetExtension<IGooglePlayStoreExtensions>().GetProductJSONDictionary();

        // Only purchasable products enter PriceMap, each paired with the local price from PushSku.
        foreach (var product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                double local = SSP.GetLocalPrice(product.definition.id).price;
                PriceInfo priceInfo = new PriceInfo(product.definition.id, product.metadata.localizedPriceString, product.metadata.localizedPrice, local, product.metadata.isoCurrencyCode);
                Instance.PriceMap.Add(product.definition.id, priceInfo);
            }
            else
            {
                // 사용 가능하지 않은 상품은 제외
            }
        }

        // Passing false tells the InAppInitialize callback that setup succeeded.
        if (initializeCallback != null)
        {
            initializeCallback(false);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        switch (error)
        {
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                break;
            case InitializationFailureReason.AppNotKnown:
                // Is your AppId present in the MonoBehaviour?
                DebugX.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
        }
        // Every failure reason ends with the callback receiving true; only AppNotKnown logs.
        if (initializeCallback != null)
        {
            initializeCallback(true);
        }
    }

    /// <summary>
    /// The store calls this for each completed payment. The purchase is saved as pending and
    /// Pending is always returned, so the store finalizes it only when ConfirmPendingPurchase runs.
    /// If an entry already exists, this one is not saved, but it is still processed when a purchase
    /// is running.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string sku = e.purchasedProduct.definition.id;
        string transactionID = e.purchasedProduct.transactionID;
        string receipt = e.purchasedProduct.receipt;

        Instance.pendingInfo.SavePendingInfo(new PendingProductInfo.Info(sku, transactionID, receipt));

        // With no purchase running, the entry stays saved for StartIncompletePurchase.
        if (IsRunning == false)
        {
            // 게임서버넘길 준비는 마쳤지만 아직은 주문 진행중이 아닙니다.
        }
        else
        {
            // 스토어에서 구매(결제)성공했습니다. 게임서버에 넘길 준비 
            CoroutineTaskManager.AddTask(Instance.ProcessPurchaseComplete(sku, transactionID, receipt));
        }
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Parses the receipt and waits for the game server. Then, in order, it confirms on success,
    /// removes the pending entry, tracks revenue and reports to the close callback.
    /// </summary>
    IEnumerator ProcessPurchaseComplete(string sku, string transactionID, string receipt)
    {
        // 인앱결제 결과를 리턴해야 합니다.
        Result ret = new Result(false, -1, ResultState.Canceled, StoreSpecificPurchaseErrorCode.Unknown, string.Empty, null);

        // 게임서버에 전송할 Signature 및 Purchase Data를 파싱합니다.
        string purchaseData = string.Empty;
        string signature = string.Empty;

        // The receipt is a JSON wrapper whose Payload holds the store's own data. On Android that
        // payload is itself JSON, carrying the purchase json and its signature.
        var wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
        if (wrapper != null)
        {
            var store = (string)wrapper["Store"];
            purchaseData = (string)wrapper["Payload"];

            if (Application.platform == RuntimePlatform.Android)
            {
                var decode = (Dictionary<string, object>)MiniJson.JsonDecode(purchaseData);
                purchaseData = (string)decode["json"];
                signature = (string)decode["signature"];
            }
        }
        else
        {
            DebugX.LogError("ProcessPurchaseComplete. but json decode error!! receipt:{0}", receipt);
            ret.state = ResultState.Fail_ReceiptDecodeError;
        }

        //sku detail keeping for finish or stacking to database
        string transactionId = transactionID;
        string skuDetail = GetSKUDetail(sku);

        // 게임서버에 Signature 및 Purchase Data를 전달하여 검증을 요청합니다.
        string dataSignature = signature;

        // Suspends until the request callback runs its response delegate; the answer is then read
        // back from the keepServerResponse fields.
        yield return SendReceiptToServer(sku, purchaseData, null);

        ret.SetResponse(keepServerResponse, keepServerResponseCode);

        ret.transactionId = transactionId;
        ret.skuDetail = skuDetail;
        ret.purchaseData = purchaseData;
        ret.dataSignature = dataSignature;

        // Only a Success answer confirms the purchase with the store. Any other answer leaves it
        // pending there, although the local pending entry is still removed below.
        if (ret.state == ResultState.Success)
        {
            mController.ConfirmPendingPurchase(mController.products.WithID(sku));
        }

        pendingInfo.RemoveInfo(sku, transactionId, receipt);

        // Revenue is tracked only for skus in PriceMap, using the store's amount and currency
        // code.
        var _info = GetPrice(sku);
        
        if (_info != null)
        {
            Quaretra.TrackingControl.TrackEvent(ADJUST_TOKEN.INGAME_REVENUE, _info.Amount, _info.ISOCurrencyCode);
            Quaretra.TrackingControl.TrackEvent(ADJUST_TOKEN.PU, 0, string.Empty);
        }

        // IsRunning is cleared before the close callback runs, so that callback may start another
        // purchase.
        IsRunning = false;
        if (mCloseCallback != null)
        {
            mCloseCallback(ret);
        }
    }

    /// <summary>
    /// Iterators cannot take out parameters, so the answer is passed back through instance fields.
    /// The lambda handed to the request callback clears isWait, and the loop yields one frame at a
    /// time until then.
    /// </summary>
    static IEnumerator SendReceiptToServer(string sku, string purchaseData, object extraArgs)
    {
        bool isWait = true;

        Response response = Response.Success;
        int responseCode = -1;
        if (Instance.mServerRequestCallback != null)
        {
            Instance.mServerRequestCallback(
                sku,
                purchaseData,
                extraArgs,
                (Response setResponse, int setResponseCode) =>
                {
                    isWait = false;
                    response = setResponse;
                    responseCode = setResponseCode;
                });
        }
        else
        {
            DebugX.LogError("mServerRequestCallback is null!!!");
        }
        while (isWait)
        {
            yield return null;
        }
        Instance.keepServerResponse = response;
        Instance.keepServerResponseCode = responseCode;
    }

    /// <summary>
    /// Holds the last game-server answer; InitVariable resets it before each StartPurchase.
    /// </summary>
    Response keepServerResponse = Response.UnknownProductExcept;
    int keepServerResponseCode = -1;

    /// <summary>
    /// Only UserCancelled becomes Canceled; every other reason reports Fail_INAPP_Error. The store
    /// error code and message come from the transaction history extension when it exists. The
    /// pending entry is left untouched.
    /// </summary>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        ResultState state = ResultState.Fail_INAPP_Error;
        switch (r)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                break;
            case PurchaseFailureReason.ProductUnavailable:
                break;
            case PurchaseFailureReason.SignatureInvalid:
                break;
            case PurchaseFailureReason.UserCancelled:
                state = ResultState.Canceled;
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                break;
            default:
                break;
        }

        string msg = string.Empty;
        StoreSpecificPurchaseErrorCode spe = StoreSpecificPurchaseErrorCode.Unknown;
        if (m_TransactionHistoryExtensions != null)
        {
            spe = m_TransactionHistoryExtensions.GetLastStoreSpecificPurchaseErrorCode();
            if (m_TransactionHistoryExtensions.GetLastPurchaseFailureDescription() != null)
            {
                msg = m_TransactionHistoryExtensions.GetLastPurchaseFailureDescription().message;
            }
        }
        IsRunning = false;
        SSP.Result result = new SSP.Result(false, -1, state, spe, msg, null);
        if (mCloseCallback != null)
        {
            mCloseCallback(result);
        }
    }
    #endregion

    #region Apple special function
    private void OnDeferred(Product item)
    {
        // Purchase deferred; dialog & Apple ID required
    }
    #endregion

    /// <summary>
    /// These start as no-op delegates, but Open and InitVariable set both to null, which is why
    /// every call site checks for null.
    /// </summary>
    private OnRequestToGameServerCallback mServerRequestCallback = (string a, string b, object c, OnResponseFromGameServerCallback d) => { };
    private OnCloseCallback mCloseCallback = (Result a) => { };

    #region google only variable & function
    private bool mIsGooglePlayStoreSelected = false;
    #endregion
}
