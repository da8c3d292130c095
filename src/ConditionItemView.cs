/*
 * Shows one ConditionKind entry in the AI editor's condition list. Each text getter tries a
 * translation keyed by the condition first, then one keyed by the condition's category from the
 * shared game config, and returns null when neither resolves. The bind methods run the base
 * refresh, set the label key, show the config's sprite only when one exists, and set the advanced
 * toggle's interactable state from a feature-unlock check on the lock feature. Each action handler
 * runs the base primary action and then hands the condition to the AIEditorPanel singleton.
 */
using static AINode;
using UnityEngine;
using UnityEngine.UI;

public class ConditionItemView : ListItemBase<ConditionKind>
{
	/// <summary>
	/// Two-stage lookup. A translation for the condition is returned at once. Otherwise the
	/// category config is needed, because its Category is read directly. A null return means
	/// neither key resolved, so callers must handle null.
	/// </summary>
	public override string GetDisplayName()
	{
		string result;
		// new object[1] passes one format argument whose value is null, while the category lookup
		// below passes none.
		if (LanguageManager.Instance.TryGetTranslation<ConditionKind>("SandboxMode", base.GetData(), out result, new object[1]))
		{
			return result;
		}
		ConditionCategoryConfig conditionCategoryConfig = SharedConfigManager.GetSingleton().GameConfig.GetConditionCategoryForCondition(base.GetData());
		if (LanguageManager.Instance.TryGetTranslation<ConditionGroup>("PN", conditionCategoryConfig.Category, out result, new object[0]))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// The base primary behaviour runs before the editor panel receives the condition this item
	/// holds.
	/// </summary>
	protected override void OnPrimaryAction()
	{
		base.OnPrimaryAction();
		AIEditorPanel.Instance.SetCondition(base.GetData());
	}

	/// <summary>
	/// Forwards the condition through SetConditionAndRefresh, the same path OnTertiaryAction takes.
	/// </summary>
	protected override void OnSecondaryAction()
	{
		base.OnPrimaryAction();
		AIEditorPanel.Instance.SetConditionAndRefresh(base.GetData());
	}

	/// <summary>
	/// Binds the unlocked case. The label key is set with false, while every other bind method here
	/// passes true. The toggle follows IsEnabledForPlayer.
	/// </summary>
	public override void BindCondition(ConditionKind condition, int index)
	{
		base.RefreshCondition(condition, index);
		this.label.SetKey(condition, false);
		ConditionConfig conditionConfig = SharedConfigManager.GetSingleton().GetGameConfig().GetConditionConfig(condition);
		Sprite sprite = conditionConfig.Sprite;
		// A missing sprite disables the Image rather than clearing it, so the previous sprite
		// stays assigned but hidden until a later bind supplies one.
		this.icon.enabled = (sprite != null);
		if (sprite != null)
		{
			this.icon.sprite = sprite;
		}
		// The result only sets the toggle's interactable state, using the lock feature read from
		// the condition's config.
		bool isVisible = FeatureUnlockManager.GetInstance().IsEnabledForPlayer(conditionConfig.LockFeature);
		this.advancedToggle.SetInteractable(isVisible);
	}

	/// <summary>
	/// Unlike the Try-based getters, this uses Translate with no format arguments and no category
	/// fallback.
	/// </summary>
	public override string GetShortTitle()
	{
		return LanguageManager.Instance.Translate<ConditionKind>("AI/AINodeCondition_Short", base.GetData(), new string[0]);
	}

	protected override void OnTertiaryAction()
	{
		base.OnPrimaryAction();
		AIEditorPanel.Instance.SetConditionAndRefresh(base.GetData());
	}

	public override string GetSubtitle()
	{
		return LanguageManager.Instance.Translate<ConditionKind>("ScreenSubtitle_MapGenerationSeedDecorator", base.GetData(), new string[0]);
	}

	/// <summary>
	/// Same condition-then-category lookup as GetDisplayName, with different translation keys.
	/// </summary>
	public override string GetCategoryLabel()
	{
		string result;
		if (LanguageManager.Instance.TryGetTranslation<ConditionKind>("Playing campaign", base.GetData(), out result, new object[1]))
		{
			return result;
		}
		ConditionCategoryConfig conditionCategoryConfig = SharedConfigManager.GetSingleton().GameConfig.GetConditionCategoryForCondition(base.GetData());
		if (LanguageManager.Instance.TryGetTranslation<ConditionGroup>("Bot", conditionCategoryConfig.Category, out result, new object[0]))
		{
			return result;
		}
		return null;
	}

	protected override void OnRemoveAction()
	{
		base.OnPrimaryAction();
		AIEditorPanel.Instance.ClearCondition(base.GetData());
	}

	/// <summary>
	/// Goes through the same panel call as OnDeleteAction.
	/// </summary>
	protected override void OnClearAction()
	{
		base.OnPrimaryAction();
		AIEditorPanel.Instance.SetConditionAndParam(base.GetData());
	}

	/// <summary>
	/// Both lookups pass no format arguments. Null means neither the condition nor its category has
	/// a translation under these keys.
	/// </summary>
	public override string GetDescription()
	{
		string result;
		if (LanguageManager.Instance.TryGetTranslation<ConditionKind>("AI/AINodeCondition_Description", base.GetData(), out result, new object[0]))
		{
			return result;
		}
		ConditionCategoryConfig conditionCategoryConfig = SharedConfigManager.Instance.GameConfig.GetConditionCategoryForCondition(base.GetData());
		if (LanguageManager.Instance.TryGetTranslation<ConditionGroup>("AI/AINodeConditionCategory_Description", conditionCategoryConfig.Category, out result, new object[0]))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Matches RefreshCondition except that it checks IsEnabledForPlayer instead of
	/// IsFeatureUnlocked and reads the config through GetGameConfig().
	/// </summary>
	public override void BindLockedCondition(ConditionKind condition, int index)
	{
		base.RefreshCondition(condition, index);
		this.label.SetKey(condition, true);
		ConditionConfig conditionConfig = SharedConfigManager.Instance.GetGameConfig().GetConditionConfig(condition);
		Sprite sprite = conditionConfig.Sprite;
		this.icon.enabled = (sprite != null);
		if (sprite != null)
		{
			this.icon.sprite = sprite;
		}
		bool isVisible = FeatureUnlockManager.Instance.IsEnabledForPlayer(conditionConfig.LockFeature);
		this.advancedToggle.SetInteractable(isVisible);
	}

	/// <summary>
	/// Calls the base refresh first, so the base state for this index is updated before the
	/// visuals. Here the toggle follows IsFeatureUnlocked.
	/// </summary>
	public override void RefreshCondition(ConditionKind condition, int index)
	{
		base.RefreshCondition(condition, index);
		this.label.SetKey(condition, true);
		ConditionConfig conditionConfig = SharedConfigManager.Instance.GameConfig.GetConditionConfig(condition);
		Sprite sprite = conditionConfig.Sprite;
		this.icon.enabled = (sprite != null);
		if (sprite != null)
		{
			this.icon.sprite = sprite;
		}
		bool isVisible = FeatureUnlockManager.Instance.IsFeatureUnlocked(conditionConfig.LockFeature);
		this.advancedToggle.SetInteractable(isVisible);
	}

	/// <summary>
	/// Translate receives a one-element string array whose only entry is null.
	/// </summary>
	public override string GetMigrationNote()
	{
		return LanguageManager.Instance.Translate<ConditionKind>("{0} > Alpha 13 migration DONE!", base.GetData(), new string[1]);
	}

	public override string GetFeatureLabel()
	{
		string result;
		if (LanguageManager.Instance.TryGetTranslation<ConditionKind>("Feature", base.GetData(), out result, new object[0]))
		{
			return result;
		}
		ConditionCategoryConfig conditionCategoryConfig = SharedConfigManager.GetSingleton().GameConfig.GetConditionCategoryForCondition(base.GetData());
		if (LanguageManager.Instance.TryGetTranslation<ConditionGroup>("DM", conditionCategoryConfig.Category, out result, new object[1]))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Same two-stage pattern; only the keys and argument arrays differ from the other label
	/// getters.
	/// </summary>
	public override string GetMatchLabel()
	{
		string result;
		if (LanguageManager.Instance.TryGetTranslation<ConditionKind>("Match #{0}", base.GetData(), out result, new object[1]))
		{
			return result;
		}
		ConditionCategoryConfig conditionCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfig().GetConditionCategoryForCondition(base.GetData());
		if (LanguageManager.Instance.TryGetTranslation<ConditionGroup>("No slot {0} in skin({1})!", conditionCategoryConfig.Category, out result, new object[0]))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Returns null when neither the condition nor its category resolves under these keys.
	/// </summary>
	public override string GetEditorLabel()
	{
		string result;
		if (LanguageManager.Instance.TryGetTranslation<ConditionKind>("AIEditor", base.GetData(), out result, new object[0]))
		{
			return result;
		}
		ConditionCategoryConfig conditionCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfig().GetConditionCategoryForCondition(base.GetData());
		if (LanguageManager.Instance.TryGetTranslation<ConditionGroup>("Shotgun", conditionCategoryConfig.Category, out result, new object[1]))
		{
			return result;
		}
		return null;
	}

	protected override void OnInfoAction()
	{
		base.OnPrimaryAction();
		AIEditorPanel.Instance.SetCondition(base.GetData());
	}

	/// <summary>
	/// Reads the condition config through GetGameConfigAlt(). Apart from that and the singleton
	/// accessors used, it matches BindLockedCondition.
	/// </summary>
	public override void BindSkinCondition(ConditionKind condition, int index)
	{
		base.RefreshCondition(condition, index);
		this.label.SetKey(condition, true);
		ConditionConfig conditionConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetConditionConfig(condition);
		Sprite sprite = conditionConfig.Sprite;
		this.icon.enabled = (sprite != null);
		if (sprite != null)
		{
			this.icon.sprite = sprite;
		}
		bool isVisible = FeatureUnlockManager.GetInstance().IsEnabledForPlayer(conditionConfig.LockFeature);
		this.advancedToggle.SetInteractable(isVisible);
	}

	/// <summary>
	/// Here IsFeatureOwnedByPlayer decides whether the toggle is interactable.
	/// </summary>
	public override void BindOwnedCondition(ConditionKind condition, int index)
	{
		base.RefreshCondition(condition, index);
		this.label.SetKey(condition, true);
		ConditionConfig conditionConfig = SharedConfigManager.GetSingleton().GetGameConfig().GetConditionConfig(condition);
		Sprite sprite = conditionConfig.Sprite;
		this.icon.enabled = (sprite != null);
		if (sprite != null)
		{
			this.icon.sprite = sprite;
		}
		bool isVisible = FeatureUnlockManager.GetInstance().IsFeatureOwnedByPlayer(conditionConfig.LockFeature);
		this.advancedToggle.SetInteractable(isVisible);
	}

	public override string GetDeleteDisclaimer()
	{
		return LanguageManager.Instance.Translate<ConditionKind>("DeleteAIDisclaimer", base.GetData(), new string[0]);
	}

	protected override void OnDeleteAction()
	{
		base.OnPrimaryAction();
		AIEditorPanel.Instance.SetConditionAndParam(base.GetData());
	}

	/// <summary>
	/// Scene-assigned label whose key is set from the bound condition.
	/// </summary>
	[SerializeField]
	private TextLabel label;

	/// <summary>
	/// Scene-assigned icon, enabled only while the bound condition's config supplies a sprite.
	/// </summary>
	[SerializeField]
	private Image icon;
}
