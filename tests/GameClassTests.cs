using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Quaretra;
using Quaretra.Network;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The game's own classes added to the tree: the mailbox, guest sign-up, a store data wrapper and the popups.
    public class GameClassTests : GameTest
    {
        // The frame host's part: Startup.Update calls SystemControl.Update, which runs the network client.
        class Host : MonoBehaviour
        {
            /// <summary>
            /// Without one Host in the scene no request would progress, so every Await would fail
            /// with "no answer".
            /// </summary>
            void Update() { SystemControl.Update(); }
        }

        /// <summary>
        /// Written with single quotes, which StartApi turns into double quotes. Each key is a
        /// server method with its code and result. The tests expect only 12 and 11 in the display
        /// list, in that order, so the entry with objectID 10 and its status value is left out.
        /// takeAttachment hands back 50 FreeRuby, which matches message 11's quantity.
        /// </summary>
        const string Mailbox = @"{
            'PostBox.getMessageList': { 'code': 1000, 'result': [
                { 'objectID': 11, 'provideItem': 'FreeRuby', 'quantity': 50, 'sender': 'GM', 'type': 'GIFT',
                  'subject': 'gift', 'description': 'for you', 'status': 'Unconfirmed', 'expiredAt': 4102444800000 },
                { 'objectID': 12, 'provideItem': null, 'quantity': null, 'type': 'NOTICE',
                  'subject': 'notice', 'description': 'read me', 'status': 'Opened', 'expiredAt': 4102444800000 },
                { 'objectID': 10, 'provideItem': 'FreeRuby', 'quantity': 5, 'type': 'GIFT',
                  'subject': 'old', 'description': 'gone', 'status': 'Delected', 'expiredAt': 4102444800000 } ] },
            'PostBox.takeAttachment': { 'code': 1000, 'result': [ { 'tag': 'mail', 'item': 'FreeRuby', 'quantity': 50 } ] }
        }";

        // Starts the server stand-in with these answers and points the game's client at it.
        void StartApi(string apiJson)
        {
            // A test may call StartApi twice, so the server from the first call is stopped before
            // the new answers are served.
            if (server != null)
            {
                server.Stop();
            }
            StartServer(apiJson.Replace('\'', '"'));
            // The client is reset on every call because requests made against the previous server,
            // or a paused client, would otherwise carry into the next one.
            ApiExceptControl.Close();
            Client.instance.stopAll();
            Client.instance.pause(false);
            Client.NetworkHandler.updateDisposeEnabled = true;
            Client.isCryption = false;
            Client.endpoint = server.Url + "/api";
            // Only one Host is added per scene, so SystemControl.Update runs once per frame even
            // after several StartApi calls.
            if (UnityEngine.Object.FindObjectOfType<Host>() == null)
            {
                new GameObject("Application").AddComponent<Host>();
            }
        }

        // Runs frames until the callback has given its code.
        static int Await(Action<Action<int>> call)
        {
            // Nullable, so that any code, even 0, counts as an answer; the Assert fails the test
            // if no answer comes within RunUntil's frames.
            int? code = null;
            call(c => code = c);
            Assert.True(RunUntil(() => code.HasValue), "no answer");
            return code.Value;
        }

        static long[] Mail()
        {
            // The IDs keep DisplayList's order, so tests compare the order as well as the
            // contents.
            return MessageControl.DisplayList.Select(data => data.ObjectID).ToArray();
        }

        [Fact]
        public void MailboxListsTakesAndDeletesMessages()
        {
            StartApi(Mailbox);
            // Opened before the attachment is taken so that GetData("all") has a place to hold the
            // provided FreeRuby.
            ProvideControl.Open();

            Assert.Equal(1000, Await(cb => MessageControl.GetMessageList(true, cb)));
            Assert.Equal(new long[] { 12, 11 }, Mail());
            Assert.True(MessageControl.IsNewMark);
            Assert.True(MessageControl.HasReceipt());

            // Taking message 11's attachment removes it from the list and adds its 50 FreeRuby to
            // the "all" data, and no message with a receipt is left.
            Assert.Equal(1000, Await(cb => MessageControl.TakeAttachment(false, 11, cb)));
            Assert.Equal(new long[] { 12 }, Mail());
            Assert.Equal(50, ProvideControl.GetData("all").FreeRuby);
            Assert.False(MessageControl.HasReceipt());

            Assert.Equal(1000, Await(cb => MessageControl.Delete(12, cb)));
            Assert.Empty(Mail());
        }

        [Fact]
        public void SeenMessagesLoseTheNewMarkAndARecentListIsNotAskedAgain()
        {
            StartApi(Mailbox);
            Assert.Equal(1000, Await(cb => MessageControl.GetMessageList(true, cb)));

            // Saving the list on the client marks its messages as seen, so the next listing clears
            // IsNewMark.
            MessageControl.MessageListSaveForClient();
            Assert.Equal(1000, Await(cb => MessageControl.GetMessageList(true, cb)));
            Assert.False(MessageControl.IsNewMark);

            // Within RefreshTime the list in hand answers at once, before any request.
            int? code = null;
            // code is read right after the call with no frame run, so a request sent to the server
            // here would leave it null and fail the Assert.
            MessageControl.GetMessageList(false, c => code = c);
            Assert.Equal(1000, code);
        }

        [Fact]
        public void AFailedFirstNewsRequestLeavesAnEmptyNewsList()
        {
            StartApi("{ 'Promotion.getNewsData': { 'code': -1000 } }");
            NewsControl.Open();

            Assert.Equal(-1000, Await(cb => NewsControl.GetNewsData(cb)));
            // After a failed first request the list is empty rather than null.
            Assert.Empty(NewsControl.GetList);
        }

        [Fact]
        public void MailboxFailuresKeepTheMessagesAndPassTheServerCode()
        {
            // The Replace puts a delete answer with code -2 before takeAttachment and turns
            // takeAttachment's code 1000 into -7010, which leaves the getMessageList answer
            // unchanged.
            StartApi(Mailbox.Replace("'PostBox.takeAttachment': { 'code': 1000,", "'PostBox.delete': { 'code': -2 }, 'PostBox.takeAttachment': { 'code': -7010,"));
            ProvideControl.Open();
            Assert.Equal(1000, Await(cb => MessageControl.GetMessageList(true, cb)));

            Assert.Equal(-7010, Await(cb => MessageControl.TakeAttachment(false, 11, cb)));
            Assert.Equal(-2, Await(cb => MessageControl.Delete(12, cb)));
            Assert.Equal(new long[] { 12, 11 }, Mail());
            // No attachment was taken, so nothing was ever provided.
            Assert.Null(ProvideControl.GetData("all"));

            // A failed pull leaves the list as it was and never reads the box.
            var list = MessageControl.DisplayList;
            // The empty getMessageList answer is there so that a read of the box would show up as
            // a different list object.
            StartApi("{ 'PostBox.pullNoticeMessage': { 'code': -1000 }, 'PostBox.getMessageList': { 'code': 1000, 'result': [] } }");
            Assert.Equal(-1000, Await(cb => MessageControl.GetMessageList(true, cb)));
            Assert.Same(list, MessageControl.DisplayList);
        }

        // The guest sign-up as the create-user screen runs it: guest sign-in, then SignUp.
        int GuestSignUp()
        {
            // Signs in as a guest and, in the sign-in callback, starts SignUp with Await's
            // callback, so the returned code is SignUp's. An unsuccessful sign-in fails the test
            // inside the callback.
            AccountControl.Open();
            return Await(cb => AccountControl.SignIn(PlatformChannel.GUEST, false, result =>
            {
                // TempChannel is set before SignUp, as the create-user screen does.
                AccountControl.TempChannel = PlatformChannel.GUEST;
                Assert.True(result.IsSuccess());
                LoginControl.SignUp(0, cb);
            }));
        }

        /// <summary>
        /// The test expects userID and localPassword to come back as the account code and access
        /// token.
        /// </summary>
        const string Authentication = "'Account.createAuthentication': { 'code': 1000, 'result': "
            + "{ 'userObjectID': 77, 'provider': 1, 'userID': 'guest-77', 'localPassword': 'pw-77' } }";

        [Fact]
        public void GuestSignUpStoresTheNewCredentials()
        {
            StartApi("{ " + Authentication + ", 'Account.createAccount': { 'code': 1000 } }");
            // With no stored account, sign-up has to ask createAuthentication first.
            LoginControl.ClearAccount();

            Assert.Equal(1000, GuestSignUp());

            Assert.True(AccountControl.IsSignIn(PlatformChannel.GUEST));
            Assert.True(LoginControl.IsAccountExists);
            Assert.Equal(AuthProvider.LOCAL, LoginControl.Auth);
            Assert.Equal("guest-77", LoginControl.AccountCode);
            Assert.Equal("pw-77", LoginControl.LoginAccessToken);
            Assert.Equal(PlatformChannel.GUEST, AccountControl.CacheAccountChannel);
            Assert.True(AccountControl.IsNewPlatformAccount);
        }

        [Fact]
        public void FailedAuthenticationLeavesNoAccount()
        {
            StartApi("{ 'Account.createAuthentication': { 'code': -3005 } }");
            // An account with an empty code and the token "old" is stored first, so the Asserts
            // show that the failed authentication clears it rather than keeping it.
            LoginControl.SetupAccount(AuthProvider.LOCAL, string.Empty, "old");

            Assert.Equal(-3005, GuestSignUp());
            Assert.False(LoginControl.IsAccountExists);
            Assert.Equal(string.Empty, LoginControl.LoginAccessToken);
        }

        [Fact]
        public void FailedAccountCreationKeepsTheCredentialsForTheRetry()
        {
            // Authentication succeeds and createAccount fails with -3004, and the credentials from
            // authentication are still stored.
            StartApi("{ " + Authentication + ", 'Account.createAccount': { 'code': -3004 } }");
            LoginControl.ClearAccount();
            Assert.Equal(-3004, GuestSignUp());
            Assert.Equal("guest-77", LoginControl.AccountCode);

            // With the account stored, signing up again goes straight to createAccount: no new authentication.
            StartApi("{ 'Account.createAuthentication': { 'code': 1000, 'result': "
                + "{ 'userObjectID': 78, 'provider': 1, 'userID': 'other', 'localPassword': 'x' } } }");
            Assert.Equal(1000, GuestSignUp());
            Assert.Equal("guest-77", LoginControl.AccountCode);
            Assert.Equal("pw-77", LoginControl.LoginAccessToken);
        }

        [Fact]
        public void HeadphoneStoreShowsTheBundlesOnSaleInTheirOrder()
        {
            const long now = 1700000000000;
            // The server's timestamp is the fixed "now", so the wrapper judges the sale terms
            // against it once TimeControl has synced.
            StartApi("{ 'Platform.getTimestamp': { 'code': 1000, 'result': " + now + " } }");
            bool synced = false;
            TimeControl.Open(handle => synced = handle.isSucceed);
            Assert.True(RunUntil(() => synced));

            // Rows as the headphone store table holds them; the store opens 5 s late and closes 5 s early.
            string Row(int code, int order, long? start, long? end)
            {
                return "{ 'code': " + code + ", 'orderIndex': " + order + ", 'price': 100, 'quantity': 5, 'productImageKR': 'kr.png', "
                    + "'productImageUS': 'us.png', 'sellStartAt': " + (start.HasValue ? start.ToString() : "null")
                    + ", 'sellEndAt': " + (end.HasValue ? end.ToString() : "null") + " }";
            }
            // Traced with the 5 s margins: row 1 runs from an hour before to an hour after now, so
            // it is on sale. Row 2 has no term. Row 3 started 2 s ago, which is less than 5 s. Row
            // 4 ends in 3 s, which is less than 5 s. Row 5 ended an hour ago. Row 6 starts in an
            // hour. Only rows 2 and 1 remain, and they are ordered by orderIndex 1 then 3.
            string table = "[" + string.Join(",",
                Row(1, 3, now - 3600000, now + 3600000),
                Row(2, 1, null, null),
                Row(3, 2, now - 2000, null),
                Row(4, 0, null, now + 3000),
                Row(5, 4, null, now - 3600000),
                Row(6, 5, now + 3600000, null)) + "]";
            var rows = JsonConvert.DeserializeObject<HeadphoneStoreData[]>(table.Replace('\'', '"'));
            // Rows are keyed by their code; the wrapper reads them from this storage.
            Storage<short, HeadphoneStoreData>.Open(rows, row => row.code, "Asset");

            HeadphoneStoreDataWrapper.Open();

            // Map keeps every row, and only DisplayList is filtered.
            Assert.Equal(6, HeadphoneStoreDataWrapper.Map.Count);
            Assert.Equal(new short[] { 2, 1 }, HeadphoneStoreDataWrapper.DisplayList.Select(data => data.Code).ToArray());
        }

        [Fact]
        public void LobbyBackgroundsAreEmptyWhenNoneIsInItsTerm()
        {
            // One background whose term has not begun yet (2100), so none is current.
            var rows = JsonConvert.DeserializeObject<BackgroundData[]>("[{\"code\":1,\"group\":1,\"image\":\"bg.png\",\"startAt\":4102444800000,\"endAt\":null}]");
            Storage<short, BackgroundData>.Open(rows, row => row.code, "Asset");
            BackgroundDataWrapper.Open();

            Assert.Empty(BackgroundDataWrapper.GetImagePathList());
            Assert.Null(BackgroundDataWrapper.GetImagePath());
        }

        // ---- popups ----

        // A notice popup as its prefab would make it (title, one message line, OK button), not yet woken.
        static MessagePopup MakePopup(string name)
        {
            // Kept inactive so the component's Awake has not run before Popup.Open finds it by
            // this name.
            var go = new GameObject(name);
            go.SetActive(false);
            var popup = go.AddComponent<MessagePopup>();
            // The serialized fields are set as the prefab would set them.
            Set(popup, "title", Child<Text>(go, "Title"));
            Set(popup, "btnOk", Child<ExpandButton>(go, "BtnOk"));
            Set(popup, "messageBase", Child<RectTransform>(go, "MessageBase"));
            Set(popup, "messages", new[] { Child<Text>(go, "Message") });
            return popup;
        }

        /// <summary>
        /// Counts of the static show and hide events, filled by OnShown and OnHidden once OpenViews
        /// subscribes them.
        /// </summary>
        int shown, hidden;

        void OpenViews()
        {
            ViewControl.Open();
            // The hide count and the screen locks for ids 7771 to 7775 are reset, so
            // IsScreenLocked later depends only on the popups the test opens.
            SceneControl.ReSetHideCount();
            for (int evt = 7771; evt <= 7775; ++evt)
            {
                ViewControl.OnScreenLocked(evt, false);
            }
            Popup.PopupShowListener += OnShown;
            Popup.PopupHideListener += OnHidden;
        }

        void OnShown() { ++shown; }
        void OnHidden() { ++hidden; }

        public override void Dispose()
        {
            // The listeners are static events, so without removing them this test object would
            // keep counting in later tests.
            Popup.PopupShowListener -= OnShown;
            Popup.PopupHideListener -= OnHidden;
            ViewControl.Close();
            base.Dispose();
        }

        [Fact]
        public void PopupOkDeliversItsResultAndLocksTheScreenWhileShown()
        {
            OpenViews();
            MessagePopup made = MakePopup("Popup_Notice_2Btn");
            Popup.Result result = null;

            // Found by its name, so the popup opened is the inactive one made above and not a new
            // one.
            Popup popup = Popup.Open("Popup_Notice_2Btn", new MessagePopup.Param { title = "Title", message = "Hello" },
                (p, r) => result = r);

            Assert.Same(made, popup);
            Assert.Equal("Title", made.TitleString);
            Assert.Equal("Hello", made.MessageString);
            Assert.True(made.MessageVisible);
            Assert.Same(popup, Popup.Focused);
            Assert.Equal(1, shown);
            Assert.True(ViewControl.IsScreenLocked);

            // The true argument also searches inactive children for the OK button.
            ExpandButton ok = made.GetComponentInChildren<ExpandButton>(true);
            popup.OnClick(ok.gameObject);

            // A click on OK gives an OK result made by the user, hides the popup once and releases
            // the screen lock and the focus.
            Assert.True(result.isOk);
            Assert.True(result.isUserAction);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(1, hidden);
            Assert.False(ViewControl.IsScreenLocked);
            Assert.Null(Popup.Focused);
        }

        [Fact]
        public void BackClosesWithoutOkUnlessLocked()
        {
            OpenViews();
            MakePopup("Popup_Notice_1Btn");
            Popup.Result result = null;

            // With backBtnLock set, Back is ignored: the popup stays open and no result is
            // delivered.
            Popup popup = Popup.Open("Popup_Notice_1Btn", new MessagePopup.Param { backBtnLock = true }, (p, r) => result = r);
            popup.OnBack();
            Assert.True(popup.IsOpened);
            Assert.Null(result);

            // The same popup reopened with a default Param closes on Back with a result that is
            // neither OK nor a user action.
            popup = Popup.Open("Popup_Notice_1Btn", new MessagePopup.Param(), (p, r) => result = r);
            popup.OnBack();
            Assert.False(popup.IsOpened);
            Assert.False(result.isOk);
            Assert.False(result.isUserAction);
        }

        [Fact]
        public void APopupOpenTwiceIsCopiedAndTheScreenUnlocksAfterTheLast()
        {
            OpenViews();
            MakePopup("Popup_Notice_1Btn");
            // secondOk starts true, so its later false proves that the close callback ran.
            bool firstOk = false, secondOk = true;

            Popup first = Popup.Open("Popup_Notice_1Btn", new MessagePopup.Param { message = "one", foremost = true }, (p, r) => firstOk = r.isOk);
            Popup second = Popup.Open("Popup_Notice_1Btn", new MessagePopup.Param { message = "two" }, (p, r) => secondOk = r.isOk);

            // Opening a name that is already open makes a copy, and each instance keeps its own
            // message.
            Assert.NotSame(first, second);
            Assert.Equal("two", ((MessagePopup)second).MessageString);
            Assert.Equal("one", ((MessagePopup)first).MessageString);
            Assert.Same(first, Popup.Focused);   // a foremost popup stays above later ones
            Assert.Equal(2, Popup.OpenCount);
            // The show event fires only once for the two popups, and the hide event only once
            // after both are closed.
            Assert.Equal(1, shown);

            // While the second popup is still open, closing the first keeps the screen locked and
            // raises no hide event.
            first.Ok();
            Assert.True(firstOk);
            Assert.True(ViewControl.IsScreenLocked);
            Assert.Equal(0, hidden);

            second.Close();
            Assert.False(secondOk);
            Assert.Equal(1, hidden);
            Assert.False(ViewControl.IsScreenLocked);
            RunFrames(1);
            // Unity's bool operator on a destroyed object gives false, so this checks that the
            // copy was destroyed after a frame while the first popup remains.
            Assert.False(second);   // the copy goes when it closes
            Assert.True(first);
        }

        [Fact]
        public void AMissingPopupAnswersNotOkOnTheNextFrame()
        {
            Popup.Result result = null;
            Popup.Open("Popup_Nowhere", new Popup.Param(), (p, r) => result = r);
            // Without a popup of that name the callback does not run at once; it runs within 10
            // frames with a not-OK result.
            Assert.Null(result);

            Assert.True(RunUntil(() => result != null, 10));
            Assert.False(result.isOk);
        }

        [Fact]
        public void SupportButtonsShowTheTextsGivenForThem()
        {
            var go = new GameObject("Support");
            var view = go.AddComponent<SupportView>();
            // The manage button is kept so its text can be checked; the other buttons are made
            // inside the loop.
            var manage = Child<ExpandButton>(go, "BtnManage");
            foreach (var field in new[] { "btnCustomer", "btnTerms", "btnPrivacy", "btnHelp", "btnManage", "btnCredit", "btnSwitchAccount" })
            {
                var button = field == "btnManage" ? manage : Child<ExpandButton>(go, field);
                // Each button is given the Text layout and a Label child, so Text reads the label
                // that Refresh sets.
                Set(button, "layoutType", ExpandButton.LayoutType.Text);
                Set(button, "label", Child<Text>(button.gameObject, "Label"));
                Set(view, field, button);
            }
            Set(view, "email", Child<Text>(go, "Email"));
            Set(view, "version", Child<Text>(go, "Version"));

            // Starts from the view's current Param and changes only the manage and credit texts.
            SupportView.Param param = view.GetParam();
            param.manageText = "manage";
            param.creditText = "credits";
            view.Refresh(param);

            Assert.Equal("manage", manage.Text);
        }

        [Fact]
        public void TutorialHelpWithNoImagesClosesSoTheLobbyChainGoesOn()
        {
            // The presenter's coroutine tasks need a CoroutineTaskManager on an "Application"
            // object.
            new GameObject("Application").AddComponent<Ext.Unity3D.CoroutineTaskManager>();
            Storage<long, LocaleData>.Open(new LocaleData[0], row => row.code64);   // no help image names
            TutorialHelpControl.Open();
            var go = new GameObject("Popup_Tutorial_Help");
            go.SetActive(false);
            Set(go.AddComponent<TutorialHelpPopup>(), "image", Child<RawImage>(go, "Image"));
            // The factory is cleared so that the open creates a new presenter for the inactive
            // popup made above.
            PresenterFactory.Clear();
            IPresenter.Result result = null;

            PresenterFactory.Open(PresenterFactory.Type.TutorialHelp, new TutorialHelpPresenter.Param { state = TutorialHelpControl.STATE.Lobby }, r => result = r);

            // With no image names the popup closes by itself with an OK result within 10 frames,
            // which lets the lobby chain go on.
            Assert.True(RunUntil(() => result != null, 10));
            Assert.True(result.isOk);
        }
    }
}
