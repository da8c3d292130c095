using UnityEngine;
using UnityEngine.UI;

// Base of the panels and pop-ups: opened and closed with hooks around it; the callbacks a panel was opened with are dropped when it closes.
public partial class PanelBase : ActivatableBehaviour
{

	protected override void Awake()
	{
		base.Awake();
		OnAwake();
		InitializeOnAwake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		InitializeOnEnable();
	}

	protected override void Start()
	{
		base.Start();
		InitializeOnStart();
	}

	protected virtual void OnDisable()
	{
		OnDeactivate();
	}

	protected virtual void OnDestroy()
	{
		ReleaseCallbacks();
	}

	// Opens the panel, or plays its opening again when it is open already
	public virtual void Open()
	{
		if (IsShown())
		{
			OnReplayStarted();
		}
		else
		{
			Show();
		}
	}

	public virtual void Close()
	{
		Hide();
	}

	// Lays the panel out again after its content changed
	public virtual void Refresh()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(GetRectTransform());
	}

	public override void SetVisible(bool visible)
	{
		bool wasShown = IsShown();
		if (visible && !wasShown)
		{
			OnShow();
		}
		base.SetVisible(visible);
		if (visible == wasShown)
		{
			return;
		}
		if (visible)
		{
			OnShown();
		}
		else
		{
			OnHide();
			DisposeCallbacks();
		}
	}

	public virtual void OnAwake() { }
	public virtual void Initialize() { }
	public virtual void InitializeOnAwake() { }
	public virtual void InitializeOnEnable() { }
	public virtual void InitializeOnStart() { }
	public virtual void InitializeLate() { }
	public virtual void InitializeDeferred() { }
	protected virtual void OnShow() { }
	protected virtual void OnShown() { }
	protected virtual void OnResumed() { }
	protected virtual void OnHide() { }
	protected virtual void OnReplayStarted() { }
	protected virtual void OnDeactivate() { }
	protected virtual void OnReset() { }
	protected virtual void OnSceneUnload() { }
	protected virtual void ClearCallbacks() { }
	protected virtual void ReleaseCallbacks() { }
	protected virtual void DisposeCallbacks() { }
}
