/*
 * Card grades numbered from zero in declaration order: C first, N last.
 */
namespace Quaretra
{
    public enum CardGrade
    {
        C,
        B,
        A,
        S,
        R,
        N
    }
}
