/*
 * Shows a question dialog whose answers are buttons cloned from a template, one per answer string,
 * and reports the index of the clicked button to the callback passed to Show. Each Show first
 * destroys the buttons of the previous question. The callback is stored after the panel is shown,
 * and DisposeCallbacks clears it; PanelBase.SetVisible calls DisposeCallbacks when the panel
 * hides. GetInstance returns the dialog constructed last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A dialog that asks a question with one button an answer; the chosen answer's index goes to the caller
public class SurveyDialog : PanelBase
{
	static SurveyDialog instance;

	[SerializeField]
	private TextLabel titleLabel;

	[SerializeField]
	private TextLabel messageLabel;

	[SerializeField]
	private RectTransform answerContainer;

	[SerializeField]
	private Button answerButtonTemplate;

	private readonly List<Button> answerButtons = new List<Button>();
	private Action<int> onAnswer;

	public SurveyDialog()
	{
		instance = this;
	}

	public static SurveyDialog GetInstance()
	{
		return instance;
	}

	// Title and message are the raw texts when given, else the keys "<textKey>_Title" and "<textKey>_Message" of the category
	public void Show(string category, string textKey, string[] answers, Action<int> onAnswer, string title, string message)
	{
		SetLabel(titleLabel, category, textKey + "_Title", title);
		SetLabel(messageLabel, category, textKey + "_Message", message);
		for (int i = 0; i < answerButtons.Count; i++)
		{
			Destroy(answerButtons[i].gameObject);
		}
		answerButtons.Clear();
		for (int i = 0; answers != null && i < answers.Length; i++)
		{
			Button button = Instantiate(answerButtonTemplate, answerContainer);
			button.gameObject.SetActive(true);
			Text label = button.GetComponentInChildren<Text>(true);
			if (label != null)
			{
				label.text = answers[i];
			}
			// Each button captures its own copy of i. The buttons then answer 0, 1, 2 instead of
			// all reporting the value i has after the loop.
			int index = i;
			button.onClick.AddListener(() => Answer(index));
			answerButtons.Add(button);
		}
		Show();
		this.onAnswer = onAnswer;
	}

	static void SetLabel(TextLabel label, string category, string key, string rawText)
	{
		if (label == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(rawText))
		{
			label.SetText(rawText);
		}
		else
		{
			label.SetCategory(category);
			label.SetKey(key, true);
		}
	}

	void Answer(int index)
	{
		// The callback is read into a local first, so it still runs even when hiding clears
		// onAnswer through DisposeCallbacks.
		Action<int> callback = onAnswer;
		Hide();
		if (callback != null)
		{
			callback(index);
		}
	}

	protected override void DisposeCallbacks()
	{
		base.DisposeCallbacks();
		onAnswer = null;
	}
}
