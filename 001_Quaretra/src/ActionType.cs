/*
 * Player action kinds, Entry through StarLevel, numbered from zero in order.
 */
namespace Quaretra {
    public enum ActionType
    {
        Entry,
        GameOver,
        GameClear,
        CardLevel,
        StarLevel,
    }
}
