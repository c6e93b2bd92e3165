/*
 * Maps the engine's system language to the game's Language value, and a numeric code to a display
 * label.
 */
namespace Quaretra
{     
    //【설명】
    //스크립팅에 사용하는 언어 유티릴티들 모음입니다.

    // 유니티엔진의 언어를 코드화.
    public static class LanguageConvert
    {
        /// <summary>
        /// Only Korean and Traditional Chinese are mapped explicitly; Traditional Chinese yields
        /// English, and every other system language falls back to Korean.
        /// </summary>
        public static Language ConvertLanguage(UnityEngine.SystemLanguage systemLanguage)
        {
            Language language = Language.Korean;
            switch (systemLanguage)
            {
            case UnityEngine.SystemLanguage.Korean:
                language = Language.Korean;
                break;
            case UnityEngine.SystemLanguage.ChineseTraditional:
                language = Language.English;
                break;
            default:
                language = Language.Korean;
                break;
            }

            return language;
        }
        public static string GetLanguageStringJPVersion(int code)
        {
            switch (code)
            {
            case 0:
                return "日本語";
            case 1:
                return "繁体字";

            // Codes other than 0 and 1 return their decimal digits, so 5 gives "5".
            default: return code.ToString();
            }
        }
    }
}
