/*
 * Ad reward kinds; NONE is zero, the default enum value.
 */
namespace Quaretra {
    public enum ADType { NONE, DIAMOND1, DIAMOND2, GAME_REWARD, SCHEDULE, OFFER_WALL, CARDPACK1, CARDPACK2 }
}
