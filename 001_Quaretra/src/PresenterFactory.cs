/*
 * Maps each presenter kind to a constructor and keeps one instance per kind. Open checks the
 * cache, builds and stores a presenter through the factory table on first use, then reopens that
 * same instance with the new parameter and callback. Because instances are reused, a presenter's
 * fields persist between opens until Clear empties the cache; the next Open after that creates a
 * fresh object. GetPresenter only reads the cache and never creates anything.
 */
using System.Collections.Generic;

namespace Quaretra {
	public static class PresenterFactory {
		/// <summary>
		/// Each value is a key into SingleFactory. A value added here without a matching table
		/// entry makes Open throw KeyNotFoundException the first time that kind is opened.
		/// </summary>
		public enum Type {
			Tutorial = 0,
			Help,
			CardEquip,
			CardLevelup,
			CardUpgrade,
			CardUpgradeGuide,
			CardSell,
			CardThemeGuide,
			InventoryExpand,
			UserAdvancement,
			Schedule,
			Achievement,
			Statistics,
			ChangeNickname,
			ChangeCondition,
			CreateUser,
			Notice,
			GameSetting,
			MusicRanking,
			TutorialHelp,
			TutorialProfile,
			ConditionStore,
			MusicUnlock,
			InstallMusic,
			Attendance,
			ProfileBuy,
			TermsAndPolicy,
			ProfileUnavailable,
			TutorialSkip,
			LeagueWeekly,
			LeagueWeeklyReward,
			LeagueRewardInfo,
			Message,
			MembershipCheck,
			MembershipReward,
			AD,
			SelectLanguage,
			CollectEvent,
			AppointMusic,
			ResourceDownload,
			ComebackAttendance,
			ComebackUserStore,
			Exit,
			Mileage,
			SequentialLogin,
			AutoCardSelect,
			Bluetooth,
			DateOfBirth,
			MyStore,
			MyStoreDetail,
			MyStoreHelp,
		}

		/// <summary>
		/// Parameterless constructor delegate; each call yields a new presenter object.
		/// </summary>
		private delegate IPresenter FactoryFunc();

		/// <summary>
		/// Every enum member above has one entry here. The lambdas run only when Open finds no
		/// cached instance, so each constructor runs at most once per kind between calls to Clear.
		/// </summary>
		private static Dictionary<PresenterFactory.Type, FactoryFunc> SingleFactory = new Dictionary<PresenterFactory.Type, FactoryFunc>() {
			{ PresenterFactory.Type.Tutorial, () => { return new TutorialPresenter(); } },
			{ PresenterFactory.Type.Help, () => { return new HelpPresenter(); } },
			{ PresenterFactory.Type.CardEquip, () => { return new CardEquipPresenter(); } },
			{ PresenterFactory.Type.CardLevelup, () => { return new CardLevelupPresenter(); } },
			{ PresenterFactory.Type.CardUpgrade, () => { return new CardUpgradePresenter(); } },
			{ PresenterFactory.Type.CardUpgradeGuide, () => { return new CardUpgradeGuidePresenter(); } },
			{ PresenterFactory.Type.CardSell, () => { return new CardSellPresenter(); } },
			{ PresenterFactory.Type.CardThemeGuide, () => { return new CardThemeGuidePresenter(); } },
			{ PresenterFactory.Type.InventoryExpand, () => { return new InventoryExpandPresenter(); } },
			{ PresenterFactory.Type.UserAdvancement, () => { return new UserAdvancementPresenter(); } },
			{ PresenterFactory.Type.Schedule, () => { return new SchedulePresenter(); } },
			{ PresenterFactory.Type.Achievement, () => { return new AchievementPresenter(); } },
			{ PresenterFactory.Type.Statistics, () => { return new StatisticsPresenter(); } },
			{ PresenterFactory.Type.ChangeNickname, () => { return new ChangeNicknamePresenter(); } },
			{ PresenterFactory.Type.ChangeCondition, () => { return new ChangeConditionPresenter(); } },
			{ PresenterFactory.Type.CreateUser, () => { return new CreateUserPresenter(); } },
			{ PresenterFactory.Type.Notice, () => { return new NoticePresenter(); } },
			{ PresenterFactory.Type.GameSetting, () => { return new GameSettingPresenter(); } },
			{ PresenterFactory.Type.MusicRanking, () => { return new MusicRankingPresenter(); } },
			{ PresenterFactory.Type.TutorialHelp, () => { return new TutorialHelpPresenter(); } },
			{ PresenterFactory.Type.TutorialProfile, () => { return new TutorialProfilePresenter(); } },
			{ PresenterFactory.Type.ConditionStore, () => { return new ConditionStorePresenter(); } },
			{ PresenterFactory.Type.MusicUnlock, () => { return new MusicUnlockPresenter(); } },
			{ PresenterFactory.Type.InstallMusic, () => { return new InstallMusicPresenter(); } },
			{ PresenterFactory.Type.Attendance, () => { return new AttendancePresenter(); } },
			{ PresenterFactory.Type.ProfileBuy, () => { return new ProfileBuyPresenter(); } },
			{ PresenterFactory.Type.TermsAndPolicy, () => { return new TermsAndPolicyPresenter(); } },
			{ PresenterFactory.Type.ProfileUnavailable, () => { return new ProfileUnavailablePresenter(); } },
			{ PresenterFactory.Type.TutorialSkip, () => { return new TutorialSkipPresenter(); } },
			{ PresenterFactory.Type.LeagueWeekly, () => { return new LeagueWeeklyPresenter(); } },
			{ PresenterFactory.Type.LeagueWeeklyReward, () => { return new LeagueWeeklyRewardPresenter(); } },
			{ PresenterFactory.Type.LeagueRewardInfo, () => { return new LeagueRewardInfoPresenter(); } },
			{ PresenterFactory.Type.Message, () => { return new MessagePresenter(); } },
			{ PresenterFactory.Type.MembershipCheck, () => { return new MembershipCheckPresenter(); } },
			{ PresenterFactory.Type.MembershipReward, () => { return new MembershipRewardPresenter(); } },
			{ PresenterFactory.Type.AD, () => { return new ADPresenter(); } },
			{ PresenterFactory.Type.SelectLanguage, () => { return new SelectLanguagePresenter(); } },
			{ PresenterFactory.Type.CollectEvent, () => { return new CollectEventPresenter(); } },
			{ PresenterFactory.Type.AppointMusic, () => { return new AppointMusicPresenter(); } },
			{ PresenterFactory.Type.ResourceDownload, () => { return new ResourceDownloadPresenter(); } },
			{ PresenterFactory.Type.ComebackAttendance, () => { return new ComebackAttendancePresenter(); } },
			{ PresenterFactory.Type.ComebackUserStore, () => { return new ComebackUserStorePresenter(); } },
			{ PresenterFactory.Type.Exit, () => { return new ExitPresenter(); } },
			{ PresenterFactory.Type.Mileage, () => { return new MileagePresenter(); } },
			{ PresenterFactory.Type.SequentialLogin, () => { return new SequentialLoginPresenter(); } },
			{ PresenterFactory.Type.AutoCardSelect, () => { return new AutoCardSelectPresenter(); } },
			{ PresenterFactory.Type.Bluetooth, () => { return new BluetoothPresenter(); } },
			{ PresenterFactory.Type.DateOfBirth, () => { return new DateOfBirthPresenter(); } },
			{ PresenterFactory.Type.MyStore, () => { return new MyStorePresenter(); } },
			{ PresenterFactory.Type.MyStoreDetail, () => { return new MyStoreDetailPresenter(); } },
			{ PresenterFactory.Type.MyStoreHelp, () => { return new MyStoreHelpPresenter(); } },
		};

		/// <summary>
		/// Holds at most one presenter per kind; it is filled only by Open and emptied only by
		/// Clear.
		/// </summary>
		private static Dictionary<PresenterFactory.Type, IPresenter> cacheMap = new Dictionary<PresenterFactory.Type, IPresenter>();

		public static void Open(PresenterFactory.Type type, IPresenter.Param param = null, IPresenter.CompleteCallback callback = null) {
			IPresenter presenter = GetPresenter(type);
			if(null == presenter) {
				// A kind with no table entry throws here, before anything is cached.
				presenter = SingleFactory[type]();
				// This line is reached only when GetPresenter found nothing, so Add never meets an
				// existing key.
				cacheMap.Add(type, presenter);
			}

			// Reopening a cached instance replaces its stored param, result and callback. If the
			// previous open's callback never fired through Close, it is dropped without being
			// called.
			presenter.Open(param, callback);
		}

		public static void Clear() {
			// Only the cached references are dropped; the presenters are not closed, so any
			// pending callbacks are never called.
			cacheMap.Clear();
		}

		public static IPresenter GetPresenter(PresenterFactory.Type type) {
			IPresenter presenter = null;
			// A miss returns null, which Open treats as the signal to create a new presenter.
			if(cacheMap.TryGetValue(type, out presenter)) {
				return presenter;
			}
			return null;
		}
	}
}
