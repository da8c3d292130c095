// The hooks of PanelBase that the selection panels (SelectablePanel<T> subclasses) override and that name
public partial class PanelBase
{
	/// <summary>
	/// Every hook in this part is empty. A panel that does not override one ignores that AI entry
	/// change, open flag or button click without error.
	/// </summary>
	public virtual void OnAIEntryAdded(AiBehaviorTree ai) { }
	public virtual void OnAIEntryRemoved(AiBehaviorTree ai) { }
	public virtual void OnAIEntryUpdated(AiBehaviorTree ai) { }
	protected virtual void HideSelectedBotClassLabel(BotClass botClass) { }
	public virtual void SetOpenFromTooltip(bool open) { }
	public virtual void SetOpenForPanel(bool open) { }
	public virtual void SetOpenFromUnlock(bool open) { }
	public virtual void SetOpenForTeam(bool open) { }
	public virtual void SetOpenForAdvanced(bool open) { }
	/// <summary>
	/// These button handlers are public and take no argument, so a scene can bind them directly to
	/// a Button's onClick.
	/// </summary>
	public virtual void OnConfirmButtonClick() { }
	public virtual void OnHelpButtonClick() { }
	public virtual void OnCloseButtonClick() { }
	public virtual void OnBackButtonClick() { }
}
