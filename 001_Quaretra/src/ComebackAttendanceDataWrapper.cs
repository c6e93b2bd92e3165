/*
 * Wraps each ComebackAttendanceData record from Storage in a Data object and indexes them by short
 * code in the static Map that Open builds. Data exposes the raw fields, names resolved through
 * LocaleControl, and an icon path looked up through ExtraResourceDataWrapper. Whether the quantity
 * is shown, and in which color, depends on the record's color string. GetData returns null when
 * the wrapper is closed or the code is unknown.
 */
using Ext;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
    public class ComebackAttendanceDataWrapper
    {
        /// <summary>
        /// ComebackAttendance Data 정보
        /// </summary>
        public class Data
        {
            private ComebackAttendanceData data;

            public Data(ComebackAttendanceData data)
            {
                this.data = data;
            }

            public short Code => data.code;
            public short Day => data.days;
            public short Icon => data.icon;
            public DownloadPath IconImagePath
            {
                get
                {
                    // Looked up on every read and not cached. Returns null when the icon code has
                    // no entry.
                    var iconImage = ExtraResourceDataWrapper.GetData(data.icon);
                    if (iconImage != null)
                    {
                        return iconImage.DownloadPath;
                    }
                    return null;
                }
            }
            public int Quantity => data.quantity;
            public string Name => LocaleControl.GetString(data.localeName);
            public string DisplayName
            {
                get
                {
                    // The localized name is joined with " {0}" and filled with the quantity; for
                    // example, a name of "Gold" and a quantity of 50 give "Gold 50".
                    return string.Format(LocaleControl.GetString(data.localeName) + " {0}", data.quantity);
                }
            }
            /// <summary>
            /// An empty or null color string gives white text and makes IsShowQuantity false, so
            /// this one field both colors the quantity and decides whether it is shown.
            /// </summary>
            public Color32 TextColor => string.IsNullOrEmpty(data.quantityTextColor) ? (Color32)Color.white : data.quantityTextColor.ToColor32();
            public bool IsShowQuantity => string.IsNullOrEmpty(data.quantityTextColor) ? false : true;
        }

        public static bool IsOpened { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }

        public static void Open()
        {
            // Closing first lets a repeated Open replace the Map rather than add to it.
            Close();
            IsOpened = true;

            Map = new Dictionary<short, Data>(Storage<short, ComebackAttendanceData>.Count);
            var comebackAttendanceDataCount = Storage<short, ComebackAttendanceData>.First;
            while (comebackAttendanceDataCount != null)
            {
                var element = comebackAttendanceDataCount.Value;
                comebackAttendanceDataCount = comebackAttendanceDataCount.Next;

                var data = new Data(element.Value);
                Map.Add(element.Key, data);
            }
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        public static Data GetData(short code)
        {
            if (IsOpened)
            {
                Data data = null;
                if (Map.TryGetValue(code, out data))
                {
                    return data;
                }
            }

            return null;
        }
    }
}
