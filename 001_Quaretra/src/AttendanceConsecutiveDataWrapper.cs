/*
 * Keeps an in-memory map of consecutive-attendance rewards from
 * Storage<short,AttendanceConsecutiveData>, keyed by storage key. DisplayList holds only the
 * entries whose Years and Months match TimeControl.CurrentTime, sorted by Consecutive in ascending
 * order. LastConsecutive reads the highest step from that sorted list. Each Data object keeps an
 * AttendanceProduct only when that product reports itself valid.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Ext;
using Ext.Unity3D;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Debugging;

namespace Quaretra {
	public class AttendanceConsecutiveDataWrapper {

		public static bool IsOpened { get; private set; }
		
		public static Dictionary<short,Data> Map { get; private set; }
		
		public static List<Data> DisplayList { get; private set; }

		public static void Open(){
			Close();
			IsOpened = true;

			// The map is pre-sized to the storage count, so filling it does not cause the
			// dictionary to grow.
			Map = new Dictionary<short, Data>(Storage<short,AttendanceConsecutiveData>.Count);

			LinkedListNode<KeyValuePair<short,AttendanceConsecutiveData>> linkedList = Storage<short,AttendanceConsecutiveData>.First;
			while(linkedList != null){
				KeyValuePair<short,AttendanceConsecutiveData> pair = linkedList.Value;
				linkedList = linkedList.Next;

				Data data = new Data(pair.Value);
				Map.Add(pair.Key, data);
			}
			UpdateDisplayList();
		}
		public static void Close(){
			if(IsOpened){
				IsOpened = false;

				Map = null;
				DisplayList = null;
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

		public static void UpdateDisplayList(){
			if(IsOpened){
				if(DisplayList == null){
					DisplayList = new List<Data>();
				}else{
					DisplayList.Clear();
				}

				// Entries from any other year or month are dropped. The list therefore reflects
				// the time of the last rebuild and must be rebuilt after the month changes.
				DateTime now = TimeControl.CurrentTime;
				foreach(Data data in Map.Values){
					try{
						if(data.Years != now.Year){
							continue;
						}
						if(data.Months != now.Month){
							continue;
						}
						
						DisplayList.Add(data);
					}catch(Exception){
						continue;
					}
				}

				DisplayList.Sort((l,r)=>{
					return (l.Consecutive < r.Consecutive) ? -1 : ((l.Consecutive > r.Consecutive) ? 1 : 0);
				});
			}
		}

		/// <summary>
		/// The list is in ascending order, so the last element holds the largest step; for example,
		/// steps 5, 10, 15 give 15. The result is 0 when the wrapper is closed or nothing matches
		/// the current month.
		/// </summary>
		public static int LastConsecutive{
			get{
				if(IsOpened){
					int count = DisplayList.Count;
					if(count <= 0){
						return 0;
					}
					Data data = DisplayList[count - 1];
					return data.Consecutive;
				}
				return 0;
			}
		}

		public class Data{
			private AttendanceConsecutiveData data;

			public Data(AttendanceConsecutiveData data){
				this.data = data;
				
				// Product stays null when the row's icon data is not valid, so callers must check
				// it for null.
				this.Product = null;
				AttendanceProduct product = new AttendanceProduct(data.iconType, data.icon, data.quantity);
				if(product.IsValid){
					this.Product = product;
				}
			}

			public short Code{
				get{
					return data.code;
				}
			}
			public short Years{
				get{
					return data.years;
				}
			}
			public short Months{
				get{
					return data.months;
				}
			}
			public short Consecutive{
				get{
					return data.consecutive;
				}
			}
			public Color32 IconTextColor{
				get{
					return data.iconTextColor.ToColor32();
				}
			}

			public AttendanceProduct Product{get;private set;}
		}
	}
}
