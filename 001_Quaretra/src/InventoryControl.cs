/*
 * Keeps the client's card inventory in static state. Open copies card entities from storage into
 * CardMap, builds an Album for each album data entry and derives the sorted list of displayed
 * albums; Close drops all of it. The request methods (equip, intensify, upgrade, sell, lock,
 * favorite) each send a CardInventoryCommand and change CardMap, albums, user points and mission
 * progress only inside the response callback, then report a numeric code to the caller. A cache
 * file of card ids lets CardLoadSync flag cards missing from the last save as new. The IsNewMark
 * setter broadcasts on every assignment, and most reads check IsOpened, so Open must run first.
 */
using Quaretra.Network;
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using Quaretra.Network.Storage;
using Ext.Async;
using Ext.Event;
using Ext.Unity3D;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quaretra
{
    public static class InventoryControl
    {
        /// <summary>
        /// These tuning values are public mutable statics, not constants, so any code may reassign
        /// them at run time and every reader sees the new value at once.
        /// </summary>
        public static int MaterialBonus = 10;
        public static int LevelupBonusPerfect = 50;
        public static int LevelupBonusSPerfect = 100;

        public static int MaxThemeLevel = 3;

        public static int MaxCardScore = 99;
        public static int MaxCardEnergy = 99;

        public static int MaxMaterial = 10;
        public static int MaxSellCount = 30;

        /// <summary>
        /// Named as one letter followed by a digit. The N row starts at 1 here, and its 0 entry,
        /// set to 0, is declared on its own after the R row.
        /// </summary>
        public static int AlbumGradeThemeBonusN1 = 5000;
        public static int AlbumGradeThemeBonusN2 = 15000;
        public static int AlbumGradeThemeBonusN3 = 25000;

        public static int AlbumGradeThemeBonusC0 = 5000;
        public static int AlbumGradeThemeBonusC1 = 10000;
        public static int AlbumGradeThemeBonusC2 = 30000;
        public static int AlbumGradeThemeBonusC3 = 50000;

        public static int AlbumGradeThemeBonusB0 = 10000;
        public static int AlbumGradeThemeBonusB1 = 20000;
        public static int AlbumGradeThemeBonusB2 = 60000;
        public static int AlbumGradeThemeBonusB3 = 100000;

        public static int AlbumGradeThemeBonusA0 = 15000;
        public static int AlbumGradeThemeBonusA1 = 30000;
        public static int AlbumGradeThemeBonusA2 = 90000;
        public static int AlbumGradeThemeBonusA3 = 150000;

        public static int AlbumGradeThemeBonusS0 = 25000;
        public static int AlbumGradeThemeBonusS1 = 50000;
        public static int AlbumGradeThemeBonusS2 = 150000;
        public static int AlbumGradeThemeBonusS3 = 250000;

        public static int AlbumGradeThemeBonusR0 = 50000;
        public static int AlbumGradeThemeBonusR1 = 100000;
        public static int AlbumGradeThemeBonusR2 = 300000;
        public static int AlbumGradeThemeBonusR3 = 500000;

        public static int AlbumGradeThemeBonusN0 = 0;

        /// <summary>
        /// Event values sent with every intensify request. DiscountEventValue is also applied
        /// locally as a percentage off each material price. Close resets both to 0.
        /// </summary>
        public static int ProbabilityEventValue;
        public static int DiscountEventValue;

        /// <summary>
        /// True between Open and Close. CardCount, AlbumCount, GetCard, GetAlbum, GetBestCard and
        /// the album selection properties check it before touching the maps, which are null while
        /// it is false.
        /// </summary>
        public static bool IsOpened
        {
            get;
            private set;
        }

        /// <summary>
        /// Backing flag for IsNewMark. It is set by AddCard, AddCardList and CardLoadSync, and
        /// cleared by HideNewMark and CardSaveSync.
        /// </summary>
        private static bool isNewMark = false;
        public static bool IsNewMark
        {
            get
            {
                return isNewMark;
            }
            set
            {
                // The notification below fires on every assignment, even when the value is
                // unchanged, so listeners can receive repeated updates for the same state.
                isNewMark = value;

                BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.mark", new object[] { "Inventory" });
            }
        }

        /// <summary>
        /// Cards keyed by ObjectId. Open builds it from storage and Close sets it to null. AddCard,
        /// AddCardList and the server response handlers change it in place, and each Album is given
        /// this same dictionary when it is built.
        /// </summary>
        public static Dictionary<long, Card> CardMap
        {
            get;
            private set;
        }

        /// <summary>
        /// One Album per entry in AlbumDataWrapper.Map, keyed by the same short code. It is filled
        /// only in Open and also holds albums that are not displayed.
        /// </summary>
        public static Dictionary<short, Album> AlbumMap
        {
            get;
            private set;
        }

        /// <summary>
        /// Displayed subset of AlbumMap sorted by Data.Index and rebuilt by UpdateDisplayAlbumList.
        /// Each album's DisplayIndex equals its position here, which SelectedAlbumIndex returns and
        /// SelectedAlbum uses as an index.
        /// </summary>
        public static List<Album> DisplayAlbumList
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns 0 instead of throwing while closed, because CardMap is null then.
        /// </summary>
        public static int CardCount
        {
            get
            {
                if (IsOpened == true)
                {
                    return CardMap.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Counts only displayed albums, not AlbumMap, so it gives the range of valid
        /// SelectedAlbumIndex values: 0 to AlbumCount - 1.
        /// </summary>
        public static int AlbumCount
        {
            get
            {
                if (IsOpened == true)
                {
                    return DisplayAlbumList.Count;
                }

                return 0;
            }
        }

        public static Card ForceSelectCard
        {
            get;
            set;
        }

        public static short SelectedAlbumCode
        {
            get
            {
                // The choice persists across sessions in PlayerPrefs under this key, and -1 is the
                // default when nothing is stored. The stored int is narrowed to short to match
                // album codes.
                short albumCode = (short)PlayerPrefs.GetInt("inven_selected_album", -1);

                // When nothing is stored, the code of the first displayed album is returned. After
                // sorting, that is the one with the lowest Data.Index. This fallback is not
                // written back, so PlayerPrefs still holds nothing for the key.
                if (albumCode == -1)
                {
                    Album clothAlbum = DisplayAlbumList[0];

                    if ( clothAlbum != null )
                    {
                        albumCode = clothAlbum.Data.Code;
                    }
                }

                return albumCode;
            }
            set
            {
                PlayerPrefs.SetInt("inven_selected_album", value);
            }
        }

        public static int SelectedAlbumIndex
        {
            get
            {
                // Returns the saved album's DisplayIndex only when that album exists in AlbumMap
                // and is still displayed at the current time. Otherwise it falls through to the
                // reset below.
                if (IsOpened == true)
                {
                    DateTime today = TimeControl.CurrentTime;

                    Album selectedAlbum = GetAlbum(SelectedAlbumCode);
                    if (selectedAlbum != null && selectedAlbum.IsDisplayed(today, CardMap) == true)
                    {
                        return selectedAlbum.DisplayIndex;
                    }
                }

                // Resets the saved choice to the first displayed album through the setter, which
                // does nothing while closed. Example: the saved album is no longer displayed, so
                // the code of DisplayAlbumList[0] is stored and 0 is returned, and the next read
                // finds that album at index 0.
                SelectedAlbumIndex = 0;

                return 0;
            }
            set
            {
                if (IsOpened == true && DisplayAlbumList != null)
                {
                    // Out-of-range indices are ignored and the stored code stays as it was. For
                    // example, with 4 displayed albums, a value of 4 or -1 changes nothing.
                    if (0 > value || DisplayAlbumList.Count <= value)
                    {
                        return;
                    }

                    // The index is turned into an album code before saving, so the choice survives
                    // later rebuilds that shift display positions.
                    Album value_ = DisplayAlbumList[value];
                    if ( value_ != null )
                    {
                        SelectedAlbumCode = value_.Data.Code;
                    }
                }
            }
        }

        /// <summary>
        /// The index comes from SelectedAlbumIndex, which has already fallen back to 0 when the
        /// saved album is gone. This property returns null while closed.
        /// </summary>
        public static Album SelectedAlbum
        {
            get
            {
                if (IsOpened == true)
                {
                    return DisplayAlbumList[SelectedAlbumIndex];
                }

                return null;
            }
        }

        // MARK: Level Condition Option
        private static int maxGrade = 0;
        /// <summary>
        /// The four filter options have plain accessors. AutoSelectDefault and AutoOptionSetting
        /// write the backing fields directly, which has the same effect because the setters do
        /// nothing else.
        /// </summary>
        public static int MaxGrade
        {
            get
            {
                return maxGrade;
            }
            set
            {
                maxGrade = value;
            }
        }

        private static bool isQuality = false;
        public static bool IsQuality
        {
            get
            {
                return isQuality;
            }
            set
            {
                isQuality = value;
            }
        }

        private static int maxLevel = 0;
        public static int MaxLevel
        {
            get
            {
                return maxLevel;
            }
            set
            {
                maxLevel = value;
            }
        }

        private static bool isLimited = false;
        public static bool IsLimited
        {
            get
            {
                return isLimited;
            }
            set
            {
                isLimited = value;
            }
        }

        /// <summary>
        /// Cancellation predicate for cache loads. It reports cancelled once Close has cleared
        /// IsOpened. Because it is held in a static field, every CardLoadSync call passes the same
        /// delegate instance.
        /// </summary>
        private static Ext.Async.CancellableSignal.BooleanFunction cardLoadSync_isCancelled = new Ext.Async.CancellableSignal.BooleanFunction(() => {
        return !IsOpened;
        });
        /// <summary>
        /// The same test for cache saves, kept as a separate delegate and used by CardSaveSync.
        /// </summary>
        private static Ext.Async.CancellableSignal.BooleanFunction cardSaveSync_isCancelled = new Ext.Async.CancellableSignal.BooleanFunction(() => {
        return !IsOpened;
        });

                                                                 /// <summary>
                                                                 /// Loads the inventory from scratch, in a fixed
                                                                 /// order. Close resets any earlier state. IsOpened is
                                                                 /// set before the maps are built, so GetAlbum and
                                                                 /// UpdateDisplayAlbumList will run. Cards are copied
                                                                 /// before albums are built, because each Album
                                                                 /// receives CardMap. The display list is built before
                                                                 /// the cache comparison. The callback runs only from
                                                                 /// inside the CardLoadSync result handler, after the
                                                                 /// new-card flags are applied.
                                                                 /// </summary>
                                                                 public static void Open(Action callback)
                                                                 {
                                                                     // Calling Close first makes Open repeatable: a
                                                                     // second Open drops the old maps and event values
                                                                     // instead of merging into them.
                                                                     Close();

                                                                     IsOpened = true;

                                                                     // These capacities are starting sizes only; both
                                                                     // dictionaries grow as cards and albums are added.
                                                                     CardMap = new Dictionary<long, Card>(32);
                                                                     AlbumMap = new Dictionary<short, Album>(8);

                                                                     // Walks the storage's linked list from its first
                                                                     // node. Each node holds an ObjectId and its
                                                                     // CardEntity.
                                                                     LinkedListNode<KeyValuePair<long, CardEntity>> cardNode = Storage<long, CardEntity>.First;

                                                                     while (cardNode != null)
                                                                     {
                                                                         KeyValuePair<long, CardEntity> nodeValue = cardNode.Value;

                                                                         // The next node is taken before the Add. A key that
                                                                         // appeared twice in storage would make
                                                                         // Dictionary.Add throw and end Open with IsOpened
                                                                         // already true.
                                                                         cardNode = cardNode.Next;

                                                                         CardMap.Add(nodeValue.Key, new Card(nodeValue.Value));
                                                                     }

                                                                     // Called only after the loop has finished, so
                                                                     // storage is not closed while its nodes are still
                                                                     // being walked.
                                                                     Storage<long, CardEntity>.Close();

                                                                     // Every entry in AlbumDataWrapper.Map becomes an
                                                                     // Album that shares the live CardMap, whether or not
                                                                     // it is displayed. Display filtering happens
                                                                     // afterwards.
                                                                     Dictionary<short, AlbumDataWrapper.Data>.Enumerator enumerator = AlbumDataWrapper.Map.GetEnumerator();
                                                                     while (enumerator.MoveNext())
                                                                     {
                                                                         KeyValuePair<short, AlbumDataWrapper.Data> pair = enumerator.Current;

                                                                         AlbumMap.Add(pair.Key, new Album(pair.Value, CardMap, false));
                                                                     }

                                                                     // Needs both maps filled, because each album's
                                                                     // IsDisplayed is checked against CardMap.
                                                                     UpdateDisplayAlbumList();

                                                                     // The load is queued on CoroutineTaskManager, so
                                                                     // Open returns before the callback runs. If Close
                                                                     // runs first, the load signal's predicate reports
                                                                     // cancellation.
                                                                     CardLoadSync(() => {
                                                                             if (callback != null)
                                                                     {
                                                                     callback();
                                                                     }

                                                                     });
                                                                 }

                                                                 /// <summary>
                                                                 /// Acts only while open, so calling it twice is
                                                                 /// harmless. After it runs, methods that use CardMap
                                                                 /// without checking IsOpened (AddCard, RemoveCard,
                                                                 /// HideNewMark, CardSaveSync) need Open to be called
                                                                 /// again first.
                                                                 /// </summary>
                                                                 public static void Close()
                                                                 {
                                                                     if (IsOpened == true)
                                                                     {
                                                                     IsOpened = false;

                                                                     CardMap = null;
                                                                     AlbumMap = null;
                                                                     DisplayAlbumList = null;

                                                                     // Event values belong to an open session. They are
                                                                     // zeroed here and must be set again after the next
                                                                     // Open.
                                                                     ProbabilityEventValue = 0;
                                                                     DiscountEventValue = 0;
                                                                     }
                                                                 }

                                                                 /// <summary>
                                                                 /// Returns null both when closed and when the
                                                                 /// ObjectId is unknown, so a caller cannot tell the
                                                                 /// two cases apart.
                                                                 /// </summary>
                                                                 public static Card GetCard(long code)
                                                                 {
                                                                     if (IsOpened == true)
                                                                     {
                                                                     Card target = null;
                                                                     if (CardMap.TryGetValue(code, out target) == true)
                                                                     {
                                                                     return target;
                                                                     }
                                                                     }

                                                                 return null;
                                                                 }

/// <summary>
/// Looks in AlbumMap, which holds every album, so albums that are not displayed are found too. Null
/// means the inventory is closed or the code is unknown.
/// </summary>
public static Album GetAlbum(short code)
{
if (IsOpened == true)
{
Album target = null;
if (AlbumMap.TryGetValue(code, out target) == true)
{
return target;
}
}

return null;
}

/// <summary>
/// Rebuilds the displayed list in place. After the first call the same List object is reused, so
/// references held elsewhere see the new contents. Does nothing while closed.
/// </summary>
public static void UpdateDisplayAlbumList()
{
if (IsOpened == true)
{
if (DisplayAlbumList == null)
{
DisplayAlbumList = new List<Album>();
}

DisplayAlbumList.Clear();

// The time is read once per rebuild, so every album is judged against the same moment.
DateTime today = TimeControl.CurrentTime;
Dictionary<short, Album>.Enumerator enumerator = AlbumMap.GetEnumerator();
while (enumerator.MoveNext())
{
// An album whose IsDisplayed throws is left out of the list, and the loop goes on to the next
// album.
try
{
    Album album = enumerator.Current.Value;
    if (album.IsDisplayed(today, CardMap) == true)
    {
        DisplayAlbumList.Add(album);
    }
}
catch (Exception) { }
}

// Sorts ascending by Data.Index. List.Sort is not stable, so albums that share an Index can come
// out in any order. Example: indices 3, 1, 2 end up ordered 1, 2, 3 and get DisplayIndex 0, 1, 2.
DisplayAlbumList.Sort(new Comparison<Album>((Album l, Album r) => {
return l.Data.Index < r.Data.Index ? -1 : l.Data.Index > r.Data.Index ? 1 : 0;
}));

// DisplayIndex is reassigned after every sort so it always matches the list position that
// SelectedAlbumIndex and SelectedAlbum depend on.
for (int idx = 0; idx < DisplayAlbumList.Count; idx++)
{
Album targetAlbum = DisplayAlbumList[idx];
if (targetAlbum == null)
{
continue;
}

targetAlbum.DisplayIndex = idx;
}
}
}

/// <summary>
/// maxLevel is set to 1 here, although the field starts at 0, so the level filter differs before
/// and after the first call.
/// </summary>
public static void AutoSelectDefault()
{
maxGrade = 0;
isQuality = false;
maxLevel = 1;
isLimited = false;
}

/// <summary>
/// Turns integer flags into the filter fields. Any non-zero quality or limited value means true,
/// level chooses between only two limits, and grade is copied unchanged. Example: (3, 0, 2, 5)
/// gives MaxGrade 3, IsQuality false, IsLimited true and MaxLevel 99. A level of 0 gives MaxLevel
/// 1.
/// </summary>
public static void AutoOptionSetting(int grade, int quality, int limited, int level)
{
maxGrade = grade;

if (quality == 0)
{
isQuality = false;
} else {
isQuality = true;
}

if (limited == 0)
{
isLimited = false;
} else {
isLimited = true;
}

if (level == 0)
{
maxLevel = 1;
} else {
maxLevel = 99;
}
}

                                                                 /// <summary>
                                                                 /// Re-derives the displayed albums and queues a cache
                                                                 /// load with no callback, so the new-card flags
                                                                 /// update later, when the load completes. While
                                                                 /// closed, the rebuild does nothing and the queued
                                                                 /// load carries a predicate that already reports
                                                                 /// cancelled.
                                                                 /// </summary>
                                                                 public static void CheckNewMark()
                                                                 {
                                                                     UpdateDisplayAlbumList();

                                                                     CardLoadSync();
                                                                 }

                                                                 /// <summary>
                                                                 /// Removes the card by ObjectId. Dictionary.Remove
                                                                 /// ignores an unknown id, but both notifications
                                                                 /// still fire. CardMap must be non-null, so the
                                                                 /// inventory must be open.
                                                                 /// </summary>
                                                                 public static void RemoveCard(Card card)
                                                                 {
                                                                     if (card != null)
                                                                     {
                                                                     CardMap.Remove(card.ObjectId);

                                                                     BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.remove", null);
                                                                     BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.card.count", null);
                                                                     }
                                                                 }

                                                                 /// <summary>
                                                                 /// Marks the card new and sets IsNewMark, which
                                                                 /// broadcasts its mark update before the card is in
                                                                 /// the map. The ObjectId must not already be present,
                                                                 /// because Dictionary.Add throws on a duplicate key.
                                                                 /// </summary>
                                                                 public static void AddCard(Card card)
                                                                 {
                                                                     if (card != null)
                                                                     {
                                                                     card.IsNew = true;

                                                                     IsNewMark = true;

                                                                     CardMap.Add(card.ObjectId, card);

                                                                     BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.get", null);

                                                                     BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.card.count", null);
                                                                     }
                                                                 }

                                                                 /// <summary>
                                                                 /// Batch version of AddCard that also reports to
                                                                 /// MissionControl. Null entries are skipped when
                                                                 /// adding but still counted in cards.Count, which is
                                                                 /// the number MissionControl.GetCard receives. An
                                                                 /// empty list still sets IsNewMark and sends both
                                                                 /// notifications. A repeated ObjectId makes Add throw
                                                                 /// partway through the batch.
                                                                 /// </summary>
                                                                 public static void AddCardList(List<Card> cards)
                                                                 {
                                                                     if (cards == null)
                                                                     {
                                                                     return;
                                                                     }

                                                                     for (int idx = 0; idx < cards.Count; idx++)
                                                                     {
                                                                     Card card = cards[idx];
                                                                     if (card == null)
                                                                     {
                                                                     continue;
                                                                     }

                                                                     card.IsNew = true;

                                                                     CardMap.Add(card.ObjectId, card);
                                                                     }

                                                                     // Set once after the loop, so a single mark
                                                                     // broadcast covers the whole batch.
                                                                     IsNewMark = true;

                                                                     MissionControl.GetCard(cards.Count);
                                                                     MissionControl.GetCard_Achievement(cards, false);

                                                                     BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.get", null);

                                                                     BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.card.count", null);
                                                                 }

                                                                 /// <summary>
                                                                 /// Picks the highest Grade, comparing the enum by its
                                                                 /// underlying values, and breaks ties by higher
                                                                 /// Level. When both match, the card met first in
                                                                 /// dictionary order stays. Example with grade values
                                                                 /// and levels 2/L5, 3/L2, 3/L7: the 3/L7 card wins.
                                                                 /// Returns null when closed or when there are no
                                                                 /// cards.
                                                                 /// </summary>
                                                                 public static Card GetBestCard()
                                                                 {
                                                                     if (IsOpened == true)
                                                                     {
                                                                     Card target = null;
                                                                     if (0 < CardMap.Count)
                                                                     {
                                                                     Dictionary<long, Card>.Enumerator enumerator = CardMap.GetEnumerator();
                                                                     while (enumerator.MoveNext())
                                                                     {
                                                                     if (target == null)
                                                                     {
                                                                     target = enumerator.Current.Value;

                                                                     continue;
                                                                     }
                                                                     else if (enumerator.Current.Value.Grade > target.Grade)
                                                                     {
                                                                     target = enumerator.Current.Value;

                                                                     continue;
                                                                     }
                                                                     else if (enumerator.Current.Value.Grade == target.Grade)
                                                                     {
                                                                     if ( enumerator.Current.Value.Level > target.Level )
                                                                     {
                                                                         target = enumerator.Current.Value;
                                                                     }

                                                                     continue;
                                                                     }
                                                                     }
                                                                     }

                                                                     return target;
                                                                     }

                                                                     return null;
                                                                 }

                                                                 /// <summary>
                                                                 /// Extension that builds a new CardEntity from the
                                                                 /// card's current fields. The entity's card field
                                                                 /// comes from the code argument, not from item.
                                                                 /// </summary>
                                                                 public static CardEntity ToCard(this Card item, short code)
                                                                 {
                                                                     CardEntity card = new CardEntity()
                                                                     {
                                                                         objectId = item.ObjectId,

                                                                         energy = item.Energy,
                                                                         score = item.Score,
                                                                         level = item.Level,

                                                                         grade = item.Grade,

                                                                         isEquip = item.IsEquip,

                                                                             card = code,
                                                                     };

                                                                 return card;
                                                                 }

                                                                 /// <summary>
                                                                 /// Clears IsNew on every card, then clears the mark,
                                                                 /// which broadcasts. It uses CardMap without checking
                                                                 /// IsOpened, so it needs an open inventory.
                                                                 /// </summary>
                                                                 public static void HideNewMark()
                                                                 {
                                                                     Card card = null;
                                                                     Dictionary<long, Card>.Enumerator enumerator = CardMap.GetEnumerator();
                                                                     while (enumerator.MoveNext())
                                                                     {
                                                                         card = enumerator.Current.Value;

                                                                         card.IsNew = false;
                                                                     }

                                                                     IsNewMark = false;
                                                                 }

                                                                 /// <summary>
                                                                 /// Snapshots the ObjectIds of all current cards and
                                                                 /// queues a task that writes them to the inventory
                                                                 /// cache path. CardLoadSync later compares against
                                                                 /// this list. IsNewMark is cleared at once, before
                                                                 /// the write finishes, but each card's own IsNew flag
                                                                 /// is left as it is.
                                                                 /// </summary>
                                                                 public static void CardSaveSync(Action callback = null)
                                                                 {
                                                                     Card card = null;
                                                                     List<long> idList = new List<long>();
                                                                     Dictionary<long, Card>.Enumerator enumerator = CardMap.GetEnumerator();
                                                                     while (enumerator.MoveNext())
                                                                     {
                                                                         card = enumerator.Current.Value;

                                                                         idList.Add(card.ObjectId);
                                                                     }

                                                                     IsNewMark = false;

                                                                     // The signal uses the save predicate, so the task
                                                                     // sees cancellation once Close has run. The caller's
                                                                     // callback is passed to the save task unchanged.
                                                                     CoroutineTaskManager.AddTask(FileControl.OnSaveTask(new CancellableSignal(cardSaveSync_isCancelled, null, 1), AssetPathControl.INVENTORY_CACHE_PATH, idList, callback));
                                                                 }

                                                                 /// <summary>
                                                                 /// Reads the id list written by CardSaveSync and
                                                                 /// flags as new every card whose ObjectId is missing
                                                                 /// from it. Example: saved ids [1, 2] and cards 1, 2
                                                                 /// and 3 make card 3 new and set IsNewMark to true.
                                                                 /// When the loaded list is null, every card is
                                                                 /// flagged new.
                                                                 /// </summary>
                                                                 public static void CardLoadSync(Action callback = null)
                                                                 {

                                                                     CoroutineTaskManager.AddTask(FileControl.OnLoadTask<List<long>>(new CancellableSignal(cardLoadSync_isCancelled, null, 1), AssetPathControl.INVENTORY_CACHE_PATH, new Action<List<long>>((List<long> array) => {

                                                                                 // Records whether this pass flagged any card.
                                                                                 // IsNewMark ends up reflecting only this pass, and
                                                                                 // cards found in the list keep whatever IsNew value
                                                                                 // they already had.
                                                                                 bool isNew = false;

                                                                                 // The handler reads CardMap when the load completes,
                                                                                 // not when it was queued, so cards added in between
                                                                                 // are compared too.
                                                                                 Dictionary<long, Card>.Enumerator enumerator = CardMap.GetEnumerator();
                                                                                 while (enumerator.MoveNext())
                                                                                 {
                                                                                 Card card = enumerator.Current.Value;
                                                                                 if (card == null)
                                                                                 {
                                                                                 continue;
                                                                                 }
                                                                                 else
                                                                                 {
                                                                                 if (array != null)
                                                                                 {
                                                                                 // List.Contains scans the whole list for each card,
                                                                                 // so the comparison costs cards times saved ids.
                                                                                 if (array.Contains(card.ObjectId) == false)
                                                                                 {
                                                                                 isNew = true;

                                                                                 card.IsNew = true;
                                                                                 }
                                                                                 }
                                                                                 else
                                                                                 {
                                                                                 isNew = true;

                                                                                 card.IsNew = true;
                                                                                 }
                                                                                 }
                                                                                 }

                                                                                 // Assigned once after the loop, so listeners get one
                                                                                 // mark notification per load.
                                                                                 IsNewMark = isNew;

                                                                                 if ( callback != null )
                                                                                {
                                                                                 callback.Invoke();
                                                                                }

                                                                                 }

                                                    )));
                                                }

                                                /// <summary>
                                                /// Sends the equip request and changes the local
                                                /// album only after the server succeeds. The callback
                                                /// gets -7000 for a null card, with nothing sent. It
                                                /// gets 1000 after the local equip, -1000 if the
                                                /// album is not found locally (by then the server has
                                                /// already applied the change), and the server's own
                                                /// code on failure. A null callback is allowed on
                                                /// every path.
                                                /// </summary>
                                                public static void Equip(Card card, Action<int> callback)
                                                {
                                                    if (card == null)
                                                    {
                                                        if (callback != null)
                                                        {
                                                            callback(-7000);
                                                        }

                                                        return;
                                                    }

                                                    CardInventoryCommand.equip(delegate (NetworkHandler handle) {
                        
                                                        if (handle.isSucceed == true)
                                                        {
                                                            // The album is found through
                                                            // card.Data.AlbumData.Code, while Intensify and
                                                            // Upgrade use card.Data.AlbumCode.
                                                            Album album = GetAlbum(card.Data.AlbumData.Code);
                                                            if (album != null)
                                                            {
                                                                album.EquipCard(card);

                                                                if (callback != null)
                                                                {
                                                                    callback(1000);
                                                                }
                                                            }
                                                            else if (callback != null)
                                                            {
                                                                callback(-1000);
                                                            }
                                                        }
                                                        else if (callback != null)
                                                        {
                                                            callback(handle.code);
                                                        }

                                                    }, card.ObjectId);
                                                }

                                                /// <summary>
                                                /// Equips several cards in one request. The ids come
                                                /// from GetObjectIdList; when that returns null, the
                                                /// callback gets -7000 and nothing is sent.
                                                /// </summary>
                                                public static void MulitEquip(List<Card> cardList, Action<int> callback)
                                                {
                                                    List<long> cardArray = cardList.GetObjectIdList();
                                                    if (cardArray == null)
                                                    {
                                                        if (callback != null)
                                                        {
                                                            callback(-7000);
                                                        }

                                                        return;
                                                    }

                                                    CardInventoryCommand.multiEquip(delegate (NetworkHandler handle) {

                                                        // On success each non-null card is equipped into its
                                                        // own album. Cards whose album is not found are
                                                        // skipped and 1000 is still reported, unlike Equip,
                                                        // which reports -1000 in that case.
                                                        if (handle.isSucceed == true)
                                                        {
                                                            for ( int idx = 0 ; idx < cardList.Count ; idx++)
                                                            {
                                                                Card card = cardList[idx];
                                                                if ( card == null)
                                                                {
                                                                    continue;
                                                                }

                                                                Album album = GetAlbum(card.Data.AlbumData.Code);
                                                                if (album != null)
                                                                {
                                                                    album.EquipCard(card);
                                                                }
                                                            }

                                                            if (callback != null)
                                                            {
                                                                callback(1000);
                                                            }
                                                        }
                                                        else if (callback != null)
                                                        {
                                                            callback(handle.code);
                                                        }

                                                    }, cardArray);
                                                }

                                                /// <summary>
                                                /// Mirror of Equip that calls UnequipCard, with the
                                                /// same result codes: -7000 for a null card, 1000,
                                                /// -1000 when the album is missing, or the server's
                                                /// code.
                                                /// </summary>
                                                public static void Unequip(Card card, Action<int> callback)
                                                {
                                                    if (card == null)
                                                    {
                                                        if (callback != null)
                                                        {
                                                            callback(-7000);
                                                        }

                                                        return;
                                                    }

                                                    CardInventoryCommand.unequip(delegate (NetworkHandler handle) {
                        
                                                        if (handle.isSucceed == true)
                                                        {
                                                            Album album = GetAlbum(card.Data.AlbumData.Code);
                                                            if (album != null)
                                                            {
                                                                album.UnequipCard(card);

                                                                if (callback != null)
                                                                {
                                                                    callback(1000);
                                                                }
                                                            }
                                                            else if (callback != null)
                                                            {
                                                                callback(-1000);
                                                            }
                                                        }
                                                        else if (callback != null)
                                                        {
                                                            callback(handle.code);
                                                        }

                                                    }, card.ObjectId);
                                                }

                                                /// <summary>
                                                /// Levels up card by using up the cards in
                                                /// materialCardList. Both -7000 checks run before any
                                                /// request. Both event values are sent to the server
                                                /// as they stand when the call is made.
                                                /// </summary>
                                                public static void Intensify(Card card, List<Card> materialCardList, Action<int, int[]> callback)
                                                {
                                                    if (card == null)
                                                    {
                                                        if (callback != null)
                                                        {
                                                            callback(-7000, null);
                                                        }

                                                        return;
                                                    }

                                                    List<long> materialArray = materialCardList.GetObjectIdList();
                                                    if (materialArray == null)
                                                    {
                                                        if (callback != null)
                                                        {
                                                            callback(-7000, null);
                                                        }

                                                        return;
                                                    }

                                                    // Captured before the request because SetAccount
                                                    // below replaces the level. The difference is passed
                                                    // to MissionControl.CardLevelup.
                                                    int prevLevel = card.Level;

                                                    CardInventoryCommand.intensify(delegate (NetworkHandler handle, CardIntensify cardIntensify) {

                                                                                       if ( handle.isSucceed == true)
                                                                                       {
                                                                                           Album album = GetAlbum(card.Data.AlbumCode);
                                                                                           if (album != null)
                                                                                           {
                                                                                               // The loop runs once per entry in intensifyResult
                                                                                               // and reads materialCardList at the same index, so
                                                                                               // the result must not be longer than the material
                                                                                               // list.
                                                                                               int length = cardIntensify.intensifyResult.Length;

                                                                                               int rhythmPoint = 0;

                                                                                               // DiscountEventValue is a percentage, so 20 becomes
                                                                                               // 0.2.
                                                                                               double delta = DiscountEventValue * 0.01;

                                                                                               for (int idx = 0; idx < length; idx ++)
                                                                                               {
                                                                                                   Card targetCard = materialCardList[idx];
                                                                                                   if (targetCard == null)
                                                                                                   {
                                                                                                       continue;
                                                                                                   }

                                                                                                   int price;
                                                                                                   // Example: with DiscountEventValue 20 and
                                                                                                   // MaterialPrice 157, the price is 157 * 0.8 = 125.6,
                                                                                                   // truncated to 125. With 0 or below, the full price
                                                                                                   // is used. The summed prices are what the user is
                                                                                                   // charged below.
                                                                                                   if ( DiscountEventValue > 0 )
                                                                                                   {
                                                                                                       price = (int)Math.Truncate(targetCard.MaterialPrice * (1- delta));
                                                                                                   }
                                                                                                   else
                                                                                                   {
                                                                                                       price = targetCard.MaterialPrice;
                                                                                                   }

                                                                                                   rhythmPoint += price;

                                                                                                   // Materials used up in the level-up leave CardMap
                                                                                                   // here, before BonusCheck and the count notification
                                                                                                   // run.
                                                                                                   CardMap.Remove(targetCard.ObjectId);
                                                                                               }

                                                                                               album.BonusCheck( card.Data.ThemeCode );

                                                                                               // Updates the card in place from the entity the
                                                                                               // server returned. When this card is the user's
                                                                                               // favourite, matched by ObjectId, the favourite is
                                                                                               // refreshed with the same entity.
                                                                                               card.SetAccount( cardIntensify.card );

                                                                                               if ( UserControl.FavoriteCard.ObjectId == card.ObjectId )
                                                                                               {
                                                                                                   UserControl.SetFavoriteCard( cardIntensify.card );
                                                                                               }

                                                                                               // card.Level is read after SetAccount, so it is the
                                                                                               // new level. Example: prevLevel 3 and a new level of
                                                                                               // 5 pass a gain of 2 to CardLevelup.
                                                                                               StoreControl.SetCardLevelConditionItem( card.Level );

                                                                                               MissionControl.CardLevelup( (card.Level - prevLevel), cardIntensify.intensifyResult);

                                                                                               MissionControl.UseRhythmPoint( rhythmPoint );
                                                                                               // The local point balance is decreased by the total
                                                                                               // computed on the client, after the discount.
                                                                                               UserControl.DecreaseRhythmPoint( rhythmPoint );

                                                                                               BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.card.count", null);

                                                                                               // Tracks the points spent and the number of
                                                                                               // materials, counted as intensifyResult.Length.
                                                                                               TrackingControl.TrackEvent("01_economy", "02_useRhythmPoint", "Normal", "CardLevelup", "Quantity", (long)rhythmPoint, "CardLevelup", (long)rhythmPoint, null, 0L );
                                                                                               TrackingControl.TrackEvent("04_inventory", "01_levelup", null, null, "Quantity", (long)length, null, 0L, null, 0L);

                                                                                               if (callback != null)
                                                                                               {
                                                                                                   // Success passes 1000 and the result array. Every
                                                                                                   // failure path passes null for the array.
                                                                                                   callback(1000, cardIntensify.intensifyResult);
                                                                                               }
                                                                                           }
                                                                                           else if (callback != null)
                                                                                           {
                                                                                               callback(-1000, null);
                                                                                           }
                                                                                       }
                                                                                       else if (callback != null)
                                                                                       {
                                                                                           callback(handle.code, null);
                                                                                       }

                                                                                   }, card.ObjectId, materialArray, ProbabilityEventValue, DiscountEventValue);
                                                                                   }

                                                                                   /// <summary>
                                                                                   /// Upgrades card by using up materialCard. Local
                                                                                   /// changes happen in two stages: after the server
                                                                                   /// succeeds the card is refreshed and flagged new,
                                                                                   /// and the rest runs only when CardBookControl.Regist
                                                                                   /// calls back.
                                                                                   /// </summary>
                                                                                   public static void Upgrade(Card card, Card materialCard, Action<int> callback)
                                                                                   {
                                                                                       if (card == null || materialCard == null)
                                                                                       {
                                                                                       if (callback != null)
                                                                                       {
                                                                                       callback(-7000);
                                                                                       }

                                                                                       return;
                                                                                       }

                                                                                       CardInventoryCommand.upgrade(delegate (NetworkHandler handle, CardIntensify cardIntensify) {
                        
                                                                                           if (handle.isSucceed == true)
                                                                                           {
                                                                                               card.SetAccount( cardIntensify.card );
                                                                                               // Flagged new so the upgraded card is marked like a
                                                                                               // fresh one, although it was already in the
                                                                                               // inventory.
                                                                                               card.IsNew = true;  

                                                                                               if ( UserControl.FavoriteCard.ObjectId == card.ObjectId )
                                                                                               {
                                                                                                   UserControl.SetFavoriteCard( cardIntensify.card );
                                                                                               }

                                                                                               // Everything below waits for Regist. The callback
                                                                                               // gets Regist's responseCode rather than a fixed
                                                                                               // 1000. If the album is missing it gets -1000; in
                                                                                               // that case the material stays in CardMap and no
                                                                                               // points are deducted.
                                                                                               CardBookControl.Regist( card, delegate (int responseCode) {

                                                                                                                          Album album = GetAlbum(card.Data.AlbumCode);
                                                                                                                          if (album != null)
                                                                                                                          {
                                                                                                                              // UpgradePrice is read from the material before it
                                                                                                                              // leaves the map, and that amount is deducted from
                                                                                                                              // the user.
                                                                                                                              int rhythmPoint = materialCard.UpgradePrice;

                                                                                                                              CardMap.Remove(materialCard.ObjectId);

                                                                                                                              album.BonusCheck( card.Data.ThemeCode );

                                                                                                                              // card.Grade is already the upgraded grade here,
                                                                                                                              // because SetAccount ran before Regist.
                                                                                                                              MissionControl.CardUpgrade( card.Grade );

                                                                                                                              List<Card> targetCards = new List<Card>();
                                                                                                                              targetCards.Add(card);
                                                                                                                              MissionControl.GetCard_Achievement(targetCards, true);

                                                                                                                              MissionControl.UseRhythmPoint( rhythmPoint );
                                                                                                                              UserControl.DecreaseRhythmPoint( rhythmPoint );

                                                                                                                              TrackingControl.TrackEvent("01_economy", "02_useRhythmPoint", "Normal", "CardUpgrade", "Quantity", (long)rhythmPoint, "CardUpgrade", (long)rhythmPoint, null, 0L );
                                                                                                                              TrackingControl.TrackEvent("04_inventory", "02_upgrade", null, null, "Quantity", 1L, null, 0L, null, 0L);

                                                                                                                              // Only grades B, A, S and R send a per-grade
                                                                                                                              // tracking event; any other grade sends just the
                                                                                                                              // general upgrade event above.
                                                                                                                              switch (card.Grade) {
                                                                                                                              case CardGrade.B:
                                                                                                                                  TrackingControl.TrackEvent("04_inventory", "04_upgrade_B", null, null, "Quantity", 1L, null, 0L, null, 0L);
                                                                                                                                  break;
                                                                                                                              case CardGrade.A:
                                                                                                                                  TrackingControl.TrackEvent("04_inventory", "05_upgrade_A", null, null, "Quantity", 1L, null, 0L, null, 0L);
                                                                                                                                  break;
                                                                                                                              case CardGrade.S:
                                                                                                                                  TrackingControl.TrackEvent("04_inventory", "06_upgrade_S", null, null, "Quantity", 1L, null, 0L, null, 0L);
                                                                                                                                  break;
                                                                                                                              case CardGrade.R:
                                                                                                                                  TrackingControl.TrackEvent("04_inventory", "07_upgrade_R", null, null, "Quantity", 1L, null, 0L, null, 0L);
                                                                                                                                  break;
                                                                                                                              }

                                                                                                                              BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.card.count", null);

                                                                                                                              if (callback != null)
                                                                                                                              {
                                                                                                                                  callback(responseCode);
                                                                                                                              }
                                                                                                                          }
                                                                                                                          else if (callback != null)
                                                                                                                          {
                                                                                                                              callback(-1000);
                                                                                                                          }

                                                                                                                  });
                                                                                           }
                                                                                           else if (callback != null)
                                                                                           {
                                                                                               callback(handle.code);
                                                                                           }

                                                                                       }, card.ObjectId, materialCard.ObjectId);
                                                                                       }

                                                                                       /// <summary>
                                                                                       /// Sells the cards in one request, with -7000 if the
                                                                                       /// id list is null. On success each non-null card's
                                                                                       /// SellPrice is added up and the card is removed,
                                                                                       /// then the total goes to FreeRhythmPoint. Example:
                                                                                       /// prices 100 and 250 plus a null entry give 350.
                                                                                       /// </summary>
                                                                                       public static void Sell(List<Card> cardList, Action<int> callback)
                                                                                       {
                                                                                           List<long> cardArray = cardList.GetObjectIdList();
                                                                                           if (cardArray == null)
                                                                                           {
                                                                                           if (callback != null)
                                                                                           {
                                                                                           callback(-7000);
                                                                                           }

                                                                                           return;
                                                                                           }

                                                                                           CardInventoryCommand.sell(delegate (NetworkHandler handle) {

                                                                                               if (handle.isSucceed == true)
                                                                                           {
                                                                                               int rhythmPointFree = 0;

                                                                                               for (int idx = 0; idx < cardList.Count; idx ++)
                                                                                               {
                                                                                                   Card targetCard = cardList[idx];
                                                                                                   if (targetCard == null)
                                                                                                   {
                                                                                                       continue;
                                                                                                   }

                                                                                                   // The price is counted even for a card whose
                                                                                                   // ObjectId is no longer in CardMap, because Remove
                                                                                                   // then just returns false.
                                                                                                   rhythmPointFree += targetCard.SellPrice;

                                                                                                   CardMap.Remove(targetCard.ObjectId);
                                                                                               }

                                                                                               // The tracking event is sent before the balance
                                                                                               // changes, using the same total.
                                                                                               TrackingControl.TrackEvent("01_economy", "01_earnRhythmPoint", "Normal", "Sell", "Quantity", (long)rhythmPointFree, "Paid_Quantity", (long)rhythmPointFree, "Free_Sell", (long)rhythmPointFree);
                                                                                               UserControl.FreeRhythmPoint += rhythmPointFree;

                                                                                               BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.card.count", null);

                                                                                               if (callback != null)
                                                                                               {
                                                                                                   callback(1000);
                                                                                               }
                                                                                           }
                                                                                           else if (callback != null)
                                                                                           {
                                                                                               callback(handle.code);
                                                                                           }

                                                                                           }, cardArray);
                                                                                           }

                                                                                           /// <summary>
                                                                                           /// Sets IsLock only after the server succeeds, so a
                                                                                           /// failed request leaves the local flag unchanged.
                                                                                           /// The callback gets -7000 for a null card, 1000 on
                                                                                           /// success, or the server's code.
                                                                                           /// </summary>
                                                                                           public static void Lock(Card card, Action<int> callback)
                                                                                           {
                                                                                               if (card == null)
                                                                                               {
                                                                                               if (callback != null)
                                                                                               {
                                                                                               callback(-7000);
                                                                                               }

                                                                                               return;
                                                                                               }

                                                                                               CardInventoryCommand.lockCard(delegate (NetworkHandler handle) {
                        
                                                                                                   if (handle.isSucceed == true)
                                                                                               {
                                                                                                   card.IsLock = true;

                                                                                                   if (callback != null)
                                                                                                   {
                                                                                                       callback(1000);
                                                                                                   }
                                                                                               }
                                                                                               else if (callback != null)
                                                                                               {
                                                                                                   callback(handle.code);
                                                                                               }

                                                                                               }, card.ObjectId);
                                                                                               }

                                                                                               /// <summary>
                                                                                               /// Same flow and codes as Lock, but clears IsLock.
                                                                                               /// </summary>
                                                                                               public static void Unlock(Card card, Action<int> callback)
                                                                                               {
                                                                                                   if (card == null)
                                                                                                   {
                                                                                                   if (callback != null)
                                                                                                   {
                                                                                                   callback(-7000);
                                                                                                   }

                                                                                                   return;
                                                                                                   }

                                                                                                   CardInventoryCommand.unlockCard(delegate (NetworkHandler handle) {
                        
                                                                                                       if (handle.isSucceed == true)
                                                                                               {
                                                                                                   card.IsLock = false;

                                                                                                   if (callback != null)
                                                                                                   {
                                                                                                       callback(1000);
                                                                                                   }
                                                                                               }
                                                                                               else if (callback != null)
                                                                                               {
                                                                                                   callback(handle.code);
                                                                                               }

                                                                                               }, card.ObjectId);
                                                                                               }

                                                                                               /// <summary>
                                                                                               /// On success the user's favourite is set from
                                                                                               /// card.Entity, not from a server-returned entity as
                                                                                               /// Intensify and Upgrade do.
                                                                                               /// </summary>
                                                                                               public static void FavoriteCard(Card card, Action<int> callback)
                                                                                               {
                                                                                                   if (card == null)
                                                                                                   {
                                                                                                   if (callback != null)
                                                                                                   {
                                                                                                   callback(-7000);
                                                                                                   }

                                                                                                   return;
                                                                                                   }

                                                                                                   CardInventoryCommand.favoriteCard(delegate (NetworkHandler handle) {
                        
                                                                                                       if (handle.isSucceed == true)
                                                                                               {
                                                                                                   UserControl.SetFavoriteCard(card.Entity);

                                                                                                   if (callback != null)
                                                                                                   {
                                                                                                       callback(1000);
                                                                                                   }
                                                                                               }
                                                                                               else if (callback != null)
                                                                                               {
                                                                                                   callback(handle.code);
                                                                                               }

                                                                                           }, card.ObjectId);
                                                                                           }

                                                                                           /// <summary>
                                                                                           /// Sends the list request. On success there is no
                                                                                           /// local work here beyond reporting 1000.
                                                                                           /// </summary>
                                                                                           public static void GetCardList(Action<int> callback)
                                                                                           {
                                                                                               CardInventoryCommand.getCardList(delegate (NetworkHandler handle) {
                        
                                                                                                   if (handle.isSucceed == true)
                                                                                               {
                                                                                                   if (callback != null)
                                                                                                   {
                                                                                                       callback(1000);
                                                                                                   }
                                                                                               }
                                                                                               else
                                                                                               {
                                                                                                   // On failure, Close runs before the callback, so the
                                                                                                   // callback sees a closed inventory: the maps and
                                                                                                   // display list are null and the event values are
                                                                                                   // zeroed.
                                                                                                   Close();

                                                                                                   if (callback != null)
                                                                                                   {
                                                                                                       callback(handle.code);
                                                                                                   }
                                                                                               }
                                                        });
                                                    }

                                                    /// <summary>
                                                    /// Picks the strongest card by StatSummary for each
                                                    /// album and artist pair in cardItems. It then
                                                    /// equips, in one MulitEquip request, those that beat
                                                    /// the card already in that artist's album slot.
                                                    /// </summary>
                                                    public static void AutoEquip(List<Card> cardItems)
                                                    {
                                                        List<Card> targetList = new List<Card>(cardItems.Count);

                                                        for (int idx = 0; idx < cardItems.Count; idx ++)
                                                        {
                                                            Card card = cardItems[idx];

                                                            Card existingCard = null;

                                                            // Linear scan for a candidate with the same
                                                            // AlbumCode and ArtistCode. The list holds at most
                                                            // one card per pair.
                                                            for ( int i = 0 ; i < targetList.Count ; i++)
                                                            {
                                                                Card c = targetList[i];

                                                                if ( c.Data.AlbumCode == card.Data.AlbumCode && c.Data.ArtistCode == card.Data.ArtistCode )
                                                                {
                                                                    existingCard = c;
                                                                    break;
                                                                }
                                                            }

                                                            if ( existingCard == null )
                                                            {
                                                                targetList.Add( card );
                                                            }
                                                            else if (existingCard.StatSummary < card.StatSummary)
                                                            {
                                                                // A stronger card replaces the earlier one and moves
                                                                // to the end of the list; on an equal StatSummary
                                                                // the earlier card is kept. Example: X (album 1,
                                                                // artist 2, stat 40), Y (same pair, 55) and Z (album
                                                                // 1, artist 3, 10) leave [Y, Z].
                                                                targetList.Remove(existingCard);
                                                                targetList.Add(card);
                                                            }
                                                        }

                                                        List<Card> changedList = new List<Card>();

                                                        for (int idx = 0; idx < targetList.Count; idx ++)
                                                        {
                                                            Card card = targetList[idx];
                                                            if (card == null)
                                                            {
                                                                continue;
                                                            }

                                                            // The artist's Index selects the album slot.
                                                            // album.Cards[artistIndex] is the card currently
                                                            // there, or null when the slot is empty.
                                                            int artistIndex = card.Data.ArtistData.Index;

                                                            Album album = GetAlbum(card.Data.AlbumCode);
                                                            if (album == null)
                                                            {
                                                                continue;
                                                            }

                                                            bool isChange = true;

                                                            Card equippedCard = album.Cards[artistIndex];
                                                            if (equippedCard != null)
                                                            {
                                                                // Only an empty slot or a strictly higher
                                                                // StatSummary counts as a change. Continuing the
                                                                // example: if slot 2 holds a card with 60, Y is
                                                                // dropped, and Z is kept if slot 3 is empty.
                                                                if (equippedCard.StatSummary >= card.StatSummary)
                                                                {
                                                                    isChange = false;
                                                                }
                                                            }

                                                            if (isChange == true)
                                                            {
                                                                changedList.Add(card);
                                                            }
                                                        }

                                                        // No request is sent and no loading indicator is
                                                        // shown when nothing would change.
                                                        if (0 < changedList.Count)
                                                        {
                                                            LoadingIndicator.Active(5);

                                                            // The indicator is completed whatever code comes
                                                            // back; the response code is not checked here.
                                                            MulitEquip(changedList, delegate (int responseCode) {
                            
                                                                    LoadingIndicator.Complete();

                                            });
                            }
                        }

                    }
}
