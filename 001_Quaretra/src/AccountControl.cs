using System;
using System.Collections.Generic;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using UnityEngine;

namespace Quaretra
{
    /// <summary>
    /// Sign-in channels of the account: the guest channel signs in on the device, Google and
    /// Facebook through their sign-in plug-ins. The channel the account is linked with is kept on
    /// the device (SaveAccountChannel); the channel being signed in goes through TempChannel, and
    /// a channel still to be linked after sign-up through CacheAccountChannel. Linking, unlinking
    /// and finding the account of a social account are server calls.
    /// </summary>
    public static class AccountControl
    {
        /// <summary>
        /// The outcome of a sign-in.
        /// </summary>
        public class SignInResult
        {
            private readonly bool isSuccess;
            private readonly bool isUserCancel;
            private readonly string token;

            public SignInResult(bool isSuccess, bool isUserCancel, string token = null)
            {
                this.isSuccess = isSuccess;
                this.isUserCancel = isUserCancel;
                this.token = token;
            }

            public bool IsSuccess()
            {
                return isSuccess;
            }

            public bool IsUserCancel()
            {
                return isUserCancel;
            }
        }

        /// <summary>
        /// The plug-ins may answer on another thread; their answers are handed over here and run
        /// on the next frame.
        /// </summary>
        private class Dispatcher : MonoBehaviour
        {
            private void Update()
            {
                Action[] actions;
                lock (pending)
                {
                    if (0 == pending.Count)
                    {
                        return;
                    }
                    actions = pending.ToArray();
                    pending.Clear();
                }

                for (int i = 0; i < actions.Length; ++i)
                {
                    actions[i]();
                }
            }
        }

        private const string KEY_SAVE_CHANNEL = "account_channel";
        private const string KEY_CACHE_CHANNEL = "account_channel_cache";
        private const string KEY_SILENT_SIGN_IN = "account_silent_sign_in";

        private static readonly List<Action> pending = new List<Action>();
        private static Dispatcher dispatcher;

        /// <summary>
        /// Signed in on the guest channel.
        /// </summary>
        private static bool isGuestSignIn;

        /// <summary>
        /// The channel the account is linked with, kept on the device.
        /// </summary>
        public static PlatformChannel SaveAccountChannel
        {
            get { return (PlatformChannel)PlayerPrefs.GetInt(KEY_SAVE_CHANNEL, (int)PlatformChannel.NONE); }
            set { PlayerPrefs.SetInt(KEY_SAVE_CHANNEL, (int)value); }
        }

        /// <summary>
        /// A channel signed in before the account was created, to be linked after the next login.
        /// </summary>
        public static PlatformChannel CacheAccountChannel
        {
            get { return (PlatformChannel)PlayerPrefs.GetInt(KEY_CACHE_CHANNEL, (int)PlatformChannel.NONE); }
            set { PlayerPrefs.SetInt(KEY_CACHE_CHANNEL, (int)value); }
        }

        /// <summary>
        /// The channel of the sign-in in progress.
        /// </summary>
        public static PlatformChannel TempChannel { get; set; }

        /// <summary>
        /// Automatic sign-ins run without a dialog once a sign-in has gone through.
        /// </summary>
        public static bool IsSilentSignIn
        {
            get { return 1 == PlayerPrefs.GetInt(KEY_SILENT_SIGN_IN, 0); }
            set { PlayerPrefs.SetInt(KEY_SILENT_SIGN_IN, value ? 1 : 0); }
        }

        /// <summary>
        /// Set when the account was just created; cleared once its platform is linked.
        /// </summary>
        public static bool IsNewPlatformAccount { get; set; }

        public static void Open()
        {
            TempChannel = PlatformChannel.NONE;
            IsNewPlatformAccount = false;
            isGuestSignIn = false;

            GoogleAccountControl.Init();
            FacebookAccountControl.Init();
        }

        /// <summary>
        /// Signs in on channel and reports the outcome on a later frame.
        /// </summary>
        public static void SignIn(PlatformChannel channel, bool isSilent, Action<SignInResult> callback)
        {
            OpenDispatcher();

            Action<SignInResult> answer = (result) =>
            {
                Post(() =>
                {
                    if (null != callback)
                    {
                        callback(result);
                    }
                });
            };

            switch (channel)
            {
                case PlatformChannel.GUEST:
                    isGuestSignIn = true;
                    answer(new SignInResult(true, false));
                    break;

                case PlatformChannel.GOOGLE:
                    GoogleAccountControl.Init();
                    GoogleAccountControl.RequstSignIn(isSilent, answer);
                    break;

                case PlatformChannel.FACEBOOK:
                    FacebookAccountControl.Init();
                    FacebookAccountControl.RequstSignIn(isSilent, answer);
                    break;

                default:
                    answer(new SignInResult(false, false));
                    break;
            }
        }

        public static bool IsSignIn(PlatformChannel channel)
        {
            switch (channel)
            {
                case PlatformChannel.GUEST:
                    return isGuestSignIn;

                case PlatformChannel.GOOGLE:
                    return null != GoogleAccountControl.Instance && GoogleAccountControl.RequstIsSignIn();

                case PlatformChannel.FACEBOOK:
                    return null != FacebookAccountControl.Instance && FacebookAccountControl.RequstIsSignIn();
            }

            return false;
        }

        /// <summary>
        /// Whether the platform of the linked channel is signed in, so the account can be linked
        /// with it.
        /// </summary>
        public static bool IsConnectPlatform()
        {
            PlatformChannel channel = SaveAccountChannel;
            return PlatformChannel.NONE < channel && PlatformChannel.GUEST != channel && IsSignIn(channel);
        }

        /// <summary>
        /// Signs out of every channel but except. isDisconnect also withdraws the Google
        /// permission, so that the next sign-in asks for the account again.
        /// </summary>
        public static void AllSignOut(PlatformChannel except, bool isDisconnect = true)
        {
            if (PlatformChannel.GUEST != except)
            {
                isGuestSignIn = false;
            }

            if (PlatformChannel.GOOGLE != except && null != GoogleAccountControl.Instance)
            {
                if (isDisconnect)
                {
                    GoogleAccountControl.Instance.OnDisconnect();
                }
                else
                {
                    GoogleAccountControl.RequstSignOut();
                }
            }

            if (PlatformChannel.FACEBOOK != except && null != FacebookAccountControl.Instance)
            {
                FacebookAccountControl.RequstSignOut();
            }
        }

        public static void ChangeSaveAccountChannel(PlatformChannel channel)
        {
            SaveAccountChannel = channel;
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Links the account with the signed-in account of channel; callback gets the response
        /// code.
        /// </summary>
        public static void ConnectPlatform(PlatformChannel channel, Action<int> callback)
        {
            AccountCommand.connectSNSAccount((handle) =>
            {
                if (null != callback)
                {
                    callback(handle.code);
                }
            }, channel, GetUniqueKey(channel), GetToken(channel));
        }

        /// <summary>
        /// Unlinks the account from its social account; it is a guest account afterwards.
        /// isSignOut also signs out of the platform.
        /// </summary>
        public static void DisconnectSNSAccount(PlatformChannel channel, bool isSignOut, Action<int> callback)
        {
            AccountCommand.disconnectSNSAccount((handle) =>
            {
                if (handle.isSucceed)
                {
                    if (SaveAccountChannel == channel)
                    {
                        ChangeSaveAccountChannel(PlatformChannel.GUEST);
                    }

                    if (isSignOut)
                    {
                        AllSignOut(PlatformChannel.GUEST, false);
                    }
                }

                if (null != callback)
                {
                    callback(handle.code);
                }
            });
        }

        /// <summary>
        /// Asks the server for the game account linked with the signed-in account of channel;
        /// callback gets the response code and, when found, the account's credentials.
        /// </summary>
        public static void FindSNSAccount(PlatformChannel channel, Action<int, Authentication> callback)
        {
            string uniqueKey = GetUniqueKey(channel);
            string token = GetToken(channel);

            AccountCommand.findSNSAccount((handle, authentication) =>
            {
                if (null != callback)
                {
                    callback(handle.code, authentication);
                }
            }, uniqueKey, token, channel, uniqueKey, token);
        }

        private static string GetUniqueKey(PlatformChannel channel)
        {
            string key = null;
            switch (channel)
            {
                case PlatformChannel.GOOGLE:
                    GoogleAccountControl.Init();
                    key = GoogleAccountControl.RequstGetUserUniqueID();
                    break;

                case PlatformChannel.FACEBOOK:
                    FacebookAccountControl.Init();
                    key = FacebookAccountControl.RequestGetUserUniqueID();
                    break;
            }

            return null != key ? key : string.Empty;
        }

        private static string GetToken(PlatformChannel channel)
        {
            string token = null;
            switch (channel)
            {
                case PlatformChannel.GOOGLE:
                    GoogleAccountControl.Init();
                    token = GoogleAccountControl.RequestGetToken();
                    break;

                case PlatformChannel.FACEBOOK:
                    FacebookAccountControl.Init();
                    token = FacebookAccountControl.RequestGetToken();
                    break;
            }

            return null != token ? token : string.Empty;
        }

        /// <summary>
        /// Called on the main thread before a plug-in is asked anything.
        /// </summary>
        private static void OpenDispatcher()
        {
            if (!dispatcher)
            {
                GameObject go = new GameObject("AccountControl");
                UnityEngine.Object.DontDestroyOnLoad(go);
                dispatcher = go.AddComponent<Dispatcher>();
            }
        }

        private static void Post(Action action)
        {
            lock (pending)
            {
                pending.Add(action);
            }
        }
    }
}
