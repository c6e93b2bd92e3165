/*
 * Routes gameplay and card events to three mission trackers, ScheduleControl, AdvancementControl
 * and AchievementControl. Each public method makes the same calls on all three, passing a mission
 * type and a callback that turns one mission's data into a number. The private Condition_ helpers
 * build those numbers from GameControl's selected album, music and difficulty and from its
 * results, checked against the mission's key/value conditions. The callbacks read that state only
 * when they run, not when they are handed over.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace Quaretra
{
	public class MissionControl
	{
		/// <summary>
		/// Sends the five play-result mission types to each tracker; every callback here reads
		/// GameControl's current selection and ResultsInstance.
		/// </summary>
		public static void Record()
		{
			ScheduleControl.GetMission(MissionType.MUSIC_CLEAR, data => Condition_MusicClear(data));
			ScheduleControl.GetMission(MissionType.BTS_NOTE_TAKE, data => Condition_SpecialNote(data));
			ScheduleControl.GetMission(MissionType.JUDGMENT, data => Condition_Judgement(data));
			ScheduleControl.GetMission(MissionType.TOTAL_SCORE, data => Condition_TotalScore(data));
			ScheduleControl.GetMission(MissionType.SCORE_ACHIEVE, data => Condition_ScoreLimit(data));

			AdvancementControl.GetMission(MissionType.MUSIC_CLEAR, data => Condition_MusicClear(data));
			AdvancementControl.GetMission(MissionType.BTS_NOTE_TAKE, data => Condition_SpecialNote(data));
			AdvancementControl.GetMission(MissionType.JUDGMENT, data => Condition_Judgement(data));
			AdvancementControl.GetMission(MissionType.TOTAL_SCORE, data => Condition_TotalScore(data));
			AdvancementControl.GetMission(MissionType.SCORE_ACHIEVE, data => Condition_ScoreLimit(data));
			
			AchievementControl.GetMission(MissionType.MUSIC_CLEAR, data => Condition_MusicClear(data));
			AchievementControl.GetMission(MissionType.BTS_NOTE_TAKE, data => Condition_SpecialNote(data));
			AchievementControl.GetMission(MissionType.JUDGMENT, data => Condition_Judgement(data));
			AchievementControl.GetMission(MissionType.TOTAL_SCORE, data => Condition_TotalScore(data));
			AchievementControl.GetMission(MissionType.SCORE_ACHIEVE, data => Condition_ScoreLimit(data));
		}

		/// <summary>
		/// The grade is captured by each closure, so all three trackers judge the same upgrade.
		/// </summary>
		public static void CardUpgrade(CardGrade grade)
		{
			ScheduleControl.GetMission(MissionType.CARD_UPGRADE, data => Condition_CardUpgrade(data, grade));
			AdvancementControl.GetMission(MissionType.CARD_UPGRADE, data => Condition_CardUpgrade(data, grade));
			AchievementControl.GetMission(MissionType.CARD_UPGRADE, data => Condition_CardUpgrade(data, grade));
		}

		/// <summary>
		/// Level-up and intensify-count callbacks ignore mission data: three entries in result give
		/// CARD_INTENSIFY_COUNT a value of 3 whatever the mission's conditions are.
		/// </summary>
		public static void CardLevelup(int level, int[] result)
		{
			ScheduleControl.GetMission(MissionType.CARD_LEVELUP, data => level);
			ScheduleControl.GetMission(MissionType.CARD_INTENSIFY_CHANCE, data => Condition_IntensifyChance(data, result));
			ScheduleControl.GetMission(MissionType.CARD_INTENSIFY_COUNT, data => result.Length);

			AdvancementControl.GetMission(MissionType.CARD_LEVELUP, data => level);
			AdvancementControl.GetMission(MissionType.CARD_INTENSIFY_CHANCE, data => Condition_IntensifyChance(data, result));
			AdvancementControl.GetMission(MissionType.CARD_INTENSIFY_COUNT, data => result.Length);

			AchievementControl.GetMission(MissionType.CARD_LEVELUP, data => level);
			AchievementControl.GetMission(MissionType.CARD_INTENSIFY_CHANCE, data => Condition_IntensifyChance(data, result));
			AchievementControl.GetMission(MissionType.CARD_INTENSIFY_COUNT, data => result.Length);
		}

		/// <summary>
		/// The value is passed on unchanged, with no condition check.
		/// </summary>
		public static void GetCard(int value)
		{
			ScheduleControl.GetMission(MissionType.CARD_TAKE, data => value);
			AdvancementControl.GetMission(MissionType.CARD_TAKE, data => value);
			AchievementControl.GetMission(MissionType.CARD_TAKE, data => value);
		}

		public static void GetCard_Achievement(List<Card> card, bool isUpgrade)
		{
			ScheduleControl.GetMission(MissionType.CARD_TAKE_ACHIEVEMENT, data => Condition_CardGet(data, card, isUpgrade));
			AdvancementControl.GetMission(MissionType.CARD_TAKE_ACHIEVEMENT, data => Condition_CardGet(data, card, isUpgrade));
			AchievementControl.GetMission(MissionType.CARD_TAKE_ACHIEVEMENT, data => Condition_CardGet(data, card, isUpgrade));
		}

		/// <summary>
		/// Each purchase yields a constant 1, as do ConnectSNS and AttendanceConsecutive below.
		/// </summary>
		public static void BuyCardPack()
		{
			ScheduleControl.GetMission(MissionType.CARDPACK_BUY, data => 1);
			AdvancementControl.GetMission(MissionType.CARDPACK_BUY, data => 1);
			AchievementControl.GetMission(MissionType.CARDPACK_BUY, data => 1);
		}

		public static void UseRhythmPoint(int value)
		{
			ScheduleControl.GetMission(MissionType.RYTHEMPOINT_SPEND, data => value);
			AdvancementControl.GetMission(MissionType.RYTHEMPOINT_SPEND, data => value);
			AchievementControl.GetMission(MissionType.RYTHEMPOINT_SPEND, data => value);
		}

		public static void UseHeadphone(int value)
		{
			ScheduleControl.GetMission(MissionType.HEADPHONE_SPEND, data => value);
			AdvancementControl.GetMission(MissionType.HEADPHONE_SPEND, data => value);
			AchievementControl.GetMission(MissionType.HEADPHONE_SPEND, data => value);
		}

		public static void ConnectSNS()
		{
			ScheduleControl.GetMission(MissionType.SNS_CONNECT, data => 1);
			AdvancementControl.GetMission(MissionType.SNS_CONNECT, data => 1);
			AchievementControl.GetMission(MissionType.SNS_CONNECT, data => 1);
		}

		public static void UserLevelup(int value)
		{
			ScheduleControl.GetMission(MissionType.USER_LEVEL_UP, data => value);
			AdvancementControl.GetMission(MissionType.USER_LEVEL_UP, data => value);
			AchievementControl.GetMission(MissionType.USER_LEVEL_UP, data => value);
		}
		
		public static void ScheduleComplete(int value)
		{
			ScheduleControl.GetMission(MissionType.SCHEDULE_COMPLETE, data => value);
			AdvancementControl.GetMission(MissionType.SCHEDULE_COMPLETE, data => value);
			AchievementControl.GetMission(MissionType.SCHEDULE_COMPLETE, data => value);
		}

		public static void AttendanceConsecutive()
		{
			ScheduleControl.GetMission(MissionType.ATTENDANCE_CONSECUTIVE, data => 1);
			AdvancementControl.GetMission(MissionType.ATTENDANCE_CONSECUTIVE, data => 1);
			AchievementControl.GetMission(MissionType.ATTENDANCE_CONSECUTIVE, data => 1);
		}

		//총 점수

		static int Condition_TotalScore(MissionDataWrapper.Data data)
		{
			// The score is read before the condition check, so a mission without conditions gets
			// the full total score.
			var totalScore = GameControl.ResultsInstance.TotalScore;

			if(data.IsCondition)
			{
				var albumCode = GameControl.SelectedAlbumCode;
				var musicCode = GameControl.SelectedMusicCode;
				var diffculty = GameControl.SelectedDifficult;

				// Conditions are ANDed: the first one that fails returns 0, and a key not handled
				// by the switch also fails. For example, album 3 and level 2 against a selected
				// album 3 at difficulty 1 fails on level and yields 0.
				foreach (var item in data.Conditions)
				{
					var isSucceed = false;
					
					switch (item.Key)
					{
						case "album":
							if (item.Value == albumCode)
								isSucceed = true;
							break;
						case "music":
							if (item.Value == musicCode)
								isSucceed = true;
							break;
						case "level":
							if (item.Value == (int)diffculty)
								isSucceed = true;
							break;
					}

					if(!isSucceed)
						return 0;
				}

				// An empty condition list with IsCondition set still returns the full score.
				return totalScore;
			}
			else
				return totalScore;
		}

		//곡 제한 점수 달성

		static int Condition_ScoreLimit(MissionDataWrapper.Data data)
		{
			// Returns a 0/1 flag rather than an amount. A "score" condition passes when the total
			// reaches it, so 900000 passes against a total of 912345.
			if(data.IsCondition)
			{
				var albumCode = GameControl.SelectedAlbumCode;
				var musicCode = GameControl.SelectedMusicCode;
				var diffculty = GameControl.SelectedDifficult;
				var totalScore = GameControl.ResultsInstance.TotalScore;

				foreach (var item in data.Conditions)
				{
					var isSucceed = false;
					
					switch (item.Key)
					{
						case "album":
							if (item.Value == albumCode)
								isSucceed = true;
							break;
						case "music":
							if (item.Value == musicCode)
								isSucceed = true;
							break;
						case "level":
							if (item.Value == (int)diffculty)
								isSucceed = true;
							break;
						case "score":
							if (item.Value <= totalScore)
								isSucceed = true;
							break;
					}

					if(!isSucceed)
						return 0;
				}
			}
			
			// Without conditions, or when every condition passes, the mission is counted once.
			return 1;
		}

		//곡 클리어

		static int Condition_MusicClear(MissionDataWrapper.Data data)
		{
			if(data.IsCondition)
			{
				var albumCode = GameControl.SelectedAlbumCode;
				var musicCode = GameControl.SelectedMusicCode;
				var diffculty = GameControl.SelectedDifficult;
				// StarCount is lowered by one before comparing, so a result of 3 stars passes a
				// "star" value of 2 but not 3.
				var starCount = GameControl.ResultsInstance.StarCount - 1;

				foreach (var item in data.Conditions)
				{
					var isSucceed = false;
					
					switch (item.Key)
					{
						case "album":
							if (item.Value == albumCode)
								isSucceed = true;
							break;
						case "music":
							if (item.Value == musicCode)
								isSucceed = true;
							break;
						case "level":
							if (item.Value == (int)diffculty)
								isSucceed = true;
							break;
						case "star":
							if (item.Value <= starCount)
								isSucceed = true;
							break;
					}

					if(!isSucceed)
						return 0;
				}
			}
			
			return 1;
		}

		//특별한 노트

		static int Condition_SpecialNote(MissionDataWrapper.Data data)
		{
			int success = 0;
			var result = GameControl.ResultsInstance;

			// Each index i of SpecialNoteCount is matched against "artist" values. Counts [4,0,7]
			// with artist conditions 0 and 2 give 11, and a repeated artist entry adds its count
			// twice.
			for (int i = 0; i < result.SpecialNoteCount.Count; i++)
			{
				var value = result.SpecialNoteCount[i];

				// Without conditions, every special note count is summed.
				if (data.IsCondition)
				{
					foreach (var item in data.Conditions)
					{
						if(item.Key == "artist" && item.Value == i)
							success += value;
					}
				}
				else
					success += value;
			}

			return success;
		}

		//판정도달

		static int Condition_Judgement(MissionDataWrapper.Data data)
		{
			if(data.IsCondition)
			{
				var success = 0;
				var result = GameControl.ResultsInstance;

				// Judgment values 0 to 3 select the S-perfect, perfect, good or miss count, and
				// other values add nothing. Without conditions the method returns 0.
				foreach (var item in data.Conditions)
				{
					if(item.Key == "judgment")
					{
						switch(item.Value)
						{
							case 0: success += result.SPerfectCount; break;
							case 1: success += result.PerfectCount; break;
							case 2: success += result.GoodCount; break;
							case 3: success += result.MissCount; break;
						}
					}
				}
				
				return success;
			}
			else
				return 0;
		}

		//카드 등급업

		static int Condition_CardUpgrade(MissionDataWrapper.Data data, CardGrade grade)
		{
			if(data.IsCondition)
			{
				var success = false;

				// Unlike the other checks, one matching "upgrade" entry is enough, and other keys
				// are ignored. Without conditions any upgrade counts as 1.
				foreach (var item in data.Conditions)
				{
					if(item.Key == "upgrade" && item.Value == (int)grade)
					{
						success = true;
						break;
					}
				}

				return success ? 1 : 0;
			}
			else
				return 1;
		}
		
		//카드 획득

		static int Condition_CardGet(MissionDataWrapper.Data data, List<Card> cards, bool isUpgrade)
		{
			if(data.IsCondition)
			{
				// Counts the cards that pass every condition; without conditions every card in the
				// list is counted.
				int success = 0;

				for (int i = 0; i < cards.Count; i++)
				{
					var anotherSuccess = false;
					var card = cards[i];
				
					foreach (var item in data.Conditions)
					{
						// The flag is reset for each condition and the loop stops at the first
						// failure. After the loop it therefore reflects all conditions, and a card
						// with an empty condition list is never counted.
						anotherSuccess = false;

						switch(item.Key)
						{
							case "upgradeout":
								
								// Value 0 always passes and value 1 passes only without an
								// upgrade. Any other value fails the card.
								if(item.Value == 1)
								{
									if (!isUpgrade)
										anotherSuccess = true;
									//다른 조건은 성공하더라도 강화하는 것이 1순위로 판정되기 때문에 바로 반환 해버림.
									else 
										return 0;
								}
								else if(item.Value == 0)
									anotherSuccess = true;

								break;
							case "theme":
								if(item.Value == card.Data.ThemeCode)
									anotherSuccess = true;
								break;
							case "artist":
								if(item.Value == card.Data.ArtistCode)
									anotherSuccess = true;
								break;
							case "grade":
								// The grade condition is a minimum: a value of 2 accepts cards
								// graded 2 or higher.
								if(item.Value <= (int)card.Grade)
									anotherSuccess = true;
								break;
						}

						if(!anotherSuccess)
							break;
					}

					if(anotherSuccess)
						success++;
				}
				
				return success;
			}
			else
				return cards.Count;
		}
		
		//강화 확률 도달

		static int Condition_IntensifyChance(MissionDataWrapper.Data data, int[] intensifyResult)
		{
			if(data.IsCondition)
			{
				int success = 0;

				for (int i = 0; i < intensifyResult.Length; i++)
				{
					// Each result is cast to CardIntensifyType and its integer compared to the
					// "levelupchance" threshold. Results [0,2,1] with threshold 1 give 2, and the
					// break counts each result at most once. Without conditions this returns 0.
					var result = (CardIntensifyType)intensifyResult[i];
					
					foreach (var item in data.Conditions)
					{
						if(item.Key == "levelupchance" && item.Value <= (int)result)
						{
							success++;
							break;
						}
					}
				}
				
				return success;
			}
			else
				return 0;
		}
	}
}
