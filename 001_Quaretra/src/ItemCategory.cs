namespace Quaretra
{
	/// <summary>
	/// アイテムカテゴリー
	/// </summary>
	public enum ItemCategory
	{
		/// <summary>
		/// None is -1, so CardInventoryExpand (0) is the default. Paid and free pairs alternate
		/// from 1 to 10, paid on odd values and free on even. Append new members at the end to keep
		/// these values stable.
		/// </summary>
		None = -1,
		CardInventoryExpand,
		PaidDiamond,
        FreeDiamond,
        PaidRhythmPoint,
        FreeRhythmPoint,
        PaidHeadphone,
        FreeHeadphone,
		PaidDalcomCoin,
		FreeDalcomCoin,
        PaidRuby,
        FreeRuby,
		NicknameChanger,
		ThemeChanger,
		PassTicket,
		CardPackNormal,
		CardPackPremium,
		CardPackSpecial,
	    CardPackC,
	    CardPackB,
        CardPackA,
        CardPackS,
        CardPackR,
		CardPackMaterial,
        SelectCard,
        SelectCardSelected,
        RandomBox,
	    CardPackDesign,
        Exp,
        Profile,
        CardPackRuby,                   //루비 구매 가능 패키지
        CardPackSign,                   //시간이 지나면 사용가능한 전용카드
        CardPackPrism                 // 한정 카드 출현 확률 증가
	}
}
