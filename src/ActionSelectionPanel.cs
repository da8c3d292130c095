/// <summary>
/// Builds a two-level panel: one view per action category, and inside each view the actions of that
/// category that also appear in the caller's list. Each public method fetches the categories for
/// the actions from a shared game config into the categories field and passes them to SetItems. It
/// then walks Items alongside categories, filtering each category config's Actions into the reused
/// filteredActions buffer for that view's inner list. The methods differ only in config source,
/// category and lookup calls, start index (0 or 1) and the last inner SetItems argument.
/// </summary>
public class ActionSelectionPanel : CategorizedList<AINode.ActionCategory, AINode.ActionKind> {

	/// <summary>
	/// Scratch buffer shared by every category and every method; ClearOrCreate empties it, or
	/// allocates it on first use, before each category is filtered.
	/// </summary>
	private System.Collections.Generic.List<AINode.ActionKind> filteredActions;

	/// <summary>
	/// Written through the out parameter of the category query, so each fill call replaces it; the
	/// loops read it by the same index as Items.
	/// </summary>
	private System.Collections.Generic.List<AINode.ActionCategory> categories;

	public void FillItemsHighlighted(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    // The categories come from the shared config rather than from the actions themselves, so the
    // outer list holds exactly what this query returns.
    SharedConfigManager.Instance.GameConfig.GetCategoriesForActions(actions, out categories);
    SetItems(categories);
    // Pairs Items[index] with categories[index], so the outer list must hold one view per
    // category, in the same order.
    for (int index = 0; index < Items.Count; index++)
    {
      // Every item must be an ActionCategoryView; otherwise `as` yields null and the
      // GetFilterActionList call below throws.
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];

      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfig().GetCategoryConfig(category);
      // Reset per category so the previous category's actions don't carry over into this view.
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      // Walks the category's configured actions, not the input list, so the result follows config
      // order: config Actions [A, B, C] with input [C, A] gives [A, C]. Input duplicates don't
      // repeat, and each Contains call scans the whole input.
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }

      // The filtered buffer becomes the content of this category's inner list.
      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      actionList.SetItems(filteredActions, null, false);
    }
  }

	public void FillItemsAllActions(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    // Same flow as FillItemsHighlighted, reaching the config through GetSingleton.
    SharedConfigManager.GetSingleton().GameConfig.GetCategoriesForActions(actions, out categories);
    SetItems(categories);
    for (int index = 0; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];
      // Resolves the category's config with FindCategoryConfig instead of GetCategoryConfig.
      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetInstance().GetGameConfig().FindCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }
      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      actionList.SetItems(filteredActions, null, false);
    }
  }

	public void ReplaceItemsFromFirstAction(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    // Category set comes from GetCategoriesForActionsAlt, so the outer list may differ from the
    // plain GetCategoriesForActions result for the same actions.
    SharedConfigManager.Instance.GetGameConfig().GetCategoriesForActionsAlt(actions, out categories);
    SetItems(categories);
    for (int index = 0; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];

      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetInstance().GetGameConfig().GetCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }

      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      actionList.SetItems(filteredActions, null, false);
    }
  }

	public void FillItemsInAlternateMode(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    SharedConfigManager.GetSingleton().GetGameConfigAlt().GetCategoriesForActions(actions, out categories);
    // Unlike most fills here, the outer SetItems gets the explicit arguments null and false.
    SetItems(categories, null, false);
    for (int index = 0; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];
      // Both the category query and this lookup go through GetGameConfigAlt, keeping categories
      // and their configs from the same source.
      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().LookupCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }
      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      // Passes true as the last argument, where most of the other fills pass false.
      actionList.SetItems(filteredActions, null, true);
    }
  }

	public void SyncItemsFromSecondItem(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    // GetCategoriesForActionsOrdered supplies the categories, which still drive the outer list
    // index for index.
    SharedConfigManager.GetInstance().GetGameConfig().GetCategoriesForActionsOrdered(actions, out categories);
    SetItems(categories, null, false);
    // Starts at 1, so the view at index 0 gets no inner list from this call and keeps whatever it
    // last showed; with a single category nothing is filled.
    for (int index = 1; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];
      // Categories come from GetGameConfig above but configs are looked up on GetGameConfigAlt, so
      // a category must resolve in the alternate config too.
      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.Instance.GetGameConfigAlt().GetCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }
      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      actionList.SetItems(filteredActions, null, false);
    }
  }

	public void ReplaceItemsAlternate(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    // Alternate config and alternate category query together; the per-category lookup below
    // switches back to GetGameConfig.
    SharedConfigManager.Instance.GetGameConfigAlt().GetCategoriesForActionsAlt(actions, out categories);
    SetItems(categories);
    for (int index = 0; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];
      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetInstance().GetGameConfig().LookupCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }

      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      // Also passes true as the last argument, like FillItemsInAlternateMode.
      actionList.SetItems(filteredActions, null, true);
    }
  }

	public void SyncItemsAll(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    // Reaches the config through the Instance property and the GameConfig property for both the
    // category query and the lookup.
    SharedConfigManager.Instance.GameConfig.GetCategoriesForActionsOrdered(actions, out categories);
    SetItems(categories);
    for (int index = 0; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];
      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.Instance.GameConfig.LookupCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }
      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      // Only fill that uses the two-argument SetItems overload for the inner list.
      actionList.SetItems(filteredActions, null);
    }
  }

	public void FillItemsFromSecondItem(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    // Categories come from the alternate config while the lookup below uses
    // GetSingleton().GameConfig.
    SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoriesForActions(actions, out categories);
    SetItems(categories);
    // Skips index 0, as SyncItemsFromSecondItem does: the first category view's inner list is left
    // untouched.
    for (int index = 1; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];

      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetSingleton().GameConfig.FindCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }
      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      actionList.SetItems(filteredActions, null, false);
    }
  }

	public void FillItemsWithoutSelection(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    SharedConfigManager.GetInstance().GetGameConfig().GetCategoriesForActions(actions, out categories);
    // Outer SetItems gets null and false explicitly, while the lookup below goes to the alternate
    // config.
    SetItems(categories, null, false);
    for (int index = 0; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];
      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.Instance.GetGameConfigAlt().LookupCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }

      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      actionList.SetItems(filteredActions, null, false);
    }
  }
public void FillItemsSkippingFirst(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    SharedConfigManager.GetInstance().GameConfig.GetCategoriesForActions(actions, out categories);
    SetItems(categories);
    // Also begins at 1, leaving the first category view's inner list as it was; an outer list of
    // zero or one item fills nothing.
    for (int index = 1; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];
      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetInstance().GameConfig.GetCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }
      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      actionList.SetItems(filteredActions, null, false);
    }
  }

	public void ReplaceItemsFromAllActions(System.Collections.Generic.List<AINode.ActionKind> actions)
  {
    // GetCategoriesForActionsAlt on the default config chooses the categories; their configs are
    // then found on the alternate config.
    SharedConfigManager.Instance.GameConfig.GetCategoriesForActionsAlt(actions, out categories);
    SetItems(categories);
    for (int index = 0; index < Items.Count; index++)
    {
      ActionCategoryView categoryView = Items[index] as ActionCategoryView;
      AINode.ActionCategory category = categories[index];
      AINode.ActionCategoryConfig actionCategoryConfig = SharedConfigManager.GetInstance().GetGameConfigAlt().FindCategoryConfig(category);
      ListUtility.ClearOrCreate<AINode.ActionKind>(ref filteredActions);
      for (int actionIndex = 0; actionIndex < actionCategoryConfig.Actions.Length; actionIndex++)
      {
        AINode.ActionKind action = actionCategoryConfig.Actions[actionIndex];
        if (actions.Contains(action))
        {
          filteredActions.Add(action);
        }
      }
      ListViewBase<AINode.ActionKind> actionList = categoryView.GetFilterActionList();
      // Each pass hands the same filteredActions instance to a different view, then clears it for
      // the next category.
      actionList.SetItems(filteredActions, null, false);
    }
  }
}
