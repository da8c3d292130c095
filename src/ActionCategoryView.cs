/*
 * Displays one action category. It takes the category's ActionCategoryConfig from
 * SharedConfigManager and uses it to set the icon sprite, the help button and the grid column
 * count. Each bind method calls base.ShowCategory first, then looks up the config with
 * GetCategory() and updates the sprite and the help button. The Cache methods look for a child
 * ActionList when no reference was serialized, and the two getters hand that list back to the base
 * class as a ListViewBase of ActionKind.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class ActionCategoryView : CategorizedItemView<AINode.ActionCategory, AINode.ActionKind> {
	//Fields
    [SerializeField]
    ActionList actionList;
    [SerializeField]
    ActionButton helpButton;

	//Methods
    protected override int GetColumnCount() 
    {
		AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetSingleton().GameConfig.GetActionCategoryConfig(base.GetCategory());
		// A positive FilterListColumnCount wins, while zero or a negative value falls back to the
		// base grid count. For example, a value of 4 gives 4 columns, and 0 gives
		// base.GetGridColumnCount().
		if (actionCategoryConfig.FilterListColumnCount > 0) {
			return actionCategoryConfig.FilterListColumnCount;
		} else {
			// Calling through base reaches the base implementation directly, not this class's
			// GetGridColumnCount override.
			return base.GetGridColumnCount ();
		}

	}

	/// <summary>
	/// Follows the same rule as GetColumnCount. Calling base in the else branch keeps the method
	/// from recursing into itself.
	/// </summary>
	protected override int GetGridColumnCount() 
    {
		AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.Instance.GameConfig.GetActionCategoryConfig (base.GetCategory ());
		if (actionCategoryConfig.FilterListColumnCount > 0) {
			return actionCategoryConfig.FilterListColumnCount;
		} else {
			return base.GetGridColumnCount ();
		}
	}

	public override void CacheActionListOnAwake()
    {
		// The base version runs first, and the local lookup below only runs afterwards.
		base.CacheActionListIncludingInactive();
		// The search only runs when nothing was assigned, so a serialized reference is kept.
		// GetComponentInChildren with no argument skips inactive objects, so an inactive child
		// list is not found here.
		if (actionList == null) {
			actionList = base.GetComponentInChildren<ActionList>();
		}
	}

    public override void BindCategoryWithHelpCheck(AINode.ActionCategory MLDGOAPEHOD, int COGIEDCNLEE)
    {
        bool showHelp = true;
        base.ShowCategory(MLDGOAPEHOD, COGIEDCNLEE);
        AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetActionCategoryConfigAlt(base.GetCategory());
        this.categoryIcon.sprite = actionCategoryConfig.Sprite;
        // Comparing IsNullOrEmpty with true using != gives the same result as negating it, so the
        // button is shown only when HelpURL has text.
        bool canContinue = StringUtil.IsNullOrEmpty(actionCategoryConfig.HelpURL) != showHelp;
        this.helpButton.SetActive(canContinue);
        if (canContinue)
        {
            // This is only reached when the button has just been activated.
            this.helpButton.SetUrl(actionCategoryConfig.HelpURL, null);
        }
    }

    public override void CacheActionListOnStart()
    {
        base.CacheActionListIncludingInactive();
        if (this.actionList == null)
        {
            this.actionList = base.GetComponentInChildren<ActionList>();
        }
    }

    public override void ShowCategory(AINode.ActionCategory MLDGOAPEHOD, int COGIEDCNLEE)
    {
        base.ShowCategory(MLDGOAPEHOD, COGIEDCNLEE);
        AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.Instance.GameConfig.GetActionCategoryConfig(base.GetCategory());
        this.categoryIcon.sprite = actionCategoryConfig.Sprite;
        bool canContinue = !StringUtil.IsNullOrEmpty(actionCategoryConfig.HelpURL);
        this.helpButton.SetActive(canContinue);
        if (canContinue)
        {
            this.helpButton.SetUrl(actionCategoryConfig.HelpURL, null);
        }
    }

    protected override int GetColumnCountAboveOne()
    {
		AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetSingleton().GameConfig.GetActionCategoryConfig(base.GetCategory());
		// The threshold here is 1, not 0. A value of 1 falls back to the base grid count, while 2
		// or more is used directly; for example, 1 gives base.GetGridColumnCount() and 3 gives 3.
		if (actionCategoryConfig.FilterListColumnCount > 1)
        {
            return actionCategoryConfig.FilterListColumnCount;
        }
        else
        {
            return base.GetGridColumnCount();
        }


	}

    public override void CacheActionListOnEnable()
    {
        base.CacheActionListIncludingInactive();
        if (this.actionList == null)
        {
            this.actionList = base.GetComponentInChildren<ActionList>();
        }
    }

    protected override int GetColumnCountFromRegistry()
    {
        AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.Instance.GetGameConfigAlt().GetActionCategoryConfigAlt(this.GetCategory());
        if (actionCategoryConfig.FilterListColumnCount > 0)
        {
            return actionCategoryConfig.FilterListColumnCount;
        }
        else
        {
            return base.GetGridColumnCount();
        }

    }

    public override void BindCategoryFromAlt(AINode.ActionCategory MLDGOAPEHOD, int COGIEDCNLEE)
    {
        base.ShowCategory(MLDGOAPEHOD, COGIEDCNLEE);
        AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetActionCategoryConfigAlt(this.GetCategory());
        this.categoryIcon.sprite = actionCategoryConfig.Sprite;
        bool canContinue = !StringUtil.IsNullOrEmpty(actionCategoryConfig.HelpURL);
        this.helpButton.SetActive(canContinue);
        if (canContinue)
        {
            this.helpButton.SetUrl(actionCategoryConfig.HelpURL, null);
        }
    }

    /// <summary>
    /// Returns the field as it stands, which is null if nothing was assigned and no Cache method
    /// found a child list. GetFilterActionList returns the same object.
    /// </summary>
    public override ListViewBase<AINode.ActionKind> GetActionList()
    {
        return this.actionList;
    }

    public override void BindCategoryFromConfigAlt(AINode.ActionCategory MLDGOAPEHOD, int COGIEDCNLEE)
    {
        base.ShowCategory(MLDGOAPEHOD, COGIEDCNLEE);
        AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetSingleton().GameConfig.FindActionCategoryConfig(this.GetCategory());
        this.categoryIcon.sprite = actionCategoryConfig.Sprite;
        bool canContinue = !StringUtil.IsNullOrEmpty(actionCategoryConfig.HelpURL);
        this.helpButton.SetActive(canContinue);
        if (canContinue)
        {
            this.helpButton.SetUrl(actionCategoryConfig.HelpURL, null);
        }
    }

    public override ListViewBase<AINode.ActionKind> GetFilterActionList()
    {
        return this.actionList;
    }

    public override void BindCategoryWithHelpInverted(AINode.ActionCategory MLDGOAPEHOD, int COGIEDCNLEE)
    {
        bool boolean = true;
        base.ShowCategory(MLDGOAPEHOD, COGIEDCNLEE);
        AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.Instance.GetGameConfig().FindActionCategoryConfig(this.GetCategory());
        this.categoryIcon.sprite = actionCategoryConfig.Sprite;
        // Using == true makes this the reverse of the other bind methods. The button is activated,
        // and handed the URL, only when HelpURL is null or empty, and a config that has a URL
        // hides it.
        bool canContinue = StringUtil.IsNullOrEmpty(actionCategoryConfig.HelpURL) == boolean;
        this.helpButton.SetActive(canContinue);
        if (canContinue)
        {
            this.helpButton.SetUrl(actionCategoryConfig.HelpURL, null);
        }
    }

    public override void CacheActionListOnReset()
    {
        base.CacheActionListIncludingInactive();
        if (this.actionList == null)
        {
            this.actionList = base.GetComponentInChildren<ActionList>();
        }
    }

    public override void BindCategoryFromRegistry(AINode.ActionCategory MLDGOAPEHOD, int COGIEDCNLEE)
    {
        base.ShowCategory(MLDGOAPEHOD, COGIEDCNLEE);
        AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetInstance().GetGameConfigAlt().GetActionCategoryConfigAlt(this.GetCategory());
        this.categoryIcon.sprite = actionCategoryConfig.Sprite;
        bool canContinue = !StringUtil.IsNullOrEmpty(actionCategoryConfig.HelpURL);
        this.helpButton.SetActive(canContinue);
        if (canContinue)
        {
            this.helpButton.SetUrl(actionCategoryConfig.HelpURL, null);
        }
    }

    public override void BindCategoryFromConfigAltTwo(AINode.ActionCategory MLDGOAPEHOD, int COGIEDCNLEE)
    {
        base.ShowCategory(MLDGOAPEHOD, COGIEDCNLEE);
        AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.Instance.GetGameConfig().FindActionCategoryConfig(this.GetCategory());
        this.categoryIcon.sprite = actionCategoryConfig.Sprite;
        bool canContinue = !StringUtil.IsNullOrEmpty(actionCategoryConfig.HelpURL);
        this.helpButton.SetActive(canContinue);
        if (canContinue)
        {
            this.helpButton.SetUrl(actionCategoryConfig.HelpURL, null);
        }
    }

    public override void CacheActionListIncludingInactive()
    {
        base.CacheActionListIncludingInactive();
        if (this.actionList == null)
        {
            // Passing true makes the search include inactive children, unlike the other Cache
            // methods, which only search active ones.
            this.actionList = base.GetComponentInChildren<ActionList>(true);
        }
    }

}
