/*
 * Chooses the built-in language, stores it in PlayerPrefs under "language", and resolves numeric
 * text codes to strings from locale storage. Open fills AllowList from the given text and picks a
 * starting language only when the stored one is None. It then sets the culture and minute offset
 * for the current language. The GetString and TryParseString overloads read LocaleData rows
 * directly. When given a LocaleType, they go through a PopupLocaleData row whose fields are
 * themselves codes. Any miss yields an empty string.
 */
using System;
using System.Collections.Generic;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using UnityEngine;

namespace Quaretra{
public static class LocaleControl{
	public static System.Globalization.CultureInfo CurrentCultureInfo{ get; private set; }
	public static int TimeDifferenceMinutesFromJST{ get; private set; }

	public static bool IsOpened{ get; private set; }
	public static List<Language> AllowList{ get; private set; }

	public static readonly string InfoTag = "=LC=:";

	public static void Open(string allowLanguage){
		Close();
		IsOpened = true;

		AllowList = new List<Language>();
		var languageList = Enum.GetValues(typeof(Language));
		foreach(Language item in languageList){
			// GetHashCode on an enum value gives its underlying integer, and the match is a
			// substring test, so a code of 1 also matches text such as "12". allowLanguage must
			// not be null.
			var code = item.GetHashCode();
			if(allowLanguage.Contains(code.ToString())){
				AllowList.Add(item);
			}
		}
		// An empty result falls back to Korean and English.
		if(AllowList.Count == 0){
			AllowList.Add(Language.Korean);
			AllowList.Add(Language.English);
		}

		var builtinLanguage = LanguageBuiltInType;
		// A starting language is picked from the system language only when the stored value maps
		// to Language.None. A pick that is not in AllowList becomes Korean.
		if(builtinLanguage == Language.None){
			switch(Application.systemLanguage){
			case SystemLanguage.Japanese          : builtinLanguage = Language.Korean; break;
			case SystemLanguage.ChineseTraditional: builtinLanguage = Language.English; break;
			default                               : builtinLanguage = Language.Korean; break;
			}
			if(AllowList.Contains(builtinLanguage)){
				LanguageBuiltInType = builtinLanguage;
			}
			else{
				LanguageBuiltInType = Language.Korean;
			}
		}
		// This call is needed in both cases: when a stored language exists, the setter above never
		// runs, so this sets the culture and offset.
		SetLanguageParameter(LanguageBuiltInType);
	}

	private static void SetLanguageParameter(Language lang){
		// Any language other than English gets the same settings as Korean.
		switch(lang){
		default       : CurrentCultureInfo = new System.Globalization.CultureInfo("ja-jp");
						TimeDifferenceMinutesFromJST = 0 ;
						break;
		case Language.Korean  : CurrentCultureInfo = new System.Globalization.CultureInfo("ja-jp");
						TimeDifferenceMinutesFromJST = 0 ;
						break;
		case Language.English : CurrentCultureInfo = new System.Globalization.CultureInfo("zh-tw");
						TimeDifferenceMinutesFromJST = -60 ;
						break;
		}
	}

	public static void Close(){
		if(IsOpened){
			IsOpened = false;
			AllowList = null;
		}
	}

	public static short LanguageCode{ // 빌트인언어값
		get{
			// Returns -1 when nothing has been stored.
			return (short)PlayerPrefs.GetInt("language", -1);
		}
		set{
			// Setting the code also updates the culture and offset immediately.
			PlayerPrefs.SetInt("language", value);
			SetLanguageParameter((Language)value);
		}
	}
	public static Language LanguageBuiltInType{ // 빌트인언어타입
		get{
			return (Language)LanguageCode;
		}
		set{
			LanguageCode = (short)value;
		}
	}
	public static string TryParseString(string codeString){
		return TryParseString(codeString, LanguageBuiltInType);
	}
	public static string TryParseString(string codeString, Language language){
		int code;
		// Non-numeric or null text gives an empty string.
		if(int.TryParse(codeString, out code)){
			return GetString(code, language);
		}
		return string.Empty;
	}

	public static string GetString(long code){
		return GetString(code, LanguageBuiltInType);
	}
	public static string GetString(long code, System.TimeSpan time){
		string format = GetString(code);
		// Placeholders {0} to {3} take days, hours, minutes and seconds; for example, "{0}d {1}h"
		// with 1 day 2 hours gives "1d 2h".
		return string.Format(format, time.Days, time.Hours, time.Minutes, time.Seconds);
	}
	public static string GetString(long code, Language language){
		if(Storage<long, LocaleData>.IsOpened){
			var model = Storage<long, LocaleData>.Find(code);
			if(model != null){
				// English reads enUS; every other language reads koKR.
				switch(language){
				default               : return model.koKR;
				case Language.English : return model.enUS;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Under C# overload rules, a call with just a code string binds to the one-argument overload
	/// above, because that overload needs no optional arguments.
	/// </summary>
	public static string TryParseString(string codeString, LocaleType type=LocaleType.None, int index=0){
		return TryParseString(codeString, LanguageBuiltInType, type, index);
	}
	public static string TryParseString(string codeString, Language language, LocaleType type=LocaleType.None, int index=0){
		if(LocaleType.None == type){
			return TryParseString(codeString, language);
		}
		int code;
		if(int.TryParse(codeString, out code)){
			return GetString(code, language, type, index);
		}
		return string.Empty;
	}
	public static string GetString(long code, LocaleType type=LocaleType.None, int index=0){
		return GetString(code, LanguageBuiltInType, type, index);
	}
	public static string GetString(long code, Language language, LocaleType type=LocaleType.None, int index=0){
		// With LocaleType.None this is the plain LocaleData lookup.
		if(LocaleType.None == type){
			return GetString(code, language);
		}
		if(Storage<long, PopupLocaleData>.IsOpened){
			var model = Storage<long, PopupLocaleData>.Find(code);
			if(model != null){
				// Icon and Title hold codes that are looked up again as LocaleData. Message and
				// Button pick one code by index.
				if(type == LocaleType.Icon){
					return GetString(model.icon, language);
				}
				else if(type == LocaleType.Title){
					return GetString(model.title, language);
				}
				else if(type == LocaleType.Message){
					// A null or empty array, or an index outside it, gives an empty string.
					if(model.msgs != null && 0 < model.msgs.Length && 0 <= index && index < model.msgs.Length){
						return GetString(model.msgs[index], language);
					}
				}
				else if(type == LocaleType.Button){
					if(model.btns != null && 0 < model.btns.Length && 0 <= index && index < model.btns.Length){
						return GetString(model.btns[index], language);
					}
				}
			}
		}
		return string.Empty;
	}
	public static bool IsOpenLanguage(Language language){
		// AllowList is null before Open and after Close, so Open must have run first.
		if(AllowList.Contains(language)){ return true; }
		return false;
	}
} // LocaleControl { .. }
} // Quaretra namespace
