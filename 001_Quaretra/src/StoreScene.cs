/*
 * Runs the in-game store screen. It preloads product images, connects the store view's tab, detail
 * and buy events to handlers, and walks a fixed start-up chain before the view appears. On layout
 * it fetches the purchase event data once per process (guarded by a static flag), then runs
 * InitData, RequestLimitedItemData, SetStateMembership and SetStateMain in turn, each continuing
 * from the previous step's callback. SetItems draws each tab by turning wrapper and StoreControl
 * product lists into per-cell parameter objects through the Get...Params helpers. Each buy handler
 * reads the cell index from the clicked object's name, preloads the image, opens the shared
 * confirm popup, calls the matching StoreControl purchase and routes the response code to a result
 * popup.
 */
using System;
using System.Collections.Generic;

using Ext.Event;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using UnityEngine;
using Quaretra.Network;
using Quaretra.Network.Model.Entity;
using Mina.Wrapper;

namespace Quaretra
{
	/// <summary>
	/// A Scene subclass that drives the store view through the lifecycle hooks OnPreload, OnOpen,
	/// OnLayout, OnUpdate, OnBack and OnClose.
	/// </summary>
	public class StoreScene : Scene 
	{
	    /// <summary>
	    /// Assigned in OnOpen by casting the scene's view component. It stays null before that,
	    /// which is why the broadcast handlers for the mark and free item check it.
	    /// </summary>
	    private StoreView sceneView;

	    /// <summary>
	    /// Tab title strings are filled from locale lookups in SetStateMain and read by
	    /// SetSceneTitle. Until SetStateMain runs they are null, so a SetSceneTitle call made
	    /// earlier in start-up passes null for the chosen tab.
	    /// </summary>
	    protected string sceneTitleText;
	    protected string sceneRecommendText;
	    protected string sceneDiamondText;
	    protected string sceneRubyText;
	    protected string sceneRhythmPointText;
	    protected string sceneCardPackText;
	    protected string sceneHeadphoneText;

	    /// <summary>
	    /// Static, so it outlives a single visit to the scene. It turns true only when
	    /// GetPurchaseEvent answers 1000. Any other answer leaves it false, so the next OnLayout
	    /// asks again, and InitData is not reached in that pass.
	    /// </summary>
	    public static bool isRequestPurchaseEvent = false;

        /// <summary>
        /// The scene moves through these states in declaration order during start-up:
        /// RequestLimited in RequestLimitedItemData, Membership in SetStateMembership, and Main in
        /// SetStateMain.
        /// </summary>
        public enum StateType
        {
            RequestLimited = 0,
            Membership,
            Main,
        }
        
	    /// <summary>
	    /// Values double as indexes into sceneView.Menus. SetItems uses (int)TYPE.Diamond and the
	    /// others, SetStateMain labels Menus[0] to Menus[5] in this same order, and OnUpdate reads
	    /// Menus[0] for Recommend. Reordering the members would point tabs at the wrong menus.
	    /// </summary>
	    public enum TYPE
        {
            Recommend = 0,
            Diamond,
            Ruby,
            RhythmPoint,
            CardPack,
            Headphone,
	    }

        private List<StoreItem> Items;

	    /// <summary>
	    /// Queues every displayed product image under the "Store" group, then loads that whole
	    /// group before handing control back through callback. The scene therefore opens with the
	    /// images already available. Null list entries are skipped in each loop.
	    /// </summary>
	    protected override void OnPreload(System.Action callback)
	    {
            // 최초 진입
            ServerNoticeControl.StopServerNotice();

            // 다른 화면으로 이동할 때까지 유지되어야 하므로, 이곳에서 구한 현재 시간을 이용한다.
            DateTime now = TimeControl.CurrentTime;
	        // Recommend products always queue their image. Each of the other lists below, except
	        // Diamond, does the same with its own wrapper.
	        for (int index = 0; index < RecommendStoreDataWrapper.DisplayList.Count; index++)
	        {
	            RecommendStoreDataWrapper.Data item = RecommendStoreDataWrapper.DisplayList[index];
                if(item == null)
                    continue;

                PreloadControl.AddDownloadPath("Store", item.ProductImagePath);
	        }

	        // Diamond products are the one list with a time-based choice. An item that is in an
	        // event period is only queued if one of its events is valid at the captured moment.
	        // Otherwise the item's regular image is queued.
	        for (int index = 0; index < DiamondStoreDataWrapper.DisplayList.Count; index++)
	        {
	            DiamondStoreDataWrapper.Data item = DiamondStoreDataWrapper.DisplayList[index];
	            if (item == null)
	                continue;

                // 지금 시간을 확인 후 이벤트 항목을 표시할 지 확인 한다. 
                bool isEvent = item.IsEvent(now);

                // 현재 기간상 준비된 이벤트 항목이 있으면, 이벤트 항목으로 표시한다.
                if (isEvent)
                {
                    DiamondStoreEventDataWrapper.Data[] events = item.Events;
                    if (events != null)
                    {
                        // Only the first event that is valid at now counts. The break stops the
                        // scan so at most one path is queued per item.
                        for (int i = 0; i < events.Length; i++)
                        {
                            DiamondStoreEventDataWrapper.Data e = events[i];

                            if (e.IsValid(now))
                            {
                                if (e.ProductImagePath != null)
                                    PreloadControl.AddDownloadPath("Store", item.ProductImagePath);

                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Not in an event period, so the regular product image is queued
                    // unconditionally.
                    PreloadControl.AddDownloadPath("Store", item.ProductImagePath);
                }
	        }

	        for (int index = 0; index < RhythmPointStoreDataWrapper.DisplayList.Count; index++)
	        {
	            RhythmPointStoreDataWrapper.Data item = RhythmPointStoreDataWrapper.DisplayList[index];
	            if (item == null)
	                continue;

                PreloadControl.AddDownloadPath("Store", item.ProductImagePath);
            }

	        for (int index = 0; index < HeadphoneStoreDataWrapper.DisplayList.Count; index++)
	        {
	            HeadphoneStoreDataWrapper.Data item = HeadphoneStoreDataWrapper.DisplayList[index];
	            if (item == null)
	                continue;

                PreloadControl.AddDownloadPath("Store", item.ProductImagePath);
            }

	        for (int index = 0; index < CardStoreDataWrapper.DisplayList.Count; index++)
	        {
	            CardStoreDataWrapper.Data item = CardStoreDataWrapper.DisplayList[index];
	            if (item == null)
	                continue;

                PreloadControl.AddDownloadPath("Store", item.ProductImagePath);
            }

	        for (int index = 0; index < RubyStoreDataWrapper.DisplayList.Count; index++)
	        {
	            RubyStoreDataWrapper.Data item = RubyStoreDataWrapper.DisplayList[index];
	            if (item == null)
	                continue;

                PreloadControl.AddDownloadPath("Store", item.ProductImagePath);
            }

            // The callback runs after the whole "Store" group finishes loading. A null callback is
            // tolerated, so the preload still happens without a continuation.
            PreloadControl.PreloadTexture("Store", () =>
            {
                if (null != callback)
                    callback();
            });
        }

	    /// <summary>
	    /// Sets up the view once per opening. It plays the main BGM, binds every view and sub-view
	    /// event, and registers broadcast listeners. It then hides the view so nothing shows until
	    /// the membership step in SetStateMembership calls Show.
	    /// </summary>
	    protected override void OnOpen() 
	    {
	        Capabilities.Add("topView", null);

            BgmPlayer.PlaySingle(AssetPathControl.BGM_MAIN, true, 0.7f, true, true);

	        // Explicit cast, so a scene view component of another type throws InvalidCastException
	        // here before any event is bound.
	        sceneView = (StoreView)SceneViewComponent;

            sceneView.BindEvent(StoreView.EVENT.OpenOfferwall, (evt, arg) => { OnOpenOfferwall(); });
            sceneView.BindEvent(StoreView.EVENT.Probability, (evt, arg) => { OnProbability(); });
            sceneView.BindEvent(StoreView.EVENT.Transaction, (evt, arg) => { OnTransaction(); });
            
            sceneView.BindEvent(StoreView.EVENT.TabRecommend, (evt, arg) => { OnTabRecommend(); });
            sceneView.BindEvent(StoreView.EVENT.TabDiamond, (evt, arg) => { OnTabDiamond(); });
            sceneView.BindEvent(StoreView.EVENT.TabRuby, (evt, arg) => { OnTabRuby(); });
            sceneView.BindEvent(StoreView.EVENT.TabRhythmPoint, (evt, arg) => { OnTabRhythmPoint(); });
            sceneView.BindEvent(StoreView.EVENT.TabCardPack, (evt, arg) => { OnTabCardPack(); });
            sceneView.BindEvent(StoreView.EVENT.TabHeadphone, (evt, arg) => { OnTabHeadphone(); });

            // Buy and detail events carry the clicked cell's GameObject. The handlers use its name
            // as the list index, so cell objects must be named with their numeric position.
            sceneView.BindEvent(StoreView.EVENT.CardDetails, (evt, arg) => { OnCardDetails((GameObject)arg); });
            sceneView.BindEvent(StoreView.EVENT.Percentage, (evt, arg) => { OnPercentage((GameObject)arg); });

            sceneView.BindEvent(StoreView.EVENT.BuyDiamondItem, (evt, arg) => { OnBuyDiamond((GameObject)arg); });
            sceneView.BindEvent(StoreView.EVENT.BuyRhythmPoint, (evt, arg) => { OnBuyRhythmPoint((GameObject)arg); });
            sceneView.BindEvent(StoreView.EVENT.BuyHeadphone, (evt, arg) => { OnBuyHeadphone((GameObject)arg); });

            sceneView.RecommendView.BindEvent(StoreRecommendView.EVENT.Buy, (evt, arg) => { OnBuyRecommend((GameObject)arg); });
            // The Detail event passes the index directly as an int rather than a GameObject, and
            // OnDetailRecommend uses it as is.
            sceneView.RecommendView.BindEvent(StoreRecommendView.EVENT.Detail, (evt, arg) => { OnDetailRecommend((int) arg); });
            sceneView.RubyView.BindEvent(StoreRubyView.EVENT.Buy, (evt, arg) => { OnBuyRuby((GameObject)arg); });
            sceneView.CardPackView.BindEvent(StoreCardPackView.EVENT.Buy, (evt, arg) => { OnBuyCardPack((GameObject)arg); });

            // 무료상품 신청중에 재접속 한 경우 표시 처리
            sceneView.SetFree();

            // Each listener added here has a matching Remove in OnClose with the same method
            // group. Adding a new channel here without removing it there would keep it attached
            // after the scene closes.
            BroadcastTunnel<string, object[]>.Add("com.quaretra.update.free", OnUpdateSetFree);
            BroadcastTunnel<string, object[]>.Add("com.quaretra.update.cardpack", OnUpdateCardPack);
            BroadcastTunnel<string, object[]>.Add("com.quaretra.update.emerald", OnUpdateEmerald);
            BroadcastTunnel<string, object[]>.Add("com.quaretra.update.mark", OnUpdateNewMark);

            // The view stays hidden through the limited-count and membership requests.
            // SetStateMembership shows it once the first tab and texts are ready.
            sceneView.Hide();

            // 리포 트래킹
            ReproControl.Track(ReproControl.Event.SceneShop);
	    }

	    /// <summary>
	    /// Undoes OnOpen: it clears the recommend NEW marks, detaches the four broadcast listeners,
	    /// and removes the view event bindings so a later opening can bind them again.
	    /// </summary>
	    protected override void OnClose() 
	    {
            // NEW표기를 끈다.
            RecommendStoreDataWrapper.HideNewMark();

            BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.mark", OnUpdateNewMark);
	        BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.free", OnUpdateSetFree);
	        BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.cardpack", OnUpdateCardPack);
	        BroadcastTunnel<string, object[]>.Remove("com.quaretra.update.emerald", OnUpdateEmerald);

            sceneView.RemoveEvent(StoreView.EVENT.OpenOfferwall);
            sceneView.RemoveEvent(StoreView.EVENT.Probability);
            sceneView.RemoveEvent(StoreView.EVENT.TabRecommend);
            sceneView.RemoveEvent(StoreView.EVENT.TabDiamond);
            sceneView.RemoveEvent(StoreView.EVENT.TabRuby);
            sceneView.RemoveEvent(StoreView.EVENT.TabRhythmPoint);
            sceneView.RemoveEvent(StoreView.EVENT.TabCardPack);
            sceneView.RemoveEvent(StoreView.EVENT.TabHeadphone);

            sceneView.RemoveEvent(StoreView.EVENT.BuyDiamondItem);
            sceneView.RemoveEvent(StoreView.EVENT.BuyRhythmPoint);
            sceneView.RemoveEvent(StoreView.EVENT.BuyHeadphone);
            
            sceneView.RemoveEvent(StoreView.EVENT.CardDetails);
            sceneView.RemoveEvent(StoreView.EVENT.Percentage);

            sceneView.RecommendView.RemoveEvent(StoreRecommendView.EVENT.Buy);
            sceneView.RecommendView.RemoveEvent(StoreRecommendView.EVENT.Detail);
            sceneView.RubyView.RemoveEvent(StoreRubyView.EVENT.Buy);
            sceneView.CardPackView.RemoveEvent(StoreCardPackView.EVENT.Buy);
        }

	    /// <summary>
	    /// Starts the data chain each time layout runs. The purchase event request is skipped once
	    /// the static flag is set, so later openings go straight to InitData.
	    /// </summary>
	    protected override void OnLayout() 
	    {
	        if (!isRequestPurchaseEvent)
            {
                StoreControl.GetPurchaseEvent(responseCode =>
                {
                    // Only response 1000 continues. Any other code stops the chain here, and the
                    // flag stays false so the request is retried on the next layout.
                    if (responseCode == 1000)
                    {
                        isRequestPurchaseEvent = true;
                        InitData();
                    }
                });
            }
            else 
            {
                InitData();
            }
	    }

	    /// <summary>
	    /// Called every frame. While the Recommend tab is active it polls Update, which rebuilds
	    /// the list only when the wrapper reports that the display list changed.
	    /// </summary>
	    protected override void OnUpdate()
	    {
	        if (sceneView.Type == StoreScene.TYPE.Recommend)
            {
                Update(sceneView.Menus[0].Items);
            }
        }

        /// <summary>
        /// Plays the cancel sound, clears NEW marks the same way OnClose does, and returns to
        /// whichever scene was open before the store, with a loading indicator active during the
        /// switch.
        /// </summary>
        protected override void OnBack() 
	    {
	        SoundFx.Play(AssetPathControl.SOUND_BUTTON_CANCEL);

	        RecommendStoreDataWrapper.HideNewMark();

	        LoadingIndicator.Active(2051);
            SetStateOpenScene(SceneControl.PrevSceneId);
        }
        
        /// <summary>
        /// First step after the purchase event data is ready. It closes the loading indicator and
        /// fade, activates the top bar, prepares the view, then hands off to
        /// RequestLimitedItemData.
        /// </summary>
        private void InitData() 
	    {
	        LoadingIndicator.Complete();
	        
	        Fade.Close();
	        TopView.Instance.Active();

	        BackgroundImage.Instance.CoverLayout();

	        // Fires the mark channel so OnUpdateNewMark, registered in OnOpen, refreshes the
	        // view's NEW badge from StoreControl.IsNewMark before the tabs are drawn.
	        BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.mark");
	        sceneView.Initialize();
            // Passes false, false, DateTime.MinValue to put the offerwall button in its off state.
            // SetStateMembership later passes the real visibility, open state and close time.
            sceneView.RefreshOfferwallButton(false, false, DateTime.MinValue);

            RequestLimitedItemData();
        }

	    /// <summary>
	    /// Refreshes limited-stock purchase counts only when the store has limited items, then
	    /// continues to SetStateMembership. Both branches converge there, so the membership step
	    /// always follows.
	    /// </summary>
	    private void RequestLimitedItemData()
	    {
            SetState(StateType.RequestLimited);

	        if (StoreControl.IsExistLimitedItem)
	        {
                LoadingIndicator.Active(96);
                // The response code is not examined, so the chain continues to the membership
                // check even if the count request fails.
                StoreControl.GetLimitedBuyCount(responsecode =>
	            {
                    LoadingIndicator.Complete();

                    SetStateMembership();
	            });
	        }
	        else
	        {
	            SetStateMembership();
	        }
	    }

        /// <summary>
        /// Opens the membership check presenter with an empty product name. In its callback it
        /// draws the starting tab, finishes the Main state and shows the view with the offerwall
        /// button configured.
        /// </summary>
        private void SetStateMembership()
	    {
            SetState(StateType.Membership);

            PresenterFactory.Open(PresenterFactory.Type.MembershipCheck, new MembershipCheckPresenter.Param { productName = string.Empty }, result =>
	        {
                // Draws the tab StoreControl.TabType remembers. This happens before SetStateMain
                // loads the title texts, so SetItems' own SetSceneTitle call sees null strings
                // here.
                SetItems(StoreControl.TabType);

                // 오퍼월
                bool visibleOfferwall = ADControl.IsADEnable(ADType.OFFER_WALL);
                bool enableOfferwall = GameEventControl.IsOpenGameEvent(GameEventType.OFFERWALL);
                DateTime closeOfferwall = GameEventControl.GetEventCloseTime(GameEventType.OFFERWALL);

                // Running SetStateMain after SetItems matters. It loads the titles and calls
                // SetSceneTitle again, which replaces the title set during SetItems with the
                // localized one.
                SetStateMain();

                sceneView.Show();
                sceneView.RefreshOfferwallButton(visibleOfferwall, enableOfferwall, closeOfferwall);
            });
        }

        /// <summary>
        /// Final start-up step. It loads the headline and tab title strings, labels the six menu
        /// buttons in both normal and selected states, applies the headline and current tab title,
        /// and restarts the server notice stopped in OnPreload.
        /// </summary>
        private void SetStateMain()
        {
            SetState(StateType.Main);
            
            // UI 텍스트 표시
            sceneTitleText = LocaleControl.GetString(20102033L);
            sceneRecommendText = LocaleControl.GetString(20102034L);
            sceneDiamondText = LocaleControl.GetString(20102035L);
            sceneRubyText = LocaleControl.GetString(20102036L);
            sceneRhythmPointText = LocaleControl.GetString(20102037L);
            sceneCardPackText = LocaleControl.GetString(20102038L);
            sceneHeadphoneText = LocaleControl.GetString(20102039L);
            
            // Menu indexes 0 to 5 follow the TYPE order Recommend, Diamond, Ruby, RhythmPoint,
            // CardPack, Headphone. Each button gets the same text for its normal and selected
            // labels.
            sceneView.Menus[0].normalText.text = LocaleControl.GetString(20404036L);
            sceneView.Menus[0].selectedText.text = LocaleControl.GetString(20404036L);
            sceneView.Menus[1].normalText.text = LocaleControl.GetString(20404037L);
            sceneView.Menus[1].selectedText.text = LocaleControl.GetString(20404037L);
            sceneView.Menus[2].normalText.text = LocaleControl.GetString(20404038L);
            sceneView.Menus[2].selectedText.text = LocaleControl.GetString(20404038L);
            sceneView.Menus[3].normalText.text = LocaleControl.GetString(20404039L);
            sceneView.Menus[3].selectedText.text = LocaleControl.GetString(20404039L);
            sceneView.Menus[4].normalText.text = LocaleControl.GetString(20404040L);
            sceneView.Menus[4].selectedText.text = LocaleControl.GetString(20404040L);
            sceneView.Menus[5].normalText.text = LocaleControl.GetString(20404041L);
            sceneView.Menus[5].selectedText.text = LocaleControl.GetString(20404041L);

	        sceneView.SetHeadline(sceneTitleText);
	        SetSceneTitle();

            // The notice stopped at the start of OnPreload resumes only now, after the store has
            // finished its start-up chain.
            ServerNoticeControl.StartServerNotice();
        }

	    /// <summary>
	    /// Broadcast handler for the mark channel. It returns quietly while sceneView is unset, and
	    /// otherwise mirrors StoreControl.IsNewMark onto the view.
	    /// </summary>
	    private void OnUpdateNewMark(object[] args = null)
	    {
	        if (sceneView == null)
	            return;

            sceneView.SetMark(StoreControl.IsNewMark);
        }

        /// <summary>
        /// Broadcast handler for the free channel. It shows the free item state again when it
        /// changes, and does nothing without a view.
        /// </summary>
        private void OnUpdateSetFree(object[] args = null)
        {
            if (sceneView == null)
                return;

            sceneView.SetFree();
        }

        /// <summary>
        /// Redraws whichever tab the view currently shows, using the same path as pressing that
        /// tab.
        /// </summary>
        private void SetCurrentItems()
        {
            SetItems(sceneView.Type);
        }

        // 추가 설명 보기
        private void OnDetailRecommend(int index)
        {
            if (RecommendStoreDataWrapper.DisplayList.Count <= index)
                return;

            RecommendStoreDataWrapper.Data data = RecommendStoreDataWrapper.DisplayList[index];
            if (data == null || string.IsNullOrEmpty(data.Description))
                return;

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            ViewControl.OpenStoreDetailPopup(data.Description, () => { });
        }

        /// <summary>
        /// Polls for recommend list changes. When the wrapper reports a change it rebuilds the
        /// display list, refreshes limited counts if any limited items exist, and then redraws the
        /// current tab. Redrawing happens in the count callback so the sold-out checks read fresh
        /// counts.
        /// </summary>
        private void Update(List<StoreItem> storeItems)
        {
            // 추천 아이템이면
            if (sceneView.Type == StoreScene.TYPE.Recommend)
            {
                if (RecommendStoreDataWrapper.IsUpdateDisplayList())
                {
                    RecommendStoreDataWrapper.UpdateDisplayList();
                    if (StoreControl.IsExistLimitedItem)
                    {
                        LoadingIndicator.Active(97);
                        StoreControl.GetLimitedBuyCount(code =>
                        {
                            LoadingIndicator.Complete();

                            SetCurrentItems();
                        });
                    }
                    else
                    {
                        SetCurrentItems();
                    }
                }
            }
        }

        /// <summary>
        /// Plays the button sound and hands the offerwall display to ADControl. Availability is
        /// already reflected on the button by RefreshOfferwallButton.
        /// </summary>
        private void OnOpenOfferwall() 
	    {
	        SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

	        ADControl.ShowOfferwall();
        }

        // 확률표시 버튼 눌렀을 때
        private void OnProbability()
        {
            OnPercentage(null);
        }

        // 거래법상 이용약관
        private void OnTransaction()
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            // The same locale key is used by OnCardDetails, so both buttons resolve to the same
            // page.
            string url = URLsControl.FindUrl(LocaleControl.GetString(39990003L));
            
            ViewControl.OpenWebBrowser(url, WebView.WebViewType.Basic);
        }

        /// <summary>
        /// Tab handlers only redraw. They are also called after purchases to refresh stock,
        /// sold-out state and prices on the affected tab.
        /// </summary>
        private void OnTabRecommend() 
	    {
	        SetItems(TYPE.Recommend);
        }

	    private void OnTabDiamond()
	    {
	        SetItems(TYPE.Diamond);
        }

        private void OnTabRuby()
        {
            SetItems(TYPE.Ruby);
        }

        private void OnTabRhythmPoint()
        {
            SetItems(TYPE.RhythmPoint);
        }

        private void OnTabCardPack() 
	    {
            SetItems(TYPE.CardPack);
        }

	    private void OnTabHeadphone()
	    {
            SetItems(TYPE.Headphone);
        }


	    // 카드팩 확률 버튼 눌렀을 때
	    private void OnCardDetails(GameObject go) 
	    {
	        SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            string url = URLsControl.FindUrl(LocaleControl.GetString(39990003L));
            ViewControl.OpenWebBrowser(url, WebView.WebViewType.Basic);
        }

	    /// <summary>
	    /// Resolves its URL from a different locale key than OnCardDetails. Probability and
	    /// Percentage events both end here.
	    /// </summary>
	    private void OnPercentage(GameObject go)
	    {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            string url = URLsControl.FindUrl(LocaleControl.GetString(39990004L));
            ViewControl.OpenWebBrowser(url, WebView.WebViewType.Basic);
        }

	    // 추천상품 선택
	    private void OnBuyRecommend(GameObject go)
	    {
	        int index = int.Parse(go.name);
	        if (RecommendStoreDataWrapper.DisplayList.Count <= index)
	            return;

	        RecommendStoreDataWrapper.Data data = RecommendStoreDataWrapper.DisplayList[index];
	        if (null == data)
	            return;

	        SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

	        LoadingIndicator.Active(1042);
	        // The small product image is loaded before the confirm popup opens, with a loading
	        // indicator covering the wait.
	        PreloadControl.PreloadTexture(data.ProductSmallImagePath, () =>
	        {
	            LoadingIndicator.Complete();

	            // For Limited items the second popup line shows the remaining count from
	            // StoreControl against TotalStock. Other sell types get an empty line.
	            string count = (data.SellType == ItemSellType.Limited) ?
	                string.Format(LocaleControl.GetString(30410034L), StoreControl.FindLimitedCount(data.Code), data.TotalStock)
                    : string.Empty;
                // The first slot is left empty and the count goes in the second. OpenStoreBuyPopup
                // copies both into its two-line message array.
                string[] messages = { string.Empty, count };

	            OpenStoreBuyPopup(StoreBuyPopup.TYPE.Recommend, data.ProductSmallImagePath, messages, extraParams =>
	            {
	                // Cash items show a store-localized symbol and price looked up by Sku.
	                // Virtual-currency items show no symbol and the price cast to int before
	                // formatting.
	                if (data.IsPayCash)
	                {
	                    StoreControl.GetLocalizedPriceString(data.Sku, data.Price, out extraParams.priceSymbol, out extraParams.price);
	                }
	                else
	                {
	                    extraParams.priceSymbol = string.Empty;
	                    extraParams.price = ((int)data.Price).ToCommaSeparatedStringI(3);
	                }

	                // The detail button hides the buy popup while the description popup is up,
	                // then shows the buy popup again when the description closes, so the purchase
	                // can still be confirmed.
	                extraParams.detailClickedCallback = (pop) =>
	                {
	                    SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

	                    pop.Hide();
	                    ViewControl.OpenStoreDetailPopup(data.Description, () =>
	                    {
	                        pop.Show();
	                    });
	                };
	            }, (pop, btn) =>
	            {
	                if (!btn.isOk)
	                    return;

	                if (data.IsPayCash)
	                {
	                    // In the editor a confirmed cash purchase stops here, so no in-app
	                    // purchase request is made.
	                    if (Application.isEditor)
	                        return;

	                    LoadingIndicator.Active(98);
	                    // The purchase-done popup plays before any result handling, and a failed
	                    // result shows the in-app result popup instead of the success steps.
	                    StoreControl.BuyRecommendCash(data, (result, responseCode, provideList, events, transactionId, skuDetail, purchaseData, dataSignature) =>
	                    {
	                        LoadingIndicator.Complete();

	                        ViewControl.PlayPurchaseDonePopup(provideList, () =>
	                        {
	                            if (result == StoreControl.IAP_RESULT.Ok)
	                            {
	                                #region Event Tracking - Store - BuyRecommendProductByInAppPurchase
	                                // The count for this product code goes up locally before the
	                                // list is rebuilt, so the redraw that follows reflects one
	                                // more purchase.
	                                AddRecommendCountMap(data);
	                                TrackingBusinessControl.SendProvideList(provideList, "Event", data.AnalyticsData, data.AnalyticsData);
	                                TrackingControl.TrackEvent("03_store", "01_recommendStore", null, null, data.AnalyticsData, 1, null, 0, null, 0);
	                                TrackingControl.TrackPurchase(data.Sku, data.AnalyticsData, data.CurrencyCode, data.AnalyticsPrice, 1, transactionId, skuDetail, purchaseData, dataSignature, TrackingControl.AdjustEvent.Recommend_Store);
	                                ReproControl.TrackPurchase(ReproControl.Event.ShopBuyRecommendedByInAppPurchaseFinished, data.Sku, data.AnalyticsPrice, data.CurrencyCode, data.AnalyticsData, string.Empty, 1);
	                                #endregion

                                    // Rebuilds the recommend display list so bought-out or expired
                                    // products are reflected before the tab is redrawn.
                                    RecommendStoreDataWrapper.UpdateDisplayList();

                                    // Membership products go through the membership check
                                    // presenter with this product's name. Other products show a
                                    // one-button notice. Both paths end by redrawing the Recommend
                                    // tab.
                                    if (data.IsMembership)
                                    {
                                        PresenterFactory.Open(PresenterFactory.Type.MembershipCheck, new MembershipCheckPresenter.Param { productName = data.ProductName }, ret =>
	                                    {
	                                        OnTabRecommend();
	                                    });
	                                }
	                                else
	                                {
	                                    ViewControl.OpenNotice1BtnPopup(6000, () =>
	                                    {
	                                        OnTabRecommend();
	                                    });
	                                }
	                            }
	                            else
	                            {
	                                ViewControl.OpenInAppPurchaseResultPopup(result, responseCode, null, null);
	                            }
	                        }, true);
	                    });
	                }
	                else
	                {
	                    LoadingIndicator.Active(99);
                        // Virtual-currency purchase. Both success and failure rebuild the list and
                        // redraw the tab before DoBuyResult shows the done and result popups.
                        StoreControl.BuyRecommend(data, (responseCode, provideList) =>
	                    {
		                    LoadingIndicator.Complete();

			                if (1000 == responseCode)
			                {
			                    #region Event Tracking - Store - BuyRecommendProduct
			                    AddRecommendCountMap(data);
			                    TrackingBusinessControl.SendProvideList(provideList, "Event", data.AnalyticsData, data.AnalyticsData);
			                    TrackingControl.TrackEvent("03_store", "01_recommendStore", null, null, data.AnalyticsData, 1, null, 0, null, 0);
	
			                    // Currency spend is recorded only for diamond and rhythm point
			                    // payment types. Any other payment type skips this extra event.
			                    switch (data.PaymentType)
			                    {
			                        case ItemCategory.PaidDiamond:
                                    case ItemCategory.FreeDiamond:
                                        TrackingControl.TrackEvent("01_economy", "05_useDiamond", "Event", "RecommendStore", "Quantity", (int)data.Price, data.AnalyticsData, (int)data.Price, null, 0);
				                        break;
                                    case ItemCategory.PaidRhythmPoint:
                                    case ItemCategory.FreeRhythmPoint:
                                        TrackingControl.TrackEvent("01_economy", "02_useRhythmPoint", "Event", "RecommendStore", "Quantity", (int)data.Price, data.AnalyticsData, (int)data.Price, null, 0);
                                        break;
			                    }

                                ReproControl.Track(ReproControl.Event.ShopBuyRecommendedByVirtualCurrencyFinished, data.Code, (long)data.PaymentType, data.AnalyticsPrice, data.AnalyticsData);
                                #endregion

                                RecommendStoreDataWrapper.UpdateDisplayList();

			                    OnTabRecommend();
			                    // Passes 1000 explicitly. This matches responseCode in this
			                    // branch, so OpenBuyResultPopup takes its 1000 case.
			                    DoBuyResult(1000, provideList, true);
                            }
			                else
			                {
			                    RecommendStoreDataWrapper.UpdateDisplayList();

			                    OnTabRecommend();
			                    DoBuyResult(responseCode, provideList, true);
                            }
                        });

	                }
	            });
	        });
	    }

        /// <summary>
        /// Counts local purchases per product code. A code seen for the first time is added at 0
        /// and then incremented, so the first purchase stores 1 and the next stores 2.
        /// </summary>
        private void AddRecommendCountMap(RecommendStoreDataWrapper.Data data)
        {
            if (StoreControl.CountMap.ContainsKey(data.Code))
            {
                StoreControl.CountMap[data.Code]++;
            }
            else
            {
                StoreControl.CountMap.Add(data.Code, 0);
                StoreControl.CountMap[data.Code]++;
            }
        }

        // 루비 선택
        private void OnBuyRuby(GameObject go)
	    {
	        int index = int.Parse(go.name);
	        if (RubyStoreDataWrapper.DisplayList.Count <= index)
	            return;

	        RubyStoreDataWrapper.Data data = StoreControl.EmeraldList[index];
	        if (null == data)
	            return;

	        SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

	        LoadingIndicator.Active(1043);
	        PreloadControl.PreloadTexture(data.ProductImagePath, () =>
	        {
	            LoadingIndicator.Complete();

	            OpenStoreBuyPopup(StoreBuyPopup.TYPE.Ruby, data.ProductImagePath, null, extraParams =>
	            {
	                extraParams.price = data.Price.ToCommaSeparatedStringI(3);
	            }, (pop, btn) =>
	            {
	                if (!btn.isOk)
	                    return;
	                
	                // [#28948] [안드로이드 only] 스톤 인벤토리가 68일 때, 사파이어(구스톤) 패키지(16개)를 구매하면 인벤토리가 3개만큼 애니메이션 되지 않고 0으로 설정되서 오류
	                // - 패키지를 구입할 때 스톤을 받을 경우( 스톤 기본 수량 + 보너스 수량)에 해당하는 루비(스톤) 인벤토리 여유 공간 부족한 경우 확장 팝업 표시
	                if (false == data.IsInventoryMax)
	                {
	                    // Worked case: with CardInvenMaxCount 70, 68 cards held, Quantity 3 and
	                    // BonusQuantity 1, 68 + 4 = 72 exceeds 70. The purchase is held back and
	                    // the expand presenter opens. Items whose IsInventoryMax is true skip this
	                    // check.
	                    var afterQunatity = data.Quantity + data.BonusQuantity;
	                    if (UserControl.CardInvenMaxCount < InventoryControl.CardMap.Count + afterQunatity)
	                    {
	                        pop.Hide();

	                        // Accepting the expansion switches to the Diamond tab. Declining
	                        // reshows the buy popup. In neither case is the purchase sent, so the
	                        // user must confirm again.
	                        PresenterFactory.Open(PresenterFactory.Type.InventoryExpand, new InventoryExpandPresenter.Param() { type = InventoryExpandPresenter.StateType.CardPack }, result =>
	                        {
	                            if (result.isOk)
	                            {
	                                OnTabDiamond();
	                            }
	                            else
	                            {
	                                pop.Show();
	                            }
	                        });

	                        return;
	                    }
	                }

	                LoadingIndicator.Active(100);
	                StoreControl.BuyRuby(data, (responseCode, provideList) =>
	                {
	                    LoadingIndicator.Complete();

	                    if (responseCode == 1000)
	                    {
	                        #region Event Tracking - Store - BuyEmeraldProduct
	                        TrackingBusinessControl.SendProvideList(provideList, "Event", data.AnalyticsData, data.AnalyticsData);
	                        TrackingControl.TrackEvent("03_store", "03_emeraldStore", null, null, data.AnalyticsData, 1, null, 0, null, 0);
	                        TrackingControl.TrackEvent("01_economy", "08_useEmerald", "Event", "EmeraldStore", "Quantity", data.Price, data.AnalyticsData, data.Price, null, 0);
	                        #endregion
	                    }

	                    // Every response, successful or not, goes through DoBuyResult. Analytics
	                    // above run only for 1000.
	                    DoBuyResult(responseCode, provideList, true);
	                });
	            });
	        });
	    }

	    // 카드팩 선택
	    private void OnBuyCardPack(GameObject go)
	    {
	        int index = int.Parse(go.name);
	        if (CardStoreDataWrapper.DisplayList.Count <= index)
	            return;

	        CardStoreDataWrapper.Data data = StoreControl.CardPackList[index];
	        if (null == data)
	            return;

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

	        LoadingIndicator.Active(1044);
	        PreloadControl.PreloadTexture(data.ProductImagePath, () =>
	        {
	            LoadingIndicator.Complete();

	            OpenStoreBuyPopup(StoreBuyPopup.TYPE.CardPack, data.ProductImagePath, null, extraParams =>
	            {
	                extraParams.price = data.Price.ToCommaSeparatedStringI(3);
	            }, (pop, btn) =>
	            {
	                if (!btn.isOk)
	                    return;

	                // #31108 [iOS] [모바일] 카드팩 판매 방식 변경에 따른 업데이트 처리
	                if (data.PaymentType == ItemCategory.PaidRhythmPoint || data.PaymentType == ItemCategory.FreeRhythmPoint)
	                {
	                    // The same room test as OnBuyRuby: Quantity plus BonusQuantity must fit in
	                    // the free inventory space. Otherwise the expand presenter opens and the
	                    // purchase is not sent.
	                    var afterQunatity = data.Quantity + data.BonusQuantity;
	                    if (UserControl.CardInvenMaxCount < InventoryControl.CardMap.Count + afterQunatity)
	                    {
	                        pop.Hide();

	                        PresenterFactory.Open(PresenterFactory.Type.InventoryExpand, new InventoryExpandPresenter.Param() { type = InventoryExpandPresenter.StateType.CardPack }, result =>
	                        {
	                            if (result.isOk)
	                            {
	                                OnTabDiamond();
	                            }
	                            else
	                            {
	                                pop.Show();
	                            }
	                        });

	                        return;
	                    }
	                }

                    LoadingIndicator.Active(101);
	                StoreControl.BuyCardPack(data, (responseCode, provideList) =>
	                {
	                    LoadingIndicator.Complete();

	                    if (responseCode == 1000)
	                    {
	                        #region Event Tracking - Mission - BuyCardpackPlus
	                        // Mission progress for pack purchases is recorded only on response
	                        // 1000.
	                        MissionControl.BuyCardPack();
	                        #endregion

	                        #region Event Tracking - Store - BuyCardpackProduct
	                        TrackingControl.TrackEvent("03_store", "05_cardPackStore", null, null, data.AnalyticsData, 1, null, 0, null, 0);

	                        switch (data.PaymentType)
	                        {
	                            case ItemCategory.PaidDiamond:
	                            case ItemCategory.FreeDiamond:
	                                TrackingControl.TrackEvent("01_economy", "05_useDiamond", data.EventCode, "CardPackStore", "Quantity", (int)data.Price, data.AnalyticsData, (int)data.Price, null, 0);
	                                break;
	                            case ItemCategory.PaidRhythmPoint:
	                            case ItemCategory.FreeRhythmPoint:
	                                TrackingControl.TrackEvent("01_economy", "02_useRhythmPoint", data.EventCode, "CardPackStore", "Quantity", (int)data.Price, data.AnalyticsData, (int)data.Price, null, 0);
	                                break;
	                        }
	                        #endregion
	                    }
	                    
	                    // Passes false for isInOrder, as the rhythm point and headphone handlers
	                    // do. The recommend and ruby handlers pass true.
	                    DoBuyResult(responseCode, provideList, false);
			        });
		        });
	        });
	    }

	    // 다이아 선택
	    private void OnBuyDiamond(GameObject go)
	    {
	        int index = int.Parse(go.name);
	        if (DiamondStoreDataWrapper.DisplayList.Count <= index)
	            return;

	        DiamondStoreDataWrapper.Data data = DiamondStoreDataWrapper.DisplayList[index];
	        if (null == data)
	            return;

	        // 지금 시간을 확인 후 이벤트 항목을 표시할 지 확인 한다. 
	        DateTime now = TimeControl.CurrentTime;

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            PreloadControl.PreloadTexture(data.ProductImagePath, () =>
	        {
                // Starts with the regular image and swaps in the first valid event's image if its
                // path string is not empty, matching the rule in GetDiamondParams.
                WWWFile.DownloadPath imagePath = data.ProductImagePath;

                // 이벤트 판단
                bool isEvent = data.IsEvent(now);

                // 이벤트일 때
                if (isEvent && data.Events != null)
                {
                    for (int i = 0; i < data.Events.Length; i++)
                    {
                        DiamondStoreEventDataWrapper.Data e = data.Events[i];

                        // 이벤트 데이터 중 있다면
                        if (e.IsValid(now))
                        {
                            if (!string.IsNullOrEmpty(e.ProductImagePath.ToString()))
                                imagePath = e.ProductImagePath;

                            break;
                        }
                    }
                }

                OpenStoreBuyPopup(StoreBuyPopup.TYPE.Diamond, imagePath, null, extraParams =>
	            {
                    StoreControl.GetLocalizedPriceString(data.Sku, data.Price, out extraParams.priceSymbol, out extraParams.price);
                }, (pop, btn) =>
	                {
	                    if (!btn.isOk)
	                        return;

	                    LoadingIndicator.Active(102);
                        // The events returned by the purchase are passed to data.OnPurchase on
                        // success, so the item's event state can follow the purchase.
                        StoreControl.BuyDiamond(data, (result, responseCode, provideList, events, transactionId, skuDetail, purchaseData, dataSignature) =>
	                    {
                            LoadingIndicator.Complete();

                            ViewControl.PlayPurchaseDonePopup(provideList, () =>
			            {
				            if (StoreControl.IAP_RESULT.Ok == result)
				            {
                                data.OnPurchase(events);

                                #region Event Tracking - Store - BuyDiamondProduct
                                TrackingBusinessControl.SendProvideList(provideList, isEvent ? "Normal" : "Event", data.AnalyticsData, data.AnalyticsData);
                                TrackingControl.TrackEvent("03_store", "02_diamondStore", null, null, data.AnalyticsData, 1, null, 0, null, 0);
					            TrackingControl.TrackPurchase(data.Sku, data.AnalyticsData, data.CurrencyCode, data.AnalyticsPrice, 1, transactionId, skuDetail, purchaseData, dataSignature, TrackingControl.AdjustEvent.Dia_Store);
                                ReproControl.TrackPurchase(ReproControl.Event.ShopBuyDiamondFinished, data.Sku, data.AnalyticsPrice, data.CurrencyCode, data.AnalyticsData, string.Empty, 1);
			                    ReproControl.SetUserProfileFlag(ReproControl.Flag.ShopBuyDiamond, true);
                                #endregion
                                // A success notice is followed by redrawing the Diamond tab so
                                // prices and event images are rebuilt from current data.
                                ViewControl.OpenNotice1BtnPopup(6000, () =>
				                {
					                OnTabDiamond();
                                });
				            }
				            else
				            {
				                ViewControl.OpenInAppPurchaseResultPopup(result, responseCode, null, null);
				            }
                            }, false);
			            });
		            });
	        });
	    }

	    // 리듬포인트 선택
	    private void OnBuyRhythmPoint(GameObject go)
	    {
	        int index = int.Parse(go.name);
	        if (RhythmPointStoreDataWrapper.DisplayList.Count <= index)
	            return;

	        RhythmPointStoreDataWrapper.Data data = RhythmPointStoreDataWrapper.DisplayList[index];
	        if (null == data)
	            return;

	        SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
	        PreloadControl.PreloadTexture(data.ProductImagePath, () =>
	        {
	            string[] messages = { data.Desc };
	            OpenStoreBuyPopup(StoreBuyPopup.TYPE.RhythmPoint, data.ProductImagePath, messages, extraParams =>
	            {
	                extraParams.price = data.Price.ToCommaSeparatedStringI(3);
	            }, (pop, btn) =>
	            {
	                if (!btn.isOk)
	                    return;

	                LoadingIndicator.Active(103);
	                StoreControl.BuyRhythmPoint(data, (responseCode, provideList) =>
	                {
	                    LoadingIndicator.Complete();

	                    if (responseCode == 1000)
	                    {
	                        #region Event Tracking - Store - BuyRhythmShopProduct
	                        TrackingBusinessControl.SendProvideList(provideList, data.EventCode, data.AnalyticsData, data.AnalyticsData);
	                        TrackingControl.TrackEvent("03_store", "04_rhythmPointStore", null, null, data.AnalyticsData, 1, null, 0, null, 0);
	                        TrackingControl.TrackEvent("01_economy", "05_useDiamond", data.EventCode, "RhythmPointStore", "Quantity", data.Price, data.AnalyticsData, data.Price, null, 0);
	                        #endregion
	                    }

	                    DoBuyResult(responseCode, provideList, false);
	                });
	            });
	        });
	    }

	    // 헤드폰 선택
	    private void OnBuyHeadphone(GameObject go) 
	    {
	        int index = int.Parse(go.name);
	        if (HeadphoneStoreDataWrapper.DisplayList.Count <= index)
	            return;

            HeadphoneStoreDataWrapper.Data data = HeadphoneStoreDataWrapper.DisplayList[index];
	        if (null == data)
	            return;

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
	        PreloadControl.PreloadTexture(data.ProductImagePath, () =>
	        {
	            OpenStoreBuyPopup(StoreBuyPopup.TYPE.Headphone, data.ProductImagePath, null, extraParams =>
	            {
	                extraParams.price = data.Price.ToCommaSeparatedStringI(3);
	            }, (pop, btn) =>
	            {
	                if (!btn.isOk)
	                    return;

	                LoadingIndicator.Active(104);
	                StoreControl.BuyHeadphone(data, (responseCode, provideList) =>
	                {
	                    LoadingIndicator.Complete();

	                    if (responseCode == 1000)
	                    {
	                        #region Event Tracking - Store - BuyManyshopProduct
	                        TrackingBusinessControl.SendProvideList(provideList, data.EventCode, data.AnalyticsData, data.AnalyticsData);
	                        TrackingControl.TrackEvent("03_store", "06_headphoneStore", null, null, data.AnalyticsData, 1, null, 0, null, 0);
	                        TrackingControl.TrackEvent("01_economy", "05_useDiamond", data.EventCode, "HeadphoneStore", "Quantity", data.Price, data.AnalyticsData, data.Price, null, 0);
	                        #endregion
	                    }

	                    DoBuyResult(responseCode, provideList, false);
	                });
	            });
	        });
	    }

	    /// <summary>
	    /// Plays the purchase-done popup, then the result popup for the code. When a shortage popup
	    /// reports true, -6001 moves to the Diamond tab and -6004 to the RhythmPoint tab. Any other
	    /// code, including -6035, changes no tab.
	    /// </summary>
	    private void DoBuyResult(int result, List<RecentProvide> provideList, bool isInOrder)
	    {
	        ViewControl.PlayPurchaseDonePopup(provideList, () =>
	        {

	            OpenBuyResultPopup(result, isOk =>
	            {
	                switch (result)
	                {
	                    case -6001:
	                        if (isOk)
	                        {
	                            OnTabDiamond();
	                        }

	                        break;

	                    case -6004:
	                        if (isOk)
	                        {
	                            OnTabRhythmPoint();
	                        }

	                        break;
	                }
	            });

	        }, isInOrder);
	    }

	    /// <summary>
	    /// Maps a response code to one popup. Notice popups always call back true. The three
	    /// shortage popups receive callback directly and decide the bool themselves. Worked case:
	    /// -6004 opens the rhythm point shortage popup, and a true from it makes DoBuyResult switch
	    /// tabs.
	    /// </summary>
	    private void OpenBuyResultPopup(int result, System.Action<bool> callback)
	    {
	        switch (result)
	        {
	            case 1000:
	                ViewControl.OpenNotice1BtnPopup(6000, () =>
	                {
	                    if (null != callback)
	                        callback(true);
	                });
	                break;

	            case -6001:
                    ViewControl.OpenShortageDiamondPopup(callback);
                    break;

	            case -6004:
	                ViewControl.OpenShortageRhythmPointPopup(callback);
	                break;

	            case -6035:
                    ViewControl.OpenShortageRubyPopup(callback);
                    break;

	            case -6007:
	                ViewControl.OpenNotice1BtnPopup(6001, () =>
	                {
	                    if (null != callback)
	                        callback(true);
	                });
	                break;

	            case -6018:
	                ViewControl.OpenNotice1BtnPopup(6022, () =>
	                {
	                    if (null != callback)
	                        callback(true);
	                });
	                break;

	            // Every code not listed above, success codes aside, falls through to this generic
	            // notice, which still calls back true.
	            default:
	                ViewControl.OpenNotice1BtnPopup(6002, () =>
	                {
	                    if (null != callback)
	                        callback(true);
	                });
	                break;
	        }
	    }
        
        /// <summary>
        /// Builds the shared confirm popup. Title and button texts come from one locale key, and
        /// messages is always exactly two entries. extraParams runs last, so callers can set price
        /// fields or override any default before Popup.Open.
        /// </summary>
        private Popup OpenStoreBuyPopup(StoreBuyPopup.TYPE type, WWWFile.DownloadPath imagePath, string[] message, System.Action<StoreBuyPopup.Param> extraParams, Popup.OnResultCallback callback)
        {
            StoreBuyPopup.Param param = new StoreBuyPopup.Param();
            param.title = LocaleControl.GetString(6025L, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
            param.messages = new string[2];
            // Missing entries become empty strings. A null message gives two empty lines, {desc}
            // gives desc and an empty line, and any third entry is dropped.
            param.messages[0] = (message != null && message.Length > 0 ? (message != null && message.Length > 0 ? message[0] : string.Empty) : string.Empty);
            param.messages[1] = (message != null && message.Length > 1 ? (message != null && message.Length > 1 ? message[1] : string.Empty) : string.Empty);
            
            param.btnOkText = LocaleControl.GetString(6025L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
            param.btnCancelText = LocaleControl.GetString(6025L, LocaleControl.LanguageBuiltInType, LocaleType.Button, 1);
            
            param.itemPath = imagePath;
            param.type = type;

            if (null != extraParams)
                extraParams(param);

            return Popup.Open("Popup_Store_Buy", param, callback, null);
        }

        /// <summary>
        /// Broadcast handler and Ruby-less counterpart of OnUpdateEmerald. It refreshes
        /// StoreControl's card pack list, resizes the slots to its count, and for each slot starts
        /// a remaining-time coroutine and returns that slot's parameters.
        /// </summary>
        private void OnUpdateCardPack(object[] args = null)
	    {
	        StoreControl.UpdateCardpackList();
	        sceneView.CardPackView.SetSlot(StoreControl.CardPackList.Count, (view, index) =>
	        {
	            CoroutineTaskManager.AddTask(view.RefreshRemainingTime(index));

	            return GetCardPackParams(index);
	        });
	    }

	    /// <summary>
	    /// Same pattern for rubies: StoreControl's emerald list is refreshed first, so the slot
	    /// count and GetRubyParams index the updated list.
	    /// </summary>
	    private void OnUpdateEmerald(object[] args = null)
	    {
	        StoreControl.UpdateEmeraldList();
	        sceneView.RubyView.SetSlot(StoreControl.EmeraldList.Count, (view, index) =>
	        {
	            CoroutineTaskManager.AddTask(view.RefreshRemainingTime(view, index));

	            return GetRubyParams(index);
	        });
	    }

	    /// <summary>
	    /// Switches the view to the given tab, then fills it. Recommend and the two slot-based tabs
	    /// use cell callbacks, and the array-based tabs pass one parameter array per tab. The title
	    /// is updated last.
	    /// </summary>
	    public void SetItems(TYPE type)
	    {
	        sceneView.SetState(type);

	        // Passed by reference to the Refresh...Item calls for the array-based tabs, and they
	        // start at zero on every call.
	        float maxWidth = 0.0f;
	        float maxHeight = 0.0f;

	        switch (type)
	        {
	            case TYPE.Recommend:

	                #region #29151 처리 (추천상품의 New 항목 Close Thread)
	                // Saves the recommend data before drawing, so NEW mark changes are stored when
	                // the tab opens.
	                RecommendStoreDataWrapper.SaveAsync();
                    #endregion

	                // The first callback builds a cell's parameters. The second is run per cell to
	                // refresh its countdown and can trigger a full redraw when the cell's term has
	                // ended.
	                sceneView.RecommendView.SetSlot(RecommendStoreDataWrapper.DisplayList.Count, (view, index) =>
	                {
	                    return GetRecommendParams(index);
	                }, (view, index) =>
	                {
	                    var now = TimeControl.CurrentTime;

	                    #region 구매가능한 추천 아이템의 시간 갱신 체크
	                    if (index < RecommendStoreDataWrapper.DisplayList.Count)
	                    {
	                        var recomData = RecommendStoreDataWrapper.DisplayList[index];
	                        if (null != recomData)
	                        {
                                // Picks the countdown format by size. 1 day 3 hours shows Days 1
                                // and Hours 3, 2 hours 15 minutes shows Hours 2 and Minutes 15,
                                // and 45 minutes 10 seconds shows Minutes 45 and Seconds 10. Ended
                                // terms also take the last format.
                                var time = recomData.DisplayTerm.EndAt - now;

                                var remainingTime = string.Empty;
                                if (1 <= time.TotalDays)
                                {
                                    remainingTime = string.Format(LocaleControl.GetString(20403153L), time.Days, time.Hours);
                                }
                                else if (1 <= time.TotalHours)
                                {
                                    remainingTime = string.Format(LocaleControl.GetString(20403154L), time.Hours, time.Minutes);
                                }
                                else
                                {
                                    remainingTime = string.Format(LocaleControl.GetString(20403155L), time.Minutes, time.Seconds);
                                }

                                view.RefreshRemainingTime(remainingTime);

	                        #region 시간이 종료되었으면 UI 갱신
	                            // An ended term rebuilds the display list and redraws the current
	                            // tab, refreshing limited counts first when limited items exist,
	                            // as Update does.
	                            if (time.TotalSeconds <= 0)
	                            {
	                                RecommendStoreDataWrapper.UpdateDisplayList();
	                                if (StoreControl.IsExistLimitedItem)
	                                {
	                                    LoadingIndicator.Active(105);
	                                    StoreControl.GetLimitedBuyCount(code =>
	                                    {
	                                        LoadingIndicator.Complete();

	                                        SetCurrentItems();
	                                    });
	                                }
	                                else
	                                {
	                                    SetCurrentItems();
	                                }
	                            }
	                            #endregion
	                        }
	                    }
                        #endregion

	                });
	                break;

	            case TYPE.Ruby:
	                // Ruby and card pack tabs reuse their broadcast handlers, so opening the tab
	                // and a broadcast follow the same refresh path.
	                OnUpdateEmerald();
	                break;

	            case TYPE.CardPack:
	                OnUpdateCardPack();
	                break;

	            case TYPE.Diamond:
	                // The menu's item list is taken by casting the tab to int, which relies on
	                // TYPE order matching the Menus order.
	                sceneView.RefreshDiamondItem(sceneView.Menus[(int)TYPE.Diamond].Items, GetDiamondParams(), ref maxWidth, ref maxHeight);
	                break;

	            case TYPE.RhythmPoint:
	                sceneView.RefreshRhythmPointItem(sceneView.Menus[(int)TYPE.RhythmPoint].Items, GetRhythmPointParams(), ref maxWidth, ref maxHeight);
	                break;

	            case TYPE.Headphone:
	                sceneView.RefreshHeadphoneItem(sceneView.Menus[(int) TYPE.Headphone].Items, GetHeadphoneParams(), ref maxWidth, ref maxHeight);
	                break;
	        }

	        SetSceneTitle();
	    }

	    /// <summary>
	    /// Chooses the title string by the view's current tab. Any TYPE value outside the six named
	    /// ones calls the parameterless SetSceneTitle.
	    /// </summary>
	    private void SetSceneTitle()
	    {
	        if (sceneView.Type == TYPE.Recommend)
	        {
	            sceneView.SetSceneTitle(sceneRecommendText);
	        }
	        else if (sceneView.Type == StoreScene.TYPE.Diamond)
	        {
                sceneView.SetSceneTitle(sceneDiamondText);
	        }
	        else if (sceneView.Type == StoreScene.TYPE.Ruby)
	        {
                sceneView.SetSceneTitle(sceneRubyText);
            }
	        else if (sceneView.Type == StoreScene.TYPE.RhythmPoint)
	        {
                sceneView.SetSceneTitle(sceneRhythmPointText);
	        }
	        else if (sceneView.Type == TYPE.CardPack)
	        {
                sceneView.SetSceneTitle(sceneCardPackText);
	        }
	        else if (sceneView.Type == StoreScene.TYPE.Headphone)
	        {
                sceneView.SetSceneTitle(sceneHeadphoneText);
	        }
	        else
	        {
	            sceneView.SetSceneTitle();
	        }
	    }


        // 각 상품을 뷰에 바인딩
        private RecommendCellView.Param GetRecommendParams(int index)
	    {
	        int numItem = RecommendStoreDataWrapper.DisplayList.Count;
	        if (numItem <= 0)
	            return null;

	        RecommendCellView.Param param = new RecommendCellView.Param();

	        RecommendStoreItem.Param itemParam = new RecommendStoreItem.Param();
	        RecommendStoreDataWrapper.Data data = RecommendStoreDataWrapper.DisplayList[index];
	        if (null != data)
	        {
                // Purchase count for this code. It drives both the remaining count text and the
                // sold-out decision below.
                long numBuy = StoreControl.FindCount(data.Code);

	            RecommendStoreItem.Param itemData = new RecommendStoreItem.Param();
	            itemData.itemPath = data.ProductImagePath;

	            if (data.IsPayCash)
	            {
	                StoreControl.GetLocalizedPriceString(data.Sku, data.Price, out itemData.priceSymbol, out itemData.price);
	            }
	            else
	            {
	                itemData.priceSymbol = string.Empty;
	                itemData.price = ((int)data.Price).ToCommaSeparatedStringI(3);
	            }

	            itemData.sellType = data.SellType;

	            #region 상품 신청 가능 갯수
	            // For Normal items the count line appears only when BuyCount is positive. With
	            // BuyCount 3 and numBuy 1 it shows 2.
	            if (ItemSellType.Normal == data.SellType)
	            {
	                if (0 < data.BuyCount)
	                {
	                    itemData.isCount = true;
	                    itemData.count = string.Format(LocaleControl.GetString(20403117L), data.BuyCount - numBuy);
	                }
	            }
	            else
	            {
	                // Limited items always show a count line. A negative remaining value is
	                // clamped, so -2 is shown as 0, next to TotalStock.
	                long leftBuyCount = StoreControl.FindLimitedCount(data.Code);
	                if (leftBuyCount < 0) leftBuyCount = 0;

	                itemData.isCount = true;
	                itemData.count = string.Format(LocaleControl.GetString(30410034L), leftBuyCount.ToCommaSeparatedStringL(3), data.TotalStock.ToCommaSeparatedStringL(3));
	            }
                #endregion

	            itemData.isTimeLimit = data.IsTimeLimit;

                var isMembershipBuySoldout = false;

                #region 맴버쉽 판단 및 구입가능여부 판단
	            // Only cash membership products are checked. An active membership with
	            // RemainingDays above 0 sets the cell's sold-out flag but not itemData.isSoldout,
	            // shows remaining and elapsed days, and skips the stock checks below.
	            if (data.IsPayCash && data.IsMembership)
	            {
	                itemData.isMembership = true;

	                var membership = MembershipControl.GetMembership(data);
	                if (null != membership && membership.RemainingDays > 0)
	                {
                        param.isSoldout = true;
	                    isMembershipBuySoldout = true;

	                    itemData.isMembershipPeriod = true;
	                    itemData.membershipRemainingDay = string.Format(LocaleControl.GetString(20403188L), membership.RemainingDays.ToCommaSeparatedStringI(3));
	                    itemData.membershipPastDay = string.Format(LocaleControl.GetString(20403189L), membership.Days.ToCommaSeparatedStringI(3));
	                }
	            }
	            else
	            {
	                itemData.isMembership = false;
	            }
                #endregion

	            if (!isMembershipBuySoldout)
	            {
	                if (ItemSellType.Normal == data.SellType)
	                {
                        // Sold Out 가능 여부
	                    // BuyCount 0인 경우 : 기간 중 무제한
	                    // BuyCount 1 이상인 경우 : 기간 중 횟수 제한
	                    // BuyCount 음수인 경우 : 전체 기간 중 횟수 제한
	                    if (0 < data.BuyCount && numBuy >= data.BuyCount)
	                    {
	                        param.isSoldout = true;
	                        itemData.isSoldout = true;
	                    }
	                }
	                else
	                {
                        // 현재 구매 제한 항목 구매가능 횟수
	                    long leftBuyCount = StoreControl.FindLimitedCount(data.Code);

                        // Sold Out 가능 여부
	                    // BuyCount 1 이상인 경우 : 기간 중 횟수 제한
	                    // BuyCount 0, 음수인 경우 : 기간 횟수 제한 없음
	                    if (0 < data.BuyCount && numBuy >= data.BuyCount || leftBuyCount <= 0)
	                    {
	                        param.isSoldout = true;
	                        itemData.isSoldout = true;
	                    }
	                }
	            }

	            itemData.isPayCash = data.IsPayCash;
	            itemData.iconIndex = data.TagIcon;
	            itemParam = itemData;
	        }

	        param.itemParam = itemParam;
	        return param;
	    }

	    /// <summary>
	    /// Reads StoreControl.EmeraldList, the list OnUpdateEmerald refreshes. It returns null for
	    /// an empty list and a default item param for a null entry.
	    /// </summary>
	    private RubyCellView.Param GetRubyParams(int index)
	    {
	        int numItem = StoreControl.EmeraldList.Count;
	        if (numItem <= 0)
	            return null;

	        RubyCellView.Param param = new RubyCellView.Param();

	        RubyStoreItem.Param itemParam = new RubyStoreItem.Param();
	        RubyStoreDataWrapper.Data data = StoreControl.EmeraldList[index];
	        if (null != data)
	            itemParam = new RubyStoreItem.Param
	            {
	                itemPath = data.ProductImagePath,
	                price = ((int)data.Price).ToCommaSeparatedStringI(3),
                    backgroundType = data.BackgroundType,
	                iconIndex = data.TagIcon,
	                code = data.Code
	            };

	        param.itemParam = itemParam;
	        return param;
	    }

	    /// <summary>
	    /// Same shape as GetRubyParams over StoreControl.CardPackList. It has no background type,
	    /// and the price is cast to int before formatting.
	    /// </summary>
	    private CardPackCellView.Param GetCardPackParams(int index)
	    {
	        int numItem = StoreControl.CardPackList.Count;
	        if (numItem <= 0)
	            return null;

	        CardPackCellView.Param param = new CardPackCellView.Param();

	        StoreItem.Param itemParam = new StoreItem.Param();
	        CardStoreDataWrapper.Data data = StoreControl.CardPackList[index];
	        if (null != data)
	            itemParam = new StoreItem.Param
	            {
	                itemPath = data.ProductImagePath,
	                price = ((int)data.Price).ToCommaSeparatedStringI(3),
	                iconIndex = data.TagIcon,
	                code = data.Code
	            };

	        param.itemParam = itemParam;
	        return param;
	    }

	    /// <summary>
	    /// Builds one param per displayed diamond item, or null when none are displayed. The image
	    /// follows the same event rule as OnBuyDiamond, and price and symbol come from the
	    /// localized lookup by Sku.
	    /// </summary>
	    private DiamondStoreItem.Param[] GetDiamondParams()
	    {
	        int numItem = DiamondStoreDataWrapper.DisplayList.Count;
	        if (numItem <= 0)
	            return null;

	        // 지금 시간을 확인 후 이벤트 항목을 표시할 지 확인 한다. 
	        DateTime now = TimeControl.CurrentTime;

	        DiamondStoreItem.Param[] itemParams = new DiamondStoreItem.Param[numItem];

	        for (int i = 0; i < numItem; i++)
	        {
	            DiamondStoreDataWrapper.Data data = DiamondStoreDataWrapper.DisplayList[i];

	            DiamondStoreItem.Param param = new DiamondStoreItem.Param();
	            param.itemPath = data.ProductImagePath;

                // 이벤트 판단
                bool isEvent = data.IsEvent(now);

	            // 현재 기간상 준비된 이벤트 항목이 있으면, 이벤트 항목으로 표시한다.
	            if (isEvent)
	            {
	                DiamondStoreEventDataWrapper.Data[] events = data.Events;
	                if (events != null)
	                {
	                    for (int j = 0, len = events.Length; j < len; j++)
	                    {
	                        DiamondStoreEventDataWrapper.Data e = events[j];

	                        if (e.IsValid(now))
	                        {
	                            WWWFile.DownloadPath p = e.ProductImagePath;
	                            if (!string.IsNullOrEmpty(p.ToString()))
	                                param.itemPath = p;

	                            break;
	                        }
	                    }
	                }
	            }

	            param.effectIndex = data.EffectIndex;
	            param.iconIndex = data.TagIcon;
                // The localized lookup writes the symbol and price fields directly through out
                // parameters.
                StoreControl.GetLocalizedPriceString(data.Sku, data.Price, out param.priceSymbol, out param.price);
                itemParams[i] = param;
	        }

	        return itemParams;
	    }

	    /// <summary>
	    /// Builds one param per displayed rhythm point item, or null when none are displayed, with
	    /// the price cast to int and the effect and tag icons copied through.
	    /// </summary>
	    private StoreItem.Param[] GetRhythmPointParams()
	    {
	        int numItem = RhythmPointStoreDataWrapper.DisplayList.Count;
	        if (numItem <= 0)
	            return null;

	        StoreItem.Param[] itemParams = new StoreItem.Param[numItem];

	        for (int i = 0; i < numItem; i++)
	        {
	            RhythmPointStoreDataWrapper.Data data = RhythmPointStoreDataWrapper.DisplayList[i];

	            StoreItem.Param param = new StoreItem.Param();
	            param.itemPath = data.ProductImagePath;
	            param.price = ((int)data.Price).ToCommaSeparatedStringI(3);
	            param.iconIndex = data.TagIcon;
                param.effectIndex = data.EffectIndex;
	            itemParams[i] = param;
	        }

	        return itemParams;
	    }

	    /// <summary>
	    /// Same construction as GetRhythmPointParams over the headphone display list, returning
	    /// null for an empty list.
	    /// </summary>
	    private StoreItem.Param[] GetHeadphoneParams() 
	    {
	        int numItem = HeadphoneStoreDataWrapper.DisplayList.Count;
	        if (numItem <= 0)
	            return null;

	        StoreItem.Param[] itemParams = new StoreItem.Param[numItem];

	        for (int i = 0; i < numItem; i++)
	        {
                HeadphoneStoreDataWrapper.Data data = HeadphoneStoreDataWrapper.DisplayList[i];

	            StoreItem.Param param = new StoreItem.Param();
	            param.itemPath = data.ProductImagePath;
	            param.price = ((int)data.Price).ToCommaSeparatedStringI(3);
                param.iconIndex = data.TagIcon;
	            param.effectIndex = data.EffectIndex;
	            itemParams[i] = param;
	        }

	        return itemParams;
	    }
    }
}
