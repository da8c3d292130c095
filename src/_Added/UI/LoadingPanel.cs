using System;
using UnityEngine;
using UnityEngine.UI;

// The loading screen: a title, a progress bar that moves to each new progress over the given time
public class LoadingPanel : PanelBase
{
	static LoadingPanel instance;

	[SerializeField]
	private TextLabel titleLabel;

	[SerializeField]
	private TextLabel statusLabel;

	[SerializeField]
	private TextLabel progressLabel;

	[SerializeField]
	private Image progressBar;

	[SerializeField]
	private RectTransform content;

	[SerializeField]
	private Button cancelButton;

	private Action onCancel;
	private float displayedProgress;
	private float targetProgress;
	private float progressSpeed;

	public LoadingPanel()
	{
		// GetInstance returns the panel constructed last.
		instance = this;
	}

	public static LoadingPanel GetInstance()
	{
		return instance;
	}

	protected override void Awake()
	{
		base.Awake();
		if (cancelButton != null)
		{
			cancelButton.onClick.AddListener(Cancel);
		}
	}

	// Opens the panel with the title of the key of a localization category (none when the key is null)
	public void Open(string category, string key, bool immediate, bool showContent, Action onCancel)
	{
		if (titleLabel != null)
		{
			if (key == null)
			{
				titleLabel.SetText(string.Empty);
			}
			else
			{
				titleLabel.SetCategory(category);
				titleLabel.SetKey(key, true);
			}
		}
		if (statusLabel != null)
		{
			statusLabel.SetText(string.Empty);
		}
		UiVisibility.SetVisible(content, showContent, false, immediate ? VisibilityMode.Immediate : VisibilityMode.Animated);
		if (cancelButton != null)
		{
			// The cancel button is shown only when there is something to call.
			cancelButton.gameObject.SetActive(onCancel != null);
		}
		// Both values are reset so a new load does not start from the previous load's bar.
		displayedProgress = 0f;
		targetProgress = 0f;
		ShowProgress();
		Show();
		this.onCancel = onCancel;
	}

	public void Show(string category, string key, bool immediate, bool showContent, Action onCancel)
	{
		Open(category, key, immediate, showContent, onCancel);
	}

	// Progress from 0 to 1, reached in the given time in milliseconds (at once for 0); the status line changes when a status is given
	public void SetProgress(float progress, float durationMs, string status = null)
	{
		targetProgress = Mathf.Clamp01(progress);
		if (durationMs <= 0f)
		{
			displayedProgress = targetProgress;
		}
		else
		{
			// The speed is fixed when the call is made, so the bar arrives within the duration.
			// For example, going from 0.2 to 0.8 over 1500 ms gives 0.6 / 1.5 = 0.4 per second.
			progressSpeed = Mathf.Abs(targetProgress - displayedProgress) / (durationMs / 1000f);
		}
		if (status != null && statusLabel != null)
		{
			statusLabel.SetText(status);
		}
		ShowProgress();
	}

	public void UpdateLoading(float progress, float durationMs, string status)
	{
		SetProgress(progress, durationMs, status);
	}

	protected override void Update()
	{
		base.Update();
		if (displayedProgress != targetProgress)
		{
			// Unscaled time keeps the bar moving while the time scale is 0. MoveTowards lands
			// exactly on the target, so the check above then stops the updates.
			displayedProgress = Mathf.MoveTowards(displayedProgress, targetProgress, progressSpeed * Time.unscaledDeltaTime);
			ShowProgress();
		}
	}

	void ShowProgress()
	{
		if (progressBar != null)
		{
			progressBar.fillAmount = displayedProgress;
		}
		if (progressLabel != null)
		{
			progressLabel.SetValue(displayedProgress);
		}
	}

	void Cancel()
	{
		// The callback is read before Close, so it still runs if closing clears onCancel.
		Action callback = onCancel;
		Close();
		if (callback != null)
		{
			callback();
		}
	}

	protected override void DisposeCallbacks()
	{
		base.DisposeCallbacks();
		onCancel = null;
	}
}
