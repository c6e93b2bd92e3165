/*
 * Collects the ObjectIds of the non-null cards in order, returning null instead of an empty list
 * for null or empty input.
 */
using System;
using System.Collections.Generic;

namespace Quaretra {
  public static class CardExtension {
    public static List<long> GetObjectIdList(this IList<Card> cardList) {
      if(cardList == null || cardList.Count <= 0) {
        return null;
      }

      List<long> objectIdList = new List<long>();
      foreach(Card card in cardList) {
        if(card != null) {
          objectIdList.Add(card.ObjectId);
        }
      }
      return objectIdList;
    }
  }
}
