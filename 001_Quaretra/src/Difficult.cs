namespace Quaretra {
    /// <summary>
    /// 難易度を定義したEnum
    /// </summary>
    public enum Difficult
    {
        /// <summary>easy</summary>
        EASY,
        /// <summary>normal</summary>
        NORMAL,
        /// <summary>hard</summary>
        HARD,
    }
}
