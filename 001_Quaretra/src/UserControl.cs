/*
 * Keeps the signed-in player's record as static state and exposes it through properties that
 * return fallback values when no player is loaded. Open stores a Player in Me, derives cached
 * profile, nation, level and favorite-card data from it, opens the related controls and broadcasts
 * the account topics; Close drops the record and closes those controls. Currencies are split into
 * paid and free pools, and each pool setter writes Me and broadcasts a BroadcastTunnel topic so
 * listeners can refresh. Update recomputes the headphone countdown and regenerates free headphones
 * from timestamps. The network methods send AccountCommand requests and apply a change to Me only
 * after the server reports success.
 */
namespace Quaretra
{
    using static Quaretra.Network.Client;
    using Quaretra.Network.Command;
    using Quaretra.Network.Model.Entity;
    using Quaretra.Network.Storage;
    using Ext;
    using Ext.Debugging;
    using Ext.Event;
    using static Ext.Unity3D.Cdn.WWWFile;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;

    /// <summary>
    /// Every member is static, so there is one player session per process and an instance carries
    /// no state.
    /// </summary>
    public class UserControl
    {
        /// <summary>
        /// Milliseconds needed to regenerate one free headphone; 300000 ms is five minutes, and
        /// UpdateHeadphone divides elapsed time by it.
        /// </summary>
        public static long HeadphoneChargeTermMs = 300000L;
        /// <summary>
        /// Diamonds charged by ChangeNickname once the free first change is used up and no
        /// NicknameChanger item is held.
        /// </summary>
        public static int NicknameChangeDiamondCost = 50;
        public static int ConditionMessageMaxLength = 20;
        /// <summary>
        /// Millisecond offset that Open and UseHeadphone add to the charge timestamp, so the next
        /// regeneration is counted from 3 seconds later.
        /// </summary>
        public static long HeadphoneChargeSyncTime = 3000L;

        /// <summary>
        /// Codes of bought profile images. The list is null until GetBuyProfile stores the server
        /// list or AddPurchasedProfile creates it, and IsPurchasedProfile treats null as nothing
        /// bought.
        /// </summary>
        private static List<int> purchasedProfileCodes;
        /// <summary>
        /// Close resets this to false; nothing else in this class reads or writes it.
        /// </summary>
        public static bool IsForcedGetMileage;

        public UserControl()
        {
        }

        /// <summary>
        /// The loaded player record. Null means no session, and every guarded getter then returns
        /// its fallback instead of reading it.
        /// </summary>
        public static Player Me { get; private set; }

        /// <summary>
        /// Every guarded property and setter below tests this first, so Me must be assigned before
        /// any of them can take effect.
        /// </summary>
        public static bool IsOpened
        {
            get
            {
                return Me != null;
            }
        }
        /// <summary>
        /// Returns -1 when no player is loaded, a value callers can test instead of IsOpened.
        /// </summary>
        public static long ObjectId
        {
            get
            {
                if (IsOpened)
                {
                    return Me.objectId;
                }
                else
                {
                    return -1L;
                }
            }
        }
        /// <summary>
        /// Kept in PlayerPrefs rather than on Me, so it survives Close and application restarts. A
        /// missing key reads as 0 and therefore as false.
        /// </summary>
        public static bool IsAgeLimit
        {
            get
            {
                return PlayerPrefs.GetInt("age_limit") == 1;
            }
            set
            {
                PlayerPrefs.SetInt("age_limit", value ? 1 : 0);
            }
        }
        public static string Nickname
        {
            get
            {
                if (IsOpened)
                {
                    return Me.nickname;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // The crash-report user name is set even when no player is loaded. Only the
                // nickname on Me and the broadcast wait for an open session.
                Fabric.Crashlytics.Crashlytics.SetUserName(value);
                if (IsOpened)
                {
                    Me.nickname = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.nickname", null);
                }
            }
        }
        public static string ConditionMessage
        {
            get
            {
                if (IsOpened)
                {
                    return Me.conditionMessage;
                }
                else
                {
                    return string.Empty;
                }
            }
            // Like the other guarded setters, this does nothing while closed, and unlike the
            // currency setters it sends no broadcast.
            set
            {
                if (IsOpened)
                {
                    Me.conditionMessage = value;
                }
            }
        }
        public static long CreatedAt
        {
            get
            {
                if (IsOpened)
                {
                    return Me.createdAt;
                }
                else
                {
                    return -1L;
                }
            }
        }
        /// <summary>
        /// profileCode is nullable. A missing player and a null code both map to -1, which
        /// ChangeNation replaces with 0 when it sends the request.
        /// </summary>
        public static long ProfileCode
        {
            get
            {
                if (IsOpened && Me.profileCode != null)
                {
                    return (long)Me.profileCode;
                }
                else
                {
                    return -1L;
                }
            }
        }
        /// <summary>
        /// Display data for the current profile code, set by SetProfile. It can be null when the
        /// lookup found no row for the code.
        /// </summary>
        public static ProfileDataWrapper.Data ProfileData { get; private set; }
        public static DownloadPath ProfileImagePath
        {
            get
            {
                if (IsOpened && ProfileData != null)
                {
                    return ProfileData.IconImagePath;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// True when the language stored on Me differs from the language LocaleControl reports as
        /// built in; false while closed.
        /// </summary>
        public static bool InvalidLanguage
        {
            get
            {
                if (IsOpened)
                {
                    return Me.language != LocaleControl.LanguageBuiltInType;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Falls back to TutorialStep.None while closed; the setter only changes Me and broadcasts
        /// nothing.
        /// </summary>
        public static TutorialStep TutorialStep
        {
            get
            {
                if (IsOpened)
                {
                    return Me.tutorialStep;
                }
                else
                {
                    return TutorialStep.None;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.tutorialStep = value;
                }
            }
        }
        /// <summary>
        /// Wrapper built by SetFavoriteCard; Me.favoriteCard holds the raw entity that was passed
        /// in.
        /// </summary>
        public static Card FavoriteCard { get; private set; }
        public static int CardInvenExpandCount
        {
            get
            {
                if (IsOpened)
                {
                    return Me.cardInvenExpandCount;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.cardInvenExpandCount = value;
                }
            }
        }
        /// <summary>
        /// The setter broadcasts the card count topic; CardInvenExpandCount, by contrast, updates
        /// silently.
        /// </summary>
        public static int CardInvenMaxCount
        {
            get
            {
                if (IsOpened)
                {
                    return Me.maxCardInvenCount;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.maxCardInvenCount = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.card.count", null);
                }
            }
        }
        /// <summary>
        /// Paid and free rubies are separate pools on Me. Both setters broadcast the same ruby
        /// topic, so listeners of the total hear a change to either pool.
        /// </summary>
        public static int PaidRuby
        {
            get
            {
                if (IsOpened)
                {
                    return Me.ruby;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.ruby = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.ruby", null);
                }
            }
        }
        public static int FreeRuby
        {
            get
            {
                if (IsOpened)
                {
                    return Me.freeRuby;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.freeRuby = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.ruby", null);
                }
            }
        }
        /// <summary>
        /// Sum of both pools; for example, 30 paid and 12 free gives 42. The sum is read-only, so
        /// change it through the pool setters or DecreaseRuby.
        /// </summary>
        public static int Ruby
        {
            get
            {
                if (IsOpened)
                {
                    return Me.ruby + Me.freeRuby;
                }
                else
                {
                    return 0;
                }
            }
        }
        public static int PaidDiamond
        {
            get
            {
                if (IsOpened)
                {
                    return Me.diamond;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.diamond = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.diamond", null);
                }
            }
        }
        public static int FreeDiamond
        {
            get
            {
                if (IsOpened)
                {
                    return Me.freeDiamond;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.freeDiamond = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.diamond", null);
                }
            }
        }
        public static int Diamond
        {
            get
            {
                if (IsOpened)
                {
                    return Me.diamond + Me.freeDiamond;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Rhythm points follow the same paid/free split, and both setters share one topic.
        /// </summary>
        public static int PaidRhythmPoint
        {
            get
            {
                if (IsOpened)
                {
                    return Me.rhythmPoint;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.rhythmPoint = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.rhythmpoint", null);
                }
            }
        }
        public static int FreeRhythmPoint
        {
            get
            {
                if (IsOpened)
                {
                    return Me.freeRhythmPoint;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.freeRhythmPoint = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.rhythmpoint", null);
                }
            }
        }
        public static int RhythmPoint
        {
            get
            {
                if (IsOpened)
                {
                    return Me.rhythmPoint + Me.freeRhythmPoint;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Headphone setters broadcast on both the account topic and the store topic.
        /// </summary>
        public static int PaidHeadphone
        {
            get
            {
                if (IsOpened)
                {
                    return Me.headphone;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.headphone = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.headphone", null);
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.store.user.headphone", null);
                }
            }
        }
        public static int FreeHeadphone
        {
            get
            {
                if (IsOpened)
                {
                    return Me.freeHeadphone;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.freeHeadphone = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.headphone", null);
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.store.user.headphone", null);
                }
            }
        }
        /// <summary>
        /// Total headphones. UpdateHeadphone compares this sum with MaxHeadphone to decide whether
        /// regeneration runs.
        /// </summary>
        public static int Headphone
        {
            get
            {
                if (IsOpened)
                {
                    return Me.headphone + Me.freeHeadphone;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Stored on Me as unlockTicket. UseUnlockTicket decrements it through this setter, which
        /// sends no broadcast.
        /// </summary>
        public static int PassTicket
        {
            get
            {
                if (IsOpened)
                {
                    return Me.unlockTicket;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.unlockTicket = value;
                }
            }
        }
        /// <summary>
        /// Count of nickname-change items; ChangeNickname consumes one before falling back to
        /// diamonds.
        /// </summary>
        public static int NicknameChanger
        {
            get
            {
                if (IsOpened)
                {
                    return Me.nicknameChanger;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.nicknameChanger = value;
                }
            }
        }
        /// <summary>
        /// Millisecond timestamp that the next regeneration is counted from; 0 while closed.
        /// </summary>
        public static long LastHeadphoneChargeMs
        {
            get
            {
                if (IsOpened)
                {
                    return Me.lastHeadphoneCharge;
                }
                else
                {
                    return 0L;
                }
            }
            set
            {
                if (IsOpened)
                {
                    Me.lastHeadphoneCharge = value;
                }
            }
        }
        public static long LastLoginMs
        {
            get
            {
                if (IsOpened)
                {
                    return Me.lastLogin;
                }
                else
                {
                    return 0L;
                }
            }
        }
        public static DateTime LastLoginTime
        {
            get
            {
                if (IsOpened)
                {
                    return Me.lastLogin.MsToDateTime();
                }
                else
                {
                    return SystemExtension.DateNone;
                }
            }
        }
        /// <summary>
        /// Nullable on Me. short.MinValue marks "no nation", which ChangeProfile tests so that it
        /// sends 0 instead.
        /// </summary>
        public static short NationCode
        {
            get
            {
                if (IsOpened && Me.nationCode != null)
                {
                    return (short)Me.nationCode;
                }
                else
                {
                    return short.MinValue;
                }
            }
        }
        public static long WeeklyMileage
        {
            get
            {
                if (IsOpened)
                {
                    return Me.weeklyMileage;
                }
                else
                {
                    return 0L;
                }
            }
        }
        public static long TotalMileage
        {
            get
            {
                if (IsOpened)
                {
                    return Me.totalMileage;
                }
                else
                {
                    return 0L;
                }
            }
        }
        /// <summary>
        /// Display data for the nation code, set by SetNation; can be null when no row matches.
        /// </summary>
        public static NationDataWrapper.Data NationData { get; private set; }
        public static DownloadPath NationImagePath
        {
            get
            {
                if (IsOpened && NationData != null)
                {
                    return NationData.IconImagePath;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Falls back to 1, not 0, while closed.
        /// </summary>
        public static short Level
        {
            get
            {
                if (IsOpened)
                {
                    return Me.level;
                }
                else
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// Level-table row for the current level, set only by SetExp. The level-derived properties
        /// below read it while open and rely on SetExp having found a row.
        /// </summary>
        public static UserLevelDataWrapper.Data LevelData { get; private set; }
        public static int AccrueExp
        {
            get
            {
                if (IsOpened)
                {
                    return Me.exp;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Progress inside the current level: the player's total experience minus
        /// LevelData.AccrueExp. For example, a total of 1500 against a row value of 1200 gives 300.
        /// </summary>
        public static int Exp
        {
            get
            {
                if (IsOpened)
                {
                    return AccrueExp - LevelData.AccrueExp;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Star rank comes from the level row, not from Me.
        /// </summary>
        public static short StarType
        {
            get
            {
                if (IsOpened)
                {
                    return LevelData.StarType;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// A row whose Exp is 0 is treated as the top level.
        /// </summary>
        public static bool IsMaxLevel
        {
            get
            {
                if (IsOpened)
                {
                    return LevelData.Exp == 0 ? true : false;
                }
                else
                {
                    return false;
                }
            }
        }
        public static string Title
        {
            get
            {
                if (IsOpened)
                {
                    return LevelData.Title;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Experience span of the current level, taken from the row; it is 0 on the top level,
        /// matching IsMaxLevel.
        /// </summary>
        public static int ExpMax
        {
            get
            {
                if (IsOpened)
                {
                    return LevelData.Exp;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Regeneration cap from the level row. UpdateHeadphone never raises the total past it,
        /// though totals above it are possible and UseHeadphone handles that case.
        /// </summary>
        public static short MaxHeadphone
        {
            get
            {
                if (IsOpened)
                {
                    return LevelData.HeadphoneMax;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Milliseconds until the next regeneration, written only by UpdateHeadphone while below
        /// the cap. It is negative when units are already due and is no longer updated once the cap
        /// is reached.
        /// </summary>
        public static long HeadphoneRemainingTimeMs { get; private set; }
        public static DateTime HeadphoneRemainingTime
        {
            get
            {
                if (IsOpened)
                {
                    return HeadphoneRemainingTimeMs.MsToDateTime();
                }
                else
                {
                    return SystemExtension.DateNone;
                }
            }
        }
        /// <summary>
        /// The setter broadcasts the advancement topic. Open passes this flag to SetExp when
        /// choosing the level row.
        /// </summary>
        public static bool CanAdvancement
        {
            get
            {
                if (IsOpened)
                {
                    return Me.canPromotion;
                }
                return false;
            }
            set
            {
                if (IsOpened)
                {
                    Me.canPromotion = value;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.advancement", null);
                }
            }
        }
        /// <summary>
        /// True only before the first nickname change; ChangeNickname uses it to make that change
        /// free.
        /// </summary>
        public static bool IsFirstChangeNickname
        {
            get
            {
                if (IsOpened)
                {
                    return Me.nickChangeCount == 0;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Close runs first so the previous session's controls and Account-tagged disposables are
        /// released before Me is replaced. Me must then be set before the Set calls, because they
        /// do nothing while IsOpened is false.
        /// </summary>
        public static void Open(Player player, Action callback = null)
        {
            Close();
            Me = player;

            // Pushes the stored charge time 3000 ms later, delaying the first regeneration after
            // login by that much.
            AddHeadphoneLastChargeTime();

            SetFavoriteCard(Me.favoriteCard);
            // When the codes are unset, ProfileCode and NationCode yield -1 and short.MinValue.
            // Those sentinels are written back into Me, and the lookups may then return null.
            SetProfile(ProfileCode);
            SetNation(NationCode);
            // isForced makes SetExp adopt the row even though Level already matches it, which is
            // what fills LevelData at login. It also suppresses the level-up tracking event.
            SetExp(AccrueExp, CanAdvancement, true);

            ProvideControl.Open();
            MusicRankingControl.Open();
            AttendanceControl.Open();
            MembershipControl.Open();

            // Broadcasts the account topics so screens bound to totals refresh for the new player.
            NotifyUserData();

            // ReproControl Setting..
            ReproControl.SetUserObjectId(player.objectId);
            ReproControl.SetOSParameter();
            ReproControl.SetUserName(player.nickname);
            ReproControl.SetUserLanguage(LanguageConvert.GetLanguageStringJPVersion(LocaleControl.LanguageCode));

            // The artist name is looked up with the profile code cast to short, and it is sent
            // only when that lookup returns data.
            if (player.profileCode != null)
            {
                var info = ArtistDataWrapper.GetData((short)player.profileCode);
                if (info != null)
                {
                    ReproControl.SetUserInfoProfile(info.Name);
                }
            }
        }

        /// <summary>
        /// Does nothing when no player is loaded, so a second call has no effect. The cached
        /// ProfileData, NationData, LevelData and FavoriteCard are not cleared here.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                Me = null;
                IsForcedGetMileage = false;

                ProvideControl.Close();
                MusicRankingControl.Close();
                AttendanceControl.Close();
                InventoryControl.Close();
                MembershipControl.Close();

                // Releases whatever other code registered in DisposeMap under the Account tag.
                DisposeMap.DisposeAllByTag("Account");
            }
        }

        /// <summary>
        /// Reloads the player from the server. The callback receives true only when the request
        /// succeeded and returned a player, and it receives false immediately when no session is
        /// open.
        /// </summary>
        public static void UpdatePlayerInfo(UserDataUpdateCallback callback)
        {
            if (IsOpened)
            {
                AccountCommand.getUserData((handle, player) =>
                {
                    var result = false;

                    if (handle.isSucceed)
                    {
                        if (player != null)
                        {
                            // Only Me is replaced: LevelData, ProfileData, NationData and
                            // FavoriteCard keep their earlier values, and the charge offset that
                            // Open applies is not applied here.
                            Me = player;
                            NotifyUserData();

                            result = true;
                        }
                    }

                    if (callback != null)
                    {
                        callback.Invoke(result);
                    }
                });
            }
            else if (callback != null)
            {
                callback.Invoke(false);
            }
        }

        public static void SetFavoriteCard(CardEntity card)
        {
            if (IsOpened)
            {
                // The wrapper and the raw entity are both stored, then the favorite topic is
                // broadcast; nothing happens while closed.
                FavoriteCard = new Card(card);
                Me.favoriteCard = card;
                BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.favorite", null);
            }
        }
        public static void SetProfile(long code)
        {
            if (IsOpened)
            {
                // The lookup may return null; the code is still stored on Me and the profile topic
                // is still broadcast.
                ProfileData = ProfileDataWrapper.GetData(code);
                Me.profileCode = code;
                BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.profile", null);
            }
        }
        public static void SetNation(short code)
        {
            if (IsOpened)
            {
                // Same pattern as SetProfile: the data may be null, but the code is stored either
                // way.
                NationData = NationDataWrapper.GetData(code);
                Me.nationCode = code;
                BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.nation", null);
            }
        }
        /// <summary>
        /// The row is chosen from total experience plus the advancement flag. The level only moves
        /// upward unless forced, while the raw total is stored on every call.
        /// </summary>
        public static void SetExp(int accrueExp, bool canAdvancement, bool isForced = false)
        {
            if (IsOpened)
            {
                var wrapper = UserLevelDataWrapper.GetDataWithAccrueExp(accrueExp, canAdvancement);
                if (wrapper != null)
                {
                    // Example: at level 4, a row for level 5 replaces LevelData, sets Me.level and
                    // broadcasts the headphone topics because MaxHeadphone comes from the row. A
                    // row for level 4 or lower leaves the level as it is.
                    if (Level < wrapper.Level || isForced)
                    {
                        LevelData = wrapper;
                        Me.level = wrapper.Level;
                        TrackingControl.SetUserLevel(wrapper.Level);
                        if (!isForced)
                        {
                            // Only a real level-up is reported as a tracked event; the forced call
                            // from Open just sets the user level.
                            TrackingControl.TrackAdjustLevel(wrapper.Level);
                        }

                        BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.headphone", null);
                        BroadcastTunnel<string, object[]>.Notify("com.quaretra.store.user.headphone", null);
                    }

                    // Experience is stored and the level topic is broadcast even when the level
                    // did not change, but nothing is stored when no row was found.
                    Me.exp = accrueExp;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.level", null);
                }
            }
        }
        /// <summary>
        /// Requires an open session, because Me is written directly without the IsOpened guard the
        /// other setters use.
        /// </summary>
        public static void SetPlatformChannel(PlatformChannel channel)
        {
            Me.sns = channel;
        }
        /// <summary>
        /// Same requirement as SetPlatformChannel. Both mileage values are copied and no topic is
        /// broadcast.
        /// </summary>
        public static void SetMileage(Mileage mileage)
        {
            Me.weeklyMileage = mileage.weeklyMileage;
            Me.totalMileage = mileage.totalMileage;
        }
        /// <summary>
        /// Linear scan of the cached list. Returns false while closed or when the list was never
        /// loaded.
        /// </summary>
        public static bool IsPurchasedProfile(int code)
        {
            if (IsOpened)
            {
                if (purchasedProfileCodes != null)
                {
                    var count = purchasedProfileCodes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        var data = purchasedProfileCodes[i];
                        if (data == code)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Ignores -1, the no-profile sentinel, and duplicates; the list is created on first use.
        /// </summary>
        public static void AddPurchasedProfile(int code)
        {
            if (IsOpened)
            {
                if (code != -1)
                {
                    if (purchasedProfileCodes == null)
                    {
                        purchasedProfileCodes = new List<int>();
                    }
                    if (IsPurchasedProfile(code) == false)
                    {
                        purchasedProfileCodes.Add(code);
                    }
                }
            }
        }

        /// <summary>
        /// Works on copies so CalcDecrease can take from paid first, then free. When the balance is
        /// short, a warning is logged, both pools are still written (ending at zero) and false is
        /// returned. Example: 5 free, 3 paid and an amount of 6 leaves paid 0 and free 2, and
        /// returns true.
        /// </summary>
        public static bool DecreaseRuby(int amount)
        {
            var free = FreeRuby;
            var paid = PaidRuby;
            var after = amount;
            var _free = free;
            var _paid = paid;
            CalcDecrease(ref after, ref _free, ref _paid);
            if (0 < after)
            {
                DebugX.LogWarning("USER_CONTROL:INVALID_DECREASE:TYPE:{0}, AMOUNT:{1}, AFTER:{2}, QUANTITY:{3}, FREE:{4}, PAID:{5}", "RUBY", amount, after, free + paid, free, paid);
            }
            FreeRuby = _free;
            PaidRuby = _paid;

            return after == 0;
        }
        /// <summary>
        /// Same rules as DecreaseRuby, applied to diamonds. Both pool setters broadcast the diamond
        /// topic, so listeners are notified twice.
        /// </summary>
        public static bool DecreaseDiamond(int amount)
        {
            var free = FreeDiamond;
            var paid = PaidDiamond;
            var after = amount;
            var _free = free;
            var _paid = paid;
            CalcDecrease(ref after, ref _free, ref _paid);
            if (0 < after)
            {
                DebugX.LogWarning("USER_CONTROL:INVALID_DECREASE:TYPE:{0}, AMOUNT:{1}, AFTER:{2}, QUANTITY:{3}, FREE:{4}, PAID:{5}", "DIAMOND", amount, after, free + paid, free, paid);
            }
            FreeDiamond = _free;
            PaidDiamond = _paid;

            return after == 0;
        }
        /// <summary>
        /// Same rules as DecreaseRuby, applied to rhythm points.
        /// </summary>
        public static bool DecreaseRhythmPoint(int amount)
        {
            var free = FreeRhythmPoint;
            var paid = PaidRhythmPoint;
            var after = amount;
            var _free = free;
            var _paid = paid;
            CalcDecrease(ref after, ref _free, ref _paid);
            if (0 < after)
            {
                DebugX.LogWarning("USER_CONTROL:INVALID_DECREASE:TYPE:{0}, AMOUNT:{1}, AFTER:{2}, QUANTITY:{3}, FREE:{4}, PAID:{5}", "RHYTHM_POINT", amount, after, free + paid, free, paid);
            }
            FreeRhythmPoint = _free;
            PaidRhythmPoint = _paid;

            return after == 0;
        }
        /// <summary>
        /// Same rules, applied to headphones. It leaves the regeneration clock alone, which
        /// UseHeadphone adjusts before calling it.
        /// </summary>
        public static bool DecreaseHeadphone(int amount)
        {
            var free = FreeHeadphone;
            var paid = PaidHeadphone;
            var after = amount;
            var _free = free;
            var _paid = paid;
            CalcDecrease(ref after, ref _free, ref _paid);
            if (0 < after)
            {
                DebugX.LogWarning("USER_CONTROL:INVALID_DECREASE:TYPE:{0}, AMOUNT:{1}, AFTER:{2}, QUANTITY:{3}, FREE:{4}, PAID:{5}", "HEADPHONE", amount, after, free + paid, free, paid);
            }
            FreeHeadphone = _free;
            PaidHeadphone = _paid;

            return after == 0;
        }

        /// <summary>
        /// Adds HeadphoneChargeSyncTime to the stored timestamp without an IsOpened check, so it
        /// needs Me set; Open calls it right after assigning Me.
        /// </summary>
        public static void AddHeadphoneLastChargeTime()
        {
            Me.lastHeadphoneCharge += HeadphoneChargeSyncTime;
        }

        /// <summary>
        /// Nothing runs while closed, and the four listed scenes skip regeneration and business
        /// tracking entirely.
        /// </summary>
        public static void Update()
        {
            if (IsOpened)
            {
                if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame ||
                    SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading ||
                    SceneControl.SceneId == SceneControl.SCENE_TYPE.Splash ||
                    SceneControl.SceneId == SceneControl.SCENE_TYPE.Title)
                {
                    return;
                }

                UpdateHeadphone();
                TrackingBusinessControl.UpdateProperty();
            }
        }

        /// <summary>
        /// Runs only below the cap. tTo is the moment the next unit is due, and the remaining time
        /// is published on every call. Once tTo is reached, tUnit equals HeadphoneChargeTermMs and
        /// the number of whole elapsed units is added to the free pool.
        /// </summary>
        private static void UpdateHeadphone()
        {
            if (Headphone < MaxHeadphone)
            {
                var t = TimeControl.CurrentTimeMs;
                var tTo = LastHeadphoneChargeMs + HeadphoneChargeTermMs;
                HeadphoneRemainingTimeMs = tTo - t;
                BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.remainingtime", null);

                if (tTo <= t)
                {
                    var tUnit = tTo - LastHeadphoneChargeMs;
                    var tDiff = t - LastHeadphoneChargeMs;
                    // Example: a last charge of 1,000,000, now 1,700,000 and a term of 300,000
                    // give tDiff 700,000 and phoneAdd 2. The 100,000 ms remainder is kept by
                    // setting the last charge to 1,600,000.
                    var phoneAdd = (int)(tDiff / tUnit);
                    var check = Headphone + phoneAdd;
                    // Strictly below the cap, the units are added and the partial interval carries
                    // over. Reaching or passing the cap fills the free pool to MaxHeadphone minus
                    // paid and restarts the clock at now, since nothing more can accrue.
                    if (check < MaxHeadphone)
                    {
                        FreeHeadphone += phoneAdd;
                        LastHeadphoneChargeMs = t - (tDiff % tUnit);
                    }
                    else
                    {
                        FreeHeadphone = MaxHeadphone - PaidHeadphone;
                        LastHeadphoneChargeMs = t;
                    }
                }
            }
        }
        /// <summary>
        /// Throws when no headphones are left. When a use leaves the cap (from exactly at it, or
        /// from above it to below it), the charge clock restarts at now plus the sync offset,
        /// because regeneration was paused while full.
        /// </summary>
        public static void UseHeadphone(bool isSingle, int headphoneCount)
        {
            if (Headphone <= 0)
            {
                throw new Exception(string.Format("BAD LOGIC: UserControl.UseMyTicket = {0}", Headphone));
            }
            else if (Headphone == MaxHeadphone)
            {
                LastHeadphoneChargeMs = TimeControl.CurrentTimeMs + HeadphoneChargeSyncTime;
            }
            else if (MaxHeadphone < Headphone)
            {
                if (Headphone - headphoneCount < MaxHeadphone)
                {
                    LastHeadphoneChargeMs = TimeControl.CurrentTimeMs + HeadphoneChargeSyncTime;
                }
            }

            // Deducts paid headphones first, then free ones, and then reports the count to
            // MissionControl.
            DecreaseHeadphone(headphoneCount);
            MissionControl.UseHeadphone(headphoneCount);
        }
        /// <summary>
        /// Throws when the count is zero or negative. Otherwise it decrements through the
        /// PassTicket setter, which does nothing while closed.
        /// </summary>
        public static void UseUnlockTicket()
        {
            if (PassTicket <= 0)
            {
                throw new Exception(string.Format("BAD LOGIC: UserControl.UnlockTicket = {0}", PassTicket));
            }
            PassTicket--;
        }
        /// <summary>
        /// Accepts only an exact yyyyMMdd string. A parse failure, a year before 1900 or a date
        /// later than today returns false and leaves IsAgeLimit unchanged.
        /// </summary>
        public static bool CheckDateOfBirth(string birthday)
        {
            DateTime birthdate = new DateTime();
            if (DateTime.TryParseExact(birthday, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthdate))
            {
                if (birthdate.Year < 1900)
                {
                    return false;
                }
                // age is the difference in calendar years. Month and day are checked only when it
                // is 0, to reject a date later in the current year, such as a month after the
                // current one.
                var age = DateTime.Now.Year - birthdate.Year;
                if (age < 0)
                {
                    return false;
                }
                else if (age == 0)
                {
                    var month = DateTime.Now.Month - birthdate.Month;
                    if (month < 0)
                    {
                        return false;
                    }
                    else
                    {
                        if (month == 0)
                        {
                            var day = DateTime.Now.Day - birthdate.Day;
                            if (day < 0)
                            {
                                return false;
                            }
                        }
                    }
                }

                // Computed from calendar years alone: any birth year 13 or more years back sets
                // the flag, whatever the month and day.
                if (age >= 13)
                {
                    IsAgeLimit = true;
                }
                else
                {
                    IsAgeLimit = false;
                }

                VersionControl.DateOfBirth = NetworkControl.DateOfBirth;
                // The successful path also refreshes the offerwall ad placement for the current
                // server code.
                ADControl.SetPlacement(VersionControl.ServerCode, ADControl.OfferwallName, null);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Broadcasts ten account topics with no payload. The profile, favorite and advancement
        /// topics are not included; their own setters send them.
        /// </summary>
        private static void NotifyUserData()
        {
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.nickname", null);
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.card.count", null);
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.ruby", null);
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.diamond", null);
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.rhythmpoint", null);
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.headphone", null);
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.remainingtime", null);
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.platform", null);
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.nation", null);
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.level", null);
        }

        /// <summary>
        /// Takes from paid first, then free, and leaves amount as the part that could not be
        /// covered. Example: amount 10, paid 4 and free 3 give paid 0, free 0 and amount 3. Pools
        /// at zero or below are skipped.
        /// </summary>
        private static void CalcDecrease(ref int amount, ref int free, ref int paid)
        {
            if (0 < paid)
            {
                if (amount <= paid)
                {
                    paid = paid - amount;
                    amount = 0;

                    return;
                }
                else
                {
                    amount = amount - paid;
                    paid = 0;
                }
            }

            if (0 < free)
            {
                if (amount <= free)
                {
                    free = free - amount;
                    amount = 0;

                    return;
                }
                else
                {
                    amount = amount - free;
                    free = 0;
                }
            }

            return;
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        // Network                                                                             //
        /////////////////////////////////////////////////////////////////////////////////////////
        public static void ChangeProfile(ProfileDataWrapper.Data data, Action<int/*RESULT_CODE*/> callback)
        {
            // The request carries both profile and nation, sending 0 when no nation is set. While
            // closed, ApiExceptControl.Except runs and the callback is never invoked.
            if (IsOpened)
            {
                AccountCommand.changeProfileImage((handle) =>
                {
                    if (handle.isSucceed)
                    {
                        // After success, the nation is also set to 0 locally when it was unset,
                        // matching what was sent. 1000 reports success; otherwise the server's
                        // code is passed through.
                        SetProfile(data.Code);
                        if (NationCode == short.MinValue)
                        {
                            SetNation(0);
                        }

                        if (callback != null)
                        {
                            callback.Invoke(1000);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback.Invoke(handle.code);
                        }
                    }
                }, data.Code, NationCode == short.MinValue ? 0 : NationCode);
            }
            else
            {
                ApiExceptControl.Except(0, null);
            }
        }
        public static void ChangeNation(NationDataWrapper.Data data, Action<int/*RESULT_CODE*/> callback)
        {
            if (IsOpened)
            {
                // Nation changes reuse the profile-image request, sending the current profile code
                // (0 when unset) with the new nation. On success, an unset profile is filled with
                // 0 locally in the same way.
                AccountCommand.changeProfileImage((handle) =>
                {
                    if (handle.isSucceed)
                    {
                        SetNation(data.Code);
                        if (ProfileCode == -1L)
                        {
                            SetProfile(0L);
                        }

                        if (callback != null)
                        {
                            callback.Invoke(1000);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback.Invoke(handle.code);
                        }
                    }
                }, ProfileCode == -1L ? 0L : ProfileCode, data.Code);
            }
            else
            {
                ApiExceptControl.Except(0, null);
            }
        }
        public static void BuyProfile(ProfileDataWrapper.Data data, Action<int/*RESULT_CODE*/> callback)
        {
            if (IsOpened)
            {
                AccountCommand.buyProfileImage((handle) =>
                {
                    if (handle.isSucceed)
                    {
                        // The code is recorded as bought. Only diamond payment types deduct
                        // locally (paid diamonds first), and other payment types change no balance
                        // here.
                        AddPurchasedProfile((int)data.Code);
                        switch (data.PaymentType)
                        {
                            case ItemCategory.FreeDiamond:
                            case ItemCategory.PaidDiamond:
                                DecreaseDiamond(data.Price);
                                TrackingControl.TrackEvent("01_economy", "05_useDiamond", "Normal", "Profile", "Quantity", data.Price, "Profile", data.Price);
                                break;
                            default:
                                break;
                        }

                        if (callback != null)
                        {
                            callback.Invoke(1000);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback.Invoke(handle.code);
                        }
                    }
                }, data.Code);
            }
            else
            {
                ApiExceptControl.Except(0, null);
            }
        }
        public static void GetBuyProfile(Action<int/*RESULT_CODE*/> callback)
        {
            if (IsOpened)
            {
                AccountCommand.getBuyProfileImage((handle, list) =>
                {
                    if (handle.isSucceed)
                    {
                        // Replaces the cache with the server list, so codes added locally by
                        // AddPurchasedProfile are dropped unless the server reports them.
                        purchasedProfileCodes = list;

                        if (callback != null)
                        {
                            callback.Invoke(1000);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback.Invoke(handle.code);
                        }
                    }
                });
            }
            else
            {
                ApiExceptControl.Except(0, null);
            }
        }
        public static void ChangeLanguage(short language, Action<int> callback)
        {
            if (IsOpened)
            {
                AccountCommand.changeLanguage((handle) =>
                {
                    if (handle.isSucceed)
                    {
                        // Only Me changes here. InvalidLanguage compares this stored value with
                        // LocaleControl's built-in language.
                        Me.language = (Language)language;
                        TrackingControl.SetCustomCohort((int)TrackingControl.Cohort.Language, LocaleControl.LanguageBuiltInType.ToString());
                        TrackingControl.SetTargetingData("Language", LocaleControl.LanguageCode);


                        if (callback != null)
                        {
                            callback.Invoke(1000);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback.Invoke(handle.code);
                        }
                    }
                }, language);
            }
            else
            {
                ApiExceptControl.Except(0, null);
            }
        }
        public static void ValidNickname(string nickname, Action<int> callback)
        {
            if (IsOpened)
            {
                AccountCommand.isValidNickname((handle) =>
                {
                    if (callback != null)
                    {
                        // The server's code is passed through whatever it is; -1000 signals that
                        // no session is open, and no request is sent.
                        callback.Invoke(handle.code);
                    }
                }, nickname);
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke(-1000);
                }
            }
        }
        public static void ChangeNickname(string nickname, Action<int> callback)
        {
            if (IsOpened)
            {
                AccountCommand.changeNickname((handle) =>
                {
                    if (handle.isSucceed)
                    {
                        // The nickname setter broadcasts its topic and updates the crash-report
                        // name before any payment is applied.
                        Nickname = nickname;

                        // The first change is free and is only counted. Later changes use a
                        // NicknameChanger item when one is held, and otherwise deduct
                        // NicknameChangeDiamondCost diamonds, paid first.
                        if (IsFirstChangeNickname)
                        {
                            ++Me.nickChangeCount;
                        }
                        else
                        {
                            if (0 < NicknameChanger)
                            {
                                --NicknameChanger;
                            }
                            else
                            {
                                var cost = NicknameChangeDiamondCost;
                                DecreaseDiamond(cost);
                                TrackingControl.TrackEvent("01_economy", "05_useDiamond", "Normal", "NicknameChanger", "Quantity", cost, "NicknameChanger", cost);
                            }
                        }

                        if (callback != null)
                        {
                            callback.Invoke(1000);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback.Invoke(handle.code);
                        }
                    }
                }, nickname);
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke(-1000);
                }
            }
        }
        public static void ChangeConditionMessage(string message, Action<int> callback)
        {
            if (IsOpened)
            {
                AccountCommand.changeConditionMessage((handle) =>
                {
                    if (handle.isSucceed)
                    {
                        // The message is stored locally only after the server succeeds, and its
                        // setter sends no broadcast.
                        ConditionMessage = message;

                        if (callback != null)
                        {
                            callback.Invoke(1000);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback.Invoke(handle.code);
                        }
                    }
                }, message);
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke(-1000);
                }
            }
        }
        public static void GetMileage(Action<int> callback)
        {
            if (IsOpened)
            {
                AccountCommand.getMileage((handle, mileage) =>
                {
                    if (handle.isSucceed)
                    {
                        // Overwrites the weekly and total mileage on Me; no topic is broadcast.
                        SetMileage(mileage);

                        if (callback != null)
                        {
                            callback.Invoke(1000);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback.Invoke(handle.code);
                        }
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke(-1000);
                }
            }
        }

        /// <summary>
        /// Callback type for UpdatePlayerInfo; true means Me was replaced with the server's player.
        /// </summary>
        public delegate void UserDataUpdateCallback(bool result);
    }
}
