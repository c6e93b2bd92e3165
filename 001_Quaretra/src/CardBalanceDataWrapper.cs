/*
 * Keeps an in-memory map of card balance rows from Storage<short,CardBalanceData>, keyed by
 * storage key. A row can be looked up by that key, by grade and level, or by grade and accumulated
 * experience. The last two lookups scan the whole map in its enumeration order and return the
 * first row that matches, or null.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Quaretra.Network;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Debugging;

namespace Quaretra {
	public static class CardBalanceDataWrapper {

		public static bool IsOpened { get; private set; }

		public static Dictionary<short,Data> Map { get; private set; }

		public static void Open(){
			Close();
			IsOpened = true;

			Map = new Dictionary<short, Data>(Storage<short,CardBalanceData>.Count);
			LinkedListNode<KeyValuePair<short,CardBalanceData>> linkedList = Storage<short,CardBalanceData>.First;
			while(linkedList != null){
				KeyValuePair<short,CardBalanceData> pair = linkedList.Value;
				linkedList = linkedList.Next;
				
				Data data = new Data(pair.Value);
				Map.Add(pair.Key, data);
			}
		}
		public static void Close(){
			if(IsOpened){
				IsOpened = false;
				
				Map = null;
			}
		}
		
		public static Data GetData(short code){
			if(IsOpened){
				Data data = null;
				if(Map.TryGetValue(code, out data)){
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// This is a linear scan, so if several rows share a grade and level, the first one in
		/// dictionary enumeration order is returned.
		/// </summary>
		public static Data GetData(CardGrade grade, int level){
			if(IsOpened){
				foreach(KeyValuePair<short,Data> pair in Map){
					Data data = pair.Value;
					if(data.Grade != grade){
						continue;
					}
					if(data.Level != level){
						continue;
					}
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the row of the given grade whose range, from CardAccrueExp up to but not including
		/// CardAccrueExp + CardExp, contains accrueExp. A row with CardExp 0 has no upper bound.
		/// For example, rows starting at 0 (exp 100) and 100 (exp 150) map accrueExp 120 to the
		/// second row, since 100 ≤ 120 &lt; 250.
		/// </summary>
		public static Data GetDataWithAccrueExp(CardGrade grade, int accrueExp){
			if(IsOpened){
				foreach(KeyValuePair<short,Data> pair in Map){
					Data data = pair.Value;
					if(data.Grade != grade){
						continue;
					}
					
					if(data.CardAccrueExp > accrueExp){
						continue;
					}
					
					if(data.CardExp == 0){
						return data;
					}else if (accrueExp < data.CardAccrueExp + data.CardExp){
						return data;
					}
				}
			}
			return null;
		}
		
		public class Data{
			private CardBalanceData data;

			/// <summary>
			/// Stores the record as given; every property below reads straight from it, with no
			/// caching or conversion.
			/// </summary>
			public Data(CardBalanceData data){
				this.data = data;
			}
			
			public CardGrade Grade{
				get{
					return data.grade;
				}
			}
			public short Level{
				get{
					return data.level;
				}
			}
			public short Energy{
				get{
					return data.energy;
				}
			}
			public short Score{
				get{
					return data.score;
				}
			}
			public short PrismScore{
				get{
					return data.prismScore;
				}
			}
			public short SignPrismScore{
				get{
					return data.signPrismScore;
				}
			}
			public int CardExp{
				get{
					return data.cardExp;
				}
			}
			public int CardAccrueExp{
				get{
					return data.cardAccrueExp;
				}
			}
			public int MaterialExp{
				get{
					return data.materialExp;
				}
			}
			public int MaterialPrice{
				get{
					return data.materialPrice;
				}
			}
			public int SellPrice{
				get{
					return data.sellPrice;
				}
			}
		}
	}
}
