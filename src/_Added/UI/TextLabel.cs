/*
 * Puts text into a UI Text component. The text is either the translation of key in category from
 * LocalizationService or rawText, each formatted with parameters, and a non-empty key wins over
 * raw text. Setters either refresh at once or set dirty, so that LateUpdate (or the next OnEnable)
 * refreshes once. The label subscribes to language changes the first time Awake or OnEnable finds
 * the service, and unsubscribes in OnDestroy. Most public setters are other names that forward to
 * SetText, SetCategory, SetKey or SetParameters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// A label that shows either a raw text or the translation of a key of a localization category
public class TextLabel : ActivatableBehaviour
{
	/// <summary>
	/// When left empty, GetTextComponent fills it from this object or, failing that, from its
	/// children, inactive ones included.
	/// </summary>
	[SerializeField]
	private Text text;

	[SerializeField]
	private string category;

	[SerializeField]
	private string key;

	/// <summary>
	/// Used by SetValue; the default turns 0.25 into "25%".
	/// </summary>
	[SerializeField]
	private string valueFormat = "{0:0%}";

	[SerializeField]
	private RectTransform container;

	/// <summary>
	/// Shown only while key is empty; null means no raw text was set, and Refresh then leaves the
	/// Text as it is.
	/// </summary>
	private string rawText;
	/// <summary>
	/// Format arguments for both the translation and the raw text; SetText and SetKey clear them,
	/// so SetParameters must come after the key.
	/// </summary>
	private string[] parameters;
	/// <summary>
	/// Set by deferred setters and cleared at the start of Refresh.
	/// </summary>
	private bool dirty;
	/// <summary>
	/// Keeps the listener added at most once and removed only if it was added.
	/// </summary>
	private bool listening;

	protected override void Awake()
	{
		base.Awake();
		ListenToLanguage();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		ListenToLanguage();
		// Keyed labels are translated again on every enable; raw text is rewritten only when a
		// deferred change is waiting.
		if (dirty || !string.IsNullOrEmpty(key))
		{
			Refresh();
		}
	}

	void LateUpdate()
	{
		if (dirty)
		{
			Refresh();
		}
	}

	void OnDestroy()
	{
		LocalizationService localization = LocalizationService.GetInstance();
		if (listening && localization != null)
		{
			localization.RemoveLanguageChangedListener(OnLanguageChanged);
		}
	}

	// The localization service may come up after the label
	void ListenToLanguage()
	{
		LocalizationService localization = LocalizationService.GetInstance();
		if (!listening && localization != null)
		{
			localization.AddLanguageChangedListener(OnLanguageChanged);
			listening = true;
		}
	}

	void OnLanguageChanged()
	{
		if (!string.IsNullOrEmpty(key))
		{
			Refresh();
		}
	}

	Text GetTextComponent()
	{
		if (text == null)
		{
			text = GetComponent<Text>();
		}
		if (text == null)
		{
			text = GetComponentInChildren<Text>(true);
		}
		return text;
	}

	void Refresh()
	{
		// Cleared before the Text lookup, so a label with no Text does not retry every frame.
		dirty = false;
		Text target = GetTextComponent();
		if (target == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(key))
		{
			target.text = Translate();
		}
		else if (rawText != null)
		{
			target.text = Format(rawText, parameters);
		}
	}

	string Translate()
	{
		string[] args = parameters ?? new string[0];
		LocalizationService localization = LocalizationService.GetInstance();
		if (localization == null)
		{
			// Without the service the key itself is shown, formatted with the parameters.
			return Format(key, args);
		}
		return localization.GetText(category, key, args);
	}

	// A text whose placeholders do not match its arguments stays as it is
	static string Format(string format, object[] args)
	{
		// With no arguments the braces are never parsed, so a raw text like "{x}" shows literally.
		if (args == null || args.Length == 0)
		{
			return format;
		}
		try
		{
			// The string array passes as object[]; e.g. "{0} of {1}" with ["3","5"] gives "3 of
			// 5", while with only ["3"] it throws and the text comes back unchanged.
			return string.Format(format, args);
		}
		catch (FormatException)
		{
			return format;
		}
	}

	void Apply(bool refresh)
	{
		if (refresh)
		{
			Refresh();
		}
		else
		{
			dirty = true;
		}
	}

	// Raw text

	public void SetText(string value)
	{
		key = null;
		parameters = null;
		// Null becomes empty, so the Text is cleared rather than kept.
		rawText = value ?? string.Empty;
		Refresh();
	}

	/// <summary>
	/// Arguments are applied once here and the result is stored as plain raw text. A call with a
	/// single bool after the string binds to SetText(string, bool) instead and sets a key.
	/// </summary>
	public void SetText(string format, params object[] args)
	{
		SetText(Format(format, args));
	}

	public void SetRawText(string value)
	{
		SetText(value);
	}

	public void SetLabelText(string value)
	{
		SetText(value);
	}

	public string GetText()
	{
		Text target = GetTextComponent();
		return target == null ? rawText : target.text;
	}

	// Key of the current category

	public void SetCategory(string category)
	{
		// Does not refresh; the category is read on the next refresh, so set it before SetKey.
		this.category = category;
	}

	public void SetTable(string category)
	{
		SetCategory(category);
	}

	public void SetKeyPrefix(string category)
	{
		SetCategory(category);
	}

	public void SetCustomTextKey(string category)
	{
		SetCategory(category);
	}

	public void SetKey(string key, bool refresh)
	{
		this.key = key;
		// A new key drops earlier parameters.
		parameters = null;
		Apply(refresh);
	}

	public void SetText(string key, bool refresh)
	{
		SetKey(key, refresh);
	}

	public void SetLabel(string key, bool refresh)
	{
		SetKey(key, refresh);
	}

	public void SetupKey(string key, bool refresh)
	{
		SetKey(key, refresh);
	}

	public void SetLocalizedKey(string key, bool refresh)
	{
		SetKey(key, refresh);
	}

	public void SetLocalizedText(string key, bool refresh)
	{
		SetKey(key, refresh);
	}

	public void SetTextAndFormatAsKey(string key, bool refresh)
	{
		SetKey(key, refresh);
	}

	// The options are the callers' default: the key is set as with SetKey
	public void SetKey(string key, bool refresh, TextOptions options = default(TextOptions))
	{
		// Two arguments bind to SetKey(string, bool), which leaves no optional parameter unfilled,
		// so this does not call itself.
		SetKey(key, refresh);
	}

	// An enum value is translated by its name

	public void SetEnumKey(Enum value, bool refresh)
	{
		// The key is the enum's ToString name; a value with no named member yields its number.
		SetKey(value.ToString(), refresh);
	}

	public void SetText(Enum value, bool refresh)
	{
		SetEnumKey(value, refresh);
	}

	public void SetEnumText(Enum value, bool refresh = true)
	{
		SetEnumKey(value, refresh);
	}

	public void SetLocalizedEnum(Enum value, bool refresh)
	{
		SetEnumKey(value, refresh);
	}

	public void SetCustomTextVars(Enum value, bool refresh)
	{
		SetEnumKey(value, refresh);
	}

	public void SetKey(IConvertible value, bool refresh)
	{
		SetKey(value.ToString(), refresh);
	}

	// Parameters of the text

	public void SetParameters(params string[] parameters)
	{
		// The array is stored, not copied, and the label refreshes at once.
		this.parameters = parameters;
		Refresh();
	}

	public void SetArguments(string[] parameters)
	{
		SetParameters(parameters);
	}

	public void SetFormatArgs(string[] parameters)
	{
		SetParameters(parameters);
	}

	// A value shown as its text
	public void SetValue(float value)
	{
		// E.g. 0.5 with the default format gives "50%". It becomes the raw text when no key is
		// set, and otherwise the only parameter of the translation.
		string formatted = string.Format(valueFormat, value);
		if (string.IsNullOrEmpty(key))
		{
			SetText(formatted);
		}
		else
		{
			SetParameters(formatted);
		}
	}

	public void SetupDerivedFormat(float value)
	{
		SetValue(value);
	}

	// Look

	public void SetColor(Color color, bool keepAlpha)
	{
		Text target = GetTextComponent();
		if (target == null)
		{
			return;
		}
		if (keepAlpha)
		{
			// E.g. a label at alpha 0.4 set to opaque red stays at 0.4.
			color.a = target.color.a;
		}
		target.color = color;
	}

	public void SetupCustomColor(Color color, bool keepAlpha)
	{
		SetColor(color, keepAlpha);
	}

	public Color GetColor()
	{
		Text target = GetTextComponent();
		return target == null ? Color.white : target.color;
	}

	public void SetFont(Font font)
	{
		Text target = GetTextComponent();
		if (target != null && font != null)
		{
			target.font = font;
		}
	}

	public void SetFontSize(int size)
	{
		Text target = GetTextComponent();
		if (target != null)
		{
			target.fontSize = size;
		}
	}

	public void SetFontStyle(FontStyle style)
	{
		Text target = GetTextComponent();
		if (target != null)
		{
			target.fontStyle = style;
		}
	}

	public void SetAlignment(TextAnchor alignment)
	{
		Text target = GetTextComponent();
		if (target != null)
		{
			target.alignment = alignment;
		}
	}

	// Shows or hides the box the label sits in (the label itself when it has none)
	public void SetContainerActive(bool active)
	{
		if (container == null)
		{
			SetVisible(active);
		}
		else
		{
			// The container is switched by its active state, without a layout rebuild.
			UiVisibility.SetVisible(container, active, false, VisibilityMode.GameObject);
		}
	}
}
