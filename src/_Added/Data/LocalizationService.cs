/*
 * Loads the nested text table from JSON on the first lookup (EnsureTexts) or when
 * UpdateLocalizationData is called, and serves lookups by language, category and key. Each lookup
 * tries the current language, then defaultLanguage, and Translate falls back to the key itself.
 * ChangeLanguage, called by subclasses, swaps the current language and calls the registered
 * listeners so shown texts can refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

// The game's texts: language -> category -> key -> text, read from the JSON file at textsPath ({"en": {"Common": {"Ok": "OK"}}}).
public class LocalizationService : MonoBehaviour
{
	/// <summary>
	/// Set by the constructor, so GetInstance returns the last constructed service.
	/// </summary>
	private static LocalizationService instance;

	[SerializeField]
	protected string textsPath;

	[SerializeField]
	protected string defaultLanguage = "en";

	/// <summary>
	/// Null until first loaded; after that it is never null, only empty when no file was read.
	/// </summary>
	private Dictionary<string, Dictionary<string, Dictionary<string, string>>> texts;

	private string currentLanguage;

	private event Action languageChanged;

	public LocalizationService()
	{
		instance = this;
	}

	public static LocalizationService GetInstance()
	{
		return instance;
	}

	public void UpdateLocalizationData()
	{
		// Reset before the checks, so a missing file leaves an empty table rather than older
		// texts, and EnsureTexts does not try again on each lookup.
		texts = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
		if (string.IsNullOrEmpty(textsPath) || !File.Exists(textsPath))
		{
			Debug.LogWarningFormat("{0} > no texts file at {1}", name, textsPath);
			return;
		}
		texts = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>(File.ReadAllText(textsPath))
			?? new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
	}

	protected List<string> GetLoadedLanguages()
	{
		EnsureTexts();
		// A copy of the keys, so callers can change the list without touching texts.
		return new List<string>(texts.Keys);
	}

	private void EnsureTexts()
	{
		if (texts == null)
		{
			UpdateLocalizationData();
		}
	}

	public string GetLanguageCode()
	{
		return string.IsNullOrEmpty(currentLanguage) ? defaultLanguage : currentLanguage;
	}

	protected void ChangeLanguage(string language)
	{
		currentLanguage = language;
		if (languageChanged != null)
		{
			languageChanged();
		}
	}

	public void AddLanguageChangedListener(Action listener)
	{
		languageChanged += listener;
	}

	public void RemoveLanguageChangedListener(Action listener)
	{
		languageChanged -= listener;
	}

	private bool TryGetRawText(string language, string category, string key, out string text)
	{
		Dictionary<string, Dictionary<string, string>> categories;
		Dictionary<string, string> keys;
		text = null;
		// A null language or key answers false before any dictionary lookup; a null category reads
		// the "" category.
		return language != null && key != null && texts.TryGetValue(language, out categories)
			&& categories.TryGetValue(category ?? "", out keys) && keys.TryGetValue(key, out text);
	}

	private static string Format(string text, object[] args)
	{
		// Without args the text is returned as is, so braces in it are not read as placeholders.
		if (args == null || args.Length == 0)
		{
			return text;
		}
		try
		{
			// A bad placeholder, such as "{1}" with a single arg, returns the text unformatted
			// rather than throwing.
			return string.Format(text, args);
		}
		catch (FormatException)
		{
			return text;
		}
	}

	// The text of category/key in the current (else the default) language, formatted with args.
	public bool TryTranslate(string category, string key, ref string text, params object[] args)
	{
		EnsureTexts();
		string raw;
		// E.g. current "fr" with the key only under "en" gives the English text; when both
		// languages are the same, the second lookup repeats the first.
		if (!TryGetRawText(GetLanguageCode(), category, key, out raw) && !TryGetRawText(defaultLanguage, category, key, out raw))
		{
			// On failure text keeps what the caller put in it.
			return false;
		}
		text = Format(raw, args);
		return true;
	}

	public string Translate(string category, string key, params object[] args)
	{
		string text = null;
		if (!TryTranslate(category, key, ref text, args))
		{
			Debug.LogWarningFormat("{0} > no text for {1}/{2} ({3})", name, category, key, GetLanguageCode());
			// The key itself is shown in place of the missing text.
			text = key;
		}
		return text;
	}

	public string GetText(string category, string key, params object[] args) { return Translate(category, key, args); }
	public string GetLocalizedText(string category, string key, params object[] args) { return Translate(category, key, args); }
	public string Localize(string category, string key, params object[] args) { return Translate(category, key, args); }
	public string GetFormatted(string category, string key, params object[] args) { return Translate(category, key, args); }
	public string GetFormattedText(string category, string key, params object[] args) { return Translate(category, key, args); }
	public string GetTranslation(string category, string key, params object[] args) { return Translate(category, key, args); }

	public bool TryTranslate<E>(string category, E value, ref string text, params object[] args)
	{
		// Convert.ToString of an enum gives its member name, so category "Difficulty" with value
		// Hard looks up key "Hard".
		return TryTranslate(category, Convert.ToString(value), ref text, args);
	}

	public bool TryGetEnumText<E>(string category, E value, ref string text, params object[] args) { return TryTranslate(category, value, ref text, args); }
	public bool TryGetLocalizedEnum<E>(string category, E value, ref string text, params object[] args) { return TryTranslate(category, value, ref text, args); }

	public bool TryGetTranslation<E>(string category, E value, out string text, params object[] args)
	{
		text = null;
		return TryTranslate(category, value, ref text, args);
	}

	public string Translate<E>(string category, E value, params object[] args)
	{
		return Translate(category, Convert.ToString(value), args);
	}

	public string TranslateEnum<E>(string category, E value, params object[] args) { return Translate(category, value, args); }
	public string GetEnumText<E>(string category, E value, params object[] args) { return Translate(category, value, args); }
	public string GetLocalizedEnum<E>(string category, E value, params object[] args) { return Translate(category, value, args); }
}
