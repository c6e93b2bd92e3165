/*
 * Runs the in-game message box: it fetches the message list from the server, shows it in a list
 * popup, and handles receiving, deleting and viewing messages. It also offers a video-ad reward
 * and an offerwall from the same popup. Each server call is wrapped in LoadingIndicator.Active and
 * Complete and hides the relevant popup while it runs. Code 1000 means success; -7010 leads to the
 * inventory-shortage popup. After an action, the list is rebuilt either by refetching through
 * UpdateMessage or from the cached MessageControl data through MessageDataToMessageParam. Expired
 * messages are never acted on: handlers re-check expiry against TimeControl.CurrentTime before
 * each request.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network;
using Quaretra.Network.Model.Entity;
using Ext.String;
using Ext.Unity3D.Cdn;
using Mina.Wrapper;
using Fabric.Crashlytics;
using UnityEngine;

namespace Quaretra
{
    public class MessagePresenter : IPresenter
    {
        /// <summary>
        /// This delegate reads TimeControl.CurrentTime on each call rather than holding a snapshot.
        /// It is handed to the popup and to every list item as their time source.
        /// </summary>
        private static Func<DateTime> nowFunc = () =>
        {
            return TimeControl.CurrentTime;
        };

        /// <summary>
        /// Looks up the offerwall event's close time on each call. The list popup gets it as
        /// closeTimeFunc, together with nowFunc.
        /// </summary>
        private static Func<DateTime> offerwallEventCloseTimeFunc = () =>
        {
            return GameEventControl.GetEventCloseTime (GameEventType.OFFERWALL);
        };

        /// <summary>
        /// The list popup opens only when the fetch returns 1000. Any other code just clears the
        /// loading indicator, and no popup is opened here.
        /// </summary>
        protected override void OnOpen()
        {
            LoadingIndicator.Active(47);

            MessageControl.GetMessageList(true, (int responseCode) =>
            {
                LoadingIndicator.Complete();

                if (responseCode == 1000)
                {
                    // The fetched list is saved on the client before MessageDataToMessageParam
                    // reads MessageControl.DisplayList to build the items.
                    MessageControl.MessageListSaveForClient();

                    MessageListPopup.Params arrayPopup = MessageDataToMessageParam();

                    Popup.Open("Popup_Message_List", arrayPopup, (Popup pop, Popup.Result btn) =>
                    {
                        // When the list popup closes, the presenter closes too and passes on
                        // whether OK was pressed.
                        this.Close(btn.isOk);
                    }, (Popup popup) =>
                    {
                        // The AD and Offerwall touch events are bound in the on-loaded callback
                        // because the popup instance has to exist before anything can bind to it.
                        // Each handler casts it back to MessageListPopup.
                        popup.BindEvent<MessageListPopup.TouchEvent>(MessageListPopup.TouchEvent.AD, (int key, object arg) =>
                        {
                            this.OnAD((MessageListPopup)popup);
                        });

                        popup.BindEvent<MessageListPopup.TouchEvent>(MessageListPopup.TouchEvent.Offerwall, (int key, object arg) =>
                        {
                            this.OnOfferwall((MessageListPopup)popup);
                        });
                    });
                }
            });
        }

        #region [AD]
        private void OnOfferwall(MessageListPopup popup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            ADControl.ShowOfferwall();
        }

        /// <summary>
        /// Handles the video-ad reward. The list popup is hidden, then the AD presenter opens for
        /// DIAMOND2. Every branch that finishes calls OnAdRefresh and shows the list again, so the
        /// ad button matches the current availability.
        /// </summary>
        private void OnAD(MessageListPopup popup)
        {
            TrackingControl.TrackEvent(TrackingControl.TrackEventCategoryVideoAds, TrackingControl.TrackEventNameVideoAdsMessage, 1);

            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            popup.Hide();

            PresenterFactory.Open(PresenterFactory.Type.AD, new ADPresenter.Param() { type = ADType.DIAMOND2 }, (IPresenter.Result result) =>
            {
                // Asks the server to grant the DIAMOND2 reward once the ad has been watched, or
                // straight away off mobile. It first aborts the AD presenter's popup so the reward
                // screens open without it.
                Action provideAction = () =>
                {
                    result.popup.Abort();

                    LoadingIndicator.Active(48);

                    ADControl.ProvideAdminReward(ADType.DIAMOND2, (int responseCode, List<RecentProvide> list) =>
                    {
                        LoadingIndicator.Complete();

                        HomeBarControl.Hide();

                        switch (responseCode)
                        {
                            // On success the provide queue is cleared before the returned rewards
                            // are added under the "adminReward" key. The same key is passed to
                            // ProvidePresenter.Open, so only these rewards are shown.
                            case 1000:
                                {
                                    ReproControl.SetUserProfileFlag(ReproControl.Flag.AdMovieMessageGetReward, true);
                                    ProvideControl.Clear();
                                    ProvideControl.AddRewards(list, "adminReward");
                                    ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
                                    ProvidePresenter.Open(() =>
                                    {
                                        this.OnAdRefresh(popup);
                                        popup.Show();
                                    }, "adminReward", ProvidePresenter.PopupOpenType.General);
                                    break;
                                }
                            // -9007 and -9006 each show their own one-button notice (6077 or
                            // 6078). When it closes, the ad button is refreshed and the list is
                            // shown again. Other codes open nothing here.
                            case -9007:
                                {
                                    ViewControl.OpenNotice1BtnPopup(6077, () =>
                                    {
                                        this.OnAdRefresh(popup);
                                        popup.Show();
                                    });
                                    break;
                                }
                            case -9006:
                                {
                                    ViewControl.OpenNotice1BtnPopup(6078, () =>
                                    {
                                        this.OnAdRefresh(popup);
                                        popup.Show();
                                    });
                                    break;
                                }
                            default:
                                break;
                        }

                        // The screen is set back to LandscapeLeft after the server answers,
                        // whatever the code.
                        Ext.Unity3D.CoroutineTaskManager.AddTask(ADControl.ChangeRotationScreen(ScreenOrientation.LandscapeLeft));
                    });
                };

                if (result.isOk)
                {
                    // Only mobile platforms play the actual reward video. Elsewhere, provideAction
                    // runs at once, with no video.
                    if (Application.isMobilePlatform)
                    {
                        // すでに停止している場合でも呼んでよい

                        BgmPlayer.PauseAll();

                        // BGM is paused before the video and resumed in its callback whatever the
                        // outcome. Only SUCCESS leads to the server grant.
                        ADControl.ShowRewardVideo(ADType.DIAMOND2, (ADControl.AD_ResultType rewardResult) =>
                        {
                            // すでに再生している場合でも呼んでよい
                            BgmPlayer.ResumeAll();

                            if (rewardResult == ADControl.AD_ResultType.SUCCESS)
                            {
                                provideAction();
                            }
                            else if (rewardResult == ADControl.AD_ResultType.NOT_READY)
                            {
                                // When no ad is ready, the screen orientation is restored and the
                                // loading indicator cleared before notice 6080 is shown.
                                Ext.Unity3D.CoroutineTaskManager.AddTask(ADControl.ChangeRotationScreen(ScreenOrientation.LandscapeLeft));

                                LoadingIndicator.Complete();

                                ViewControl.OpenNotice1BtnPopup(6080, () =>
                                {
                                    this.OnAdRefresh(popup);
                                    popup.Show();
                                });
                            }
                            else
                            {
                                Ext.Unity3D.CoroutineTaskManager.AddTask(ADControl.ChangeRotationScreen(ScreenOrientation.LandscapeLeft));

                                LoadingIndicator.Complete();

                                // For any other ad result, the error popup's close callback logs
                                // the ad SDK's load info and error to Crashlytics, aborts the AD
                                // popup and restores the list.
                                ViewControl.OpenAdErrorPopup(() =>
                                {
                                    Crashlytics.Log(VAMPScript.LoadInfo);
                                    Crashlytics.RecordCustomException("AdError", VAMPScript.ErrorMessage, UnityEngine.StackTraceUtility.ExtractStackTrace());
                                    result.popup.Abort();
                                    this.OnAdRefresh(popup);
                                    popup.Show();
                                });
                            }
                        });
                    }
                    else
                    {
                        provideAction();
                    }
                }
                else
                {
                    // If the AD presenter ends without OK, the list is simply restored with a
                    // refreshed ad button.
                    OnAdRefresh(popup);
                    popup.Show();
                }
            });
        }

        /// <summary>
        /// Asks ADControl whether a DIAMOND2 ad is available right now and updates the popup's ad
        /// button to match. It is also handed to the popup as onAdRefreshHandler.
        /// </summary>
        private void OnAdRefresh(MessageListPopup popup)
        {
            bool isAD = ADControl.IsADEnable(ADType.DIAMOND2);
            popup.RefreshAd(isAD);
        }
        #endregion

        /// <summary>
        /// Builds the list popup's parameters from the cached MessageControl data without any
        /// server call. It sets the popup texts, the four item handlers, the ad and offerwall flags
        /// and the time functions, then adds one item per message.
        /// </summary>
        private MessageListPopup.Params MessageDataToMessageParam()
        {
            MessageListPopup.Params arrayPopup = new MessageListPopup.Params();
            arrayPopup.title = LocaleControl.GetString(31100001);
            arrayPopup.emptyText = LocaleControl.GetString(31100002);
            arrayPopup.noticeText = LocaleControl.GetString(31100003);
            arrayPopup.receiptText = LocaleControl.GetString(31100004);
            arrayPopup.isReceipt = MessageControl.HasReceipt();
            arrayPopup.itemParamsArray = new List<MessageItem.Params>();
            arrayPopup.onClickedAllReceiptHandler = OnMessageItemAllReceipt;
            arrayPopup.onClickedItemReceiptHandler = OnMessageItemReceipt;
            arrayPopup.onClickedItemDeleteHandler = OnMessageItemDelete;
            arrayPopup.onClickedItemDetailHandler = OnMessageItemDetail;
            arrayPopup.isAd = ADControl.IsADEnable(ADType.DIAMOND2);
            arrayPopup.adText = LocaleControl.GetString(20403204);
            arrayPopup.isOfferwall = ADControl.IsADEnable(ADType.OFFER_WALL);
            arrayPopup.offerwallText = LocaleControl.GetString(20403206);
            arrayPopup.onAdRefreshHandler = OnAdRefresh;
            arrayPopup.isOfferwallEvent = GameEventControl.IsOpenGameEvent(GameEventType.OFFERWALL);
            arrayPopup.nowFunc = nowFunc;
            arrayPopup.closeTimeFunc = offerwallEventCloseTimeFunc;

            // The current time is read once and used as the expiry cut-off for every message. An
            // item that expires while the popup is open is caught by the expiry checks in the item
            // handlers.
            DateTime now = TimeControl.CurrentTime;
            for (int i = 0; i < MessageControl.DisplayList.Count; i++)
            {
                MessageControl.Data data = MessageControl.DisplayList[i];
                // Expired messages are left out of the list entirely.
                if (!data.IsExpired(now))
                {
                    MessageItem.Params p = new MessageItem.Params();
                    p.objectId = data.ObjectID;
                    p.type = ((int)data.Type);
                    p.expiredTime = data.ExpiredTime;
                    // Gift messages take priority: their subject is a localized template filled
                    // with the sender. Locale messages store a locale id in Subject, which must
                    // parse as an int or int.Parse throws. All other messages show Subject as it
                    // is.
                    if (data.IsGiftMsg)
                    {
                        p.subject = String.Format(LocaleControl.GetString(70204001L), data.Sender);
                    }
                    else if (data.IsLocale)
                    {
                        p.subject = LocaleControl.GetString(int.Parse(data.Subject));
                    }
                    else
                    {
                        p.subject = data.Subject;
                    }
                    // Every item shows the same localized sender label, whatever data.Sender
                    // holds.
                    p.sender = LocaleControl.GetString(31100005);
                    p.isReceipt = data.IsReceipt;

                    //エラーメッセージは受領済みトレーニング回数に影響を与えないため除外する
                    if(data.Type == MessageType.ERRORMESSAGE)
                    {
                        p.isReceipt = false;
                    }

                    p.daysText = LocaleControl.GetString(31100007);
                    p.hoursText = LocaleControl.GetString(31100008);
                    p.minutesText = LocaleControl.GetString(31100009);
                    p.secondsText = LocaleControl.GetString(31100010);
                    p.expiredText = LocaleControl.GetString(31100011);
                    p.receiveText = LocaleControl.GetString(31100012);
                    p.deleteText = LocaleControl.GetString(31100013);
                    p.timeFunc = nowFunc;
                    arrayPopup.itemParamsArray.Add(p);
                }
            }

            return arrayPopup;
        }

        /// <summary>
        /// If nothing can be received, the list is only refetched and the popup stays visible.
        /// Otherwise the popup is hidden while all attachments are taken in one request.
        /// </summary>
        private void OnMessageItemAllReceipt(MessageListPopup messagePopup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            bool hasReceipt = MessageControl.HasReceipt();
            if (!hasReceipt)
            {
                UpdateMessage(messagePopup);
                return;
            }
            messagePopup.Hide();

            LoadingIndicator.Active (49);

            MessageControl.TakeAttachmentAll((int result) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case -7010:
                        {
                            // -7010 reports that the inventory is too small. The list comes back
                            // once the shortage popup closes, without a refetch.
                            ViewControl.OpenInventoryShortagePopup(() =>
                            {
                                messagePopup.Show();
                            });
                        }
                        break;
                    case 1000:
                        {
                            ReproControl.SetUserProfileFlag(ReproControl.Flag.MessageGetReward, true);
                            ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
                            // After the provided items have been shown, the list is displayed and
                            // refetched so the received messages reflect the server's state.
                            ProvidePresenter.Open(()=>
                            {
                                messagePopup.Show();
                                UpdateMessage(messagePopup);
                            }, "all", ProvidePresenter.PopupOpenType.General);
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        #region [UpdateMessage]
        /// <summary>
        /// Refetches the message list, saves it on the client and, if a popup is given, rebuilds
        /// its data. With no popup only the client copy is refreshed. The contents-popup handlers
        /// use this form. A result other than 1000 leaves both the cached copy and the popup as
        /// they were.
        /// </summary>
        private void UpdateMessage(MessageListPopup messagePopup = null)
        {
            LoadingIndicator.Active (50);

            MessageControl.GetMessageList(true, (int result) =>
            {
                LoadingIndicator.Complete();

                if (result != 1000)
                {
                    return;
                }

                MessageControl.MessageListSaveForClient();

                if (messagePopup != null)
                {
                    messagePopup.SetData(MessageDataToMessageParam());
                }
            });
        }
        #endregion

        #region [MessageList - Item]
        /// <summary>
        /// Receives one message's attachment from the list. An expired message is not sent; the
        /// list is just rebuilt from cache, which drops it.
        /// </summary>
        private void OnMessageItemReceipt(long objectId, MessageListPopup messagePopup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            DateTime now = TimeControl.CurrentTime;
            MessageControl.Data data = MessageControl.Map[objectId];
            if (!data.IsExpired(now))
            {
                // Card rewards are checked against card inventory space on the client before any
                // request. Quantity is nullable: with a null Quantity the sum is null and the
                // check is skipped. Example: Quantity 5 with 96 cards held and a maximum of 100
                // gives 101 > 100, so the shortage popup opens and nothing is sent.
                if (data.IsCardProvideItem)
                {
                    int? result = data.Quantity + InventoryControl.CardMap.Count;
                    if (result != null && UserControl.CardInvenMaxCount < result)
                    {
                        messagePopup.Hide();
                        ViewControl.OpenInventoryShortagePopup(() =>
                        {
                            messagePopup.Show();
                        });
                        return;
                    }
                }

                messagePopup.Hide();

                LoadingIndicator.Active (51);

                // The message's IsInvenFullMsg flag is passed along with its ObjectID.
                MessageControl.TakeAttachment(data.IsInvenFullMsg, data.ObjectID, (int responseCode) =>
                {
                    LoadingIndicator.Complete();

                    switch(responseCode)
                    {
                        case 1000:
                            {
                                ReproControl.SetUserProfileFlag(ReproControl.Flag.MessageGetReward, true);
                                ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
                                ProvidePresenter.Open(() =>
                                {
                                    messagePopup.Show();
                                    UpdateMessage(messagePopup);
                                }, "all", ProvidePresenter.PopupOpenType.General);
                            }
                            break;
                        case -7010:
                            {
                                // The server can still answer -7010 after the client check passes.
                                // The list stays hidden until the shortage popup closes.
                                messagePopup.Hide();
                                ViewControl.OpenInventoryShortagePopup(() =>
                                {
                                    messagePopup.Show();
                                });
                            }
                            break;
                        default:
                            break;
                    }
                });
            }
            else
            {
                messagePopup.SetData(MessageDataToMessageParam());
            }
        }

        /// <summary>
        /// Deletes one message from the list after checking that it has not expired. On 1000 the
        /// list is shown again and refetched; an expired message only triggers a rebuild from
        /// cache.
        /// </summary>
        private void OnMessageItemDelete(long objectId, MessageListPopup messagePopup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            DateTime now = TimeControl.CurrentTime;
            MessageControl.Data data = MessageControl.Map[objectId];
            if (!data.IsExpired(now))
            {
                messagePopup.Hide();

                LoadingIndicator.Active (52);

                MessageControl.Delete(data.ObjectID, (int result) =>
                {
                    LoadingIndicator.Complete();

                    if (result != 1000)
                    {
                        return;
                    }
                    messagePopup.Show();
                    UpdateMessage(messagePopup);
                });
            }
            else
            {
                messagePopup.SetData(MessageDataToMessageParam());
            }
        }

        /// <summary>
        /// Opens the contents popup for one message. The body text is resolved first: gifts use
        /// locale template 70203001, and locale messages parse Description as a locale id. Any
        /// other message with a description goes through ConvertDescription, which also returns an
        /// image download path and link URI. Without a description the message and image stay null.
        /// </summary>
        private void OnMessageItemDetail(long objectId, MessageListPopup messagePopup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            DateTime now = TimeControl.CurrentTime;
            MessageControl.Data msgData = MessageControl.Map[objectId];
            if (!msgData.IsExpired(now))
            {
                Ext.Unity3D.Cdn.WWWFile.DownloadPath imageDownloadPath = null;
                Uri imageURI = null;
                string message = null;

                if (msgData.IsGiftMsg)
                {
                    message = LocaleControl.GetString(70203001L);
                }
                else if (msgData.IsLocale)
                {
                    message = LocaleControl.GetString(int.Parse(msgData.Description));
                }
                else if (!string.IsNullOrEmpty(msgData.Description))
                {
                    MessageControl.ConvertDescription(msgData.ObjectID, msgData.Description,out imageDownloadPath, out imageURI, out message);
                }
                
                messagePopup.Hide();

                LoadingIndicator.Active (1020);

                // The popup is built only after PreloadTexture reports completion, so the image
                // referred to by imageDownloadPath has been preloaded before the popup opens.
                PreloadControl.PreloadTexture(imageDownloadPath, () =>
                {
                    LoadingIndicator.Complete();

                    MessageContentsPopup.Params msgParams = new MessageContentsPopup.Params();
                    msgParams.title = LocaleControl.GetString(31100001);
                    
                    msgParams.deleteText = LocaleControl.GetString(31100013);
                    msgParams.receiptText = LocaleControl.GetString(20404017);
                    msgParams.confirmText = LocaleControl.GetString(20404001);
                    msgParams.imageDownloadPath = imageDownloadPath;
                    msgParams.imageURI = imageURI;
                    msgParams.objectID = msgData.ObjectID;
                    msgParams.expiredTime = msgData.ExpiredTime;

                    //エラーメッセージは受領済みトレーニング回数に影響を与えないため除外する
                    msgParams.isReceipt = msgData.IsReceipt && !(msgData.Type == MessageType.ERRORMESSAGE);
                    msgParams.OnClickedReceiptHandler = OnMessageContentsItemReceipt;

                    msgParams.OnClickedImageHandler = OnMessageDetailItemImage;

                    // Only error messages get a delete handler in the contents popup.
                    if(msgData.Type == MessageType.ERRORMESSAGE)
                    {
                        msgParams.OnClickedDeleteHandler = OnMessageContentsItemDelete;
                    }


                    msgParams.isGift = msgData.IsGiftMsg;

                    if (msgData.IsGiftMsg)
                    {
                        // A null quantity counts as 0. Only paid rhythm points, paid headphones
                        // and premium card packs get a gift type and info text. Other categories
                        // leave infoText null.
                        msgParams.quantity = msgData.Quantity==null?0:(int)msgData.Quantity;
                        string infoText = null;
                        ItemCategory? itemCategory = msgData.ProvideItem;

                        if(itemCategory != null)
                        {
                            switch(itemCategory)
                            {
                                case ItemCategory.PaidRhythmPoint:
                                    msgParams.giftType = MessageContentsPopup.GiftType.RHYTHM_POINT;
                                    infoText = string.Format(LocaleControl.GetString(10700119L), msgParams.quantity.ToCommaSeparatedStringI());
                                    break;
                                case ItemCategory.PaidHeadphone:
                                    msgParams.giftType = MessageContentsPopup.GiftType.HEADPHONE;
                                    infoText = string.Format(LocaleControl.GetString(10700125L), msgParams.quantity.ToCommaSeparatedStringI());
                                    break;
                                case ItemCategory.CardPackPremium:
                                    msgParams.giftType = MessageContentsPopup.GiftType.CARD_PACK_PREMIUM;
                                    infoText = string.Format(LocaleControl.GetString(10700134L), msgParams.quantity.ToCommaSeparatedStringI());
                                    break;
                                default:
                                    break;
                                
                            }
                        }
                        // The gift template gets the info text as {0}, the sender as {1} and the
                        // raw description as {2}.
                        message = string.Format(message, infoText, msgData.Sender, msgData.Description);
                    }

                    msgParams.message = message;

                    Popup.Open("Popup_Message_Contents", msgParams, (Popup pop, Popup.Result btn) =>
                    {
                        messagePopup.Show();

                        // When the contents popup closes, the list is refetched from the server if
                        // OK was pressed or the message had nothing to receive. Otherwise it is
                        // only rebuilt from cache.
                        if (btn.isOk || !msgParams.isReceipt)
                        {
                            UpdateMessage(messagePopup);
                        }
                        else
                        {
                            messagePopup.SetData(MessageDataToMessageParam());
                        }
                    });
                });
            }
            else
            {
                messagePopup.SetData(MessageDataToMessageParam());
            }
        }
        #endregion

        #region [MessageContents]
        /// <summary>
        /// Deletes a message from the contents popup, which only offers this for error messages. On
        /// success only the client list is refreshed, since no list popup is passed, and then the
        /// contents popup comes back. An expired message shows notice 6059, then the contents popup
        /// is marked complete and closed.
        /// </summary>
        private void OnMessageContentsItemDelete(long objectId, MessageContentsPopup contentsPopup)
        {
            DateTime now = TimeControl.CurrentTime;
            MessageControl.Data data = MessageControl.Map[objectId];

            if (!data.IsExpired(now))
            {
                contentsPopup.Hide();

                LoadingIndicator.Active(0);

                MessageControl.Delete(data.ObjectID, (int result) =>
                {
                    LoadingIndicator.Complete();

                    if (result != 1000)
                    {
                        return;
                    }

                    UpdateMessage();
                    contentsPopup.Show();
                });
            }
            else
            {
                contentsPopup.Hide();

                MessagePopup.Param param = new MessagePopup.Param();
                param.title = LocaleControl.GetString(6059L, LocaleType.Title);
                param.message = LocaleControl.GetString(6059L, LocaleType.Message);
                param.btnOkText = LocaleControl.GetString(6059L, LocaleType.Button);

                Popup.Open("Popup_Notice_1Btn", param, (Popup popup, Popup.Result btn) =>
                {
                    contentsPopup.ReceiptComplete();
                    contentsPopup.Close();
                });
            }
        }

        /// <summary>
        /// Follows the same steps as OnMessageItemReceipt but works on the contents popup. On
        /// success it refreshes only the client list and marks the popup's receipt complete before
        /// showing it. It does not set the MessageGetReward profile flag.
        /// </summary>
        private void OnMessageContentsItemReceipt(long objectId, MessageContentsPopup contentsPopup)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            DateTime now = TimeControl.CurrentTime;
            MessageControl.Data data = MessageControl.Map[objectId];
            if (!data.IsExpired(now))
            {
                if (data.IsCardProvideItem)
                {
                    int? result = data.Quantity + InventoryControl.CardMap.Count;
                    if (result != null && UserControl.CardInvenMaxCount < result)
                    {
                        contentsPopup.Hide();
                        ViewControl.OpenInventoryShortagePopup(() =>
                        {
                            contentsPopup.Show();
                        });
                        return;
                    }
                }

                contentsPopup.Hide();

                LoadingIndicator.Active (53);

                MessageControl.TakeAttachment(data.IsInvenFullMsg, data.ObjectID, (int responseCode) =>
                {
                    LoadingIndicator.Complete();

                    switch (responseCode)
                    {
                        case 1000:
                            {
                                ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
                                ProvidePresenter.Open(() =>
                                {
                                    UpdateMessage();
                                    contentsPopup.ReceiptComplete();
                                    contentsPopup.Show();
                                }, "all", ProvidePresenter.PopupOpenType.General);
                            }
                            break;
                        case -7010:
                            {
                                contentsPopup.Hide();
                                ViewControl.OpenInventoryShortagePopup(() =>
                                {
                                    contentsPopup.Show();
                                });
                            }
                            break;
                        default:
                            break;
                    }
                });
            }
            else
            {
                // Once expired, the message can no longer be received, so notice 6059 is shown and
                // the contents popup is marked complete and closed.
                contentsPopup.Hide();

                MessagePopup.Param param = new MessagePopup.Param();
                param.title = LocaleControl.GetString(6059L, LocaleType.Title);
                param.message = LocaleControl.GetString(6059L, LocaleType.Message);
                param.btnOkText = LocaleControl.GetString(6059L, LocaleType.Button);

                Popup.Open("Popup_Notice_1Btn", param, (Popup popup, Popup.Result btn) =>
                {
                    contentsPopup.ReceiptComplete();
                    contentsPopup.Close();
                });
            }
        }

        /// <summary>
        /// Hides the contents popup and opens the image's link. Whatever result the link opener
        /// reports, all popups are then closed.
        /// </summary>
        private void OnMessageDetailItemImage(Uri uri, MessageContentsPopup pop)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);

            pop.Hide();

            UriExecuteControl.OpenUri(uri, (bool result) =>
            {
                Popup.CloseAll(true);
            });
        }
        #endregion
    }
}
