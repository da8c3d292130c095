/*
 * Shows a prompt offering to unlock one feature, filling in its icon and localized title and
 * description, and logs an analytics event when shown and when any button is pressed.
 * ShowUnlockPrompt stores the feature, source and cancel callback that the button handlers later
 * read, so it must run before them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FeatureUnlockIapPanel : FeatureUnlockPanelBase
{
	private FeatureUnlockManager.FeatureId feature;

	private IapService.UnlockSource source;

	private Action onCancel;

	[SerializeField]
	private Image featureIcon;

	[SerializeField]
	private TextLabel featureTitleLabel;

	[SerializeField]
	private TextLabel featureDescriptionLabel;

	[SerializeField]
	private TextLabel featureUnlockPriceLabel;

	[SerializeField]
	private TextLabel proValueLabel;

	[SerializeField]
	private TextLabel proUnlockPriceLabel;

	/// <summary>
	/// Set by the constructor, so it refers to the most recently created panel.
	/// </summary>
	public static FeatureUnlockIapPanel Instance { get; private set; }

	public FeatureUnlockIapPanel()
	{
		Instance = this;
	}

	public void ShowUnlockPrompt(FeatureUnlockManager.FeatureId feature, IapService.UnlockSource source, Action onUnlock = null, Action onCancel = null)
	{
		this.feature = feature;
		this.source = source;
		this.onCancel = onCancel;
		FeatureUnlockManager.FeatureConfig featureConfig = FeatureUnlockManager.Instance.LookupFeatureConfig(feature);
		featureIcon.sprite = featureConfig.Icon;
		// The enum name prefixes the localization keys, so a feature named Foo reads
		// FooUnlockButton_Title and FooUnlockButton_Description.
		string text = feature.ToString();
		featureTitleLabel.SetKey(string.Format("{0}UnlockButton_Title", text), true);
		featureDescriptionLabel.SetKey(string.Format("{0}UnlockButton_Description", text), true);
		AnalyticsService.GetInstance().LogEvent("FeatureUnlockIAPPanel_Show", new Dictionary<string, object>
		{
			{ "Feature", this.feature },
			{ "Source", this.source }
		});
		Show();
	}

	public void OnCancelButtonClick()
	{
		AnalyticsService.GetInstance().LogEvent("FeatureUnlockIAPPanel_CancelButtonClick", new Dictionary<string, object>
		{
			{ "Feature", feature },
			{ "Source", source }
		});
		// The callback runs once and is then cleared, so a repeated cancel without a new prompt
		// does not call it again.
		if (onCancel != null)
		{
			onCancel();
			onCancel = null;
		}
		base.Hide();
	}

	public void OnUnlockFeatureButtonClick()
	{
		// Hiding first does not affect the event, since feature and source stay stored.
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("FeatureUnlockIAPPanel_UnlockFeatureButtonClick", new Dictionary<string, object>
		{
			{ "Feature", feature },
			{ "Source", source }
		});
	}

	public void OnUnlockProButtonClick()
	{
		base.Hide();
		AnalyticsService.GetInstance().LogEvent("FeatureUnlockIAPPanel_UnlockProButtonClick", new Dictionary<string, object>
		{
			{ "Feature", feature },
			{ "Source", source }
		});
	}

	public static FeatureUnlockIapPanel GetInstance() { return Instance; }
}
