/*
 * Wraps a player's CardEntity together with its static definition, grade data and the balance data
 * for its grade and level. Because BalanceData and gradeData derive from the entity's grade and
 * level, SetAccount must run whenever the entity is replaced. AddExp writes new exp, level, energy
 * and score back into the entity, and the IsEquip and IsLock setters also write through to it.
 * Static helpers build cards from recent rewards and copy a card onto a new entity.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Entity;

namespace Quaretra {
  public class Card {
    public Card(CardEntity account) {
      // Must run before the Data lookup, which reads the card code from Entity.
      SetAccount(account);
      Data = CardDataWrapper.GetData(Entity.card);
      IsNew = false;
    }

    public CardEntity Entity { get; private set; }
    public CardDataWrapper.Data Data { get; private set; }
    /// <summary>
    /// Public and replaced by AddExp when the level changes.
    /// </summary>
    public CardBalanceDataWrapper.Data BalanceData;

    public long ObjectId {
      get {
        return Entity.objectId;
      }
    }

    public short Code {
      get {
        return Entity.card;
      }
    }

    public CardGrade Grade {
      get {
        return (CardGrade)Entity.grade;
      }
    }

    public int Level {
      get {
        return Entity.level;
      }
    }

    public int MaxLevel {
      get {
        return gradeData.MaxLevel;
      }
    }

    public int AccrueExp {
      get {
        return Entity.exp;
      }
    }

    public int Exp {
      // Accrued total minus BalanceData.CardAccrueExp, e.g. 350 - 300 = 50.
      get { return AccrueExp - BalanceData.CardAccrueExp; }
    }

    public int Score {
      get {
        return Entity.score;
      }
    }

    public int Energy {
      get {
        return Entity.energy;
      }
    }

    public bool IsEquip {
      get {
        return Entity.isEquip;
      }

      set {
        Entity.isEquip = value;
      }
    }

    public bool IsLock {
      get {
        return Entity.isLock;
      }

      set {
        Entity.isLock = value;
      }
    }

    public bool IsMaterial { get; set; }
    public bool IsNew { get; set; }

    public bool IsAnimation {
      get {
        // Relies on enum order: grade A and every grade after it animate.
        return Grade >= CardGrade.A;
      }
    }

    public bool IsSign {
      get {
        // Prism cards count as signed too.
        return Data.Type == CardType.Sign || Data.Type == CardType.Prism;
      }
    }

    public bool IsPrism {
      get {
        return Data.Type == CardType.Prism;
      }
    }

    public int StatSummary {
      get {
        return Score + Energy;
      }
    }

    public string ThemeName {
      get {
        return Data.ThemeData.Name;
      }
    }

    public string ArtistName {
      get {
        return Data.ArtistData.Name;
      }
    }

    public DateTime AlbumReleaseTime {
      get {
        return Data.AlbumData.ReleaseTime;
      }
    }

    public string AlbumName {
      get {
        return Data.AlbumData.Name;
      }
    }

    public double GradeValue {
      get {
        return gradeData != null ? gradeData.GradeValue : 0;
      }
    }

    public int UpgradePrice {
      get {
        return gradeData != null ? gradeData.UpgradePrice : 0;
      }
    }

    /// <summary>
    /// False when the grade has no grade data.
    /// </summary>
    public bool IsMaxLevel {
      get {
        if(gradeData != null) {
          return gradeData.MaxLevel <= Level;
        }

        return false;
      }
    }

    public int MaxExp {
      get {
        return BalanceData != null ? BalanceData.CardExp : 0;
      }
    }

    public int MaterialExp {
      get {
        return BalanceData != null ? BalanceData.MaterialExp : 0;
      }
    }

    public int MaterialPrice {
      get {
        return BalanceData != null ? BalanceData.MaterialPrice : 0;
      }
    }

    public int SellPrice {
      get {
        return BalanceData != null ? BalanceData.SellPrice : 0;
      }
    }

    public Ext.Unity3D.Cdn.WWWFile.DownloadPath BadgeImageSmallPath {
      get {
        return IsSign ? Data.BadgeData.BadgeImageSmallPath : null;
      }
    }

    public Ext.Unity3D.Cdn.WWWFile.DownloadPath BadgeImageLargePath {
      get {
        return IsSign ? Data.BadgeData.BadgeImageLargePath : null;
      }
    }

    /// <summary>
    /// Keeps the entity by reference, so later setter writes reach the caller's entity as well.
    /// </summary>
    public void SetAccount(CardEntity account) {
      Entity = account;
      BalanceData = CardBalanceDataWrapper.GetData(Grade, Level);
      gradeData = CardGradeDataWrapper.GetData(Grade);
    }

    /// <summary>
    /// Compares by ObjectId, so a copy of the same card also matches.
    /// </summary>
    public bool IsFavorite(Card card) {
      if(card != null && ObjectId == card.ObjectId) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// The large set also adds the artist name images. Badge, prism and theme-type images are added
    /// only when their data exists.
    /// </summary>
    public void Preload(string key, bool isLarge = false) {
      if(isLarge) {
        PreloadControl.AddDownloadPath(key, Data.LargeImagePath);

        if(Data.BadgeData != null) {
          PreloadControl.AddDownloadPath(key, Data.BadgeData.BadgeImageLargePath);
        }
        if(Data.PrismData != null) {
          PreloadControl.AddDownloadPath(key, Data.PrismData.PrismImageLargePath);
        }
        PreloadControl.AddDownloadPath(key, Data.ArtistData.NameImagePath);
        PreloadControl.AddDownloadPath(key, Data.ArtistData.NameStrokeImagePath);

        var themeTypeData = Data.ThemeTypeLargeData;
        if(themeTypeData != null) {
          PreloadControl.AddDownloadPath(key, themeTypeData.GetImagePath(Grade));
        }
      } else {
        PreloadControl.AddDownloadPath(key, Data.SmallImagePath);
        if(Data.BadgeData != null) {
          PreloadControl.AddDownloadPath(key, Data.BadgeData.BadgeImageSmallPath);
        }
        if(Data.PrismData != null) {
          PreloadControl.AddDownloadPath(key, Data.PrismData.PrismImageSmallPath);
        }
        var themeTypeData = Data.ThemeTypeSmallData;
        if(themeTypeData != null) {
          PreloadControl.AddDownloadPath(key, themeTypeData.GetImagePath(Grade));
        }
      }
    }

    /// <summary>
    /// Each converted card is flagged IsNew; an absent entity list yields an empty list.
    /// </summary>
    public static List<Card> ConvertCardList(RecentProvide provide) {
      var cardList = new List<Card>();
      var entityList = provide.ToCard();

      if(entityList != null) {
        for(int i = 0; i < entityList.Count; i++) {
          var entity = entityList[i];
          var card = new Card(entity);
          if(card != null) {
            card.IsNew = true;

            cardList.Add(card);
          }
        }
      }

      return cardList;
    }

    /// <summary>
    /// Same card means same artist code, whatever the grade or theme.
    /// </summary>
    public bool IsSameCard(Card card) {
      if(card == null) {
        return false;
      }

      if(card.Data.ArtistCode != Data.ArtistCode) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// New total = accrued + material exp + perfect bonus % + same-artist bonus %, each bonus
    /// truncated separately. Example: 100 + 50, PERFECT at 20 adds 10, and MaterialBonus 50 adds
    /// 25, giving 185. Level, energy and score are then taken from the balance row for that total;
    /// grade is unchanged.
    /// </summary>
    public void AddExp(Card material, CardIntensifyType type) {
      int exp = AccrueExp + material.MaterialExp;

      float perfectBonus = 0;
      switch(type) {
        case CardIntensifyType.PERFECT:
          perfectBonus = InventoryControl.LevelupBonusPerfect / 100f;
          break;

        case CardIntensifyType.SUPER_PERFECT:
          perfectBonus = InventoryControl.LevelupBonusSPerfect / 100f;
          break;

        default:
          perfectBonus = 0f;
          break;
      }

      exp += (int)(material.MaterialExp * perfectBonus);
      if(IsSameCard(material)) {
        exp += (int)(material.MaterialExp * (InventoryControl.MaterialBonus / 100f));
      }

      BalanceData = CardBalanceDataWrapper.GetDataWithAccrueExp(Grade, exp);
      Entity.exp = exp;
      Entity.level = BalanceData.Level;
      Entity.energy = BalanceData.Energy;
      Entity.score = BalanceData.Score;
    }

    public Card Copy() {
      // Copies the fields into a new entity so changes to the copy leave the original untouched;
      // IsNew and IsMaterial start fresh.
      CardEntity newEntity = new CardEntity {
        objectId = Entity.objectId,
        energy = Entity.energy,
        score = Entity.score,
        level = Entity.level,
        card = Entity.card,
        grade = Entity.grade,
        isEquip = Entity.isEquip,
        exp = Entity.exp,
        isLock = Entity.isLock
      };

      return new Card(newEntity);
    }

    /// <summary>
    /// Preview of material exp with the same-artist bonus but no perfect bonus, matching that part
    /// of AddExp.
    /// </summary>
    public int GetMaterialExp(Card card) {
      int exp = card.MaterialExp;
      if(IsSameCard(card)) {
        exp += (int)(card.MaterialExp * (InventoryControl.MaterialBonus / 100.0f));
      }
      return exp;
    }

    CardGradeDataWrapper.Data gradeData;
  }
}
