/*
 * Star grades from one to three, with the values 0 to 2.
 */
namespace Quaretra
{
    public enum ScoreGrade
    {
        ONE_STAR,
        TWO_STAR,
        THREE_STAR,
    }
}
