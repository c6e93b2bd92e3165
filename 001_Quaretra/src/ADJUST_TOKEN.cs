/// <summary>
/// Lists tracked milestone tokens: app launch, nickname, logins, clears, league tiers, ad views and
/// revenue, with NONE as zero.
/// </summary>
public enum ADJUST_TOKEN
{
    NONE = 0,
    APP_LAUNCH,
    NICKNAME,
    LOGIN_MEMBERSHIP,
    LOGIN_SNS,
    INGAME_CLEAR,
    LEAGUE_BRONZE1,
    LEAGUE_BRONZE2,
    LEAGUE_BRONZE3,
    LEAGUE_SILVER1,
    LEAGUE_SILVER2,
    LEAGUE_SILVER3,
    LEAGUE_GOLD1,
    LEAGUE_GOLD2,
    LEAGUE_GOLD3,
    LEAGUE_PLATINUM,
    LEAGUE_MASTER,
    AD_REWARDVIDEO,
    AD_OFFERWALL,
    INGAME_REVENUE,
    PU
}
