/*
 * Checks an InputField's trimmed text on every change and on each state query, and shows the first
 * error found in an optional label. Setup stores the limits and messages, configures the field,
 * sets its text without firing change events and validates once. After that, the listener added in
 * Awake keeps the state current. The checks run in a fixed order: too short, too long, a forbidden
 * whole value ignoring case, then a forbidden character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// An input field that checks its text as it is typed: length, values that are taken
public class ValidatedInputField : MonoBehaviour
{
	public enum InputState
	{
		Valid,
		Invalid
	}

	[SerializeField]
	private InputField inputField;

	[SerializeField]
	private TextLabel errorLabel;

	private int minLength;
	private int maxLength;
	private List<string> forbiddenValues;
	private string forbiddenValueError;
	private string forbiddenCharacters;
	private string forbiddenCharactersError;
	private string tooShortError;
	private string tooLongError;
	/// <summary>
	/// The state stays Invalid until the first validation runs.
	/// </summary>
	private InputState state = InputState.Invalid;

	void Awake()
	{
		GetInputField().onValueChanged.AddListener(OnValueChanged);
	}

	InputField GetInputField()
	{
		if (inputField == null)
		{
			inputField = GetComponentInChildren<InputField>(true);
		}
		return inputField;
	}

	// A length of 0 or less is no limit; a null error shows no message (the text is still invalid)
	public void Setup(string placeholder, string text, int minLength, int maxLength, List<string> forbiddenValues,
			string forbiddenValueError, string forbiddenCharacters, string forbiddenCharactersError, string tooShortError,
			string tooLongError, InputField.LineType lineType, bool select, InputField.ContentType contentType)
	{
		this.minLength = minLength;
		this.maxLength = maxLength;
		this.forbiddenValues = forbiddenValues;
		this.forbiddenValueError = forbiddenValueError;
		this.forbiddenCharacters = forbiddenCharacters;
		this.forbiddenCharactersError = forbiddenCharactersError;
		this.tooShortError = tooShortError;
		this.tooLongError = tooLongError;
		InputField field = GetInputField();
		field.lineType = lineType;
		field.contentType = contentType;
		// The field's own limit is switched off, so longer text can still be typed and is reported
		// by the too-long check instead of being cut.
		field.characterLimit = 0;
		Text placeholderText = field.placeholder as Text;
		if (placeholderText != null && placeholder != null)
		{
			placeholderText.text = placeholder;
		}
		// Setting the text without notify means OnValueChanged does not also validate it. The
		// single Validate call below covers it.
		field.SetTextWithoutNotify(text);
		if (select)
		{
			field.ActivateInputField();
			field.MoveTextEnd(false);
		}
		Validate();
	}

	// the text's state now: the scene's calls on the field's change ask it before the field's own listener runs
	public InputState GetState()
	{
		Validate();
		return state;
	}

	public string GetText()
	{
		return GetInputField().text;
	}

	void OnValueChanged(string value)
	{
		Validate();
	}

	void Validate()
	{
		bool invalid;
		// Only the checks see trimmed text: "  ab " counts as length 2 and is compared as "ab",
		// while GetText still returns the spaces.
		string error = FindError(GetText().Trim(), out invalid);
		state = invalid ? InputState.Invalid : InputState.Valid;
		if (errorLabel == null)
		{
			return;
		}
		errorLabel.SetVisible(error != null);
		if (error != null)
		{
			errorLabel.SetText(error);
		}
	}

	string FindError(string value, out bool invalid)
	{
		invalid = true;
		// For example, with minLength 3 and maxLength 0, "ab" fails as too short, and a
		// 40-character text passes both length checks because 0 means no limit.
		if (minLength > 0 && value.Length < minLength)
		{
			return tooShortError;
		}
		if (maxLength > 0 && value.Length > maxLength)
		{
			return tooLongError;
		}
		for (int i = 0; forbiddenValues != null && i < forbiddenValues.Count; i++)
		{
			// The comparison ignores case, so "Admin" matches a forbidden "admin".
			if (string.Equals(value, forbiddenValues[i], StringComparison.OrdinalIgnoreCase))
			{
				return forbiddenValueError;
			}
		}
		for (int i = 0; forbiddenCharacters != null && i < forbiddenCharacters.Length; i++)
		{
			// A surrogate pair is tested as one character. For a string of "#" followed by one
			// pair (3 chars), i visits 0 and then 1; at 1 the length is 2, so i += 1 and the
			// loop's i++ end it past the pair.
			int length = char.IsSurrogatePair(forbiddenCharacters, i) ? 2 : 1;
			if (value.Contains(forbiddenCharacters.Substring(i, length)))
			{
				return forbiddenCharactersError;
			}
			i += length - 1;
		}
		invalid = false;
		return null;
	}
}
