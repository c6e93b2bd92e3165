/*
 * Holds the membership list fetched from the store and a once-per-day gate. Open creates the list
 * and sets IsReceipt. GetMembership(callback) refills the list in place, so Open must run first.
 * IsValid compares the current date with the last one seen and clears IsReceipt on a new date.
 */
using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using System;
using System.Collections.Generic;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    public class MembershipControl
    {
        public static bool IsOpened { get; private set; }
		public static DateTime LastOpenTime { get; set; }
		public static List<Membership> MembershipList { get; private set; }
		public static bool IsReceipt { get; set; }

        public static void Open()
        {
            Close();
            IsOpened = true;
			IsReceipt = true;
			MembershipList = new List<Membership>();
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
				IsReceipt = false;
				// MembershipList itself is neither cleared nor nulled here.
				LastOpenTime = Ext.SystemExtension.DateNone;
            }
        }

		public static bool IsValid(DateTime now)
		{
			// LastOpenTime is updated on every call, so only the first call on a new date returns
			// true. With the last call on the 3rd and now on the 4th, the result is true; a second
			// call on the 4th gives false.
			bool isYearChanged = now.Year != LastOpenTime.Year;
			bool isDayChanged = now.DayOfYear != LastOpenTime.DayOfYear;
			LastOpenTime = now;
			bool dirty = isYearChanged || isDayChanged;
			if( dirty )
			{
				IsReceipt = false;
			}
			return dirty;
		}

		public static Membership GetMembership(RecommendStoreDataWrapper.Data data)
		{
			// Returns the first non-null entry whose IsEqual matches, or null.
			for( int i = 0; i < MembershipList.Count; ++i )
			{
				Membership membership = MembershipList[i];
				if( membership == null)
				{
					continue;
				}

				if( membership.IsEqual( data ) )
				{
					return membership;
				}
			}

			return null;
		}

		public static List<WWWFile.DownloadPath> GetMembershipIconPath
		{
			get
			{
				// Returns null until MembershipDataWrapper is open.
				if( MembershipDataWrapper.IsOpened )
				{
					List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
					for( int i = 0; i < MembershipList.Count; ++i )
					{
						paths.Add( MembershipList[i].IconPath );
					}
					return paths;
				}

				return null;
			}
		}
		
		public static void GetMembership(Action<int> callback)
		{
			StoreCommand.getMembership((NetworkHandler handle, List<MembershipEntity> list) =>
			{
				if(handle.isSucceed)
				{
					// Contents are replaced in place and null entries skipped. Success reports
					// 1000, failure the handler's code.
					MembershipList.Clear();
					for(int i = 0; i < list.Count; ++i)
					{
						MembershipEntity raw = list[i];
						if(raw == null) 
						{
							continue;
						}

						MembershipList.Add( new Membership(raw) );
					}

					if(callback != null)
					{
						callback(1000);
					}
				}
				else
				{
					if(callback != null)
					{
						callback(handle.code);
					}
				}
			});
		}
    }
}
