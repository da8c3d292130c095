using UnityEngine;

// The device's language, as a language code of the texts ("en", "fr"...), or as its English name.
public static class LanguagePreferences
{
	public static string GetSystemLanguageName(bool englishName)
	{
		SystemLanguage language = Application.systemLanguage;
		if (englishName)
		{
			// The enum member name, e.g. "French".
			return language.ToString();
		}
		switch (language)
		{
			case SystemLanguage.French: return "fr";
			case SystemLanguage.German: return "de";
			case SystemLanguage.Spanish: return "es";
			case SystemLanguage.Italian: return "it";
			case SystemLanguage.Portuguese: return "pt";
			case SystemLanguage.Russian: return "ru";
			case SystemLanguage.Japanese: return "ja";
			case SystemLanguage.Korean: return "ko";
			// These codes must match the language keys of the texts file.
			case SystemLanguage.ChineseSimplified: return "zh-Hans";
			case SystemLanguage.ChineseTraditional: return "zh-Hant";
			case SystemLanguage.Polish: return "pl";
			// Every other language, unknown included, maps to English.
			default: return "en";
		}
	}
}
