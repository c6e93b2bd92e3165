/*
 * Describes one reward item shown for comeback attendance: icon code, quantity, localized name key
 * and text color, with the icon's download path looked up lazily from the extra resource table.
 */
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using UnityEngine;

namespace Quaretra
{
    public class ComebackAttendanceProduct
    {
        private short                   icon;
        private int                     quantity;
        private long                    localeName;
        private string                  textColor;

        private WWWFile.DownloadPath    iconPath;

        public ComebackAttendanceProduct(short icon, int quantity, long localeName, string textColor)
        {
            this.icon       = icon;
            this.quantity   = quantity;
            this.localeName = localeName;
            this.textColor  = textColor;
        }

        public short Icon
        {
            get { return icon; }
        }

        /// <summary>
        /// Looked up on first access and cached; when the icon code has no resource entry, the
        /// lookup runs again on each call and null is returned.
        /// </summary>
        public WWWFile.DownloadPath IconPath
        {
            get
            {
                if (iconPath == null)
                {
                    ExtraResourceDataWrapper.Data data = ExtraResourceDataWrapper.GetData(icon);

                    if (data != null)
                    {
                        iconPath = data.DownloadPath;
                    }
                }

                return iconPath;
            }
        }

        public int Quantity
        {
            get { return quantity; }
        }

        public string Name
        {
            get { return LocaleControl.GetString(localeName); }
        }

        public string DisplayName
        {
            // The localized name is used as the format string with {0} appended, so the quantity
            // follows the name directly, e.g. "Gem" and 5 give "Gem5".
            get { return string.Format(LocaleControl.GetString(localeName) + "{0}", quantity); }
        }

        public Color32 TextColor
        {
            get { return textColor.ToColor32(); }
        }

        /// <summary>
        /// Quantity is shown only when a text color is set.
        /// </summary>
        public bool IsShowQuantity
        {
            get { return string.IsNullOrEmpty(textColor) ? false : true; }
        }
    }
}
