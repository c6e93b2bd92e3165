namespace Quaretra
{
    /// <summary>
    /// 이벤트구분
    /// </summary>
    public enum EventCategory
    {
        /// <summary>RP구입</summary>
	    PurchaseRP,
        /// <summary>에머랄드구입</summary>
        PurchaseDiamond,
        /// <summary>RP하루구입</summary>
        DailyPurchaseRP,
        /// <summary>에머랄드하루구입</summary>
        DailyPurchaseDiamond,
        /// <summary>RP소비</summary>
        ConsumeRP,
        /// <summary>에머랄드소비</summary>
        ConsumeDiamond,
        /// <summary>RP하루소비</summary>
        DailyConsumeRP,
        /// <summary>에머랄드하루소비</summary>
        DailyConsumeDiamond,
        /// <summary>플레이스</summary>
        Play,
        /// <summary>출석자</summary>
        Attendance
    }
}
