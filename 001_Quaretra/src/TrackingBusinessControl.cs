/*
 * Turns the player's currency balances, card collection, inventory space and weekly league into
 * analytics events for TrackingControl. Most values are not sent raw: each Send method sorts a
 * count into a fixed range label such as "501~1000" and sends that label with a count of 1.
 * UpdateProperty is the daily entry point and calls the Send methods in sequence. It sends at most
 * once per calendar day, using a per-user timestamp kept in PlayerPrefs through LastSendTime.
 * SendProvideList is separate and reports each received item with its quantity rather than a
 * range.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Entity;
using UnityEngine;

namespace Quaretra {
	/// <summary>
	/// Holds no instance state; every member is static, and per-user state lives only in
	/// PlayerPrefs under a key built from UserControl.ObjectId.
	/// </summary>
	public class TrackingBusinessControl {
		public TrackingBusinessControl()
		{
		}
		/// <summary>
		/// Reports items the player received, one event per list entry. parameter1 and parameter2
		/// are passed through unchanged. valueName becomes the suffix of a third quantity key. A
		/// null list sends nothing, null entries are skipped, and categories without a case are
		/// ignored.
		/// </summary>
		public static void SendProvideList(List<RecentProvide> list, string parameter1, string parameter2, string valueName)
		{
			int num;
			string text;
			string arg;
			bool num2 = list == null;
			if (!num2) {
				// Both keys are built once before the loop, so valueName "Shop" gives "Paid_Shop"
				// and "Free_Shop" for every entry.
				text = string.Format("Paid_{0}", valueName);
				arg = string.Format("Free_{0}", valueName);
				num = 0;
				while (num < list.Count) {
					RecentProvide recentProvide = list[num];
					bool num3 = recentProvide == null;
					if (!num3) {
						int quantity = recentProvide.quantity;
						// Each Paid/Free pair shares one event name and differs only in keys. The
						// quantity is written three times: under "Quantity", under "Paid_Quantity"
						// or "Free_Quantity", and under the valueName key.
						switch (recentProvide.item) {
						case ItemCategory.PaidDiamond:
							TrackingControl.TrackEvent("01_economy", "04_earnDiamond", parameter1, parameter2, "Quantity", (long)quantity, "Paid_Quantity", (long)quantity, text, (long)quantity);
							break;
						case ItemCategory.FreeDiamond:
							TrackingControl.TrackEvent("01_economy", "04_earnDiamond", parameter1, parameter2, "Quantity", (long)quantity, "Free_Quantity", (long)quantity, arg, (long)quantity);
							break;
						case ItemCategory.PaidRhythmPoint:
							TrackingControl.TrackEvent("01_economy", "01_earnRhythmPoint", parameter1, parameter2, "Quantity", (long)quantity, "Paid_Quantity", (long)quantity, text, (long)quantity);
							break;
						case ItemCategory.FreeRhythmPoint:
							TrackingControl.TrackEvent("01_economy", "01_earnRhythmPoint", parameter1, parameter2, "Quantity", (long)quantity, "Free_Quantity", (long)quantity, arg, (long)quantity);
							break;
						case ItemCategory.PaidHeadphone:
							TrackingControl.TrackEvent("01_economy", "07_earnHeadphone", parameter1, parameter2, "Quantity", (long)quantity, "Paid_Quantity", (long)quantity, text, (long)quantity);
							break;
						case ItemCategory.FreeHeadphone:
							TrackingControl.TrackEvent("01_economy", "07_earnHeadphone", parameter1, parameter2, "Quantity", (long)quantity, "Free_Quantity", (long)quantity, arg, (long)quantity);
							break;
						case ItemCategory.PaidRuby:
							TrackingControl.TrackEvent("01_economy", "07_earnEmerald", parameter1, parameter2, "Quantity", (long)quantity, "Paid_Quantity", (long)quantity, text, (long)quantity);
							break;
						case ItemCategory.FreeRuby:
							TrackingControl.TrackEvent("01_economy", "07_earnEmerald", parameter1, parameter2, "Quantity", (long)quantity, "Free_Quantity", (long)quantity, arg, (long)quantity);
							break;
						}
					}
					num++;
				}
			}
		}
		/// <summary>
		/// Stores the per-user time of the last daily property send as a Unix-millisecond string in
		/// PlayerPrefs. With no open user the getter returns DateNone and the setter writes
		/// nothing.
		/// </summary>
		public static DateTime LastSendTime {
			get
			{
				bool num = UserControl.IsOpened;
				DateTime result;
				if (num) {
					// The key includes the user's ObjectId, so each account on the device keeps
					// its own timestamp.
					string key = string.Format("last_send_time_{0}", UserControl.ObjectId);
					bool num2 = !PlayerPrefs.HasKey(key);
					// On the first read for a user, the setter seeds the key with the last login
					// time. This means the first daily check compares against login rather than an
					// empty value.
					if (num2) {
						TrackingBusinessControl.LastSendTime = UserControl.LastLoginTime;
					}
					// The default argument is only used if the key is still absent after seeding.
					result = Ext.TimeExtension.MsStringToDateTime(PlayerPrefs.GetString(key, UserControl.LastLoginMs.ToString()));
				}
				else {
					result = Ext.SystemExtension.DateNone;
				}
				return result;
			}
			set
			{
				bool num = UserControl.IsOpened;
				if (num) {
					PlayerPrefs.SetString(string.Format("last_send_time_{0}", UserControl.ObjectId), Ext.TimeExtension.DateTimeToUnixTimeMsString(value));
				}
			}
		}
		/// <summary>
		/// Sends a snapshot of the player's holdings, gated so it runs at most once per calendar
		/// day. It needs an open user and a loaded CardMap, because SendCard, SendSpecialCard and
		/// the inventory count all read CardMap directly.
		/// </summary>
		public static void UpdateProperty()
		{
			bool num = UserControl.IsOpened;
			bool num2 = !num || InventoryControl.CardMap == null;
			if (!num2) {
				DateTime currentTime = TimeControl.CurrentTime;
				DateTime lastSendTime = TrackingBusinessControl.LastSendTime;
				// The day check compares Year and DayOfYear separately. Day 365 of one year
				// against day 1 of the next differs in both, and the same DayOfYear in different
				// years still differs by Year, so either change triggers a send.
				int num3 = (currentTime.Year != lastSendTime.Year) ? 1 : 0;
				int num4 = (currentTime.DayOfYear != lastSendTime.DayOfYear) ? 1 : 0;
				bool flag = num3 != 0 || num4 != 0;
				int num5 = flag ? 1 : 0;
				bool flag2 = num5 == 0;
				if (!flag2) {
					// The timestamp is written before any event is sent. If a later send throws,
					// the batch is still marked done and is not repeated that day.
					TrackingBusinessControl.LastSendTime = currentTime;
					// Each currency is reported three times: as a total, as its paid part and as
					// its free part, each bucketed by that currency's own ranges.
					TrackingBusinessControl.SendDiamond("06_propertyDiamond", UserControl.Diamond);
					TrackingBusinessControl.SendDiamond("06_1_propertyPaidDiamond", UserControl.PaidDiamond);
					TrackingBusinessControl.SendDiamond("06_2_propertyFreeDiamond", UserControl.FreeDiamond);
					TrackingBusinessControl.SendRhythmPoint("03_propertyRhythmPoint", UserControl.RhythmPoint);
					TrackingBusinessControl.SendRhythmPoint("03_1_propertyPaidRhythmPoint", UserControl.PaidRhythmPoint);
					TrackingBusinessControl.SendRhythmPoint("03_2_propertyFreeRhythmPoint", UserControl.FreeRhythmPoint);
					TrackingBusinessControl.SendRuby("09_propertyEmerald", UserControl.Ruby);
					TrackingBusinessControl.SendRuby("09_1_propertyPaidEmerald", UserControl.PaidRuby);
					TrackingBusinessControl.SendRuby("09_2_propertyFreeEmerald", UserControl.FreeRuby);
					TrackingBusinessControl.SendHeadphone("12_propertyHeadphone", UserControl.Headphone);
					TrackingBusinessControl.SendHeadphone("12_1_propertyPaidHeadphone", UserControl.PaidHeadphone);
					TrackingBusinessControl.SendHeadphone("12_2_propertyFreeHeadphone", UserControl.FreeHeadphone);
					// Reports free card slots, not held cards. For example, a max of 300 with 120
					// cards gives 180, which lands in "101~200".
					TrackingBusinessControl.SendInventory(UserControl.CardInvenMaxCount - InventoryControl.CardMap.Count);
					// The first filter accepts every non-null card, so "haveCard" is the total
					// count. The next two narrow it by grade.
					TrackingBusinessControl.SendCard("haveCard", (Card item) => true);
					TrackingBusinessControl.SendCard("haveCard_R", (Card item) => item.Grade == CardGrade.R);
					TrackingBusinessControl.SendCard("haveCard_S", (Card item) => item.Grade == CardGrade.S);
					// Prism and signature counts go through SendSpecialCard, which uses ranges of
					// width 5 instead of SendCard's coarser ones.
					TrackingBusinessControl.SendSpecialCard("havePrismCard", (Card item) => item.IsPrism);
					TrackingBusinessControl.SendSpecialCard("havePrismCard_R", (Card item) => item.IsPrism && item.Grade == CardGrade.R);
					TrackingBusinessControl.SendSpecialCard("havePrismCard_S", (Card item) => item.IsPrism && item.Grade == CardGrade.S);
					TrackingBusinessControl.SendSpecialCard("haveSignatureCard", (Card item) => item.IsSign);
					TrackingBusinessControl.SendSpecialCard("haveSignatureCard_R", (Card item) => item.IsSign && item.Grade == CardGrade.R);
					TrackingBusinessControl.SendSpecialCard("haveSignatureCard_S", (Card item) => item.IsSign && item.Grade == CardGrade.S);
					// One card count is sent per artist in the display list, named from the
					// artist's AnalyticsData and matched on ArtistCode. Null list entries are
					// skipped.
					for (int i = 0; i < ArtistDataWrapper.DisplayList.Count; i++) {
						ArtistDataWrapper.Data data = ArtistDataWrapper.DisplayList[i];
						bool num6 = data == null;
						if (!num6) {
							// data is declared inside the loop body, so each lambda captures its
							// own artist. SendCard also runs the lambda immediately.
							TrackingBusinessControl.SendCard(string.Format("05_haveCard_{0}", data.AnalyticsData), (Card item) => item.Data.ArtistCode == data.Code);
						}
					}
					// The league is only reported when the weekly league is open and has a current
					// league object.
					bool num7 = LeagueWeeklyControl.IsOpened && LeagueWeeklyControl.League != null;
					if (num7) {
						TrackingBusinessControl.SendLeague(LeagueWeeklyControl.League.LeagueClass);
					}
				}
			}
		}
		/// <summary>
		/// Maps a diamond balance to one of ten ranges and sends the label under the given event
		/// name. Negative values match no range, leave text empty and send nothing. For example,
		/// 750 fails the 0~100, 101~300 and 301~500 tests and gets "501~1000".
		/// </summary>
		public static void SendDiamond(string name, int value)
		{
			string text = string.Empty;
			bool num = 0 <= value && value <= 100;
			if (num) {
				text = "0~100";
			}
			else {
				bool num2 = 100 < value && value <= 300;
				if (num2) {
					text = "101~300";
				}
				else {
					bool num3 = 300 < value && value <= 500;
					if (num3) {
						text = "301~500";
					}
					else {
						bool num4 = 500 < value && value <= 1000;
						if (num4) {
							text = "501~1000";
						}
						else {
							bool num5 = 1000 < value && value <= 2500;
							if (num5) {
								text = "1001~2500";
							}
							else {
								bool num6 = 2500 < value && value <= 5000;
								if (num6) {
									text = "2501~5000";
								}
								else {
									bool num7 = 5000 < value && value <= 10000;
									if (num7) {
										text = "5001~10000";
									}
									else {
										bool num8 = 10000 < value && value <= 25000;
										if (num8) {
											text = "10001~25000";
										}
										else {
											bool num9 = 25000 < value && value <= 50000;
											if (num9) {
												text = "25001~50000";
											}
											else {
												bool num10 = 50000 < value;
												if (num10) {
													text = "50001~";
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			bool num11 = !string.IsNullOrEmpty(text);
			if (num11) {
				// Only the range label carries data, with count 1; the other parameter slots are
				// null or 0.
				TrackingControl.TrackEvent("01_economy", name, null, null, text, 1L, null, 0L, null, 0L);
			}
		}
		/// <summary>
		/// Same pattern as SendDiamond with wider ranges for rhythm points. For example, 60000 is
		/// above 50000 and at most 75000, so it gets "50001~75000". A negative balance sends
		/// nothing.
		/// </summary>
		public static void SendRhythmPoint(string name, int value)
		{
			string text = string.Empty;
			bool num = 0 <= value && value <= 5000;
			if (num) {
				text = "0~5000";
			}
			else {
				bool num2 = 5000 < value && value <= 10000;
				if (num2) {
					text = "5001~10000";
				}
				else {
					bool num3 = 10000 < value && value <= 25000;
					if (num3) {
						text = "10001~25000";
					}
					else {
						bool num4 = 25000 < value && value <= 50000;
						if (num4) {
							text = "25001~50000";
						}
						else {
							bool num5 = 50000 < value && value <= 75000;
							if (num5) {
								text = "50001~75000";
							}
							else {
								bool num6 = 75000 < value && value <= 100000;
								if (num6) {
									text = "75001~100000";
								}
								else {
									bool num7 = 100000 < value && value <= 250000;
									if (num7) {
										text = "100001~250000";
									}
									else {
										bool num8 = 250000 < value && value <= 500000;
										if (num8) {
											text = "250001~500000";
										}
										else {
											bool num9 = 500000 < value && value <= 1000000;
											if (num9) {
												text = "500001~1000000";
											}
											else {
												bool num10 = 1000000 < value && value <= 2500000;
												if (num10) {
													text = "1000001~2500000";
												}
												else {
													bool num11 = 2500000 < value && value <= 5000000;
													if (num11) {
														text = "2500001~5000000";
													}
													else {
														bool num12 = 5000000 < value;
														if (num12) {
															text = "5000001~";
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			bool num13 = !string.IsNullOrEmpty(text);
			if (num13) {
				TrackingControl.TrackEvent("01_economy", name, null, null, text, 1L, null, 0L, null, 0L);
			}
		}
		/// <summary>
		/// Ruby balances use ranges topping out at "500001~". For example, 4000 falls in
		/// "3001~5000". Negative input sends nothing.
		/// </summary>
		public static void SendRuby(string name, int value)
		{
			string text = string.Empty;
			bool num = 0 <= value && value <= 1000;
			if (num) {
				text = "0~1000";
			}
			else {
				bool num2 = 1000 < value && value <= 3000;
				if (num2) {
					text = "1001~3000";
				}
				else {
					bool num3 = 3000 < value && value <= 5000;
					if (num3) {
						text = "3001~5000";
					}
					else {
						bool num4 = 5000 < value && value <= 10000;
						if (num4) {
							text = "5001~10000";
						}
						else {
							bool num5 = 10000 < value && value <= 25000;
							if (num5) {
								text = "10001~25000";
							}
							else {
								bool num6 = 25000 < value && value <= 50000;
								if (num6) {
									text = "25001~50000";
								}
								else {
									bool num7 = 50000 < value && value <= 100000;
									if (num7) {
										text = "50001~100000";
									}
									else {
										bool num8 = 100000 < value && value <= 250000;
										if (num8) {
											text = "100001~250000";
										}
										else {
											bool num9 = 250000 < value && value <= 500000;
											if (num9) {
												text = "250001~500000";
											}
											else {
												bool num10 = 500000 < value;
												if (num10) {
													text = "500001~";
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			bool num11 = !string.IsNullOrEmpty(text);
			if (num11) {
				TrackingControl.TrackEvent("01_economy", name, null, null, text, 1L, null, 0L, null, 0L);
			}
		}
		/// <summary>
		/// Headphone balances use small ranges. For example, 12 is above 10 and at most 30, so it
		/// gets "11~30". Anything over 1000 gets "1001~", and negatives send nothing.
		/// </summary>
		public static void SendHeadphone(string name, int value)
		{
			string text = string.Empty;
			bool num = 0 <= value && value <= 10;
			if (num) {
				text = "0~10";
			}
			else {
				bool num2 = 10 < value && value <= 30;
				if (num2) {
					text = "11~30";
				}
				else {
					bool num3 = 30 < value && value <= 50;
					if (num3) {
						text = "31~50";
					}
					else {
						bool num4 = 50 < value && value <= 100;
						if (num4) {
							text = "51~100";
						}
						else {
							bool num5 = 100 < value && value <= 250;
							if (num5) {
								text = "101~250";
							}
							else {
								bool num6 = 250 < value && value <= 500;
								if (num6) {
									text = "251~500";
								}
								else {
									bool num7 = 500 < value && value <= 1000;
									if (num7) {
										text = "501~1000";
									}
									else {
										bool num8 = 1000 < value;
										if (num8) {
											text = "1001~";
										}
									}
								}
							}
						}
					}
				}
			}
			bool num9 = !string.IsNullOrEmpty(text);
			if (num9) {
				TrackingControl.TrackEvent("01_economy", name, null, null, text, 1L, null, 0L, null, 0L);
			}
		}
		/// <summary>
		/// Reports an inventory expansion under "13_expansionInventory" with parameter1 as the
		/// first parameter. Unlike the currency methods, the lowest range starts at 200, so any
		/// value below 200 produces no event.
		/// </summary>
		public static void SendBuyInvenExpand(string parameter1, int value)
		{
			string text = string.Empty;
			bool num = 200 <= value && value <= 240;
			if (num) {
				text = "200~240";
			}
			else {
				bool num2 = 240 < value && value <= 300;
				if (num2) {
					text = "241~300";
				}
				else {
					bool num3 = 300 < value && value <= 400;
					if (num3) {
						text = "301~400";
					}
					else {
						bool num4 = 400 < value && value <= 500;
						if (num4) {
							text = "401~500";
						}
						else {
							bool num5 = 500 < value && value <= 750;
							if (num5) {
								text = "501~750";
							}
							else {
								bool num6 = 750 < value && value <= 1000;
								if (num6) {
									text = "751~1000";
								}
								else {
									bool num7 = 1000 < value && value <= 1500;
									if (num7) {
										text = "1001~1500";
									}
									else {
										bool num8 = 1500 < value && value <= 2000;
										if (num8) {
											text = "1501~2000";
										}
										else {
											bool num9 = 2000 < value && value <= 2500;
											if (num9) {
												text = "2001~2500";
											}
											else {
												bool num10 = 2500 < value;
												if (num10) {
													text = "2501~";
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			bool num11 = !string.IsNullOrEmpty(text);
			if (num11) {
				TrackingControl.TrackEvent("01_economy", "13_expansionInventory", parameter1, null, text, 1L, null, 0L, null, 0L);
			}
		}
		/// <summary>
		/// Buckets a free-slot count from UpdateProperty. If held cards exceed the maximum, the
		/// value is negative, matches no range and nothing is sent.
		/// </summary>
		public static void SendInventory(int value)
		{
			string text = string.Empty;
			bool num = 0 <= value && value <= 50;
			if (num) {
				text = "0~50";
			}
			else {
				bool num2 = 50 < value && value <= 100;
				if (num2) {
					text = "51~100";
				}
				else {
					bool num3 = 100 < value && value <= 200;
					if (num3) {
						text = "101~200";
					}
					else {
						bool num4 = 200 < value && value <= 400;
						if (num4) {
							text = "201~400";
						}
						else {
							bool num5 = 400 < value && value <= 600;
							if (num5) {
								text = "401~600";
							}
							else {
								bool num6 = 600 < value && value <= 800;
								if (num6) {
									text = "601~800";
								}
								else {
									bool num7 = 800 < value && value <= 1000;
									if (num7) {
										text = "801~1000";
									}
									else {
										bool num8 = 1000 < value && value <= 1250;
										if (num8) {
											text = "1001~1250";
										}
										else {
											bool num9 = 1250 < value && value <= 1500;
											if (num9) {
												text = "1251~1500";
											}
											else {
												bool num10 = 1500 < value;
												if (num10) {
													text = "1501~";
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			bool num11 = !string.IsNullOrEmpty(text);
			if (num11) {
				TrackingControl.TrackEvent("02_information", "01_propertyInventory", null, null, text, 1L, null, 0L, null, 0L);
			}
		}
		/// <summary>
		/// Counts the cards in InventoryControl.CardMap that the callback accepts, then sends the
		/// count as a range label. Null cards are never counted. A null callback counts nothing and
		/// reports "0~40". CardMap must be non-null or the enumerator call fails.
		/// </summary>
		public static void SendCard(string name, Func<Card, bool> callback)
		{
			int num = 0;
			string text = string.Empty;
			Dictionary<long, Card>.Enumerator enumerator = InventoryControl.CardMap.GetEnumerator();
			try {
				while (enumerator.MoveNext()) {
					Card value = enumerator.Current.Value;
					bool num2 = value == null;
					if (!num2) {
						bool num3 = callback == null;
						if (!num3) {
							bool num4 = callback(value);
							if (num4) {
								num++;
							}
						}
					}
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
			// Up to 200 the ranges are 40 wide, then 100 wide up to 700. For example, 95 cards
			// gives "81~120" and 250 gives "201~300".
			bool num5 = 0 <= num && num <= 40;
			if (num5) {
				text = "0~40";
			}
			else {
				bool num6 = 40 < num && num <= 80;
				if (num6) {
					text = "41~80";
				}
				else {
					bool num7 = 80 < num && num <= 120;
					if (num7) {
						text = "81~120";
					}
					else {
						bool num8 = 120 < num && num <= 160;
						if (num8) {
							text = "121~160";
						}
						else {
							bool num9 = 160 < num && num <= 200;
							if (num9) {
								text = "161~200";
							}
							else {
								bool num10 = 200 < num && num <= 300;
								if (num10) {
									text = "201~300";
								}
								else {
									bool num11 = 300 < num && num <= 400;
									if (num11) {
										text = "301~400";
									}
									else {
										bool num12 = 400 < num && num <= 500;
										if (num12) {
											text = "401~500";
										}
										else {
											bool num13 = 500 < num && num <= 600;
											if (num13) {
												text = "501~600";
											}
											else {
												bool num14 = 600 < num && num <= 700;
												if (num14) {
													text = "601~700";
												}
												else {
													bool num15 = 700 < num;
													if (num15) {
														text = "701~";
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			bool num16 = !string.IsNullOrEmpty(text);
			if (num16) {
				TrackingControl.TrackEvent("02_information", name, null, null, text, 1L, null, 0L, null, 0L);
			}
		}
		/// <summary>
		/// Counts matching cards like SendCard, but builds ranges of width i (5) up to the size of
		/// CardMap instead of using a fixed table.
		/// </summary>
		public static void SendSpecialCard(string name, Func<Card, bool> callback)
		{
			int num = 0;
			string text = string.Empty;
			int i = 5;
			Dictionary<long, Card>.Enumerator enumerator = InventoryControl.CardMap.GetEnumerator();
			try {
				while (enumerator.MoveNext()) {
					Card value = enumerator.Current.Value;
					bool num2 = value == null;
					if (!num2) {
						bool num3 = callback == null;
						if (!num3) {
							bool num4 = callback(value);
							if (num4) {
								num++;
							}
						}
					}
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
			// The loop walks range starts 0, 5, 10… while below CardMap.Count and stops at the
			// first range whose end reaches the count. With count 7 and 20 cards, start 0 fails (7
			// > 5), and start 5 matches, giving "6~10". A count of 5 matches at start 0 and gives
			// "1~5". Because the last start checked is within 5 of the map size, a non-empty map
			// always finds a range. An empty map runs no iterations and sends nothing.
			for (int k = 0; k < InventoryControl.CardMap.Count; k += i) {
				int num5 = k + 1;
				int num6 = k + i;
				bool num7 = k <= num && num <= num6;
				if (num7) {
					// A zero count is reported as the plain label "0" rather than a range.
					text = ((0 >= num) ? "0" : string.Format("{0}~{1}", num5, num6));
					break;
				}
			}
			bool num9 = !string.IsNullOrEmpty(text);
			if (num9) {
				TrackingControl.TrackEvent("02_information", name, null, null, text, 1L, null, 0L, null, 0L);
			}
		}
		/// <summary>
		/// Converts the league class to a readable tier label and sends it as the "Result" of
		/// "14_1_weeklyLeague". A class without a case leaves text empty. Unlike the range methods,
		/// there is no empty check, so the event is still sent.
		/// </summary>
		public static void SendLeague(LeagueWeeklyClass league)
		{
			string text = string.Empty;
			switch (league) {
			case LeagueWeeklyClass.CLASS_BRONZE_1:
				text = "bronze 01";
				break;
			case LeagueWeeklyClass.CLASS_BRONZE_2:
				text = "bronze 02";
				break;
			case LeagueWeeklyClass.CLASS_BRONZE_3:
				text = "bronze 03";
				break;
			case LeagueWeeklyClass.CLASS_SILVER_1:
				text = "silver 01";
				break;
			case LeagueWeeklyClass.CLASS_SILVER_2:
				text = "silver 02";
				break;
			case LeagueWeeklyClass.CLASS_SILVER_3:
				text = "silver 03";
				break;
			case LeagueWeeklyClass.CLASS_GOLD_1:
				text = "gold 01";
				break;
			case LeagueWeeklyClass.CLASS_GOLD_2:
				text = "gold 02";
				break;
			case LeagueWeeklyClass.CLASS_GOLD_3:
				text = "gold 03";
				break;
			case LeagueWeeklyClass.CLASS_PLATINUM_1:
				text = "platinum 01";
				break;
			case LeagueWeeklyClass.CLASS_PLATINUM_2:
				text = "platinum 02";
				break;
			case LeagueWeeklyClass.CLASS_PLATINUM_3:
				text = "platinum 03";
				break;
			case LeagueWeeklyClass.CLASS_MASTER_1:
				text = "master 01";
				break;
			case LeagueWeeklyClass.CLASS_MASTER_2:
				text = "master 02";
				break;
			case LeagueWeeklyClass.CLASS_MASTER_3:
				text = "master 03";
				break;
			}
			TrackingControl.TrackEvent("01_economy", "14_1_weeklyLeague", "Result", null, text, 1L, null, 0L, null, 0L);
		}
		/// <summary>
		/// Chooses an ADJUST_TOKEN for the league and sends it through the token overload of
		/// TrackEvent with value 0. All master classes share one token, as do all platinum classes.
		/// Lower classes are not looked up by name: their integer value plus 6 is cast to
		/// ADJUST_TOKEN, so the mapping depends on the numeric order of both enums lining up.
		/// </summary>
		public static void SendLeagueAdjust(LeagueWeeklyClass league)
		{
			// This initial value is overwritten on every path below.
			ADJUST_TOKEN aDJUST_TOKEN = ADJUST_TOKEN.LEAGUE_BRONZE1;
			bool num = league >= LeagueWeeklyClass.CLASS_MASTER_1;
			if (num) {
				aDJUST_TOKEN = ADJUST_TOKEN.LEAGUE_MASTER;
			}
			else {
				bool num2 = league >= LeagueWeeklyClass.CLASS_PLATINUM_1;
				if (num2) {
					aDJUST_TOKEN = ADJUST_TOKEN.LEAGUE_PLATINUM;
				}
				else {
					aDJUST_TOKEN = (ADJUST_TOKEN)((int)league + 6);
				}
			}
			TrackingControl.TrackEvent(aDJUST_TOKEN, 0.0, string.Empty);
		}
		public static void SendCard(string name, Card cardItem)
		{
		}
		public static void SendCardSell(Card cardItem)
		{
		}
	}
}
