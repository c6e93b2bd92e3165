namespace Quaretra
{
    /// <summary>
    /// One of the two entries of the weekly league reversal popup (the player and the one passed or
    /// passed by); it is drawn as a result entry, and its Param is the result entry's.
    /// </summary>
    public class LeagueWeeklyReversalItemView : LeagueWeeklyResultItemView
    {
    }
}
