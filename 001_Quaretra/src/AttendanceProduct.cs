/*
 * Describes one attendance reward: an optional icon type, icon code and quantity, plus a locale
 * key for its name. The getters replace missing values with None, short.MinValue or int.MinValue,
 * and IsValid reports whether all three are present. Icon download paths are looked up lazily in
 * ExtraResourceDataWrapper and kept once found.
 */
using UnityEngine;
using Ext.Unity3D.Cdn;

namespace Quaretra {
  public class AttendanceProduct {

    public AttendanceProduct(IconType? iconType, short? icon, int? quantity) {
      this.iconType = iconType;
      this.icon = icon;
      this.quantity = quantity;
      // -1 is used as the locale key when no name is given.
      this.localeName = -1;
    }

    public AttendanceProduct(IconType? iconType, short? icon, int? quantity, long localeName) {
      this.iconType = iconType;
      this.icon = icon;
      this.quantity = quantity;
      this.localeName = localeName;
    }

    public bool IsValid {
      get {
        return iconType != null &&
          icon != null &&
          quantity != null;
      }
    }

    public IconType IconType {
      get {
        return iconType != null ? (IconType)iconType : IconType.None;
      }
    }

    public bool IsNormalCardPack {
      get {
        // A card pack counts as normal only when its icon code is below 215.
        return
          IconType == IconType.CardPack &&
          (short)icon < 215 ? true : false;
      }
    }

    public short Icon {
      get {
        return icon != null ? (short)icon : short.MinValue;
      }
    }

    public WWWFile.DownloadPath IconPath {
      get
      {
        // Resolved on the first read that has an icon; a failed lookup leaves null, so later reads
        // retry.
        if (iconPath == null && icon != null)
        {
          var data = ExtraResourceDataWrapper.GetData((short)icon);
          if (data != null)
          {
            iconPath = data.DownloadPath;
          }
        }
        return iconPath;
      }
    }

    public WWWFile.DownloadPath BigIconPath {
      get
      {
        if (bigIconPath == null && icon != null)
        {
          // The large icon is looked up at the icon code plus 200, with the same caching and
          // retry.
          var data = ExtraResourceDataWrapper.GetData((short)(icon + 200));
          if (data != null)
          {
            bigIconPath = data.DownloadPath;
          }
        }
        return bigIconPath;
      }
    }

    public int? Quantity {
      get {
        // A missing quantity yields int.MinValue rather than null.
        return quantity != null ? (int)quantity : int.MinValue;
      }
    }

    public string Name {
      get {
        return LocaleControl.GetString(localeName);
      }
    }

    //카드팩 재화는 첨부파일이 적용되므로 
    //사전에 경로를 작성하면 안됨.
    WWWFile.DownloadPath iconPath = null;
    private WWWFile.DownloadPath bigIconPath = null;

    IconType? iconType;
    short? icon;
    int? quantity;
    long localeName;
  }
}
