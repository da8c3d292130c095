/*
 * SetLanguage records a player's choice under the "Language" pref and switches the service's
 * language only when it differs. ApplyMatchLanguage takes the saved choice if it is still
 * available, else the device's language code, and applies it only when texts exist for it, without
 * saving it as a choice.
 */
using System.Collections.Generic;
using UnityEngine;

// Chooses the language of the texts: the player's choice (kept in PlayerPrefs), else the device's language when there are texts for it.
public class LanguageManagerBase : LocalizationService
{
	private const string LanguageKey = "Language";

	public virtual List<string> GetAvailableLanguages()
	{
		return GetLoadedLanguages();
	}

	public virtual List<string> GetLanguageChoices() { return GetAvailableLanguages(); }
	public virtual List<string> GetLanguageList() { return GetAvailableLanguages(); }
	public virtual List<string> GetLanguageNames() { return GetAvailableLanguages(); }
	public virtual List<string> GetLanguageOptions() { return GetAvailableLanguages(); }

	public string GetCurrentLanguage()
	{
		return GetLanguageCode();
	}

	public virtual void SetLanguage(string language, bool userChoice = true)
	{
		if (userChoice)
		{
			PlayerPrefs.SetString(LanguageKey, language);
		}
		// The current language falls back to defaultLanguage, so setting the default first does
		// not call the change listeners.
		if (language != GetCurrentLanguage())
		{
			Debug.LogFormat("{0} > language {1}", name, language);
			ChangeLanguage(language);
		}
	}

	// Applies the language at start.
	public void ApplyMatchLanguage()
	{
		List<string> languages = GetAvailableLanguages();
		string language = PlayerPrefs.GetString(LanguageKey, null);
		if (string.IsNullOrEmpty(language) || !languages.Contains(language))
		{
			// E.g. a French device with no saved choice gives "fr"; if the texts have no "fr",
			// nothing is applied and defaultLanguage stays.
			language = LanguagePreferences.GetSystemLanguageName(false);
		}
		if (languages.Contains(language))
		{
			SetLanguage(language, false);
		}
	}

	public void ApplyAdLanguage() { ApplyMatchLanguage(); }
}
