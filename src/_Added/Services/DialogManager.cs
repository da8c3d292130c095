/*
 * Holds at most one text-input dialog at a time as Current: ShowInput builds its settings and its
 * localized texts, and Submit or Cancel end it. Submit checks the text against the dialog's limits
 * and, on failure, records the error while the dialog stays open; only a passing text clears
 * Current and reaches OnSubmit. The three other show methods hand every argument to ShowInput
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

// Text-input dialogs.
public class DialogManager : MonoBehaviour
{

	/// <summary>
	/// The settings of one dialog plus its state: Text holds the default or the last submitted
	/// text, and Error holds the message of the last failed check, or null when the check passed.
	/// </summary>
	public class InputDialog
	{
		public string Section;
		public string Key;
		public string[] Parameters;
		public string Title;
		public string Message;
		public string Placeholder;
		public string Text;
		/// <summary>
		/// MinLength is always checked; a MaxLength of zero or less means there is no upper limit.
		/// </summary>
		public int MinLength;
		public int MaxLength;
		/// <summary>
		/// The text may not equal any of these values, compared exactly as written, so "Bob" does
		/// not clash with "bob".
		/// </summary>
		public List<string> UsedValues;
		public string UsedValueError;
		/// <summary>
		/// Any one of these characters anywhere in the text fails the check.
		/// </summary>
		public string ForbiddenCharacters;
		public string ForbiddenCharactersError;
		public string Pattern;
		public string PatternError;
		public InputField.LineType LineType;
		public InputField.ContentType ContentType;
		public float Width;
		public float Height;
		public Action<string> OnSubmit;
		public Action OnCancel;
		public string Error;
	}

	public static DialogManager Instance { get; private set; }

	public DialogManager()
	{
		Instance = this;
	}

	public static DialogManager GetInstance() { return Instance; }
	public static DialogManager Get() { return Instance; }

	public InputDialog Current { get; private set; }

	/// <summary>
	/// The arguments are put in order parameter, then parameters: "Red" and {"2"} give {"Red","2"}
	/// for the localized texts. Showing a dialog replaces any current one without calling the old
	/// dialog's OnCancel.
	/// </summary>
	public InputDialog ShowInput(string section, string key, string parameter, string[] parameters, string defaultText, int minLength, int maxLength, Action<string> onSubmit, Action onCancel = null, List<string> usedValues = null, string usedValueError = null, string forbiddenCharacters = null, string forbiddenCharactersError = null, string pattern = null, string patternError = null, InputField.LineType lineType = InputField.LineType.SingleLine, float width = -1f, float height = -1f, InputField.ContentType contentType = InputField.ContentType.Standard, string title = null, string message = null, string placeholder = null)
	{
		var args = new List<string>();
		if (parameter != null) args.Add(parameter);
		if (parameters != null) args.AddRange(parameters);
		// Unless given, Title and Message are localized from the section with the key plus
		// "_Title" or "_Message"; a null default text starts as empty.
		Current = new InputDialog
		{
			Section = section,
			Key = key,
			Parameters = args.ToArray(),
			Title = title ?? Localize(section, key + "_Title", args.ToArray()),
			Message = message ?? Localize(section, key + "_Message", args.ToArray()),
			Placeholder = placeholder,
			Text = defaultText ?? "",
			MinLength = minLength,
			MaxLength = maxLength,
			UsedValues = usedValues,
			UsedValueError = usedValueError,
			ForbiddenCharacters = forbiddenCharacters,
			ForbiddenCharactersError = forbiddenCharactersError,
			Pattern = pattern,
			PatternError = patternError,
			LineType = lineType,
			ContentType = contentType,
			Width = width,
			Height = height,
			OnSubmit = onSubmit,
			OnCancel = onCancel
		};
		Debug.LogFormat("[Input dialog] {0}/{1}: {2}", section, key, Current.Message);
		return Current;
	}

	public InputDialog ShowInputDialog(string section, string key, string parameter, string[] parameters, string defaultText, int minLength, int maxLength, Action<string> onSubmit, Action onCancel = null, List<string> usedValues = null, string usedValueError = null, string forbiddenCharacters = null, string forbiddenCharactersError = null, string pattern = null, string patternError = null, InputField.LineType lineType = InputField.LineType.SingleLine, float width = -1f, float height = -1f, InputField.ContentType contentType = InputField.ContentType.Standard, string title = null, string message = null, string placeholder = null)
	{
		return ShowInput(section, key, parameter, parameters, defaultText, minLength, maxLength, onSubmit, onCancel, usedValues, usedValueError, forbiddenCharacters, forbiddenCharactersError, pattern, patternError, lineType, width, height, contentType, title, message, placeholder);
	}

	public InputDialog TextInput(string section, string key, string parameter, string[] parameters, string defaultText, int minLength, int maxLength, Action<string> onSubmit, Action onCancel = null, List<string> usedValues = null, string usedValueError = null, string forbiddenCharacters = null, string forbiddenCharactersError = null, string pattern = null, string patternError = null, InputField.LineType lineType = InputField.LineType.SingleLine, float width = -1f, float height = -1f, InputField.ContentType contentType = InputField.ContentType.Standard, string title = null, string message = null, string placeholder = null)
	{
		return ShowInput(section, key, parameter, parameters, defaultText, minLength, maxLength, onSubmit, onCancel, usedValues, usedValueError, forbiddenCharacters, forbiddenCharactersError, pattern, patternError, lineType, width, height, contentType, title, message, placeholder);
	}

	public InputDialog Show(string section, string key, string parameter, string[] parameters, string defaultText, int minLength, int maxLength, Action<string> onSubmit, Action onCancel = null, List<string> usedValues = null, string usedValueError = null, string forbiddenCharacters = null, string forbiddenCharactersError = null, string pattern = null, string patternError = null, InputField.LineType lineType = InputField.LineType.SingleLine, float width = -1f, float height = -1f, InputField.ContentType contentType = InputField.ContentType.Standard, string title = null, string message = null, string placeholder = null)
	{
		return ShowInput(section, key, parameter, parameters, defaultText, minLength, maxLength, onSubmit, onCancel, usedValues, usedValueError, forbiddenCharacters, forbiddenCharactersError, pattern, patternError, lineType, width, height, contentType, title, message, placeholder);
	}

	// The submit button: the dialog closes and answers when the text passes its checks, else it shows the error
	public bool Submit(string text)
	{
		InputDialog dialog = Current;
		if (dialog == null) return false;
		// The text is kept even when it fails, so the open dialog still holds what was typed, next
		// to its Error.
		dialog.Text = text ?? "";
		dialog.Error = Check(dialog, dialog.Text);
		if (dialog.Error != null) return false;
		// Current is cleared before OnSubmit runs, so a dialog that the callback opens is not
		// cleared afterwards.
		Current = null;
		if (dialog.OnSubmit != null) dialog.OnSubmit(dialog.Text);
		return true;
	}

	public void Cancel()
	{
		InputDialog dialog = Current;
		if (dialog == null) return;
		// As in Submit, Current is cleared first, so OnCancel may open a new dialog.
		Current = null;
		if (dialog.OnCancel != null) dialog.OnCancel();
	}

	/// <summary>
	/// Returns the error of the first failing check, in the order length, used values, forbidden
	/// characters, pattern. With min 3 and max 20, "ab" gives "3 to 20 characters"; with min 3 and
	/// max 0 it gives "3 characters at least".
	/// </summary>
	private static string Check(InputDialog dialog, string text)
	{
		if (text.Length < dialog.MinLength || (dialog.MaxLength > 0 && text.Length > dialog.MaxLength))
			return dialog.MaxLength > 0 ? string.Format("{0} to {1} characters", dialog.MinLength, dialog.MaxLength) : string.Format("{0} characters at least", dialog.MinLength);
		if (dialog.UsedValues != null && dialog.UsedValues.Contains(text))
			return dialog.UsedValueError ?? "Already used";
		if (dialog.ForbiddenCharacters != null && text.IndexOfAny(dialog.ForbiddenCharacters.ToCharArray()) >= 0)
			return dialog.ForbiddenCharactersError ?? "Forbidden characters: " + dialog.ForbiddenCharacters;
		// The pattern is skipped on empty text, so an empty answer passes when MinLength is 0.
		// Regex.IsMatch finds the pattern anywhere in the text unless the pattern is anchored with
		// ^ and $.
		if (text.Length > 0 && dialog.Pattern != null && !Regex.IsMatch(text, dialog.Pattern))
			return dialog.PatternError ?? "Invalid format";
		return null;
	}

	/// <summary>
	/// Without a LocalizationService the key itself is shown, e.g. "Rename_Title".
	/// </summary>
	private static string Localize(string section, string key, string[] args)
	{
		LocalizationService localization = LocalizationService.GetInstance();
		return localization != null ? localization.GetText(section, key, args) : key;
	}
}
