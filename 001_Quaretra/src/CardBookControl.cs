/*
 * Keeps one static card book for the signed-in user and tracks whether it has new entries. GetList
 * fetches a book from the server and opens it only when it belongs to that user; Open resets the
 * state, stores the book and queues a load of the local cache. Every Regist overload drops null
 * and already-owned cards and ends in the private list overload, which sends the card ids to the
 * server and adds slots on success. Each queued save or load task gets a CancellableSignal built
 * on isCanceled, which reports cancellation once the book is closed. GetReward claims a reward,
 * registers the received cards and then advances the book.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using Ext;
using Ext.Async;
using Ext.Event;
using Ext.Unity3D;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public static class CardBookControl
    {
		public static bool IsOpened { get; private set; } = false;
		/// <summary>
		/// The setter notifies listeners on every assignment, even when the value is unchanged, so
		/// each call refreshes the mark for MyRoom/CardBook.
		/// </summary>
		public static bool IsNewMark
		{
			get => isNewMark;
			set
			{
				isNewMark = value;
				BroadcastTunnel<string, object[]>.Notify("com.quaretra.update.mark", new object[] { "MyRoom", "CardBook" });
			}
		}
		public static CardBook CardBook { get; private set; } = null;

		/// <summary>
		/// Shared by every save and load signal; it returns true as soon as Close clears IsOpened.
		/// </summary>
		private static CancellableSignal.BooleanFunction isCanceled = () => { return !IsOpened; };
		/// <summary>
		/// Replaced on each LoadSync; the lambda reads CardBook when it runs, not when it was
		/// queued, so a book opened later receives the loaded names.
		/// </summary>
		private static System.Action<List<string>> onLoadCardBook = null!;
		private static bool isNewMark = false;

		public static CardBook Create(object response)
		{
			// The response must be a JToken; any other type throws InvalidCastException on this
			// cast.
			JToken token = (JToken)response;
			CardBook cardBook = new CardBook(token);
			return cardBook;
		}

		public static void Open(CardBook cardBook)
		{
			// Closing first clears the previous book before the new one and a fresh cache load
			// take its place.
			Close();

			IsOpened = true;
			CardBook = cardBook;

			LoadSync();
		}

		public static void Close()
		{
			// A second Close is a no-op; clearing IsOpened makes isCanceled report true for tasks
			// already queued.
			if (!IsOpened)
				return;

			IsOpened = false;
			CardBook = null!;
		}

		public static void CheckNewMark()
		{
			CardBook cardBook = CardBook;
			// A book flagged IsReceive only raises the mark; otherwise, including when no book is
			// open, the cache is reloaded.
			if (cardBook != null && cardBook.IsReceive)
			{
				IsNewMark = true;
				return;
			}
			else
			{
				LoadSync();
				return;
			}
		}

		public static bool IsFirstGet(Card card)
		{
			CardBook cardBook = CardBook;
			if (cardBook == null)
				return false;

			return cardBook.IsFirstGet(card);
		}

		/// <summary>
		/// Returns null for a null provide or a failed conversion; otherwise returns only cards not
		/// yet in the book, so three converted cards with one already owned give two.
		/// </summary>
		public static List<Card> ExtractCardList(Network.Model.Entity.RecentProvide provide)
		{
			if (provide == null)
				return null!;

			List<Card> cardList = Card.ConvertCardList(provide);
			if (cardList == null)
				return null!;

			List<Card> newCardList = new List<Card>();
			for (int i = 0; i < cardList.Count; i++)
			{
				Card card = cardList[i];
				if (card == null)
					continue;

				if (CardBook.IsContains(card))
					continue;

				newCardList.Add(card);
			}
			return newCardList;
		}

		public static void HideNew()
		{
			CardBook?.HideNew();
			IsNewMark = false;
		}

		public static void SaveSync(System.Action callback = null)
		{
			// The book adds its file names to this list; with no book the save is still queued
			// with an empty list.
			List<string> fielnameList = new List<string>();
			CardBook?.SaveSync(fielnameList);

			CoroutineTaskManager.AddTask(FileControl.OnSaveTask(new CancellableSignal(isCanceled, null, 1), AssetPathControl.CARD_BOOK_CACHE_PATH, fielnameList, callback));
		}

		public static void LoadSync()
		{
			onLoadCardBook = (List<string> array) =>
			{
				CardBook cardBook = CardBook;
				if (cardBook != null)
				{
					// Clearing the mark first means only a true result from the book's load raises
					// it again.
					IsNewMark = false;
					cardBook.LoadSync(array, (bool isNewMark) =>
					{
						if (isNewMark)
						{
							IsNewMark = isNewMark;
						}
					});
				}
			};
			CoroutineTaskManager.AddTask(FileControl.OnLoadTask(new CancellableSignal(isCanceled, null, 1), AssetPathControl.CARD_BOOK_CACHE_PATH, onLoadCardBook));
		}

		/// <summary>
		/// A null or empty map reports 1000 without any request; otherwise only new, non-null cards
		/// go on to the server.
		/// </summary>
		public static void Regist(Dictionary<long, Card> cardMap, System.Action<int> callback)
        {
			if(cardMap == null || cardMap.Count <= 0)
            {
				callback?.Invoke(1000);
				return;
            }

			List<Card> cardList = new List<Card>();
			foreach(KeyValuePair<long, Card> kv in cardMap)
            {
				Card card = kv.Value;
				if (card == null)
					continue;

				if (CardBook.IsContains(card))
					continue;

				cardList.Add(card);
			}

			Regist(cardList, callback);
        }

		/// <summary>
		/// Gathers the new cards of every non-null provide into one request; provides that yield
		/// null are skipped.
		/// </summary>
		public static void Regist(List<RecentProvide> provideList, System.Action<int> callback)
		{
			if (provideList == null || provideList.Count <= 0)
			{
				callback?.Invoke(1000);
				return;
			}

			List<Card> cardList = new List<Card>();
			for (int i = 0; i < provideList.Count; i++)
			{
				RecentProvide provide = provideList[i];
				if (provide == null)
					continue;

				List<Card> newCardList = ExtractCardList(provide);
				if (newCardList == null)
					continue;

				cardList.AddRange(newCardList);
			}

			Regist(cardList, callback);
		}

		public static void Regist(RecentProvide provide, System.Action<int> callback)
		{
			if (provide == null)
			{
				callback?.Invoke(1000);
				return;
			}

			Regist(ExtractCardList(provide), callback);
		}

		public static void Regist(Card card, System.Action<int> callback)
		{
			// A card that is already in the book reports 1000 without a request, just like a null
			// card.
			if (card == null || CardBook.IsContains(card))
			{
				callback?.Invoke(1000);
				return;
			}

			List<Card> cardList = new List<Card>();
			cardList.Add(card);

			Regist(cardList, callback);
		}

		/// <summary>
		/// A null id list reports 1000 without a request; on success the mark is set before the
		/// slots are added and the callback gets 1000, on failure it gets the server code.
		/// </summary>
		private static void Regist(List<Card> cardList, System.Action<int> callback)
		{
			List<long> idList = cardList.GetObjectIdList();
			if (idList == null)
			{
				callback?.Invoke(1000);
				return;
			}

			CardBookCommand.regist((NetworkHandler handle) =>
			{
				if (handle.isSucceed)
				{
					IsNewMark = true;
					CardBook.AddSlot(cardList);

					callback?.Invoke(1000);
				}
				else
				{
					callback?.Invoke(handle.code);
				}
			}, idList);
		}

		public static void GetList(long targetObjectId, System.Action<int, CardBook> callback)
		{
			CardBookCommand.getList((NetworkHandler handle) =>
			{
				if (handle.isSucceed)
				{
					CardBook cardBook = Create(handle.response.result);
					// Another user's book is handed to the callback but not stored, so viewing it
					// leaves the user's own state untouched.
					if (UserControl.ObjectId == targetObjectId)
						Open(cardBook);

					callback?.Invoke(1000, cardBook);
				}
				else
				{
					callback?.Invoke(handle.code, null);
				}
			}, targetObjectId);
		}

		public static void GetReward(System.Action<int> callback)
		{
			// Captured locally so NextData below advances the book that made the claim, even if
			// another one is opened while the request is pending.
			CardBook cardBook = CardBook;
			if (cardBook == null)
			{
				// -1000 means no book is open; no request is sent.
				callback?.Invoke(-1000);
				return;
			}

			CardBookCommand.getReward((NetworkHandler handle, List<RecentProvide> list) =>
			{
				if (handle.isSucceed)
				{
					Regist(list, (int responseCode) =>
					{
						// Only after the received cards are registered does the book advance and
						// the rewards reach ProvideControl and tracking; a registration failure
						// code is passed on unchanged.
						if (responseCode == 1000)
						{
							cardBook.NextData();
							ProvideControl.Clear();
							ProvideControl.AddRewards(list, "all");
							TrackingBusinessControl.SendProvideList(list, "Normal", "CardAlbum", "CardAlbum");
						}

						callback?.Invoke(responseCode);
					});
				}
				else
				{
					callback?.Invoke(handle.code);
				}
			}, cardBook.RewardCode);
		}
	}
}
