/*
 * Keeps an in-memory queue of local notices, each shown with a localized title chosen by its type.
 * Open creates the list and must run before AddLocalNotice, DeleteLocalNotice or IsLocalNotice,
 * which use it without a null check. Adding is skipped while the PlayerPrefs switch is off.
 */
using Ext.Collection.AntiGC;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class LocalNoticeControl
    {
        public static List<Data> LocalNotices { get; private set; }
        public static bool IsOpened { get; private set; }
		public static bool IsAvailableLocalNotice
		{
			get
			{
				// Defaults to 1 when the key is absent, so notices are enabled until turned off.
				return 1 == PlayerPrefs.GetInt("ttjjubnggvqaam", 1);
			}
			set
			{
				PlayerPrefs.SetInt("ttjjubnggvqaam", value? 1:0);
			}
		}

        public enum TitleType
        {
            Mission,
            Achievement,
            Attendance,
            AttendanceConsecutive,
        }

        public class Data
        {
            private TitleType type;
            private string content;

            public Data(TitleType type, string content)
            {
                this.type = type;
                this.content = content;
            }

            public TitleType Type
            {
                get { return type; }
            }

            public string Content
            {
                get { return content; }
            }
        }

		/// <summary>
		/// Display pair of title and content, built by GetLocalNotice from a queued Data entry.
		/// </summary>
		public class Notcie
		{
			public string title;
			public string content;
		}

        public static void Open()
        {
            Close();
            IsOpened = true;
            LocalNotices = new List<Data>();
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                LocalNotices = null;
            }
        }

		public static void AddLocalNotice(TitleType type, string content)
		{
			if( !IsAvailableLocalNotice)
			{
				return;
			}

			Data data = new Data( type, content );
            LocalNotices.Add( data );
		}

		public static void DeleteLocalNotice()
		{
			// Removes the oldest notice; on an empty list, List.RemoveAt throws.
			LocalNotices.RemoveAt(0);
		}

		public static bool IsLocalNotice()
		{
			return LocalNotices.Count > 0 ?true:false;
		}

		public static int GetLocalNoticeCount()
		{
			// Can be called before Open, returning 0.
			return LocalNotices != null ? LocalNotices.Count : 0;
		}

		public static List<Notcie> GetNotice()
		{
			if( LocalNotices != null )
			{
				int maxCount = LocalNotices.Count;
				List<Notcie> noticeList = new List<Notcie>();
				// At most the first three notices are returned, so five queued give indices 0 to
				// 2. Before Open, null is returned.
				if( maxCount > 3 )
				{
					maxCount = 3;
				}

				for( int i = 0; i < maxCount; ++i )
				{
					noticeList.Add(GetLocalNotice( i ));
				}

				return noticeList;
			}

			return null;
		}

		public static Notcie GetLocalNotice(int index)
		{
			Notcie notice = new Notcie();
			// A type not listed in the switch leaves the title null.
			switch( LocalNotices[index].Type )
			{
			case TitleType.Mission:
				notice.title = LocaleControl.GetString( 20404100 );
				break;
			case TitleType.Achievement:
				notice.title = LocaleControl.GetString( 20404101 );
				break;
			case TitleType.Attendance:
				notice.title = LocaleControl.GetString( 20404102 );
				break;
			case TitleType.AttendanceConsecutive:
				notice.title = LocaleControl.GetString( 20404103 );
				break;
			}

			notice.content = LocalNotices[index].Content;

			return notice;
		}
    }
}
