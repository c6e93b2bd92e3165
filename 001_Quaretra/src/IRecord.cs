/*
 * Raw ranking record: five music ID and score pairs in fixed numbered slots, plus an appointed
 * music, score and theme.
 */
namespace Quaretra
{
    public interface IRecord
    {
        short music1Id { get; }
        int score1 { get; }
        short music2Id { get; }
        int score2 { get; }
        short music3Id { get; }
        int score3 { get; }
        short music4Id { get; }
        int score4 { get; }
        short music5Id { get; }
        int score5 { get; }
        short appointMusic { get; }
        int appointScore { get; }
        short appointTheme { get; }
    }
}
