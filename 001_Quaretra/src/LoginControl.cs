/*
 * Runs the client's login lifecycle. Account credentials and login flags are kept in PlayerPrefs,
 * new accounts are created in two server calls, and each login is followed by a fixed chain of
 * data-loading steps that ends in one result code for the caller. SetStateLogin drives the chain:
 * each LoginStep_ method makes its request and, on success, calls SetStateLogin with the next
 * LoginState; a failure goes straight to LoginStepFinal, which hands the code and the gathered
 * provide list to the callback. The static fields CreateNow and LoginProvideList carry state
 * across these asynchronous callbacks and are shared by every chain. The class also joins and
 * leaves a sequential-login waiting queue over HTTP and stores the returned schedule.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ext;
using Ext.Unity3D;
using Newtonsoft.Json.Linq;
using UnityEngine;
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;

namespace Quaretra
{
  /// <summary>
  /// ログイン制御のメソッドやデータを格納する
  /// </summary>
  public static class LoginControl
  {
    /// <summary>
    /// ログインステップ
    /// </summary>
    public enum LoginState
    {
      /// <summary>
      /// Steps in the order the login chain runs them; each LoginStep_ method names its successor.
      /// GetLeagueWeekly is skipped when the tutorial is not completed, and LiAppStart only
      /// forwards to UpdateIncompleteTransaction.
      /// </summary>
      Language,                       //! 言語変更

      GetAdvancement,                 //! 待機室 進捗を取得
      GetAchievements,                //! ○週間達成度を取得
      GetSchedule,                    //! スケジュール情報を取得
      ConnectSNS,                     //! SNSアカウント連携
      GetCardList,                    //! カードリスト取得
      GetLeagueWeekly,                //! 最新リーグ、前回リーグ取得
      GetCardBook,                    //! カードブック・貢献度情報取得
      GetInAppInitialize,             //! ストア情報を取得
      RegistCardBook,                 //! カードブック登録
      GetBuyCount,                    //! 商品の購入回数情報の取得
      GetConditionStoreBuyCount,      //! 条件型ストアの購入可能回数を取得
      GetNoticePopup,                 //! ニュース情報、お知らせ情報、サーバー通知情報、ポップアップの取得
      GetCollectEvent,                //! 収集イベント情報取得と確認
      LiAppStart,                     //! LiApp起動
      UpdateIncompleteTransaction,    //! 未完了購入の処理
    }

    /// <summary>
    /// ログイン結果のコールバック
    /// </summary>
    public delegate void LoginCallback(int result, List<RecentProvide> list);

    //! 結果コード
    const int CodeSuccess = 1000;
    /// <summary>
    /// Server result codes are compared against handle.code and returned through the callbacks;
    /// CodeFailed stands for any failure that is not mapped to a more specific code.
    /// </summary>
    const int CodeFailed = -1000;
    const int CodeAccountInvalid = -3001;
    const int CodeTermsOfPrivacyPolicyChanged = -3002;
    const int CodeDateOfBirthNotAcceptable = -5002;
    const int CodeAlreadyTakeRewardCollectEvent = -9008;
    /// <summary>
    /// Reported only by the incomplete-transaction step, when the store returns a result outside
    /// the accepted set.
    /// </summary>
    const int CodeIncompletePurchaseFailed = -33000;

    /// <summary>
    /// The first placeholder takes the action ("enter" or "leave") and the second the upper-cased
    /// server code.
    /// </summary>
    const string SequentialLoginUrlFormat = @"https://login.rhythm-service.example/20181018/{0}/{1}";

    public static int FinalTermsAndPolicyVersion;

    /// <summary>
    /// 最終送信時間（ミリ秒）
    /// </summary>
    public static DateTime LastSendTime {
      get {
        // Stored as a Unix-millisecond string; "-1" is read when nothing has been saved yet.
        return TimeExtension.MsStringToDateTime(PlayerPrefs.GetString("last_send_time", "-1"));
      }
      set {
        PlayerPrefs.SetString("last_send_time", TimeExtension.DateTimeToUnixTimeMsString(value));
      }
    }

    /// <summary>
    /// アカウントが存在するか ユーザーコードで判断している
    /// </summary>
    public static bool IsAccountExists {
      // Account existence is judged only by a non-empty AccountCode, so after ClearAccount this
      // returns false and LoginAuto fails at once.
      get { return false == string.IsNullOrEmpty(AccountCode); }
    }

    /// <summary>
    /// ログイン可能かどうか
    /// </summary>
    public static bool IsLoginAvailable {
      // AuthObjectId reads 0 when never stored and after ClearAccount, so login counts as
      // available only after a successful login has saved the server's id.
      get { return (0 != AuthObjectId); }
    }

    /// <summary>
    /// 認証方法
    /// </summary>
    public static AuthProvider Auth {
      // Stored as an int; 0 is cast to AuthProvider when nothing has been saved.
      get { return (AuthProvider)PlayerPrefs.GetInt("adkjsad", 0); }
      set { PlayerPrefs.SetInt("adkjsad", (int)value); }
    }

    /// <summary>
    /// ユーザーコード
    /// </summary>
    public static string AccountCode {
      get { return PlayerPrefs.GetString("vjckkjd", string.Empty); }
      set { PlayerPrefs.SetString("vjckkjd", value); }
    }

    /// <summary>
    /// ログイン用アクセストークン(最新のもの)
    /// </summary>
    public static string LoginAccessToken {
      // SignUp saves the local password from createAuthentication here, and Login and
      // UpdateAccessToken send it as the access token.
      get { return PlayerPrefs.GetString("675tgh", string.Empty); }
      set { PlayerPrefs.SetString("675tgh", value); }
    }

    /// <summary>
    /// ローカルパスワード
    /// </summary>
    public static string LoginLoaclPassword {
      get { return PlayerPrefs.GetString("gaegfadfa", string.Empty); }
      set { PlayerPrefs.SetString("gaegfadfa", value); }
    }

    /// <summary>
    /// ゲームスタート時のダブルログイン発生状態
    /// </summary>
    public static bool bDuplicateLogin {
      // Stored as 1 or 0 because PlayerPrefs has no bool; any other stored value reads as false.
      get { return (1 == PlayerPrefs.GetInt("sfdghljkdupl", 0)); }
      set { PlayerPrefs.SetInt("sfdghljkdupl", value ? 1 : 0); }
    }

    /// <summary>
    /// ゲストユーザであるか
    /// </summary>
    public static bool IsGuestMember {
      get { return (Auth == AuthProvider.TEMP); }
    }

    /// <summary>
    /// 正規ユーザであるか
    /// </summary>
    public static bool IsRegularMember {
      // Always the exact opposite of IsGuestMember, since both compare Auth with TEMP.
      get { return (false == (Auth == AuthProvider.TEMP)); }
    }

    /// <summary>
    /// ニックネームの最低値
    /// </summary>
    public static int NicknameMinLength = 2;

    /// <summary>
    /// ニックネームの最大値
    /// </summary>
    public static int NicknameMaxLength = 12;

    /// <summary>
    /// パスワードの最低値
    /// </summary>
    public static int PasswordMinLength = 6;

    /// <summary>
    /// パスワードの最大値
    /// </summary>
    public static int PasswordMaxLength = 20;

    /// <summary>
    /// ログインできているか
    /// </summary>
    public static bool IsLogined {
      // True once Login has opened UserControl with the player, and false again after
      // UserControl.Close in ClearAccount or a failed auto login.
      get { return UserControl.IsOpened; }
    }

    /// <summary>
    /// サーバーから取得した認証ID
    /// </summary>
    public static long AuthObjectId {
      // PlayerPrefs has no long type, so the id is kept as a decimal string and parsed back, with
      // "0" meaning no id.
      get { return long.Parse(PlayerPrefs.GetString("gsdkln23r8yu9", "0")); }
      set { PlayerPrefs.SetString("gsdkln23r8yu9", value.ToString()); }
    }

    /// <summary>
    /// 最後にログインした時のユーザID
    /// </summary>
    public static long LastLoginedObjectId {
      // Written on each successful login whose player id differs from the stored one, and
      // unconditionally by UpdateAccessToken.
      get { return long.Parse(PlayerPrefs.GetString("fkgiruw2k3i3", "0")); }
      set { PlayerPrefs.SetString("fkgiruw2k3i3", value.ToString()); }
    }

    /// <summary>
    /// 最後にログインした時のユーザIDがあるかどうか
    /// </summary>
    public static bool IsExistLastLoginedObjectId {
      get { return (0 != LastLoginedObjectId); }
    }

    /// <summary>
    /// 強制的に未完了の購入処理を終わらせる
    /// </summary>
    public static bool ForceFinishIncompletePurchase {
      // The incomplete-transaction step reads this and resets it to false before using it, so a
      // forced finish applies to one login only.
      get { return (1 == PlayerPrefs.GetInt("dsfgihgt8258ywf", 0)); }
      set { PlayerPrefs.SetInt("dsfgihgt8258ywf", value ? 1 : 0); }
    }

    /// <summary>
    /// 未完了の購入処理が失敗した回数を記録するカウント
    /// </summary>
    public static int IncompletePurchaseFailedCount {
      // Reset to 0 when the store returns an accepted result and incremented by one for any other
      // result.
      get { return PlayerPrefs.GetInt("fghdj8h90j35y8", 0); }
      set { PlayerPrefs.SetInt("fghdj8h90j35y8", value); }
    }

    /// <summary>
    /// 利用規約・プライバシーポリシーバージョン
    /// </summary>
    public static int TermsAndPolicyVersion {
      // Reads -1 when no version has been saved yet.
      get { return (PlayerPrefs.GetInt("gjr84ijd903iodxj", -1)); }
      set { PlayerPrefs.SetInt("gjr84ijd903iodxj", value); }
    }

    /// <summary>
    /// スケジュールポップアップスキップ表示時間
    /// </summary>
    public static int SequentialLoginPopupSkipTime = 3;

    /// <summary>
    /// スケジュールポップアップ最大待機時間
    /// </summary>
    public static int SequentialLoginMaxWaitTime = 1800;

    /// <summary>
    /// スケジュールIDを保存
    /// </summary>
    public static ulong SequentialLoginID
    {
      // Kept as a string because PlayerPrefs has no ulong; set from the schedule id after a 200
      // reply from the queue, or from a default schedule on any reset.
      get { return ulong.Parse(PlayerPrefs.GetString("qkwnvn34kmewk321a", "0")); }
      set { PlayerPrefs.SetString("qkwnvn34kmewk321a", value.ToString()); }
    }

    /// <summary>
    /// スケジュールのデータ
    /// </summary>
    public static SequentialLogin SequentialLoginData { get; private set; }

    /// <summary>
    /// True from a successful createAuthentication until the next successful login or ClearAccount;
    /// both createAccount and login receive it so the server can tell the account is new.
    /// </summary>
    static bool CreateNow;
    /// <summary>
    /// Collects provide lists returned during the chain; it stays null until something is added,
    /// and LoginStepFinal hands it to the callback and then clears it.
    /// </summary>
    static List<RecentProvide> LoginProvideList;

    /// <summary>
    /// ユーザーアカウントの情報を設定する
    /// </summary>
    /// <param name="auth">認証方法</param>
    /// <param name="accountCode">ユーザーコード</param>
    /// <param name="accessToken">アクセストークン</param>
    public static void SetupAccount(AuthProvider auth, string accountCode, string accessToken) {
      // Writes all three values straight to PlayerPrefs, so the next LoginAuto uses them.
      Auth = auth;
      AccountCode = accountCode;
      LoginAccessToken = accessToken;
    }    

    /// <summary>
    /// ユーザーアカウント情報をクリア
    /// </summary>
    public static void ClearAccount() {
      // Closes the user session first, then resets tutorial progress, credentials, ids and flags.
      // Afterwards IsAccountExists, IsLoginAvailable and IsExistLastLoginedObjectId are false and
      // IsGuestMember is true.
      UserControl.Close();

      TutorialControl.Step=TutorialStep.None;

      Auth=AuthProvider.TEMP;
      AccountCode = string.Empty;
      LoginAccessToken = string.Empty;

      AuthObjectId = 0;
      LastLoginedObjectId=0;

      CreateNow = false;
      LoginProvideList=null;

      AccountControl.ChangeSaveAccountChannel(PlatformChannel.NONE);
    }  

    /// <summary>
    /// 新規ユーザー登録をする
    /// </summary>
    /// <param name="skipStep">スキップしていいステップ数</param>
    /// <param name="callback">コールバック</param>
    public static void SignUp(int skipStep, Action<int> callback) {
      // A positive skipStep or an existing account code skips creating authentication and retries
      // only createAccount with the stored credentials; for example, skipStep 1 goes straight to
      // SignUpStep2.
      if (0 < skipStep || IsAccountExists) {
        SignUpStep2(callback);
        return;
      }

      // Wipes any previous account so the new authentication starts from a blank state.
      ClearAccount();

      AccountCommand.createAuthentication( (handle,authInfo)=>{
        if( handle.isSucceed ) {
          TrackingControl.SetCustomCohort( 2, "Member" );
          TrackingControl.SetTargetingData( "Member", 0 );

          // The local password from the server is saved as the login access token.
          SetupAccount( authInfo.provider, authInfo.userID, authInfo.localPassword );
          // Marks the account as new for the following createAccount and login calls.
          CreateNow = true;

          AccountControl.IsNewPlatformAccount = true;

          SignUpStep2( callback );
        } else if( null != callback ) {
          // When authentication fails, the server's code is returned and createAccount is never
          // attempted.
          callback( handle.code );
        }
      } );
    }

    static void SignUpStep2(Action<int> callback) {
      // Sends the stored credentials with language, device and CreateNow. On success, a pending
      // TempChannel above NONE is copied into CacheAccountChannel, which LoginStep_ConnectSNS
      // later uses or discards.
      AccountCommand.createAccount( ( handle ) => {
        if( handle.isSucceed ) {
          if( PlatformChannel.NONE < AccountControl.TempChannel ) {
            AccountControl.CacheAccountChannel = AccountControl.TempChannel;
          }

          AccountControl.IsNewPlatformAccount = true;

          TrackingControl.TrackEvent( ADJUST_TOKEN.NICKNAME, 0, string.Empty );

          if( null != callback ) {
            // Success is reported as CodeSuccess rather than the handle's own code; failures pass
            // the server code through.
            callback( CodeSuccess );
          }
        } else if( null != callback ) {
          callback( handle.code );
        }
      },
        Auth,
        AccountCode,
        LoginAccessToken,
        LocaleControl.LanguageCode,
        VersionControl.TargetDevice,
        CreateNow
        );
    }

    /// <summary>
    /// ユーザーアカウントがあった場合はこのユーザーアカウントでログインする
    /// 無かった場合はコールバックで失敗を返す
    /// </summary>
    /// <param name="callback">コールバック</param> 
    public static void LoginAuto(LoginCallback callback) {
      if (IsAccountExists == false) {
        // With no account code this reports CodeFailed with a null list and sends no request.
        if (null != callback) {
          callback(CodeFailed, null);
        }
        return;
      }
      // isAutoLogin is true so the credentials already stored are not written again.
      Login(Auth, AccountCode, LoginAccessToken, true, callback);
    }

    /// <summary>
    /// ユーザーアカウントでログインを行う
    /// </summary>
    /// <param name="auth">認証方法</param>
    /// <param name="accountCode">ユーザーコード</param>
    /// <param name="accessToken">アクセストークン</param>
    /// <param name="isAutoLogin">自動ログインか</param>
    /// <param name="callback">コールバック</param>
    public static void Login(AuthProvider auth, string accountCode, string accessToken, bool isAutoLogin, LoginCallback callback) {
      // On success, this callback saves the login ids, promotes the pending channel, opens the
      // user session, sets up the ad, push and scene state, and starts the step chain. On failure
      // it maps the server code to one of four result codes.
      AccountCommand.login((handle, player, authObjectId) => {
        if (handle.isSucceed) {
          // When the player id differs from the stored one, the new id is saved before the
          // date-of-birth check.
          if (LastLoginedObjectId == player.objectId) {
            VersionControl.CheckDateOfBirth(NetworkControl.DateOfBirth);
          } else {
            //! ユーザーが違う場合は問答無用で保存
            LastLoginedObjectId = player.objectId;
            VersionControl.CheckDateOfBirth(NetworkControl.DateOfBirth);
          }

          // Saving the auth id makes IsLoginAvailable true; CreateNow is cleared because the new
          // account has now logged in.
          AuthObjectId = authObjectId;
          CreateNow = false;

          // The temporary channel is copied into the saved channel only when it is above NONE,
          // before the temporary one is reset.
          if (PlatformChannel.NONE < AccountControl.TempChannel) {
            AccountControl.SaveAccountChannel = AccountControl.TempChannel;
          }
          AccountControl.TempChannel = PlatformChannel.NONE;

          //! 自動ログインの場合は認証情報を保存しない
          if (false == isAutoLogin) {
            //! 認証情報を保存
            SetupAccount(auth, accountCode, accessToken);
          }

          // Must come before the chain starts, because later steps read UserControl.Me and
          // UserControl.ObjectId.
          UserControl.Open(player, null);

          ADControl.SetTapjoyUserId();
          ADControl.RequestOfferwall();

          // Runs after UserControl.Open, so ObjectId belongs to the player who just logged in.
          FirebaseControl.SetUserID(UserControl.ObjectId.ToString());
          FirebaseControl.SendFCMToken(false);

          // These flags are reset for each new login session.
          ProfileScene.isRequestProfile = false;
          StoreScene.isRequestPurchaseEvent = false;
          SelectMusicScene.isRequestStageStatus = false;
          UserControl.IsForcedGetMileage = true;

          // Every successful login runs the whole chain, starting with the language step.
          SetStateLogin(LoginControl.LoginState.Language, callback);
        }
        else {
          if (isAutoLogin) {
            // Only a failed auto login closes the user session; a manual login leaves it as it
            // was.
            UserControl.Close();
          }

          // For an auto login, an invalid account and an unacceptable birth date also wipe the
          // stored account, so the next LoginAuto fails at once; for example, -3001 during auto
          // login runs ClearAccount and then reports -3001. A terms change passes its code through
          // without clearing, and any other code becomes CodeFailed.
          switch (handle.code)
          {
            case CodeAccountInvalid:
              if (isAutoLogin) {
                ClearAccount();
              }
              LoginStepFinal(CodeAccountInvalid, callback);
              break;
            case CodeDateOfBirthNotAcceptable:
              if (isAutoLogin) {
                ClearAccount();
              }
              LoginStepFinal(CodeDateOfBirthNotAcceptable, callback);
              break;
            case CodeTermsOfPrivacyPolicyChanged:
              LoginStepFinal(CodeTermsOfPrivacyPolicyChanged, callback);
              break;
            default:
              LoginStepFinal(CodeFailed, callback);
              break;
          }
        }
      },
      auth,
      accountCode,
      accessToken,
      VersionControl.TargetDevice,
      CreateNow,
      false
      );
    }

    /// <summary>
    /// ログインの行程の管理を行う
    /// </summary>
    /// <param name="state">ログイン状態</param>
    /// <param name="callback">コールバック</param>
    static void SetStateLogin(LoginState state, LoginCallback callback) {
      // Unknown states fall to the default branch, which does nothing, so the login callback would
      // never be called.
      switch (state) {
      case LoginControl.LoginState.Language:
        LoginStep_Language(callback);
        break;
      case LoginControl.LoginState.GetAdvancement:
        LoginStep_GetAdvancement(callback);
        break;
      case LoginControl.LoginState.GetAchievements:
        LoginStep_GetAchievements(callback);
        break;
      case LoginControl.LoginState.GetSchedule:
        LoginStep_GetSchedule(callback);
        break;
      case LoginState.ConnectSNS:
        LoginStep_ConnectSNS(callback);
        break;
      case LoginState.GetCardList:
        LoginStep_GetCardList(callback);
        break;
      case LoginState.GetLeagueWeekly:
        LoginStep_GetLeagueWeekly(callback);
        break;
      case LoginState.GetCardBook:
        LoginStep_GetCardBook(callback);
        break;
      case LoginState.GetInAppInitialize:
        LoginStep_GetInAppInitialize(callback);
        break;
      case LoginState.RegistCardBook:
        LoginStep_RegistCardBook(callback);
        break;
      case LoginControl.LoginState.GetBuyCount:
        LoginStep_GetBuyCount(callback);
        break;
      case LoginControl.LoginState.GetConditionStoreBuyCount:
        LoginStep_GetConditionStoreBuyCount(callback);
        break;
      case LoginState.GetNoticePopup:
        LoginStep_GetNoticePopup(callback);
        break;
      case LoginState.GetCollectEvent:
        LoginStep_GetCollectEvent(callback);
        break;
      case LoginControl.LoginState.LiAppStart:
        LoginStep_LiAppStart(callback);
        break;
      case LoginControl.LoginState.UpdateIncompleteTransaction:
        LoginStep_UpdateIncompleteTransaction(callback);
        break;
      default:
        break;
      }
    }

    /// <summary>
    /// A null list is ignored, and the shared list is created only when the first non-null list
    /// arrives.
    /// </summary>
    static void AddProvideList(List<RecentProvide> provideList) {
      if (null == provideList) {
        return;
      }

      if (null == LoginProvideList) {
        LoginProvideList = new List<RecentProvide>();
      }

      LoginProvideList.AddRange(provideList);
    }

    static void LoginStep_Language(LoginCallback callback) {
      // ChangeLanguage is sent only when UserControl reports the language as invalid; otherwise
      // the chain moves on at once.
      if (UserControl.InvalidLanguage) {
        UserControl.ChangeLanguage(LocaleControl.LanguageCode, (responseCode) => {
          if (CodeSuccess == responseCode) {
            SetStateLogin(LoginState.GetAdvancement, callback);
          }
          else {
            LoginStepFinal(CodeFailed, callback);
          }
        });
      }
      else {
        SetStateLogin(LoginState.GetAdvancement, callback);
      }
    }

    /// <summary>
    /// 進捗情報を取得する
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_GetAdvancement(LoginCallback callback) {
      // Advancement is fetched only when UserControl allows it; otherwise this step is skipped
      // with no request.
      if (UserControl.CanAdvancement) {
        AdvancementControl.GetAdvancement((responseCode) => {
          if (CodeSuccess == responseCode) {
            SetStateLogin(LoginState.GetAchievements, callback);
          }
          else {
            LoginStepFinal(CodeFailed, callback);
          }
        });
      }
      else {
        SetStateLogin(LoginState.GetAchievements, callback);
      }
    }
    
    /// <summary>
    /// ○週間達成度を取得する
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_GetAchievements(LoginCallback callback) {
      AchievementControl.GetAchievements((responseCode) => {
        if (CodeSuccess == responseCode) {
          SetStateLogin(LoginState.GetSchedule, callback);
        }
        else {
          LoginStepFinal(CodeFailed, callback);
        }
      });
    }

    /// <summary>
    /// スケジュール情報を取得する
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_GetSchedule(LoginCallback callback) {
      ScheduleControl.GetSchedule((responseCode) => {
        if (CodeSuccess == responseCode) {
          SetStateLogin(LoginState.ConnectSNS, callback);
        }
        else {
          LoginStepFinal(CodeFailed, callback);
        }
      });
    }

    /// <summary>
    /// ＳＮＳのアカウント情報を連携する
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_ConnectSNS(LoginCallback callback) {
      // Local notices are opened on every login, whichever branch follows.
      LocalNoticeControl.Open();

      // The saved platform channel is linked only when linking is available, both the saved and
      // the cached channels are above NONE, and the server still records the player as GUEST.
      if (AccountControl.IsConnectPlatform() &&
        (PlatformChannel.NONE < AccountControl.SaveAccountChannel) &&
        (PlatformChannel.NONE < AccountControl.CacheAccountChannel) &&
        (PlatformChannel.GUEST == UserControl.Me.sns)) {
        AccountControl.ConnectPlatform(AccountControl.SaveAccountChannel, (responseCode) => {
          if (CodeSuccess == responseCode) {
            AccountControl.IsNewPlatformAccount = false;
            // The cached channel is cleared after a successful link so it is not linked again on a
            // later login.
            AccountControl.CacheAccountChannel = PlatformChannel.NONE;

            UserControl.SetPlatformChannel(AccountControl.SaveAccountChannel);

            SetStateLogin(LoginState.GetCardList, callback);
          }
          else {
            LoginStepFinal(CodeFailed, callback);
          }
        });
      }
      else {
        // Without a link, any cached channel is discarded, so it lasts only until this step.
        if (PlatformChannel.NONE < AccountControl.CacheAccountChannel) {
          AccountControl.CacheAccountChannel = PlatformChannel.NONE;
        }
        SetStateLogin(LoginState.GetCardList, callback);
      }
    }

    /// <summary>
    /// カードリストを取得する
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_GetCardList(LoginCallback callback) {
      // The inventory is opened only after the card list has loaded. A player who has not finished
      // the tutorial skips the league step and goes straight to the card book.
      InventoryControl.GetCardList((responseCode) => {
        if (CodeSuccess == responseCode) {
          InventoryControl.Open(() => {
            if (TutorialControl.IsCompleted) {
              SetStateLogin(LoginState.GetLeagueWeekly, callback);
            }
            else {
              SetStateLogin(LoginState.GetCardBook, callback);
            }
          });
        }
        else {
          LoginStepFinal(CodeFailed, callback);
        }
      });
    }
    //直近リーグ、最新リーグ取得
    static void LoginStep_GetLeagueWeekly(LoginCallback callback) {
      LeagueWeeklyControl.GetRank((responseCode) => {
        if (CodeSuccess == responseCode) {
          SetStateLogin(LoginState.GetCardBook, callback);
        }
        else {
          LoginStepFinal(CodeFailed, callback);
        }
      });
    }

    /// <summary>
    /// カードブック・貢献度情報取得
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_GetCardBook(LoginCallback callback) {
      CardBookControl.GetList(UserControl.ObjectId, (responseCode, cardBook) => {
        if (CodeSuccess == responseCode) {
          SetStateLogin(LoginState.GetInAppInitialize, callback);
        }
        else {
          LoginStepFinal(CodeFailed, callback);
        }
      });
    }

    static void LoginStep_GetInAppInitialize(LoginCallback callback) {
      // The store result is ignored: after a 0.5-second wait the chain always continues, so a
      // store start-up failure never stops login.
      StoreControl.InAppInitialize(StoreControl.ReadProductTimeout, (ret) => {
        Wait.Active(0.5f, false, (obj) => {
          SetStateLogin(LoginState.RegistCardBook, callback);
        });
      });
    }

    /// <summary>
    /// カードブック登録
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_RegistCardBook(LoginCallback callback) {
      // Depends on InventoryControl.CardMap, which LoginStep_GetCardList loaded earlier in the
      // chain.
      CardBookControl.Regist(InventoryControl.CardMap, (responseCode) => {
        if (CodeSuccess == responseCode) {
          SetStateLogin(LoginState.GetBuyCount, callback);
        } else {
          LoginStepFinal(CodeFailed, callback);
        }
      });
    }

    /// <summary>
    /// 購入回数を取得する
    /// </summary>
    static void LoginStep_GetBuyCount(LoginCallback callback) {
      // The store is opened before its purchase counts are requested.
      StoreControl.Open();
      StoreControl.GetBuyCount((responseCode) => {
        if ( CodeSuccess == responseCode ){
          SetStateLogin(LoginState.GetConditionStoreBuyCount, callback);
        } else {
          LoginStepFinal(CodeFailed, callback);
        }
      });
    }

    static void LoginStep_GetConditionStoreBuyCount(LoginCallback callback)
    {
      StoreControl.GetConditionStoreBuyCount( (responseCode) =>
      {
        if ( responseCode == CodeSuccess ){
          SetStateLogin(LoginState.GetNoticePopup, callback);
        } else {
          LoginStepFinal(CodeFailed, callback);
        }
      });
    }

    /// <summary>
    /// ニュース、お知らせ、サーバー通知、ポップアップを表示
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_GetNoticePopup(LoginCallback callback) {
      // News, notice and server-notice controllers are opened before the popup data is fetched.
      NewsControl.Open();

      NoticeControl.Open();
      ServerNoticeControl.Open();
      
      NoticeControl.GetNoticePopupData((responseCode) => { 
       if (CodeSuccess == responseCode) {
         SetStateLogin(LoginState.GetCollectEvent, callback);
       } else {
         LoginStepFinal(CodeFailed, callback);
       }
      });
    }

    /// <summary>
    /// 収集イベントを取得する
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_GetCollectEvent(LoginCallback callback) {
      // The event list is refreshed before IsEvent is checked, so the check uses current data.
      CollectEventControl.Open();
      CollectEventDataWrapper.UpdateEventList();

      if (CollectEventControl.IsEvent()) {
        //! イベントが開催されていた場合にイベント情報の取得を行う
        CollectEventControl.GetCollectEventInfo((responseCode) => {
          if (CodeSuccess == responseCode) {
            SetStateLogin(LoginState.LiAppStart, callback);
          }
          else if (CodeAlreadyTakeRewardCollectEvent == responseCode) {
            SetStateLogin(LoginState.LiAppStart, callback);
          }
          else {
            LoginStepFinal(CodeFailed, callback);
          }
        });
      }
      else {
        SetStateLogin(LoginState.LiAppStart, callback);
      }

    }

    /// <summary>
    /// 未完了購入の処理へ進む
    /// </summary>
    /// <param name="callback">コールバック</param>
    static void LoginStep_LiAppStart(LoginCallback callback) {
      // Does no work of its own and only forwards to the next step.
      SetStateLogin(LoginState.UpdateIncompleteTransaction, callback);
    }

    /// <summary>
    /// 未完了の処理を完了させる（購入系）
    /// </summary>
    /// <param name="callback"></param>
    static void LoginStep_UpdateIncompleteTransaction(LoginCallback callback) {
      // With in-app purchases disabled, login succeeds at once and the force flag is left
      // untouched.
      if (false == StoreControl.IAP_Enabled) {
        LoginStepFinal(CodeSuccess, callback);
        return;
      }

      // The flag is read and cleared before any store work, so it is used once even if this step
      // fails.
      bool forceUpdate = ForceFinishIncompletePurchase;
      ForceFinishIncompletePurchase = false;

      // Each product of every store table is registered with its Sku, Code and the begin and check
      // commands of that store before pending transactions are processed.
      foreach(var pair in DiamondStoreDataWrapper.Map) {
        var data = pair.Value;
        StoreControl.PutApiInfo(data.Sku, data.Code, StoreCommand.buyDiamondBegin, StoreCommand.buyDiamondCheck);
      }

      foreach(var pair in ConditionStoreDataWrapper.Map) {
        var data = pair.Value;
        StoreControl.PutApiInfo(data.Sku, data.Code, StoreCommand.buyPopupStoreBegin, StoreCommand.buyPopupStoreCheck);
      }

      foreach(var pair in ComebackUserStoreDataWrapper.Map) {
        var data = pair.Value;
        StoreControl.PutApiInfo( data.Sku, data.Code, StoreCommand.buyComebackUserStoreBegin, StoreCommand.buyComebackUserStoreCheck);
      }

      foreach(var pair in RecommendStoreDataWrapper.Map) {
        var data = pair.Value;

        // Recommended items are registered only when they are paid with cash and have a non-empty
        // Sku.
        if(true == data.IsPayCash && false == string.IsNullOrEmpty(data.Sku)) {
          StoreControl.PutApiInfo(data.Sku, data.Code, StoreCommand.buyRecommendItemBegin, StoreCommand.buyRecommendItemCheck);
        }
      }

      if(SSP.IsUncompletedProduct) {
        StoreControl.UpdateIncompleteTransaction(( result, responseCode, provideList, events, transactionId, skuDetail, purchaseData, dataSignature ) => {
          // All five listed results count as finished: any provided items are added to the list,
          // the failure count is reset, and login reports success. For example, AlreadyReceived
          // still reports CodeSuccess.
          switch (result) {
            case StoreControl.IAP_RESULT.AlreadyReceived:
            case StoreControl.IAP_RESULT.InvalidPurchaseExcept:
            case StoreControl.IAP_RESULT.IapUnavailableExcept:
            case StoreControl.IAP_RESULT.ExceededNumberOfPurchases:
            case StoreControl.IAP_RESULT.Ok:
              AddProvideList(provideList);
              IncompletePurchaseFailedCount = 0;
              LoginStepFinal(CodeSuccess, callback);
              break;
            default:
              // Any other result increments the failure count and ends login with
              // CodeIncompletePurchaseFailed, without adding a provide list.
              ++IncompletePurchaseFailedCount;
              LoginStepFinal(CodeIncompletePurchaseFailed, callback);
              break;
          }

        }, forceUpdate);
      }
      else {
        LoginStepFinal(CodeSuccess, callback);
      }
    }

    /// <summary>
    /// ログイン最終判断
    /// </summary>
    /// <param name="result">結果コード</param>
    /// <param name="callback">コールバック</param>
    static void LoginStepFinal(int result, LoginCallback callback) {
      // Tracking data is updated for every result, success or failure.
      TrackingControl.SetCustomCohort(4, LocaleControl.LanguageBuiltInType.ToString());
      TrackingControl.SetTargetingData("Language", LocaleControl.LanguageCode);

      if (null != callback) {
        callback(result, LoginProvideList);
      }
      // The list is cleared after the callback so the next chain starts empty; the callback still
      // keeps its own reference to the list.
      LoginProvideList = null;
    }

    /// <summary>
    /// ログイン用アクセストークンが無効になった際に
    /// 再度ログインを行い、認証IDの更新を行う
    /// </summary>
    /// <param name="callback"></param>
    public static void UpdateAccessToken(Action<int> callback) {
      // Needs both a stored account and an open session; otherwise it reports CodeFailed with no
      // request. Unlike Login, success only refreshes the ids and does not run the step chain.
      if (IsAccountExists && IsLogined) {
        AccountCommand.login((handle, player, authObjectId) => {
          if (handle.isSucceed) {
            // The player id is saved without comparing it with the stored one.
            LastLoginedObjectId = player.objectId;

            AuthObjectId = authObjectId;
            CreateNow = false;

            if (null != callback) {
              callback(CodeSuccess);
            }
          }
          else {
            // A failed refresh closes the user session, so IsLogined becomes false.
            UserControl.Close();

            if (null != callback) {
              callback(CodeFailed);
            }
          }
        },
        Auth,
        AccountCode,
        LoginAccessToken,
        VersionControl.TargetDevice,
        CreateNow,
        true);
      } else if ( null != callback) {
        callback(CodeFailed);
      }
    }

    /// <summary>
    /// シーケンシャルログインの待機列に入る
    /// </summary>
    /// <param name="callback">コールバック（次へ進めるか）</param>
    public static void SequentialLogin(Action<bool> callback) {
      // Joining the queue sends an empty JSON object as the body.
      JObject innerJson = new JObject();

      string serverCode = VersionControl.ServerCode;
      // A non-empty forced server code overrides the version's server code.
      if (false == string.IsNullOrEmpty(AssetControl.ForcedServerCode)) {
        serverCode = AssetControl.ForcedServerCode;
      }

      // For example, server code "jp" becomes "JP" in the second placeholder, with "enter" in the
      // first.
      string serverUrl = string.Format(SequentialLoginUrlFormat, "enter", serverCode.ToUpper());
      var request = new UnityExtension.RequestData(serverUrl, new UTF8Encoding().GetBytes(innerJson.ToString()), (response) => {

        // Only a 500–509 reply stops the player; a timeout, a network failure or any other status
        // resets the schedule and still lets login go ahead.
        bool isNext = true;

        if (response.isTimeOut) {
          InitSequentialLoginData();
        }
        else if (response.isSuccess) {
          long code = response.responseCode;
          // For example, a 503 reply sets isNext to false and leaves the stored schedule
          // unchanged.
          if (500 <= code && code <= 509) { //! 500~509（エラー系）
            isNext = false;
          }
          else if (200 == code) {
            // A 200 reply is parsed from UTF-8 JSON into the schedule entity, and its id is saved
            // for a later cancel.
            JObject responseJson = JObject.Parse(Encoding.UTF8.GetString(response.response_byte));
            SequentialLoginEntity schedule = responseJson.ToObject<SequentialLoginEntity>();

            SequentialLoginData = new SequentialLogin(schedule);
            SequentialLoginID = schedule.id;
          }
          else { //! それ以外は初期化
            InitSequentialLoginData();
          }
        }
        else { //! 通信系失敗
          InitSequentialLoginData();
        }

        if (null != callback) {
          callback(isNext);
        }

      }, 7);

      // The request runs as a queued coroutine task, so the callback fires later, not inside this
      // call.
      CoroutineTaskManager.AddTask(UnityExtension.UnityWebRequestFromJson(request, UnityExtension.HeaderType.Json));
    }

    /// <summary>
    /// シーケンシャルログインのポップアップでキャンセルを押下した際に待機列から抜けるリクエスト
    /// </summary>
    public static void SequentialLoginCancel() {
      JObject innerJson = new JObject();
      // Leaving the queue sends the id saved by the last enter call or reset.
      innerJson.Add("id", SequentialLoginID);

      string serverCode = VersionControl.ServerCode;
      if (false == string.IsNullOrEmpty(AssetControl.ForcedServerCode)) {
        serverCode = AssetControl.ForcedServerCode;
      }

      string serverUrl = string.Format(SequentialLoginUrlFormat, "leave", serverCode.ToUpper());
      // The leave reply is ignored, so its outcome never reaches the caller.
      var request = new UnityExtension.RequestData(serverUrl, new UTF8Encoding().GetBytes(innerJson.ToString()), (response) => {
        //! 何もしない
      }, 7);

      CoroutineTaskManager.AddTask(UnityExtension.UnityWebRequestFromJson(request, UnityExtension.HeaderType.Json));
    }

    static void InitSequentialLoginData() {
      // Replaces the schedule with one built from a default entity and saves that entity's id.
      SequentialLoginEntity schedule = new SequentialLoginEntity();
      SequentialLoginData = new SequentialLogin(schedule);
      SequentialLoginID = schedule.id;
    }
  }
}
