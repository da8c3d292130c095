/*
 * Shows a picker panel with four node-type toggles and reports the chosen AINode.NodeType through
 * a callback. Each Show method records fromEditor and enables the toggles from tutorial feature
 * checks and the size of the active entry store. It then switches on the toggle matching the given
 * type, stores the callback, hides the AI editor panel and shows this one. Click and drag handlers
 * invoke that callback with a fixed node type, hide the panel and fire a tutorial event, and some
 * act only when the active entry store is large enough. A Show method must run before any handler
 * that invokes the callback, since the field is null until one does.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class AIEditorNodeSelector : PanelBase
{
	/// <summary>
	/// Assigned by the constructor, so it holds the most recently constructed selector, and both
	/// Instance and GetInstance return it; the attribute keeps it out of debugger variable views.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static AIEditorNodeSelector instance;

	/// <summary>
	/// Set only by the Show methods and invoked without a null check, so a handler that calls it
	/// before any Show method throws a NullReferenceException.
	/// </summary>
	private Action<AINode.NodeType> onNodeTypeSelected;

	[SerializeField]
	private ModeToggle actionToggle;

	[SerializeField]
	private ModeToggle conditionToggle;

	[SerializeField]
	private ModeToggle connectorToggle;

	[SerializeField]
	private ModeToggle subAIToggle;

	/// <summary>
	/// Copied from the last Show call; the close, cancel and confirm handlers consult it to decide
	/// whether to also act on AIEditorPanel.
	/// </summary>
	private bool fromEditor;

	/// <summary>
	/// Hides the panel without invoking the callback, so no node type is reported; when opened from
	/// the editor, the editor's cancel path runs as well.
	/// </summary>
	public void OnCloseButtonClick()
	{
		Hide();
		if (fromEditor)
		{
			AIEditorPanel.Instance.OnCancelButtonClick();
		}
	}

	public void OnHideAIListClick()
	{
		// This reads the store through GetInstance(), which returns the same kind of singleton the
		// other handlers reach through Instance.
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.GetInstance().GetActiveEntryStore();
		// With zero or one entries the click does nothing at all and the panel stays visible; for
		// example, a count of 1 leaves it open.
		if (entryStore.Count() > 1)
		{
			onNodeTypeSelected(AINode.NodeType.Finished);
			Hide();
			TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_HideAIList, false);
		}
	}

	/// <summary>
	/// Hides first and then reports Paused, the type that ShowSelector maps to the action toggle.
	/// </summary>
	public void OnOpenActionListClick()
	{
		Hide();
		onNodeTypeSelected(AINode.NodeType.Paused);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ActionNodeSelected, true);
	}

	/// <summary>
	/// The private setter is used only by the constructor, so outside code can read the current
	/// selector but not replace it.
	/// </summary>
	public static AIEditorNodeSelector Instance
	{
		get
		{
			return instance;
		}
		private set
		{
			instance = value;
		}
	}

	public void ShowConditionPanel()
	{
		// Reports Finished, the type that ShowSelector and ShowActionOptions map to the condition
		// toggle.
		Hide();
		onNodeTypeSelected(AINode.NodeType.Finished);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ConditionNodeSelected, false);
	}

	/// <summary>
	/// Behaves exactly like OnCloseButtonClick.
	/// </summary>
	public void OnCancelButtonClick()
	{
		Hide();
		if (fromEditor)
		{
			AIEditorPanel.Instance.OnCancelButtonClick();
		}
	}

	public void ShowSelector(AINode.NodeType selectedType, bool fromEditor, Action<AINode.NodeType> onSelected)
	{
		// Stored so that a later close, cancel or confirm knows whether to return control to the
		// editor panel.
		this.fromEditor = fromEditor;
		((InteractableButton)actionToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ActionNodes));
		((InteractableButton)conditionToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ConditionNodes));
		((InteractableButton)connectorToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ConnectorNodes));
		((InteractableButton)subAIToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.SubAINodes));
		// The sub-AI toggle's interactable state is set a second time from this count, after the
		// SubAINodes feature check.
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.Instance.GetActiveEntryStore();
		((InteractableButton)subAIToggle).SetInteractable(entryStore.Count() > 1);
		// At most one toggle is switched on, and only if selectedType is Paused, Finished, Group
		// or Ready; any other type, such as Idle, leaves all four off.
		actionToggle.SetOn(selectedType == AINode.NodeType.Paused);
		conditionToggle.SetOn(selectedType == AINode.NodeType.Finished);
		connectorToggle.SetOn(selectedType == AINode.NodeType.Group);
		subAIToggle.SetOn(selectedType == AINode.NodeType.Ready);
		// The callback is stored before the panel is shown, so any handler fired from the visible
		// panel uses this call's callback.
		onNodeTypeSelected = onSelected;
		((ActivatableBehaviour)AIEditorPanel.Instance).Hide();
		this.Show();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_NodeTypeListPanelShow, true);
	}

	public AIEditorNodeSelector()
	{
		// Every construction overwrites the shared instance, so the newest selector wins.
		Instance = this;
	}

	public void OnConnectorDragEnd()
	{
		// This requires more than one entry, like the sub-AI and camera-release handlers.
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.Instance.GetActiveEntryStore();
		if (entryStore.Count() > 1)
		{
			onNodeTypeSelected(AINode.NodeType.Group);
			Hide();
			TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_AIDebuggerDragEnd, true);
		}
	}

	public void OnCameraDragRelease()
	{
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.Instance.GetActiveEntryStore();
		if (entryStore.Count() > 1)
		{
			onNodeTypeSelected(AINode.NodeType.Paused);
			Hide();
			TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_CamDragEnd, false);
		}
	}

	public void OnPreHide()
	{
		Hide();
		// The panel is hidden before the callback runs, the reverse of the order used in
		// OnConnectorDragEnd.
		onNodeTypeSelected(AINode.NodeType.Finished);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PreHide, true);
	}

	public void OnSubAIButtonClick()
	{
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.Instance.GetActiveEntryStore();
		if (entryStore.Count() > 1)
		{
			onNodeTypeSelected(AINode.NodeType.Ready);
			Hide();
			TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_SubAINodeSelected, true);
		}
	}

	public void OnBotCatchResource()
	{
		Hide();
		onNodeTypeSelected(AINode.NodeType.Active);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_BotCatchResource, false);
	}

	public void OnResourceButtonClick()
	{
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.Instance.GetActiveEntryStore();
		// The threshold here is greater than zero, so a single entry is enough; for example, a
		// count of 1 reports Idle and hides the panel.
		if (entryStore.Count() > 0)
		{
			onNodeTypeSelected(AINode.NodeType.Idle);
			Hide();
			TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_ResourceButtonClick, false);
		}
	}

	public void OnActionSelectorSelected()
	{
		// Unlike the button handlers, this invokes the callback before hiding.
		onNodeTypeSelected(AINode.NodeType.Finished);
		Hide();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ActionSelectorSelected, true);
	}

	/// <summary>
	/// Works like ShowSelector, except that three toggles are checked with IsFeatureUnlocked and
	/// the sub-AI count threshold is more than zero instead of more than one.
	/// </summary>
	public void ShowActionOptions(AINode.NodeType selectedType, bool fromEditor, Action<AINode.NodeType> onSelected)
	{
		this.fromEditor = fromEditor;
		((InteractableButton)actionToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ActionNodes));
		((InteractableButton)conditionToggle).SetInteractable(TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.ConditionNodes));
		((InteractableButton)connectorToggle).SetInteractable(TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.ConnectorNodes));
		((InteractableButton)subAIToggle).SetInteractable(TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.SubAINodes));
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.GetInstance().GetActiveEntryStore();
		((InteractableButton)subAIToggle).SetInteractable(entryStore.Count() > 0);
		actionToggle.SetOn(selectedType == AINode.NodeType.Paused);
		conditionToggle.SetOn(selectedType == AINode.NodeType.Finished);
		connectorToggle.SetOn(selectedType == AINode.NodeType.Group);
		subAIToggle.SetOn(selectedType == AINode.NodeType.Ready);
		onNodeTypeSelected = onSelected;
		((ActivatableBehaviour)AIEditorPanel.Instance).Hide();
		this.Show();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_NodeTypeListPanelShow, true);
	}

	/// <summary>
	/// In this variant selectedType Active switches on both the condition and sub-AI toggles, while
	/// Finished maps to the connector toggle.
	/// </summary>
	public void ShowSubAIOptions(AINode.NodeType selectedType, bool fromEditor, Action<AINode.NodeType> onSelected)
	{
		this.fromEditor = fromEditor;
		((InteractableButton)actionToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ActionNodes));
		((InteractableButton)conditionToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ConditionNodes));
		((InteractableButton)connectorToggle).SetInteractable(TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.ConnectorNodes));
		((InteractableButton)subAIToggle).SetInteractable(TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.LockedFeature6));
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.Instance.GetActiveEntryStore();
		((InteractableButton)subAIToggle).SetInteractable(entryStore.Count() > 0);
		actionToggle.SetOn(selectedType == AINode.NodeType.Paused);
		conditionToggle.SetOn(selectedType == AINode.NodeType.Active);
		connectorToggle.SetOn(selectedType == AINode.NodeType.Finished);
		subAIToggle.SetOn(selectedType == AINode.NodeType.Active);
		onNodeTypeSelected = onSelected;
		((ActivatableBehaviour)AIEditorPanel.Instance).Hide();
		this.Show();
		TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_NodeTypeListPanelShow, true);
	}

	/// <summary>
	/// This mapping differs from ShowSelector: Ready lights the action toggle and Paused lights the
	/// connector toggle; the event fired on show is GameScreen_EnemyBotDeath.
	/// </summary>
	public void ShowEnemyBotOptions(AINode.NodeType selectedType, bool fromEditor, Action<AINode.NodeType> onSelected)
	{
		this.fromEditor = fromEditor;
		((InteractableButton)actionToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ActionNodes));
		((InteractableButton)conditionToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ConditionNodes));
		((InteractableButton)connectorToggle).SetInteractable(TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.ConnectorNodes));
		((InteractableButton)subAIToggle).SetInteractable(TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.SubAINodes));
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.GetInstance().GetActiveEntryStore();
		((InteractableButton)subAIToggle).SetInteractable(entryStore.Count() > 0);
		actionToggle.SetOn(selectedType == AINode.NodeType.Ready);
		conditionToggle.SetOn(selectedType == AINode.NodeType.Finished);
		connectorToggle.SetOn(selectedType == AINode.NodeType.Paused);
		subAIToggle.SetOn(selectedType == AINode.NodeType.Active);
		onNodeTypeSelected = onSelected;
		((ActivatableBehaviour)AIEditorPanel.Instance).Hide();
		this.Show();
		TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.GameScreen_EnemyBotDeath, false);
	}

	public void OnNeutralButtonClick()
	{
		onNodeTypeSelected(AINode.NodeType.Group);
		Hide();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ConnectorNodeSelected, true);
	}

	/// <summary>
	/// Unlike close and cancel, this calls Close on the editor panel when opened from the editor,
	/// and no node type is reported.
	/// </summary>
	public void OnConfirmButtonClick()
	{
		Hide();
		if (fromEditor)
		{
			AIEditorPanel.Instance.Close();
		}
	}

	public void OnConditionButtonClick()
	{
		Hide();
		onNodeTypeSelected(AINode.NodeType.Finished);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ConditionNodeSelected, true);
	}

	/// <summary>
	/// Here Active switches on both the action and condition toggles, Paused lights the connector
	/// toggle and Group lights the sub-AI toggle; the sub-AI count threshold is more than one.
	/// </summary>
	public void ShowFilterOptions(AINode.NodeType selectedType, bool fromEditor, Action<AINode.NodeType> onSelected)
	{
		this.fromEditor = fromEditor;
		((InteractableButton)actionToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ActionNodes));
		((InteractableButton)conditionToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ConditionNodes));
		((InteractableButton)connectorToggle).SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.ConnectorNodes));
		((InteractableButton)subAIToggle).SetInteractable(TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.SubAINodes));
		Initializer<AiBehaviorTree> entryStore = MatchResultReporter.Instance.GetActiveEntryStore();
		((InteractableButton)subAIToggle).SetInteractable(entryStore.Count() > 1);
		actionToggle.SetOn(selectedType == AINode.NodeType.Active);
		conditionToggle.SetOn(selectedType == AINode.NodeType.Active);
		connectorToggle.SetOn(selectedType == AINode.NodeType.Paused);
		subAIToggle.SetOn(selectedType == AINode.NodeType.Group);
		onNodeTypeSelected = onSelected;
		((ActivatableBehaviour)AIEditorPanel.Instance).Hide();
		this.Show();
		TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_FilterSectionTabClick, false);
	}

	public void OnFilterTabClick()
	{
		Hide();
		onNodeTypeSelected(AINode.NodeType.Finished);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_FilterSectionTabClick, true);
	}

	public void OnPlaybackHelpPassed()
	{
		// The callback runs before Hide, and the tutorial is notified through TriggerStartEvent
		// rather than TriggerEvent.
		onNodeTypeSelected(AINode.NodeType.Idle);
		Hide();
		TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.GameScreen_PlaybackUIHelpPassed, true);
	}

	public void OnCameraDragEnd()
	{
		onNodeTypeSelected(AINode.NodeType.Active);
		Hide();
		TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_CamDragEnd, false);
	}

	/// <summary>
	/// Reports None, so the receiver gets an explicit no-type result instead of nothing being
	/// reported as on close.
	/// </summary>
	public void OnDismissClick()
	{
		Hide();
		onNodeTypeSelected(AINode.NodeType.None);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_Dismiss, false);
	}

	/// <summary>
	/// Returns the same field as the Instance property.
	/// </summary>
	public static AIEditorNodeSelector GetInstance()
	{
		return instance;
	}

	public void OnActionButtonClick()
	{
		Hide();
		onNodeTypeSelected(AINode.NodeType.Paused);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ActionNodeSelected, true);
	}
}
