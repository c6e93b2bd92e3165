/*
 * Shows the startup notices. On the UNITY3D target it goes straight to the image notices. On other
 * targets it first opens the web notice, if one is available and its URL is not empty, and checks
 * the image notices from that view's callback. The image notices are walked one at a time through
 * index: ShowPopup skips entries that are not available and downloads missing images, and each
 * popup's close callback calls CheckNextNotice. CheckNextNotice moves index forward until the list
 * is used up and then closes the presenter. Tapping a linked image sets isImageClick, which stops
 * the walk and leaves the rest to the URI handling.
 */
namespace Quaretra
{
	using System;
    using System.Collections.Generic;
    using Mina.Wrapper;
    using UnityEngine;
    using UnityEngine.UI;

    public class NoticePresenter : IPresenter
    {
        /// <summary>
        /// Filled from NoticeControl.GetList in CheckNoticePopup. index points at the entry being
        /// shown.
        /// </summary>
        List<NoticeControl.Data> noticeList;
        int index;
        /// <summary>
        /// Reset to false before each popup opens and set by that popup's Today event. It is read
        /// when the popup is left.
        /// </summary>
        bool isTodayCheck;
        /// <summary>
        /// Once true, CheckNextNotice returns without moving on or closing. Any close is then left
        /// to the OpenUri callback in OnImage.
        /// </summary>
        bool isImageClick;

        protected override void OnOpen()
        {
            isImageClick = false;

            // 테스트 디바이스면
            if (VersionControl.TargetDevice == Device.UNITY3D)
            {
                // 팝업을 연다.
                CheckNoticePopup();
            }
            else
            {
                // 웹 공지가 있으면
                if (NoticeControl.IsWebNoticeAvailable)
                {
                    // url 을 받아오고
                    string url = NoticeControl.GetWebNoticeURL();

                    // 그걸 연다
                    if (!string.IsNullOrEmpty(url))
                    {
                        ViewControl.OpenWebBrowser(url, WebView.WebViewType.Notice, 0.5f, true, () =>
                        {
                            // 콜백에서 이미지 팝업을 체크한다.
                            CheckNoticePopup();
                        });
                    }
                    else
                    {
                        // 팝업을 연다.
                        CheckNoticePopup();
                    }
                }
                else
                {
                    // 팝업을 연다.
                    CheckNoticePopup();
                }
            }
        }

        /// <summary>
        /// An empty list closes the presenter with true right away. Otherwise the walk starts again
        /// from index 0.
        /// </summary>
        private void CheckNoticePopup()
        {
            // 팝업할 이미지 가져와서
            noticeList = NoticeControl.GetList;

            // 숫자 맞나 
            if (noticeList.Count > 0)
            {
                // 팝업 열어준다.
                index = 0;
                ShowPopup();
            }
            else
            {
                // 걍 닫기.
                Close(true);
            }
        }

        private void ShowPopup()
        {
            var data = noticeList[index];

            // 오픈 가능한지 체크
            if (data.IsShowAvailable)
            {
                // The download callback acts only when isDone is true. A failed download moves on
                // to the next notice without showing a popup.
                if (data.IsDonwload == false)
                {
                    LoadingIndicator.Active(5004);

                    // 다운로드 안되어 있으면
                    NoticeControl.DownloadNotice(data, (isDone , isFailed) =>
                    {
                        if (isDone)
                        {
                            LoadingIndicator.Complete();

                            if (isFailed)
                            {
                                // 다음으로 간다
                                CheckNextNotice();
                            }
                            else
                            {
                                // 팝업 열기
                                OpenNoticePopup(data, ()=>
                                {
                                    // 다음으로 간다
                                    CheckNextNotice();
                                });
                            }
                        }
                    });
                }
                else
                {
                    // 팝업 열기
                    OpenNoticePopup(data, () =>
                    {
                        // 다음으로 간다
                        CheckNextNotice();
                    });
                }
            }
            else
            {
                // 다음으로 간다
                CheckNextNotice();
            }
        }

        private void CheckNextNotice()
        {
            if (isImageClick)
            {
                return;
            }

            // 다음 이미지 있으면
            index++;

            // Example: with three notices, closing the third sets index to 3, which is not below
            // Count 3, so the presenter closes.
            if (index < noticeList.Count)
            {
                // 다음 이미지 체크
                ShowPopup();
            }
            else
            {
                // 없으면 닫고
                Close(true);
            }
        }

        private void OnToday(NoticePopup popup, bool isTodayCheck)
        {
            this.isTodayCheck = isTodayCheck;
        }

        /// <summary>
        /// Reacts only when IsNoneUrl is false and IsUrl is true. isImageClick is set before the
        /// popup is closed, so any later CheckNextNotice call returns early. If the URI opens a
        /// scene, the scene hide count is reset and the presenter is left open. Otherwise the
        /// presenter closes once OpenUri calls back.
        /// </summary>
        private void OnImage(NoticePopup popup, NoticeControl.Data data)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
            
            if (data.IsNoneUrl)
            {
                return;
            }

            if (!data.IsUrl)
            {
                return;
            }

            isImageClick = true;

            if (data.IsUrl)
            {
                popup.Close();

                bool isScene = UriExecuteControl.IsOpenScene(data.Url);

                if(isScene)
                {
                    NoticeControl.ReSetScenceHideCount();
                }

                UriExecuteControl.OpenUri(data.Url, (result) => 
                {
                    if (isScene == false)
                    {
                        Close(true);
                    }
                });
            }
        }

        /// <summary>
        /// openTime holds the date when the popup is opened. On close, if the Today box is checked
        /// and the day of the month still matches, CloseTime is set to today's date and
        /// TodayNotShow to 1. Only the day of the month is compared.
        /// </summary>
        private void OpenNoticePopup(NoticeControl.Data data, Action callback = null)
        {
            NoticePopup.Param param = new NoticePopup.Param();
            param.title = LocaleControl.GetString(20102030);
            param.imagePath = data.ImageUrlPath;
            param.message = LocaleControl.GetString(30900002);

            // 오늘 오픈한 시간
            DateTime openTime = DateTime.Now.Date;

            LoadingIndicator.Active(1023);
            PreloadControl.PreloadTexture(data.ImageUrlPath, () =>
            {
                LoadingIndicator.Complete();

                isTodayCheck = false;

                Popup.Open("Popup_Notice", param, (pop, btn) => // 팝업 나갈 때
                {
                    // 오늘 하루 안보기를 체크했고 날짜가 바뀌지 않았으면 저장한다
                    if (isTodayCheck)
                    {
                        if (openTime.Day == DateTime.Now.Date.Day)
                        {
                            data.CloseTime = DateTime.Now.Date;
                            data.TodayNotShow = 1;
                        }
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                }
                ,
                (popup) =>
                {
                    // Each event is removed before it is bound, so only this notice's handlers
                    // stay attached. The Image handler captures this notice's data.
                    popup.RemoveEvent(NoticePopup.EVENT.Today);
                    popup.BindEvent(NoticePopup.EVENT.Today, (key, arg) => OnToday(popup as NoticePopup, (bool)arg));
                    popup.RemoveEvent(NoticePopup.EVENT.Image);
                    popup.BindEvent(NoticePopup.EVENT.Image, (key, arg) => OnImage(popup as NoticePopup, data));
                });
            });
        }
    }
}
