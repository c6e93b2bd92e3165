/*
 * Pairs a score with an artist and a card, and exposes the artist's data Index as an ordering key.
 */
using System;

namespace Quaretra
{
    public class CardScore
    {
        public CardScore(int score, ArtistDataWrapper.Data ad, Card ci)
        {
            Score       = score;
            ArtistData  = ad;
            CardItem    = ci;
        }

        public int Score { get; set; }

        public ArtistDataWrapper.Data ArtistData { get; set; }

        public Card CardItem { get; set; }

        public int OrderIndex
        {
            get { return ArtistData.Index; }
        }
    }
}
