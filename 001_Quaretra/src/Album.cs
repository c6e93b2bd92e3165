/*
 * Models one album in the inventory, with one card slot per member artist, the album's artists and
 * their distinct positions, and a grade, theme level and bonus derived from the slotted cards. The
 * constructor fills Artists and Summary from the global card table. It then fills Cards either
 * from the player's equipped cards or, in appoint mode, with the best card of the appointed theme
 * for each artist. Each change to Cards is followed by BonusCheck, which recomputes Grade,
 * ThemeData, ThemeLevel and Bonus from the whole list. Equipping and unequipping also broadcast an
 * inventory event.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Quaretra {
  public class Album {

    public Album(AlbumDataWrapper.Data data, Dictionary<long, Card> map, bool isAppoint = false) {
      Data = data;
      // Defaults are set first because BonusCheck runs only when a card is placed; an album with
      // no cards keeps grade N, no theme and bonus 0.
      Grade = CardGrade.N;
      ThemeData = null;
      ThemeLevel = 0;
      Bonus = 0;

      // Appoint mode ignores IsEquip and picks cards itself; the normal mode takes the cards
      // already marked equipped.
      if(isAppoint) {
        SetupArtists();
        SetupAppointMusicCards(map);
      } else {
        SetupArtists();
        SetupCards(map);
      }
      DisplayIndex = -1;
    }

    public AlbumDataWrapper.Data Data { get; private set; }
    public List<ArtistDataWrapper.Data> Artists { get; private set; }
    public List<PositionType> Summary { get; private set; }
    public List<Card> Cards { get; private set; }
    public int DisplayIndex { get; set; }
    public CardGrade Grade { get; private set; }
    public ThemeDataWrapper.Data ThemeData { get; private set; }
    public int ThemeLevel { get; private set; }
    public int Bonus { get; private set; }

    public int MemberCount {
      get {
        return Artists.Count;
      }
    }

    public int SummaryCount {
      get {
        return Summary.Count;
      }
    }

    /// <summary>
    /// Shown while now lies in the display term, or, when IsExistCard is set, whenever the map
    /// holds any card from this album.
    /// </summary>
    public bool IsDisplayed(DateTime now, Dictionary<long, Card> map) {
      var periodCheck = Data.DisplayTerm.Contains(now);
      var existCardCheck = AlbumDataWrapper.IsExistCard ? CheckExistCard(map) : false;

      return periodCheck || existCardCheck;
    }

    /// <summary>
    /// The slot index is the artist's Index; the previous occupant is unmarked first, so each slot
    /// holds one equipped card at a time.
    /// </summary>
    public void EquipCard(Card card) {
      if(card != null) {
        int artistIndex = card.Data.ArtistData.Index;

        if(Cards[artistIndex] != null) {
          Cards[artistIndex].IsEquip = false;
        }

        Cards[artistIndex] = card;
        Cards[artistIndex].IsEquip = true;

        BonusCheck(card.Data.ThemeCode);

        Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.equip", null);
      }
    }

    /// <summary>
    /// Acts only when the artist's slot is occupied, and clears whatever card sits in that slot.
    /// </summary>
    public void UnequipCard(Card card) {
      if(card != null) {
        int artistIndex = card.Data.ArtistData.Index;

        if(Cards[artistIndex] != null) {
          Cards[artistIndex].IsEquip = false;
          Cards[artistIndex] = null;

          BonusCheck(card.Data.ThemeCode);

          Ext.Event.BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.unequip", null);
        }
      }
    }

    /// <summary>
    /// The argument is the theme that wins ties. Grade comes from the average GradeValue over
    /// Data.MemberCount when every slot is filled, and is N otherwise. The theme is the most common
    /// theme among the slotted cards, and its level is floor(count × MaxThemeLevel / MemberCount).
    /// Bonus is then read from the grade-and-level table.
    /// </summary>
    public void BonusCheck(short code) {
      var _themeNumCheck = new Dictionary<short, int>();
      var _isAllEquip = true;
      var _themeEquipNum = 0;
      var _valueSum = 0d;

      for(int i = 0; i < Cards.Count; i++) {
        Card card = Cards[i];
        if(card == null) {
          _isAllEquip = false;
          continue;
        }

        _valueSum += card.GradeValue;
        if(_themeNumCheck.ContainsKey(card.Data.ThemeCode)) {
          _themeNumCheck[card.Data.ThemeCode]++;
        } else {
          _themeNumCheck.Add(card.Data.ThemeCode, 1);
        }

        if(code == card.Data.ThemeCode) {
          _themeEquipNum++;
        }
      }

      // Example: grade values 1, 2, 3 and 2 over MemberCount 4 average to 2.0, which is looked up
      // in CardGradeDataWrapper.
      if(_isAllEquip) {
        _valueSum = _valueSum / Data.MemberCount;
        var _gradeData = CardGradeDataWrapper.IsContain(_valueSum);
        if(_gradeData != null) {
          Grade = (CardGrade)_gradeData.Code;
        } else {
          Grade = CardGrade.N;
        }
      } else {
        Grade = CardGrade.N;
      }

      var themeTable = new List<KeyValuePair<short, int>>(_themeNumCheck);
      // Sorts descending by card count, so index 0 holds a theme with the highest count; the
      // comparer sets no order among equal counts.
      themeTable.Sort((l, r) => {
        return l.Value < r.Value ? 1 : l.Value > r.Value ? -1 : 0;
      });

      short tempCode = -1;
      int tempValue = 0;
      if(0 < themeTable.Count) {
        tempCode = themeTable[0].Key;
        tempValue = themeTable[0].Value;
        // Because index 0 holds the highest count, this passes only when the given theme's count
        // equals it, so the given theme wins ties.
        if(themeTable[0].Value <= _themeEquipNum) {
          tempCode = code;
          tempValue = _themeEquipNum;
        }
      }

      // Example: MemberCount 4, MaxThemeLevel 3 and three cards of one theme give floor(3 × 0.75)
      // = 2.
      float calc = tempValue * ((float)InventoryControl.MaxThemeLevel / (float)Data.MemberCount);
      int calcLevel = (int)UnityEngine.Mathf.Floor(calc);

      var data = ThemeDataWrapper.GetData(tempCode);
      // An unknown theme code (including -1 when no cards are slotted) or a level that floors to 0
      // clears the theme.
      if(data != null && 0 < calcLevel) {
        ThemeData = data;
        ThemeLevel = calcLevel;
      } else {
        ThemeData = null;
        ThemeLevel = 0;
      }

      // Only grades N, C, B, A, S and R with levels 0 to 3 have entries; any other combination
      // leaves Bonus at its previous value.
      if(Grade == CardGrade.N) {
        switch(ThemeLevel) {
          case 0:
            Bonus = InventoryControl.AlbumGradeThemeBonusN0;
            break;

          case 1:
            Bonus = InventoryControl.AlbumGradeThemeBonusN1;
            break;

          case 2:
            Bonus = InventoryControl.AlbumGradeThemeBonusN2;
            break;

          case 3:
            Bonus = InventoryControl.AlbumGradeThemeBonusN3;
            break;
        }
      } else if(Grade == CardGrade.C) {
        switch(ThemeLevel) {
          case 0:
            Bonus = InventoryControl.AlbumGradeThemeBonusC0;
            break;

          case 1:
            Bonus = InventoryControl.AlbumGradeThemeBonusC1;
            break;

          case 2:
            Bonus = InventoryControl.AlbumGradeThemeBonusC2;
            break;

          case 3:
            Bonus = InventoryControl.AlbumGradeThemeBonusC3;
            break;
        }
      } else if(Grade == CardGrade.B) {
        switch(ThemeLevel) {
          case 0:
            Bonus = InventoryControl.AlbumGradeThemeBonusB0;
            break;

          case 1:
            Bonus = InventoryControl.AlbumGradeThemeBonusB1;
            break;

          case 2:
            Bonus = InventoryControl.AlbumGradeThemeBonusB2;
            break;

          case 3:
            Bonus = InventoryControl.AlbumGradeThemeBonusB3;
            break;
        }
      } else if(Grade == CardGrade.A) {
        switch(ThemeLevel) {
          case 0:
            Bonus = InventoryControl.AlbumGradeThemeBonusA0;
            break;

          case 1:
            Bonus = InventoryControl.AlbumGradeThemeBonusA1;
            break;

          case 2:
            Bonus = InventoryControl.AlbumGradeThemeBonusA2;
            break;

          case 3:
            Bonus = InventoryControl.AlbumGradeThemeBonusA3;
            break;
        }
      } else if(Grade == CardGrade.S) {
        switch(ThemeLevel) {
          case 0:
            Bonus = InventoryControl.AlbumGradeThemeBonusS0;
            break;

          case 1:
            Bonus = InventoryControl.AlbumGradeThemeBonusS1;
            break;

          case 2:
            Bonus = InventoryControl.AlbumGradeThemeBonusS2;
            break;

          case 3:
            Bonus = InventoryControl.AlbumGradeThemeBonusS3;
            break;
        }
      } else if(Grade == CardGrade.R) {
        switch(ThemeLevel) {
          case 0:
            Bonus = InventoryControl.AlbumGradeThemeBonusR0;
            break;

          case 1:
            Bonus = InventoryControl.AlbumGradeThemeBonusR1;
            break;

          case 2:
            Bonus = InventoryControl.AlbumGradeThemeBonusR2;
            break;

          case 3:
            Bonus = InventoryControl.AlbumGradeThemeBonusR3;
            break;
        }
      }
    }

    /// <summary>
    /// Queues the small images of each slotted card under the given key; empty slots are skipped.
    /// </summary>
    public void Preload(string key) {
      for(int i = 0; i < Cards.Count; ++i) {
        Card current = Cards[i];
        if(current == null) {
          continue;
        }
        current.Preload(key, false);
      }
    }

    /// <summary>
    /// Every card definition of this album is scanned, and the first one seen for each artist index
    /// fills that artist slot. Summary collects each distinct non-null position once and is sorted
    /// at the end.
    /// </summary>
    void SetupArtists() {
      Artists = Ext.SystemExtension.RepeatedDefault<ArtistDataWrapper.Data>(Data.MemberCount);
      Summary = new List<PositionType>();

      var it = CardDataWrapper.Map.GetEnumerator();
      while(it.MoveNext()) {
        var cardData = it.Current.Value;

        if(cardData == null) {
          continue;
        }

        if(cardData.AlbumCode == Data.Code) {
          int artistIndex = cardData.ArtistData.Index;

          if(Artists[artistIndex] == null) {
            Artists[artistIndex] = cardData.ArtistData;

            var position = cardData.ArtistData.Position;
            if(position != null && !Summary.Contains(position.Value)) {
              Summary.Add(position.Value);
            }
          }
        }
      }

      Summary.Sort();
    }

    void SetupCards(Dictionary<long, Card> map) {
      Cards = new List<Card>();
      // Slots are pre-filled with null so cards can be assigned by artist index in any order.
      for(int i = 0; i < Data.MemberCount; i++) {
        Cards.Add(null);
      }

      var it = map.GetEnumerator();
      while(it.MoveNext()) {
        var current = it.Current.Value;

        if(current == null) {
          continue;
        }

        var album = current.Data.AlbumData;
        // A later equipped card for the same artist overwrites an earlier one. BonusCheck reruns
        // after each placement, so the last placed card's theme gets tie priority.
        if(album.Code == Data.Code && current.IsEquip) {
          Cards[current.Data.ArtistData.Index] = current;
          BonusCheck(current.Data.ThemeCode);
        }
      }
    }

    /// <summary>
    /// For each artist this keeps the best card of this album in the appointed theme, whether
    /// equipped or not. Cards are ranked by higher Grade, then higher Score, then higher
    /// GetCardValue, then lower ObjectId. Example: two cards of equal grade and score, one prism
    /// and one normal, keep the prism card.
    /// </summary>
    void SetupAppointMusicCards(Dictionary<long, Card> map) {
      Cards = new List<Card>();
      for(int i = 0; i < Data.MemberCount; i++) {
        Cards.Add(null);
      }

      var it = map.GetEnumerator();
      while(it.MoveNext()) {
        var current = it.Current.Value;

        if(current == null) {
          continue;
        }

        var album = current.Data.AlbumData;
        if(album.Code == Data.Code && current.Data.ThemeCode == LeagueWeeklyControl.AppointThemeID) {
          if(Cards[current.Data.ArtistData.Index] == null) {
            Cards[current.Data.ArtistData.Index] = current;
            BonusCheck(current.Data.ThemeCode);
          } else {
            if(current.Grade > Cards[current.Data.ArtistData.Index].Grade) {
              Cards[current.Data.ArtistData.Index] = current;
              BonusCheck(current.Data.ThemeCode);
            } else if(current.Grade == Cards[current.Data.ArtistData.Index].Grade) {
              if(current.Score > Cards[current.Data.ArtistData.Index].Score) {
                Cards[current.Data.ArtistData.Index] = current;
                BonusCheck(current.Data.ThemeCode);
              } else if(current.Score == Cards[current.Data.ArtistData.Index].Score) {
                if(GetCardValue(current) > GetCardValue(Cards[current.Data.ArtistData.Index])) {
                  Cards[current.Data.ArtistData.Index] = current;
                  BonusCheck(current.Data.ThemeCode);
                } else if(GetCardValue(current) == GetCardValue(Cards[current.Data.ArtistData.Index])) {
                  if(current.ObjectId < Cards[current.Data.ArtistData.Index].ObjectId)
                  {
                    Cards[current.Data.ArtistData.Index] = current;
                    BonusCheck(current.Data.ThemeCode);
                  }
                }
              }
            }
          }
        }
      }
    }

    int GetCardValue(Card card) {
      int prism = 3, token = 2, normal = 1;

      int ret = 0;
      // Prism is tested first because IsSign is also true for prism cards, so prism scores 3, sign
      // 2 and other cards 1.
      if(card.IsPrism) {
        ret = prism;
      } else if(card.IsSign) {
        ret = token;
      } else {
        ret = normal;
      }

      return ret;
    }

    /// <summary>
    /// Returns true at the first card in the map that belongs to this album; an empty map gives
    /// false.
    /// </summary>
    bool CheckExistCard(Dictionary<long, Card> map) {
      var it = map.Values.GetEnumerator();
      while(it.MoveNext()) {
        var card = it.Current.Data;
        if(Data.Code == card.AlbumData.Code) {
          return true;
        }
      }
      return false;
    }
  }
}
