/*
 * Turns game-side Event and Flag enum values into the Japanese event names and profile keys sent
 * to the Repro SDK, through the private GetEventString and GetFlagString lookups. Track and its
 * variants send events; the Set methods write user-profile attributes. Every profile setter except
 * SetUserObjectId returns early while the static IsProfileValid is false, and only SetUserObjectId
 * changes it, so a non-negative object id must be set before any other attribute is recorded. The
 * single-argument Track ignores Event.None, which the day and difficulty helpers use for
 * out-of-range input.
 */
using UnityEngine;

public static class ReproControl
{
  /// <summary>
  /// The numbers only tag members; Repro receives the name from GetEventString, so a new member
  /// needs a case there or it maps to an empty string.
  /// </summary>
  public enum Event
  {
    //--------------------------------------------------------
    // First
    //--------------------------------------------------------

    // 初回_【完了】言語選択_OK
    FirstSelectLanguageOkFinished = 0,

    // 初回_【完了】利用規約_OK
    FirstEULAOkFinished = 1,

    // 初回_【完了】コンテンツDL_OK
    FirstDownloadOkFinished = 2,

    // 初回_【完了】アカウント選択_OK
    FirstSelectAccountOkFinished = 3,

    // 初回_【完了】ネームカード選択_確定_OK
    FirstSelectNameCardOkFinished = 4,

    // 初回_【完了】チュートリアル
    FirstTutorialFinished = 5,

    // 初回_【完了】タップタイミング設定
    FirstTapTimingFinished = 6,

    // 初回_【完了】ガチャ実施
    FirstGachaFinished = 7,

    // 初回_【完了】ログインボーナス1日目_OK
    FirstLoginBonus1stFinished = 8,

    //--------------------------------------------------------
    // Home
    //--------------------------------------------------------

    // ホーム_【移動】TOP画面表示
    SceneHome = 9,

    //--------------------------------------------------------
    // Login
    //--------------------------------------------------------

    // ログイン_【完了】カムバックログインボーナス1日目_OK
    ComebackBonus1stOkFinished = 10,

    // ログイン_【完了】カムバックログインボーナス2日目_OK
    ComebackBonus2ndOkFinished = 11,

    // ログイン_【完了】カムバックログインボーナス3日目_OK
    ComebackBonus3rdOkFinished = 12,

    // ログイン_【完了】カムバックログインボーナス4日目_OK
    ComebackBonus4thOkFinished = 13,

    // ログイン_【完了】カムバックログインボーナス5日目_OK
    ComebackBonus5thOkFinished = 14,

    // ログイン_【完了】カムバックログインボーナス6日目_OK
    ComebackBonus6thOkFinished = 15,

    // ログイン_【完了】カムバックログインボーナス7日目_OK
    ComebackBonus7thOkFinished = 16,

    //--------------------------------------------------------
    // MyRoom
    //--------------------------------------------------------

    // マイルーム_【移動】TOP画面表示
    SceneMyRoom = 17,

    //--------------------------------------------------------
    // Shop
    //--------------------------------------------------------

    // ショップ_【移動】TOP画面表示
    SceneShop = 18,

    // ショップ_【完了】ダイヤモンド購入
    ShopBuyDiamondFinished = 19,

    // ショップ_【完了】おすすめ購入(仮想通貨)
    ShopBuyRecommendedByVirtualCurrencyFinished = 20,

    // ショップ_【完了】おすすめ購入(アプリ内課金)
    ShopBuyRecommendedByInAppPurchaseFinished = 21,

    // ショップ_【完了】リズムポイント購入
    ShopBuyRhythmPointFinished = 22,

    // ショップ_【完了】カードパック購入
    ShopBuyCardPackFinished = 23,

    // ショップ_【完了】ヘッドフォン購入
    ShopBuyHeadphoneFinished = 24,

    // ショップ_【完了】エメラルド使用
    ShopUseEmeraldFinised = 25,

    // ショップ_【完了】ポップアップストア購入
    ShopBuyInPopupStoreFinished = 26,

    // ショップ_【完了】カムバックストア購入
    ShopBuyInComebackStoreFinished = 27,

    //--------------------------------------------------------
    // Inventory
    //--------------------------------------------------------

    // インベントリ_【移動】TOP画面表示
    SceneInventory = 28,

    // インベントリ_【完了】Auto Equip
    InventoryAutoEquipFinished = 29,

    // インベントリ_【完了】GradeUP_OK
    InventoryGradeUpOkFinished = 30,

    // インベントリ_【完了】Card Sell_OK
    InventoryCardSellOkFinished = 31,

    // インベントリ_【完了】Power Up_OK
    InventoryPowerUpOkFinished = 32,

    //--------------------------------------------------------
    // Mission
    //--------------------------------------------------------

    // ミッション_【完了】報酬獲得経験_OK
    MissionGetRewardOkFinished = 33,

    //--------------------------------------------------------
    // Message
    //--------------------------------------------------------

    // メッセージ_【完了】報酬獲得経験_OK
    MessageGetRewardOkFinished = 34,

    //--------------------------------------------------------
    // Movie Reward
    //--------------------------------------------------------

    // 動画リワード_【完了】ホーム画面獲得_OK
    AdMovieHomeGetRewardOkFinished = 35,

    // 動画リワード_【完了】メッセージ画面獲得_OK
    AdMovieMessageGetRewardOkFinished = 36,

    //--------------------------------------------------------
    // Ready
    //--------------------------------------------------------

    // Ready_【移動】TOP画面表示
    SceneReady = 37,

    // Ready_【完了】Easyプレイ
    MusicEasyPlayFinished = 38,

    // Ready_【完了】Easyクリア
    MusicEasyClearFinished = 39,

    // Ready_【完了】Normalプレイ
    MusicNormalPlayFinished = 40,

    // Ready_【完了】Normalクリア
    MusicNormalClearFinished = 41,

    // Ready_【完了】Hardプレイ
    MusicHardPlayFinished = 42,

    // Ready_【完了】Hardクリア
    MusicHardClearFinished = 43,

    //--------------------------------------------------------
    // test
    //--------------------------------------------------------
    // テスト
    Test = 44,

    //--------------------------------------------------------
    // empty
    //--------------------------------------------------------

    // なし・イベントがない無作法な挙動指定がきた際に発行する・定数型は数値であると良いって書いてあったから数値で
    // これは "" 空にすべきかが今のところわからないから未定。解析用サーバが文字列返ったらやばいかもしれないから一旦数値にしている
    None = 45

    //--------------------------------------------------------
    // END
    //--------------------------------------------------------
  }

  // ユーザープロフィールのうち、true/false
  public enum Flag
  {
    // マイルームアチーブメント_報酬受取経験
    MyRoomAchievementGetReward = 0,

    // ショップ_ダイヤモンド購入経験
    ShopBuyDiamond = 1,

    // ショップ_おすすめ購入経験
    ShopBuyRecommended = 2,

    // ショップ_リズムポイント購入経験
    ShopBuyRhythmPoint = 3,

    // ショップ_カードパック購入経験
    ShopBuyCardPack = 4,

    // ショップ_ヘッドフォン購入経験
    ShopBuyHeadphone = 5,

    // ショップ_エメラルド使用経験
    ShopUseEmerald = 6,

    // ポップアップストア購入経験
    ShopBuyInPopupStore = 7,

    // カムバックストア購入経験
    ShopBuyInComebackStore = 8,

    // インベントリ_Auto Equip使用経験
    InventoryAutoEquip = 9,

    // インベントリ_GradeUP経験
    InventoryGradeUp = 10,

    // インベントリ_Card Sell経験
    InventoryCardSell = 11,

    // インベントリ_Card Power Up経験
    InventoryCardPowerUp = 12,

    // ミッション_報酬獲得経験
    MissionGetReward = 13,

    // メッセージ_報酬獲得経験
    MessageGetReward = 14,

    // 動画リワード_ホーム_報酬獲得経験
    AdMovieHomeGetReward = 15,

    // 動画リワード_メッセージ_報酬獲得経験
    AdMovieMessageGetReward = 16,

    //--------------------------------------------------------
    // empty
    //--------------------------------------------------------

    // なし・イベントがない無作法な挙動指定がきた際に発行する・定数型は数値であると良いって書いてあったから数値で
    // これは "" 空にすべきかが今のところわからないから未定。解析用サーバが文字列返ったらやばいかもしれないから一旦数値にしている
    None = 17

    //--------------------------------------------------------
    // END
    //--------------------------------------------------------
  }

  /// <summary>
  /// Track the specified e.
  /// </summary>
  /// <param name="e">E.</param>
  public static void Track(Event e)
  {
    // 個別処理が必要な場面があるならこっちの行で書いちゃう
    if(e == Event.None) return;

    // TrackComebackLoginBonus, TrackPlay and TrackClear all end here, so the None check above
    // covers their out-of-range cases; Repro gets the Japanese name, not the enum number.
    Repro.Track(GetEventString(e));
  }

  // カムバック回数は複数回発生するから専用処理が必要
  public static void TrackComebackLoginBonus(int day)
  {
    // Starts as None so any day not matched below is filtered out by Track.
    var e = Event.None;
    // Days 1 to 7 select the matching comeback event; any other day, such as 0, 8 or a negative
    // number, falls to None.
    switch(day)
    {
      case 1:
      e = Event.ComebackBonus1stOkFinished;
      break;
      case 2:
      e = Event.ComebackBonus2ndOkFinished;
      break;
      case 3:
      e = Event.ComebackBonus3rdOkFinished;
      break;
      case 4:
      e = Event.ComebackBonus4thOkFinished;
      break;
      case 5:
      e = Event.ComebackBonus5thOkFinished;
      break;
      case 6:
      e = Event.ComebackBonus6thOkFinished;
      break;
      case 7:
      e = Event.ComebackBonus7thOkFinished;
      break;
      default:
      e = Event.None;
      break;
    }

    // Day 3 sends the third-day event; day 9 reaches Track as None and nothing is sent.
    Track(e);
  }

  /// <summary>
  /// Tracks the purchase.
  /// </summary>
  /// <param name="e">E.</param>
  /// <param name="sku">Sku.</param>
  /// <param name="value">Value.</param>
  /// <param name="currency">Currency.</param>
  /// <param name="contentName">Content name.</param>
  /// <param name="contentCategory">Content category.</param>
  /// <param name="number">Number.</param>
  public static void TrackPurchase(Event e, string sku, double value, string currency, string contentName, string contentCategory, int number = 1)
  {
    // Content name, category and item count (default 1) each go into their own purchase property
    // field.
    var properties = new PurchaseProperties();
    properties.SetContentName(contentName);
    properties.SetContentCategory(contentCategory);
    properties.SetNumItems(number);
    // Only the sku is serialized into the extras, so they hold a single JSON string value rather
    // than an object, e.g. sku abc is stored as "abc" with quotes.
    properties.SetExtras(MiniJson.Serialize(sku));

    // This path has no Event.None check, so callers must pass a mapped event; value and currency
    // are forwarded unchanged.
    Repro.TrackPurchase(GetEventString(e), value, currency, properties);
  }

  /// <summary>
  /// Sends the event with a JSON properties payload built from the four payment values, without the
  /// None check done by the single-argument Track.
  /// </summary>
  public static void Track(Event e, short code, long paymentType, double price, string analyticsData)
  {
    var recommentVirtualCurrencyExtra = new ReccomentVirtualCurrencyExtra();
    // Values are copied in unchanged; code and paymentType keep their short and long widths until
    // serialized.
    recommentVirtualCurrencyExtra.code = code;
    recommentVirtualCurrencyExtra.paymentType = paymentType;
    recommentVirtualCurrencyExtra.price = price;
    recommentVirtualCurrencyExtra.analyticsData = analyticsData;
    // The event name still comes from GetEventString, so e must be one of the mapped members for
    // the event to be named.
    Repro.TrackWithProperties(GetEventString(e), MiniJson.Serialize(recommentVirtualCurrencyExtra));
  }
  /// <summary>
  /// Carries the four values so they can be serialized together as one properties payload for the
  /// overload above.
  /// </summary>
  private struct ReccomentVirtualCurrencyExtra
  {
    public short code;
    public long paymentType;
    public double price;
    public string analyticsData;
  }

  /// <summary>
  /// Tracks the play.
  /// </summary>
  /// <param name="d">D.</param>
  public static void TrackPlay(Quaretra.Difficult d)
  {
    var e = Event.None;
    // EASY, NORMAL and HARD pick the three play events; any other Difficult value stays None, so
    // Track sends nothing.
    switch(d)
    {
      case Quaretra.Difficult.EASY:
      e = Event.MusicEasyPlayFinished;
      break;
      case Quaretra.Difficult.NORMAL:
      e = Event.MusicNormalPlayFinished;
      break;
      case Quaretra.Difficult.HARD:
      e = Event.MusicHardPlayFinished;
      break;
      default:
      e = Event.None;
      break;
    }

    // Each call sends the event again; repeated plays are not deduplicated here.
    Track(e);
  }

  /// <summary>
  /// Tracks the clear.
  /// </summary>
  /// <param name="d">D.</param>
  public static void TrackClear(Quaretra.Difficult d)
  {
    var e = Event.None;
    // Same mapping as TrackPlay but to the clear events; a Difficult value outside the three cases
    // sends nothing.
    switch(d)
    {
      case Quaretra.Difficult.EASY:
      e = Event.MusicEasyClearFinished;
      break;
      case Quaretra.Difficult.NORMAL:
      e = Event.MusicNormalClearFinished;
      break;
      case Quaretra.Difficult.HARD:
      e = Event.MusicHardClearFinished;
      break;
      default:
      e = Event.None;
      break;
    }

    // Like TrackPlay, every call sends a new clear event.
    Track(e);
  }

  /// <summary>
  /// SdkInit forwards each Adjust attribution change here. Each non-empty argument overwrites its
  /// own attribute; null or empty ones are skipped, so a partial attribution keeps earlier values
  /// for the missing fields.
  /// </summary>
  public static void SetAdSDKParameter(string network, string campaign, string adgroup, string creative)
  {
    // Attribution arriving before SetUserObjectId accepts an id is dropped here, not queued for
    // later.
    if(!IsProfileValid) return;

    // [Adjust/AppsFlyer]Network ( networkName )
    if(!string.IsNullOrEmpty(network))
      Repro.SetStringUserProfile("[Adjust/AppsFlyer]Network", network);

    // [Adjust/AppsFlyer]Campaign ( campaignName )
    if(!string.IsNullOrEmpty(campaign))
      Repro.SetStringUserProfile("[Adjust/AppsFlyer]Campaign", campaign);

    // [Adjust/AppsFlyer]Adgroup ( adgroupName )
    if(!string.IsNullOrEmpty(adgroup))
      Repro.SetStringUserProfile("[Adjust/AppsFlyer]Adgroup", adgroup);

    // [Adjust/AppsFlyer]Creative ( creativeName )
    if(!string.IsNullOrEmpty(creative))
      Repro.SetStringUserProfile("[Adjust/AppsFlyer]Creative", creative);
  }

  /// <summary>
  /// Writes two fixed attribute values; it reads no device state.
  /// </summary>
  public static void SetOSParameter()
  {
    // Skipped entirely while the gate is closed, so it has to run again after SetUserObjectId if
    // it ran too early.
    if(!IsProfileValid) return;

    var osName = string.Empty;
    // The OS attribute always carries the literal Android; the empty start value never reaches
    // Repro.
    osName = "Android";
    Repro.SetStringUserProfile("[属性]OS", osName);

    // プッシュ通知の許諾状態はFCMのIDが先にくることが保障されてないとできない・してないから "on" とするしかない
    Repro.SetStringUserProfile("[属性]プッシュ通知許諾状態(アプリ側)", "on");
  }

  /// <summary>
  /// The only place IsProfileValid changes: a negative id disables every other profile setter and
  /// returns before touching Repro; zero or above enables them.
  /// </summary>
  public static void SetUserObjectId(long id)
  {
    // Negative ids are rejected: -1 sets the gate false, so even a previously valid profile stops
    // receiving attributes.
    if(id < 0)
    {
      IsProfileValid = false;
      return;
    }
    // Zero passes, so id 0 enables profile writes and gets control-group flag 0.
    IsProfileValid = true;

    // ObjectIDは何をどう登録したところでユーザー属性に使えないDXの仕様だからIDを取るしかない
    Repro.SetUserID(id.ToString());

    // コントロールグループフラグ = objectId & 1
    var value = id & 1;
    // The lowest bit of the id splits users in two: 42 gives 0, 43 gives 1; the int cast cannot
    // overflow because the result is only 0 or 1.
    Repro.SetIntUserProfile("[属性]コントロールグループフラグ", (int)value);
  }

  /// <summary>
  /// Unlike the language and profile setters, this passes null or empty names through to Repro.
  /// </summary>
  public static void SetUserName(string name)
  {
    if(!IsProfileValid) return;

    Repro.SetStringUserProfile("[属性]プレイヤー情報_ユーザー名", name);
  }

  public static void SetUserLanguage(string language)
  {
    if(!IsProfileValid) return;
    // Empty input is ignored so a previously stored language is kept.
    if(string.IsNullOrEmpty(language)) return;

    // Language is stored as a free string; no format is checked.
    Repro.SetStringUserProfile("[属性]プレイヤー情報_プレイヤー言語設定", language);
  }

  public static void SetUserInfoProfile(string profile)
  {
    if(!IsProfileValid) return;
    // Empty text is skipped, leaving any earlier profile value in place.
    if(string.IsNullOrEmpty(profile)) return;

    Repro.SetStringUserProfile("[属性]プレイヤー情報_プロフィール設定", profile);
  }

  /// <summary>
  /// The count is sent as given, with no range check.
  /// </summary>
  public static void SetUserCardAlbum(int c)
  {
    if(!IsProfileValid) return;

    Repro.SetIntUserProfile("[属性]マイルーム_カードアルバム", c);
  }

  public static void SetUserProfileFlag(Flag flag, bool value)
  {
    // Like the other setters, writes nothing before SetUserObjectId has accepted an id.
    if(!IsProfileValid) return;

    // Flag.None and unmapped values yield an empty key, and the check below then writes nothing.
    var str = GetFlagString(flag);

    // Stored as a string attribute: true sends 有 (present), false sends 無 (absent).
    if(!string.IsNullOrEmpty(str))
      Repro.SetStringUserProfile(str, value ? "有" : "無");
  }

  // 専用処理の実装
  // 仕様書にまだない内容だ
  public static void SetWeeklyRanking(Quaretra.Network.Model.Entity.LeagueWeeklyClass league)
  {
    // A closed gate returns before the class name is even computed.
    if(!IsProfileValid) return;

    var className = string.Empty;
    // The fifteen known classes map to a tier name with a step from 1 to 3.
    switch(league)
    {
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_BRONZE_1:
        className = "ブロンズ1";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_BRONZE_2:
        className = "ブロンズ2";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_BRONZE_3:
        className = "ブロンズ3";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_SILVER_1:
        className = "シルバー1";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_SILVER_2:
        className = "シルバー2";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_SILVER_3:
        className = "シルバー3";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_GOLD_1:
        className = "ゴールド1";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_GOLD_2:
        className = "ゴールド2";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_GOLD_3:
        className = "ゴールド3";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_PLATINUM_1:
        className = "プラチナ1";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_PLATINUM_2:
        className = "プラチナ2";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_PLATINUM_3:
        className = "プラチナ3";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_MASTER_1:
        className = "マスター1";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_MASTER_2:
        className = "マスター2";
        break;
      case Quaretra.Network.Model.Entity.LeagueWeeklyClass.CLASS_MASTER_3:
        className = "マスター3";
        break;
      default:
        // Unknown classes become 不明 plus the enum's integer value, e.g. 99 sends 不明99, so they
        // remain distinguishable in the attribute.
        className = "不明" + (int)league;
        break;
    }

    // className is set on every path, so an attribute is written whenever the profile gate is
    // open.
    Repro.SetStringUserProfile("[属性]Weeklyランキング", className);
  }

  #region internalprivatemethods

  /// <summary>
  /// The returned names are what Repro records; the enum numbers never reach it through this
  /// method, and Event.None maps to an empty string.
  /// </summary>
  static private string GetEventString(Event e)
  {
    // One case per declared member, grouped by screen like the enum; the result is only forwarded,
    // never compared in this class.
    switch(e)
    {
      //--------------------------------------------------------
      // First
      //--------------------------------------------------------
      case Event.FirstSelectLanguageOkFinished: return "初回_【完了】言語選択_OK";
      case Event.FirstEULAOkFinished: return "初回_【完了】利用規約_OK";
      case Event.FirstDownloadOkFinished: return "初回_【完了】コンテンツDL_OK";
      case Event.FirstSelectAccountOkFinished: return "初回_【完了】アカウント選択_OK";
      case Event.FirstSelectNameCardOkFinished: return "初回_【完了】ネームカード選択_確定_OK";
      case Event.FirstTutorialFinished: return "初回_【完了】チュートリアル";
      case Event.FirstTapTimingFinished: return "初回_【完了】タップタイミング設定";
      case Event.FirstGachaFinished: return "初回_【完了】ガチャ実施";
      case Event.FirstLoginBonus1stFinished: return "初回_【完了】ログインボーナス1日目_OK";
      //--------------------------------------------------------
      // Home
      //--------------------------------------------------------
      case Event.SceneHome: return "ホーム_【移動】TOP画面表示";
      //--------------------------------------------------------
      // Login
      //--------------------------------------------------------
      case Event.ComebackBonus1stOkFinished: return "ログイン_【完了】カムバックログインボーナス1日目_OK";
      case Event.ComebackBonus2ndOkFinished: return "ログイン_【完了】カムバックログインボーナス2日目_OK";
      case Event.ComebackBonus3rdOkFinished: return "ログイン_【完了】カムバックログインボーナス3日目_OK";
      case Event.ComebackBonus4thOkFinished: return "ログイン_【完了】カムバックログインボーナス4日目_OK";
      case Event.ComebackBonus5thOkFinished: return "ログイン_【完了】カムバックログインボーナス5日目_OK";
      case Event.ComebackBonus6thOkFinished: return "ログイン_【完了】カムバックログインボーナス6日目_OK";
      case Event.ComebackBonus7thOkFinished: return "ログイン_【完了】カムバックログインボーナス7日目_OK";
      //--------------------------------------------------------
      // MyRoom
      //--------------------------------------------------------
      case Event.SceneMyRoom: return "マイルーム_【移動】TOP画面表示";
      //--------------------------------------------------------
      // Shop
      //--------------------------------------------------------
      case Event.SceneShop: return "ショップ_【移動】TOP画面表示";
      case Event.ShopBuyDiamondFinished: return "ショップ_【完了】ダイヤモンド購入";
      case Event.ShopBuyRecommendedByVirtualCurrencyFinished: return "ショップ_【完了】おすすめ購入(仮想通貨)";
      case Event.ShopBuyRecommendedByInAppPurchaseFinished: return "ショップ_【完了】おすすめ購入(アプリ内課金)";
      case Event.ShopBuyRhythmPointFinished: return "ショップ_【完了】リズムポイント購入";
      case Event.ShopBuyCardPackFinished: return "ショップ_【完了】カードパック購入";
      case Event.ShopBuyHeadphoneFinished: return "ショップ_【完了】ヘッドフォン購入";
      case Event.ShopUseEmeraldFinised: return "ショップ_【完了】エメラルド使用";
      case Event.ShopBuyInPopupStoreFinished: return "ショップ_【完了】ポップアップストア購入";
      case Event.ShopBuyInComebackStoreFinished: return "ショップ_【完了】カムバックストア購入";
      //--------------------------------------------------------
      // Inventory
      //--------------------------------------------------------
      case Event.SceneInventory: return "インベントリ_【移動】TOP画面表示";
      case Event.InventoryAutoEquipFinished: return "インベントリ_【完了】Auto Equip";
      case Event.InventoryGradeUpOkFinished: return "インベントリ_【完了】GradeUP_OK";
      case Event.InventoryCardSellOkFinished: return "インベントリ_【完了】Card Sell_OK";
      case Event.InventoryPowerUpOkFinished: return "インベントリ_【完了】Power Up_OK";
      //--------------------------------------------------------
      // Mission
      //--------------------------------------------------------
      case Event.MissionGetRewardOkFinished: return "ミッション_【完了】報酬獲得経験_OK";
      //--------------------------------------------------------
      // Message
      //--------------------------------------------------------
      case Event.MessageGetRewardOkFinished: return "メッセージ_【完了】報酬獲得経験_OK";
      //--------------------------------------------------------
      // Movie Reward
      //--------------------------------------------------------
      case Event.AdMovieHomeGetRewardOkFinished: return "動画リワード_【完了】ホーム画面獲得_OK";
      case Event.AdMovieMessageGetRewardOkFinished: return "動画リワード_【完了】メッセージ画面獲得_OK";
      //--------------------------------------------------------
      // Ready
      //--------------------------------------------------------
      case Event.SceneReady: return "Ready_【移動】TOP画面表示";
      case Event.MusicEasyPlayFinished: return "Ready_【完了】Easyプレイ";
      case Event.MusicEasyClearFinished: return "Ready_【完了】Easyクリア";
      case Event.MusicNormalPlayFinished: return "Ready_【完了】Normalプレイ";
      case Event.MusicNormalClearFinished: return "Ready_【完了】Normalクリア";
      case Event.MusicHardPlayFinished: return "Ready_【完了】Hardプレイ";
      case Event.MusicHardClearFinished: return "Ready_【完了】Hardクリア";
      //--------------------------------------------------------
      // test
      //--------------------------------------------------------
      case Event.Test: return "テスト";

      //--------------------------------------------------------
      // empty
      //--------------------------------------------------------
      case Event.None: return string.Empty;
    }

    // Reached only by values with no case above, such as (Event)99 produced by a cast.
    return string.Empty;
  }

  /// <summary>
  /// Keys use the [属性] prefix like the attribute keys in the setters above; SetUserProfileFlag
  /// writes nothing when this returns empty.
  /// </summary>
  static private string GetFlagString(Flag e)
  {
    // Every declared Flag has a case; among them only None returns empty.
    switch(e)
    {
      case Flag.MyRoomAchievementGetReward: return "[属性]マイルームアチーブメント_報酬受取経験";
      case Flag.ShopBuyDiamond: return "[属性]ショップ_ダイヤモンド購入経験";
      case Flag.ShopBuyRecommended: return "[属性]ショップ_おすすめ購入経験";
      case Flag.ShopBuyRhythmPoint: return "[属性]ショップ_リズムポイント購入経験";
      case Flag.ShopBuyCardPack: return "[属性]ショップ_カードパック購入経験";
      case Flag.ShopBuyHeadphone: return "[属性]ショップ_ヘッドフォン購入経験";
      case Flag.ShopUseEmerald: return "[属性]ショップ_エメラルド使用経験";
      case Flag.ShopBuyInPopupStore: return "[属性]ポップアップストア購入経験";
      case Flag.ShopBuyInComebackStore: return "[属性]カムバックストア購入経験";
      case Flag.InventoryAutoEquip: return "[属性]インベントリ_Auto Equip使用経験";
      case Flag.InventoryGradeUp: return "[属性]インベントリ_GradeUP経験";
      case Flag.InventoryCardSell: return "[属性]インベントリ_Card Sell経験";
      case Flag.InventoryCardPowerUp: return "[属性]インベントリ_Card Power Up経験";
      case Flag.MissionGetReward: return "[属性]ミッション_報酬獲得経験";
      case Flag.MessageGetReward: return "[属性]メッセージ_報酬獲得経験";
      case Flag.AdMovieHomeGetReward: return "[属性]動画リワード_ホーム_報酬獲得経験";
      case Flag.AdMovieMessageGetReward: return "[属性]動画リワード_メッセージ_報酬獲得経験";
      //--------------------------------------------------------
      // empty
      //--------------------------------------------------------
      case Flag.None: return string.Empty;
    }

    // Fallback for values outside the declared members, such as a cast integer.
    return string.Empty;
  }

  #endregion

  #region internalprivatevariables

  /// <summary>
  /// Starts false, so profile setters do nothing until SetUserObjectId runs with a non-negative id;
  /// being static, it keeps its value until the next such call.
  /// </summary>
  static bool IsProfileValid = false;

  #endregion
}
