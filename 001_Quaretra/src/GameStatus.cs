/*
 * Game result states Start, Failed and Complete, numbered zero to two.
 */
namespace Quaretra
{
    public enum GameStatus
    {
        Start,
        Failed,
        Complete
    }
}
