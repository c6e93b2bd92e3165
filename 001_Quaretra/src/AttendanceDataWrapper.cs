/*
 * Keeps an in-memory map of daily attendance rows from Storage<short,AttendanceData>. DisplayList
 * holds the rows for the current year and month, sorted by Days. Each Data object collects up to
 * five reward slots into Products, keeping only the valid ones. It then picks a header icon:
 * package, birthday and anniversary types take their code from AttendanceControl or from the row
 * itself, and the icon's path is resolved through ExtraResourceDataWrapper. Without a package
 * icon, the header copies the first product.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Ext;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using Ext.Debugging;

using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

namespace Quaretra {
	public class AttendanceDataWrapper {

		public static bool IsOpened { get; private set; }

		public static Dictionary<short,Data> Map { get; private set; }

		public static List<Data> DisplayList { get; private set; }

		public static void Open(){
			Close();
			IsOpened = true;

			Map = new Dictionary<short, Data>(Storage<short,AttendanceData>.Count);
			
			LinkedListNode<KeyValuePair<short,AttendanceData>> linkedList = Storage<short,AttendanceData>.First;
			while(linkedList != null){
				KeyValuePair<short,AttendanceData> pair = linkedList.Value;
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

		/// <summary>
		/// Looks up by storage key, which the parameter calls day. Returns null when the wrapper is
		/// closed or the key is absent.
		/// </summary>
		public static Data GetData(short day){
			if(IsOpened){
				Data data = null;
				if(Map.TryGetValue(day, out data)){
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// Filters by TimeControl.CurrentTime in the same way as the consecutive list, but sorts by
		/// Days in ascending order.
		/// </summary>
		public static void UpdateDisplayList(){
			if(DisplayList == null){
				DisplayList = new List<Data>();
			}else{
				DisplayList.Clear();
			}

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
				return (l.Days < r.Days) ? -1 : ((l.Days > r.Days) ? 1 : 0);
			});
		}

		public class Data{
			private AttendanceData data;
			
			public Data(AttendanceData data){
				this.data = data;

				Products = new List<AttendanceProduct>();
				// A slot with no locale name passes Int64.MinValue instead. Slots that
				// AttendanceProduct reports as invalid are left out, so Products can hold anywhere
				// from zero to five items.
				AddItem(this.data.iconType1,this.data.icon1,this.data.quantity1,this.data.localeName1.HasValue ? this.data.localeName1.Value : Int64.MinValue);
				AddItem(this.data.iconType2,this.data.icon2,this.data.quantity2,this.data.localeName2.HasValue ? this.data.localeName2.Value : Int64.MinValue);
				AddItem(this.data.iconType3,this.data.icon3,this.data.quantity3,this.data.localeName3.HasValue ? this.data.localeName3.Value : Int64.MinValue);
				AddItem(this.data.iconType4,this.data.icon4,this.data.quantity4,this.data.localeName4.HasValue ? this.data.localeName4.Value : Int64.MinValue);
				AddItem(this.data.iconType5,this.data.icon5,this.data.quantity5,this.data.localeName5.HasValue ? this.data.localeName5.Value : Int64.MinValue);
				
				// Only SetHeader assigns a quantity, so the package, birthday and anniversary
				// branches all leave PackageQuantity at 0.
				PackageQuantity = 0;
				if(data.packageIcon.HasValue){
					PackageIconType = (IconType)data.packageIcon.Value;
					switch(PackageIconType){
					case IconType.Package:
						PackageIcon = AttendanceControl.PackageBoxCode;
						break;
						
					case IconType.Birthday:
						PackageIcon = Birthday;
						break;

					case IconType.Anniversary:
						PackageIcon = AttendanceControl.AnniversaryCode;
						break;
						
					// For any other icon type, the header is copied from the first product. The
					// resource lookup below then runs with that product's icon code and replaces
					// PackageIconPath whenever ExtraResourceDataWrapper has an entry for it.
					default:
						SetHeader(Products[0]);
						break;
					}
					ExtraResourceDataWrapper.Data resourceData = ExtraResourceDataWrapper.GetData(PackageIcon);
					// When no resource data is found, PackageIconPath keeps whatever value it
					// already had, which is null in the package, birthday and anniversary
					// branches.
					if(resourceData != null){
						PackageIconPath = resourceData.DownloadPath;
					}
				}else if(Products.Count > 0){
					SetHeader(Products[0]);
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
			public short Days{
				get{
					return data.days;
				}
			}
			public string IconText{
				get{
					return data.iconText.HasValue ? LocaleControl.GetString(data.iconText.Value) : string.Empty;
				}
			}
			public Color32 IconTextColor{
				get{
					return data.iconTextColor.ToColor32();
				}
			}
			public short Birthday{
				get{
					return data.birthday.Value;
				}
			}
			public bool IsPackage{
				get{
					return data.packageIcon.HasValue;
				}
			}
			public string popupMessage{
				get{
					return data.popupMsg.HasValue ? LocaleControl.GetString(data.popupMsg.Value) : string.Empty;
				}
			}
			public IconType PackageIconType{get; private set;}
			public short PackageIcon{get; private set;}
			public int PackageQuantity{get; private set;}
			public DownloadPath PackageIconPath{get; private set;}

			public List<AttendanceProduct> Products{ get; private set; }
			/// <summary>
			/// This throws ArgumentOutOfRangeException when none of the five slots was valid.
			/// </summary>
			public AttendanceProduct ProductFirst{
				get{
					return Products[0];
				}
			}
			
			private void AddItem(IconType? iconType, short? icon, int? quantity, long localeName){
				AttendanceProduct item = new AttendanceProduct(iconType, icon, quantity, localeName);
				if(item.IsValid){
					Products.Add(item);
				}
			}
			/// <summary>
			/// Copies the icon type, icon code, quantity and path from one product, so the header
			/// can display that product directly.
			/// </summary>
			private void SetHeader(AttendanceProduct item){
				if(item != null){
					PackageIconType = item.IconType;
					PackageIcon = item.Icon;
					PackageQuantity = item.Quantity.Value;
					PackageIconPath = item.IconPath;
				}
			}
		}
	}
}
