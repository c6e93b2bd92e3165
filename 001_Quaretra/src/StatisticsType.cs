namespace Quaretra
{
    /// <summary>
    /// Inserting or moving a member shifts the int value of every member after it. AccrueOneMiss is
    /// currently 8.
    /// </summary>
    public enum StatisticsType    // api point와 동일하게 명칭 및 순서를 맞춤.
    {
        BestScore,
        MostPlayedMusic,
        HighestComboCount,
        HighestCardLevel,
        AccruePlayCount,
        AccureCardIntensify,
        AccrueFullCombo,
        AccrueSuperPerfect,
        AccrueOneMiss
    }
}
