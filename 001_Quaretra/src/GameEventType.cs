namespace Quaretra
{
    /// <summary>
    /// イベントタイプを定義する
    /// </summary>
    public enum GameEventType
    {
	    /// <summary>
	    /// Implicit values from 0, so USER_EXP is the default value.
	    /// </summary>
	    USER_EXP,								// USER 경험치 업
	    INTENSIFY_PROBABILITY_UP,				// 카드 업그레이드 확률 업
	    INTENSIFY_DISCOUNT,						// 카드 업그레이드 비용 할인
	    DISCOUNT_HEADPHONE,						// 헤드폰 구매 할인
	    MISSION_EXP,							// 목표 달성 경험치 업
	    OFFERWALL								// OfferWall
    }
}
