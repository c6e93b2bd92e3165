/// <summary>
/// 個別処理にif文を書くと後々掃除が面倒なので作っておく
/// </summary>
public static class URLUtility
{
  /// <summary>
  /// Marker pair that is checked for and stripped below.
  /// </summary>
  static string query = "bbq=e";
  public static bool ShouldOpenExternalBrowser(string str)
  {
    if(str.Contains(query)) return true;
    return false;
  }

  public static string GetNormalizedURL(string str)
  {
    // Strips the pair with its trailing & first: a?bbq=e&id=3 becomes a?id=3.
    var result0 = str.Replace(query + "&", string.Empty);
    var result1 = result0.Replace(query, string.Empty);
    return result1;
  }
}
