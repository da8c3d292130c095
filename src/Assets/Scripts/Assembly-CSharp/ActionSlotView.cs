/*
 * Displays one ActionKind entry in a list and keeps the AI editor panel in sync with it. Each Bind
 * method first runs the base class's locked-action binding. It then sets the label, looks up the
 * action's config for up to two icons, and enables the toggle according to a feature-unlock check
 * on the config's LockFeature. The Bind methods differ only in the label flag, the config lookup
 * and the unlock query they use. The refresh hooks update the base state, then pass the bound item
 * to the AIEditorPanel singleton. The text getters translate a key with the bound item as
 * argument.
 */
using static AINode;
using UnityEngine;
using UnityEngine.UI;

public class ActionSlotView : ListItemBase<ActionKind>
{
	/// <summary>
	/// Name text, filled through SetText with the action kind and a flag that is true only in the
	/// Locked bind variants.
	/// </summary>
	[SerializeField]
	private TextLabel label;

	/// <summary>
	/// Primary icon, shown only when the action config has a Sprite.
	/// </summary>
	[SerializeField]
	private Image icon;

	/// <summary>
	/// Secondary icon, driven by the config's Sprite2 in the same way as icon.
	/// </summary>
	[SerializeField]
	private Image icon2;

	/// <summary>
	/// Attach, select and deselect use SetActionType, while detach, hover and RefreshState use
	/// SetActionTypeAndRefresh. Calling base.RefreshState instead of RefreshState skips this
	/// class's override, so each hook updates the panel once rather than twice.
	/// </summary>
	protected override void OnAttachedRefresh()
	{
		base.RefreshState();
		AIEditorPanel.Instance.SetActionType(GetItem());
	}

	/// <summary>
	/// The plain text getters share one form: translate a fixed key with the bound item as the
	/// argument, and return the result as is.
	/// </summary>
	public override string GetTimeLeftText()
	{
		return LanguageManager.Instance.Translate("timeLeft", GetItem(), ListUtility.Combine(string.Empty, string.Empty));
	}

	public override string GetIpnText()
	{
		return LanguageManager.Instance.Translate("IPN", GetItem(), ListUtility.Combine(string.Empty, string.Empty));
	}

	public override string GetMemoryRequirementText()
	{
		return LanguageManager.Instance.Translate("A1200Mb", GetItem(), ListUtility.Combine(string.Empty, string.Empty));
	}

	public override string GetResetAiWarningText()
	{
		return LanguageManager.Instance.Translate("ResetPlayerAIsWarning", GetItem(), ListUtility.Combine(string.Empty, string.Empty));
	}

	public override string GetPlayerConfigText()
	{
		return LanguageManager.Instance.Translate("playerConfig", GetItem(), ListUtility.Combine(string.Empty, string.Empty));
	}

	/// <summary>
	/// Builds text from two optional translations. The first is for the action's category, looked
	/// up from the game config; the second is for the action itself.
	/// </summary>
	public override string GetActionDescription()
	{
		string text = string.Empty;
		string m2 = null;
		ActionCategoryConfig categoryConfig = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(GetItem());
		// If the category translation fails, text stays empty and only the action part can fill
		// it.
		if (LanguageManager.Instance.TryTranslate("AI/AINodeActionCategory_Description", categoryConfig.Category, ref m2, new object[0]))
		{
			text = m2;
		}
		string text2 = null;
		if (LanguageManager.Instance.TryTranslate("AI/AINodeAction_Description", GetItem(), ref text2, new object[0]))
		{
			// With both parts present the result is "A\nB", for category text "A" and action text
			// "B". With only one part, that part is returned. With neither, the result is an empty
			// string.
			if (StringUtil.IsEmpty(text))
			{
				text = text2;
			}
			else
			{
				text = string.Format("{0}\n{1}", text, text2);
			}
		}
		return text;
	}

	/// <summary>
	/// Uses the refreshing panel setter, unlike attach.
	/// </summary>
	protected override void OnDetachedRefresh()
	{
		base.RefreshState();
		AIEditorPanel.Instance.SetActionTypeAndRefresh(GetItem());
	}

	protected override void OnHoverRefresh()
	{
		base.RefreshState();
		AIEditorPanel.Instance.SetActionTypeAndRefresh(GetItem());
	}

	/// <summary>
	/// Binds an action the player can choose. The label flag is false, and the config comes from
	/// GameConfig.GetActionConfig.
	/// </summary>
	public override void BindAvailableAction(ActionKind aINodeActionType, int variantIndex)
	{
		base.BindLockedAction(aINodeActionType, variantIndex);
		label.SetText(aINodeActionType, false);
		ActionConfig config = SharedConfigManager.GetSingleton().GameConfig.GetActionConfig(aINodeActionType);
		Sprite sprite = config.Sprite;
		// The sprite is assigned only when it is non-null, so a hidden icon keeps its previous
		// sprite. Enabling an Image therefore needs a matching sprite assignment.
		icon.enabled = (sprite != null);
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		Sprite sprite2 = config.Sprite2;
		icon2.enabled = (sprite2 != null);
		if (sprite2 != null)
		{
			icon2.sprite = sprite2;
		}
		// Only the toggle's interactability depends on the unlock state; the label and icons are
		// set either way.
		bool p = FeatureUnlockManager.GetInstance().IsFeatureUnlocked(config.LockFeature);
		advancedToggle.SetInteractable(p);
	}

	/// <summary>
	/// Override used whenever this view's own RefreshState runs: base state first, then the panel
	/// is told the current action and refreshes.
	/// </summary>
	protected override void RefreshState()
	{
		base.RefreshState();
		AIEditorPanel.Instance.SetActionTypeAndRefresh(GetItem());
	}

	/// <summary>
	/// Same two-part merge as GetActionDescription, using different translation keys and a
	/// different join format.
	/// </summary>
	public override string GetGameVersionDescription()
	{
		string text = string.Empty;
		string s2 = null;
		ActionCategoryConfig categoryConfig = SharedConfigManager.GetSingleton().GetGameConfig().GetCategoryConfig(GetItem());
		if (LanguageManager.Instance.TryTranslate("GameVersion", categoryConfig.Category, ref s2, new object[0]))
		{
			text = s2;
		}
		string text2 = null;
		if (LanguageManager.Instance.TryTranslate("Multiplayer", GetItem(), ref text2, new object[0]))
		{
			if (StringUtil.IsEmpty(text))
			{
				text = text2;
			}
			else
			{
				text = string.Format("GV", text, text2);
			}
		}
		return text;
	}

	/// <summary>
	/// Selection updates the panel's action type without the refresh call.
	/// </summary>
	protected override void OnSelectedRefresh()
	{
		base.RefreshState();
		AIEditorPanel.Instance.SetActionType(GetItem());
	}

	/// <summary>
	/// Preview binding: FindActionConfig lookup, and the unlock check is IsEnabledForPlayer.
	/// </summary>
	public override void BindPreviewAction(ActionKind aINodeActionType, int variantIndex)
	{
		base.BindLockedAction(aINodeActionType, variantIndex);
		label.SetText(aINodeActionType, false);
		ActionConfig config = SharedConfigManager.GetSingleton().GameConfig.FindActionConfig(aINodeActionType);
		Sprite sprite = config.Sprite;
		icon.enabled = (sprite != null);
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		Sprite sprite2 = config.Sprite2;
		icon2.enabled = (sprite2 != null);
		if (sprite2 != null)
		{
			icon2.sprite = sprite2;
		}
		bool p = FeatureUnlockManager.Instance.IsEnabledForPlayer(config.LockFeature);
		advancedToggle.SetInteractable(p);
	}

	/// <summary>
	/// Deselection mirrors selection and passes the same item to SetActionType.
	/// </summary>
	protected override void OnDeselectedRefresh()
	{
		base.RefreshState();
		AIEditorPanel.Instance.SetActionType(GetItem());
	}

	/// <summary>
	/// Title text for the action, built with the "AI/AINodeAction" key and the bound item.
	/// </summary>
	public override string GetAiNodeActionTitle()
	{
		return LanguageManager.Instance.Translate("AI/AINodeAction", GetItem(), ListUtility.Combine(string.Empty, string.Empty));
	}

	/// <summary>
	/// Binds the current action from the GetGameConfigAlt config and gates the toggle with
	/// IsEnabledForPlayer.
	/// </summary>
	public override void BindCurrentAction(ActionKind aINodeActionType, int variantIndex)
	{
		base.BindLockedAction(aINodeActionType, variantIndex);
		label.SetText(aINodeActionType, false);
		// This config source is shared with BindLockedCurrentAction and
		// BindAvailableCurrentAction.
		ActionConfig config = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetActionConfig(aINodeActionType);
		Sprite sprite = config.Sprite;
		icon.enabled = (sprite != null);
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		Sprite sprite2 = config.Sprite2;
		icon2.enabled = (sprite2 != null);
		if (sprite2 != null)
		{
			icon2.sprite = sprite2;
		}
		bool p = FeatureUnlockManager.GetInstance().IsEnabledForPlayer(config.LockFeature);
		advancedToggle.SetInteractable(p);
	}

	/// <summary>
	/// Same steps as BindCurrentAction, but the config comes from GetGameConfig on the Instance
	/// singleton.
	/// </summary>
	public override void BindCommonAction(ActionKind aINodeActionType, int variantIndex)
	{
		base.BindLockedAction(aINodeActionType, variantIndex);
		label.SetText(aINodeActionType, false);
		ActionConfig config = SharedConfigManager.Instance.GetGameConfig().GetActionConfig(aINodeActionType);
		Sprite sprite = config.Sprite;
		icon.enabled = (sprite != null);
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		Sprite sprite2 = config.Sprite2;
		icon2.enabled = (sprite2 != null);
		if (sprite2 != null)
		{
			icon2.sprite = sprite2;
		}
		bool p = FeatureUnlockManager.GetInstance().IsEnabledForPlayer(config.LockFeature);
		advancedToggle.SetInteractable(p);
	}

	/// <summary>
	/// Locked variant of the current-action binding: the label flag is true, and toggle
	/// interactability comes from CanUseFeature.
	/// </summary>
	public override void BindLockedCurrentAction(ActionKind aINodeActionType, int variantIndex)
	{
		base.BindLockedAction(aINodeActionType, variantIndex);
		label.SetText(aINodeActionType, true);
		ActionConfig config = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetActionConfig(aINodeActionType);
		Sprite sprite = config.Sprite;
		icon.enabled = (sprite != null);
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		Sprite sprite2 = config.Sprite2;
		icon2.enabled = (sprite2 != null);
		if (sprite2 != null)
		{
			icon2.sprite = sprite2;
		}
		bool p = FeatureUnlockManager.GetInstance().CanUseFeature(config.LockFeature);
		advancedToggle.SetInteractable(p);
	}

	/// <summary>
	/// Overrides the base binding and still calls the base version first, so the base state is set
	/// before the label, icons and toggle.
	/// </summary>
	public override void BindLockedAction(ActionKind aINodeActionType, int variantIndex)
	{
		base.BindLockedAction(aINodeActionType, variantIndex);
		label.SetText(aINodeActionType, true);
		// Looked up with FindActionConfig; the config's Sprite, Sprite2 and LockFeature are read
		// straight after.
		ActionConfig config = SharedConfigManager.Instance.GameConfig.FindActionConfig(aINodeActionType);
		Sprite sprite = config.Sprite;
		icon.enabled = (sprite != null);
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		Sprite sprite2 = config.Sprite2;
		icon2.enabled = (sprite2 != null);
		if (sprite2 != null)
		{
			icon2.sprite = sprite2;
		}
		bool p = FeatureUnlockManager.Instance.IsFeatureUnlocked(config.LockFeature);
		advancedToggle.SetInteractable(p);
	}

	public override string GetDlsText()
	{
		return LanguageManager.Instance.Translate("dls", GetItem(), ListUtility.Combine(string.Empty, string.Empty));
	}

	/// <summary>
	/// Follows the category-then-action merge pattern. The category config comes from
	/// FindCategoryConfig, and the category lookup passes a one-element argument array.
	/// </summary>
	public override string GetAdditionalDescription()
	{
		string text = string.Empty;
		string t = null;
		ActionCategoryConfig categoryConfig = SharedConfigManager.GetInstance().GetGameConfig().FindCategoryConfig(GetItem());
		if (LanguageManager.Instance.TryTranslate("?", categoryConfig.Category, ref t, new object[1]))
		{
			text = t;
		}
		string text2 = null;
		if (LanguageManager.Instance.TryTranslate("?", GetItem(), ref text2, new object[0]))
		{
			if (StringUtil.IsEmpty(text))
			{
				text = text2;
			}
			else
			{
				text = string.Format("AD", text, text2);
			}
		}
		return text;
	}

	public override string GetUpText()
	{
		return LanguageManager.Instance.Translate("UP", GetItem(), ListUtility.Combine(string.Empty, string.Empty));
	}

	/// <summary>
	/// Locked preview: the label flag is true, the config comes from FindActionConfig, and the
	/// toggle uses IsFeatureUnlocked.
	/// </summary>
	public override void BindLockedPreviewAction(ActionKind aINodeActionType, int variantIndex)
	{
		base.BindLockedAction(aINodeActionType, variantIndex);
		label.SetText(aINodeActionType, true);
		ActionConfig config = SharedConfigManager.GetSingleton().GameConfig.FindActionConfig(aINodeActionType);
		Sprite sprite = config.Sprite;
		icon.enabled = (sprite != null);
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		Sprite sprite2 = config.Sprite2;
		icon2.enabled = (sprite2 != null);
		if (sprite2 != null)
		{
			icon2.sprite = sprite2;
		}
		bool p = FeatureUnlockManager.Instance.IsFeatureUnlocked(config.LockFeature);
		advancedToggle.SetInteractable(p);
	}

	/// <summary>
	/// Like BindCurrentAction, except that the toggle uses IsFeatureUnlocked instead of
	/// IsEnabledForPlayer.
	/// </summary>
	public override void BindAvailableCurrentAction(ActionKind aINodeActionType, int variantIndex)
	{
		base.BindLockedAction(aINodeActionType, variantIndex);
		label.SetText(aINodeActionType, false);
		ActionConfig config = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetActionConfig(aINodeActionType);
		Sprite sprite = config.Sprite;
		icon.enabled = (sprite != null);
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
		Sprite sprite2 = config.Sprite2;
		icon2.enabled = (sprite2 != null);
		if (sprite2 != null)
		{
			icon2.sprite = sprite2;
		}
		bool p = FeatureUnlockManager.GetInstance().IsFeatureUnlocked(config.LockFeature);
		advancedToggle.SetInteractable(p);
	}

	/// <summary>
	/// Text for the team AI size limit, translated with the bound item as argument.
	/// </summary>
	public override string GetMaxTeamAiSizeErrorText()
	{
		return LanguageManager.Instance.Translate("MaxTeamAISizeError", GetItem(), ListUtility.Combine(string.Empty, string.Empty));
	}
}
