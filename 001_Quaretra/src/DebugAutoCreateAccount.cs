/*
 * Creates a requested number of test accounts on the server, one after another, once a specially
 * marked custom URL has been received, and logs each outcome to a CSV file.
 * DoesNeedInvokeAutoCreate checks the URL, reads the count from its query and calls Create, which
 * adds a runner object carrying this component. That object's Start then runs Scinario with the
 * static count. Each pass of the loop runs a fixed chain of requests: authentication, account
 * creation, login, inventory, profile image, card book, tutorial steps, league rank, and a stage
 * start and completion. A shared State value is awaited between steps, and a failed step writes a
 * failed row and starts the pass again.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Model.Entity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DebugAutoCreateAccount : MonoBehaviour
{
    // いくつ作る
    static int accountCreateNumber = 1;
    
    /// <summary>
    /// Kept so the abort button's callback can stop this same running coroutine.
    /// </summary>
    IEnumerator coroutine;
    /// <summary>
    /// Returns true only when the scheme receiver exists and holds a well-formed absolute URL
    /// containing the substring checked below. In that case it takes the count, clears the receiver
    /// and creates the runner object; in every other case it logs why and returns false.
    /// </summary>
    public static bool DoesNeedInvokeAutoCreate()
    {
        var schemeRecv = Quaretra.URLSchemeReceiver.Instance;
        if (schemeRecv == null)
        {
            Debug.Log("[DebugAutoCreateAccount] URLSchemeReceiver.Instance not found.");
            return false;
        }

        if (schemeRecv.received == null)
        {
            Debug.Log("[DebugAutoCreateAccount] URL not received.");
            return false;
        }

        if (Uri.IsWellFormedUriString(schemeRecv.received, UriKind.Absolute) == false)
        {
            Debug.Log("[DebugAutoCreateAccount] URL invalid format.");
            return false;
        }

        if (schemeRecv.received.Contains("hogehoge") == false)
        {
            Debug.Log("[DebugAutoCreateAccount] URL normal.");
            return false;
        }
        
        var uri = new Uri(schemeRecv.received);
        if (!string.IsNullOrEmpty(uri.Query))
        {
            // The count is whatever follows the last '=' in the query, so "?a=1&n=3" gives 3.
            // Non-numeric text such as "?n=abc" makes int.Parse throw before Create is reached.
            accountCreateNumber = int.Parse(uri.Query.Substring(uri.Query.LastIndexOf("=") + 1));
        }
        Debug.Log("[DebugAutoCreateAccount] URL: " + uri);
        schemeRecv.Clear();
        Create();
        return true;
    }
    
    /// <summary>
    /// Looks up an active object by name and returns if one is found, so repeated calls do not
    /// start a second run while that object exists. Otherwise the new object's Start begins the
    /// run.
    /// </summary>
    public static void Create()
    {
        if(GameObject.Find("DebugAutoCreateAccountObject") != null)
        {
            return;
        }

        var obj = new GameObject();
        obj.name = "DebugAutoCreateAccountObject";
        obj.AddComponent<DebugAutoCreateAccount>();
    }

    void Start()
    {
        // Reads the static count at this moment, so a count set after Start does not affect this
        // run. The enumerator is stored so the abort callback stops exactly this coroutine.
        coroutine = Scinario(accountCreateNumber);
        StartCoroutine(coroutine);
    }

    // シチュエーション開始
    private IEnumerator Scinario(int createNumber)
    {
        Debug.Log("[CreateAccount] Begin");
        // Every request callback below captures this one variable. Each step sets SendRequest, the
        // callback moves it to ReceivedResponse or Failed, and the coroutine yields a frame at a
        // time until it leaves SendRequest. If a callback never fires, the coroutine waits
        // forever.
        var state = State.SendRequest;
        var param = new Quaretra.MessagePopup.Param();

        param.title = "アカウント作成";
        param.message = string.Format("{0} 個つくる。\nいっとく？", createNumber);
        param.btnOkText = "Go!";
        // A confirmation popup; pressing its button releases the wait below. The same param object
        // is reused for the progress popup afterwards.
        Quaretra.Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
        {
            state = State.ReceivedResponse;
        });
        while (state == State.SendRequest)
            yield return null;

        Debug.Log("[CreateAccount] GO!");
        // The name includes a local timestamp to the second. Two runs within the same second would
        // therefore target the same path, and CreateText overwrites an existing file.
        var csvFilePath = Path.Combine(Application.persistentDataPath, "CreateAccount_" 
            + DateTime.Now.ToLocalTime().ToString("yyyyMMdd'T'HHmmss") + ".csv");
        var fileInfo = new FileInfo(csvFilePath);
        var stream = fileInfo.CreateText();
        // Header row; each later row starts with the nickname.
        stream.WriteLine("nickname");
        Debug.Log("[CreateAccount] csv filepath: " + csvFilePath);
        param.title = "アカウント作成";
        param.message = "dummy";
        param.btnOkText = "中断";
        // This popup stays open for the whole run as the progress display. Its button flushes and
        // closes the CSV and then stops the coroutine, so the remaining steps and the final Close
        // never run.
        var popup = Quaretra.Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
        {
            stream.Flush();
            stream.Close();
            Debug.Log("[CreateAccount] abort");
            StopCoroutine(coroutine);
        });
        var msgpop = popup.gameObject.GetComponent<Quaretra.MessagePopup>();
        msgpop.BtnOkEnable = false;

        var waitMsgOffset = 0;
        param.message = "アセットデータの読み込み中";
        // The argument is true whenever the device is not reachable over a local area network, for
        // example on a cellular connection or offline.
        Quaretra.AssetControl.Open((Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) == false);
        while (Quaretra.AssetControl.State != Quaretra.AssetControl.STATE.Done)
        {
            // Draws offset%10+1 arrows on each side, cycling from 1 to 10. For example, offset 12
            // gives three '<' before the text and three '>' after it.
            msgpop.MessageString = "<<<<<<<<<<".Substring(0, (waitMsgOffset % 10) + 1) + "アセットデータの読み込み中" + ">>>>>>>>>>".Substring(0, (waitMsgOffset % 10) + 1);
            ++waitMsgOffset;
            yield return null;
        }
        msgpop.MessageString = "ちょっとまってね";

        // Play mode and results are set up once, before the loop, and shared by every account in
        // the run.
        Quaretra.GameControl.PlayMode = Quaretra.GameControl.PLAYMODE_TYPE.Game;
        Quaretra.GameControl.OpenResults();

        var time = string.Empty;
        // Two hex characters from a new GUID, chosen once per run, so all accounts in this run
        // share the same suffix.
        var random = Guid.NewGuid().ToString().Substring(0, 2).ToLower();
        var accountCreatedCount = 0;
        var nickname = string.Empty;
        var password = string.Empty;
        var mail = string.Empty;
        var language = (short)0;

        Debug.Log("[CreateAccount] " + "Loop start at " + DateTime.Now.ToLocalTime());
        var timeSpam = DateTime.Now;
        
        // アカウント生成ループ開始
        do
        {
            // ニックネーム生成
            time = DateTime.Now.ToLocalTime().ToString("MMddHHmmss");
            // The nickname is a ten-digit month-to-second timestamp plus the suffix, for example
            // ten digits followed by "a3". Two passes within the same second produce the same
            // nickname and mail.
            nickname = time + random;
            mail = time + random + "@example.com";
            password = "aaaaaaaa";
            // Unity's integer Range excludes its upper bound, so this picks an index from 0 up to
            // one less than the number of Language names.
            language = (short)UnityEngine.Random.Range(0, Enum.GetNames(typeof(Quaretra.Language)).Length);

            // 作成前にプレイヤーIDをクリアする
            Quaretra.LoginControl.ClearAccount();

            // 認証情報取得 
            Authentication authen = new Authentication();
            // On success the credentials go both into authen, which the following requests read,
            // and into LoginControl.
            state = State.SendRequest;
            Quaretra.Network.Command.AccountCommand.createAuthentication((NetworkHandler handle, Authentication authInfo) =>
            {
                if (handle.isSucceed)
                {
                    authen = authInfo;
                    Quaretra.LoginControl.SetupAccount(authInfo.provider, authInfo.userID, authInfo.localPassword);
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            });

            while (state == State.SendRequest)
                yield return null;

            // In a do-while loop, continue jumps to the loop condition, so the pass restarts
            // without raising the count. A step that always fails keeps the loop running
            // indefinitely.
            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nSignUp";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }

            // プレイヤーIDが生成されるまで待機
            state = State.SendRequest;
            // Reuses the provider, user ID and local password returned by the authentication step.
            Quaretra.Network.Command.AccountCommand.createAccount((NetworkHandler handle) =>
            {
                if (handle.isSucceed)
                {
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            }, authen.provider, authen.userID, authen.localPassword, 0, Quaretra.Device.UNITY3D, true);

            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nCreateAccount";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }

            // ログイン
            state = State.SendRequest;
            // On success the player is opened in UserControl, which supplies the ObjectId used by
            // the card book step. The nickname is replaced with the server's value, so success
            // rows record that name.
            Quaretra.Network.Command.AccountCommand.login((NetworkHandler handle, Player player, long authObjectId) =>
            {
                if (handle.isSucceed)
                {
                    state = State.ReceivedResponse;

                    Quaretra.UserControl.Open(player);
                    nickname = player.nickname;
                }
                else
                {
                    state = State.Failed;
                }
            }, authen.provider, authen.userID, authen.localPassword, Quaretra.VersionControl.TargetDevice, true);
            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nLogin";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }

            // インベントリ取得
            state = State.SendRequest;
            // State is set before InventoryControl.Open is called, and its callback is empty, so
            // the next step does not wait for it to finish.
            Quaretra.Network.Command.CardInventoryCommand.getCardList(handle =>
            {
                if (handle.isSucceed)
                {
                    state = State.ReceivedResponse;
                    Quaretra.InventoryControl.Open(() => { });
                }
                else
                {
                    state = State.Failed;
                }
            });
            
            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nCardinventoryget";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }

            // 更新してアイコン変更
            state = State.SendRequest;
            Quaretra.Network.Command.AccountCommand.changeProfileImage(handle =>
            {
                if (handle.isSucceed)
                {
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            }, 6L, 0);

            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nchangeProfileInfo";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }
            
            state = State.SendRequest;
            // 1000 is treated as the success code here and in the tutorial and league steps that
            // follow.
            Quaretra.CardBookControl.GetList(Quaretra.UserControl.ObjectId, (responseCode, cardBook) =>
            {
                if (responseCode == 1000) 
                {
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            });

            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nCardbookCreate";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }

            // tutorial_profile
            state = State.SendRequest;
            Quaretra.TutorialControl.TutorialStepComplete(Quaretra.TutorialStep.ProfileSetting, (result) =>
            {
                if (result == 1000)
                {
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            });

            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nTutorialStep0Complete";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }
            
            // tutorial_auto_sync
            state = State.SendRequest;
            Quaretra.TutorialControl.TutorialStepComplete(Quaretra.TutorialStep.AutoSync, (result) =>
            {
                if (result == 1000)
                {
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            });

            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nTutorialStep1Complete";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }
            

            // tutorial_recent_provide
            state = State.SendRequest;
            // Success is signalled right after Regist is started, without waiting for its
            // callback. The rewards are reset and re-added only if that callback later reports
            // 1000.
            Quaretra.Network.Command.GameCommand.tutorialStepComplete((handle, list) =>
            {
                if (handle.isSucceed)
                {
                    Quaretra.CardBookControl.Regist(list, (responseCode) =>
                    {
                        if (responseCode == 1000)
                        {
                            Quaretra.ProvideControl.Clear();
                            Quaretra.ProvideControl.AddRewards(list, "all");
                        }
                    });
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            }, 2);

            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nTutorialStep2Complete";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }
            
            // リーグ情報取得
            state = State.SendRequest;
            Quaretra.LeagueWeeklyControl.GetRank(result =>
            {
                if (result == 1000)
                {
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            });

            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nLeagueWeeklyGet";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }

            // ゲーム開始
            state = State.SendRequest;
            Quaretra.Network.Command.GameCommand.stageStart((handle, notice, version) =>
            {
                if (handle.isSucceed)
                {
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            }, 150, 0, -1, 0);

            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nStageStart";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }

            // ゲーム終了
            var score = (int)UnityEngine.Random.Range(100f, 800f);
            // Builds a list of exactly seven zero entries for the completion request.
            var questRates = new List<int>();
            for (var i = 0; i < 7; ++i)
            {
                questRates.Add(0);
            }
            state = State.SendRequest;
            Quaretra.Network.Command.GameCommand.stageComplete((handle, ProvideControl) =>
            {
                if (handle.isSucceed)
                {
                    state = State.ReceivedResponse;
                }
                else
                {
                    state = State.Failed;
                }
            }, score, 0, 0, 0, 216, 0, questRates, 0);

            while (state == State.SendRequest)
                yield return null;

            if (state == State.Failed)
            {
                msgpop.MessageString = "しくったからやり直し！\nStageComplete";
                stream.WriteLine(string.Format("{0},{1},{2},failed", nickname, mail, password));
                stream.Flush();
                continue;
            }

            // The count rises only after every step has succeeded. Because the loop is a do-while,
            // one account is still created when the requested count is 0 or negative.
            ++accountCreatedCount;
            msgpop.MessageString = string.Format("{0}/{1} つくりました", accountCreatedCount, createNumber);
            stream.WriteLine(nickname + ",  created");
            stream.Flush();
            Debug.Log("[CreateAccount] Created: nickname:" + nickname + " email:" + mail);
        }
        while (accountCreatedCount < createNumber);


        Debug.Log("[CreateAccount] " + "Loop end at " + DateTime.Now.ToLocalTime());
        // Elapsed time is measured from the loop start; it excludes the confirmation and asset
        // loading.
        var span = DateTime.Now - timeSpam;

        // On this path the stream is closed only here, after the final message shows the elapsed
        // time and the CSV path.
        msgpop.MessageString = "終わりました。\n経過時間: " + span.ToString() + "\n" + csvFilePath;
        stream.Close();
        Debug.Log("[CreateAccount] End");
    }
    
    /// <summary>
    /// Drives the wait loops: SendRequest while a request is in flight, then ReceivedResponse or
    /// Failed as set by its callback.
    /// </summary>
    private enum State
    {
        SendRequest,
        ReceivedResponse,
        Failed, // 失敗
    }
}
