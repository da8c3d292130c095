/*
 * Shows and hides a UI object by switching its GameObject and, when one is cached, a CanvasGroup's
 * alpha, interactivity and raycast blocking in the same call. Awake runs InitializeComponents,
 * which caches the CanvasGroup once and then calls the CacheComponents hook. A subclass that
 * overrides Awake without calling the base therefore leaves SetVisible working on the GameObject
 * alone. Every show and hide alias ends in SetVisible. The feedback hooks call their completion
 * callback at once, so work chained after them does not wait for any animation.
 */
using System;
using UnityEngine;

// Base of the UI behaviours that can be shown and hidden
public partial class ActivatableBehaviour : MonoBehaviour
{
	RectTransform rectTransform;
	/// <summary>
	/// Stays null when the object has no CanvasGroup; SetVisible then only switches the GameObject.
	/// </summary>
	CanvasGroup canvasGroup;

	protected virtual void Awake()
	{
		InitializeComponents();
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	// Caches the components the behaviour works with; subclasses add theirs
	public virtual void InitializeComponents()
	{
		InitializeCanvasGroup();
		CacheComponents();
	}

	public virtual void InitializeCanvasGroup()
	{
		// Looks up only while nothing is cached, so calling this again from several init paths
		// does no extra work.
		if (canvasGroup == null)
		{
			canvasGroup = GetComponent<CanvasGroup>();
		}
	}

	/// <summary>
	/// SetVisible reads the group through this method, so an override can supply another group
	/// without touching the field.
	/// </summary>
	protected virtual CanvasGroup GetCanvasGroup()
	{
		return canvasGroup;
	}

	public RectTransform GetRectTransform()
	{
		if (rectTransform == null)
		{
			// When the transform is not a RectTransform, one is added, so callers never get null.
			rectTransform = transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
		}
		return rectTransform;
	}

	public virtual void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
		CanvasGroup group = GetCanvasGroup();
		if (group != null)
		{
			// Hidden means fully transparent and not hit by raycasts, on top of the GameObject
			// being inactive.
			group.alpha = visible ? 1f : 0f;
			group.interactable = visible;
			group.blocksRaycasts = visible;
		}
	}

	public void SetActive(bool visible) { SetVisible(visible); }

	public void Show() { SetVisible(true); }
	public void ShowSceneForMenu() { Show(); }

	public void Hide() { SetVisible(false); }
	public void HideSceneForTeam() { Hide(); }

	public bool IsVisible()
	{
		// activeSelf stays true even while a parent is inactive, unlike IsActive.
		return gameObject.activeSelf;
	}

	public bool IsShown() { return IsVisible(); }

	// Visible, and its parents too
	public bool IsActive()
	{
		return isActiveAndEnabled;
	}

	// Takes the view away: back to the pool it was spawned from, else destroyed
	public virtual void RemoveAndDestroySelf()
	{
		// Despawn's result says whether it took the object; false, or no FeatureGate instance,
		// ends in Destroy.
		if (FeatureGate.Instance == null || !FeatureGate.Instance.Despawn(gameObject))
		{
			Destroy(gameObject);
		}
	}

	// Hooks the views override
	protected virtual void ResetView() { }
	protected virtual void ShowGameView() { }
	protected virtual void ShowOutroView() { }
	public virtual void ClearSelectionOnRelease() { }
	public virtual void CacheComponents() { }
	public virtual void CacheComponentsOnAwake() { }
	public virtual void CacheComponentsOnEnable() { }
	public virtual void CacheComponentsOnDisable() { }
	public virtual void CacheComponentsOnLoad() { }
	public virtual void CacheComponentsOnReset() { }
	public virtual void CacheComponentsOnValidate() { }
	protected virtual void OnStartPointsA() { }
	protected virtual void OnStartPointsB() { }
	protected virtual void OnStartPointsC() { }
	protected virtual void OnStartPointsD() { }
	protected virtual void OnStartPointsE() { }
	protected virtual void OnStartPointsF() { }
	public virtual void ShowSlotProfile() { }
	public virtual void ShowSlotProfileOnClick() { }
	public virtual void ShowSlotProfileOnDrag() { }
	public virtual void ShowSlotProfileOnDrop() { }
	public virtual void ShowSlotProfileOnEnable() { }
	public virtual void ShowSlotProfileOnFocus() { }
	public virtual void ShowSlotProfileOnHover() { }
	public virtual void RefreshAfterBlur() { }
	public virtual void RefreshAfterFocus() { }
	public virtual void RefreshAfterHide() { }
	public virtual void RefreshAfterInit() { }
	public virtual void RefreshAfterLoad() { }
	public virtual void RefreshAfterOpen() { }
	public virtual void RefreshAfterPause() { }
	public virtual void RefreshAfterResume() { }
	public virtual void RefreshAfterShow() { }

	// Feedback (animation) hooks: the base has none and completes at once
	protected virtual void ApplyFeedbackOnShow(bool instant, Action onComplete) { Complete(onComplete); }
	protected virtual void ApplyFeedbackOnHide(bool instant, Action onComplete) { Complete(onComplete); }
	protected virtual void ApplyFeedbackOnEnable(bool instant, Action onComplete) { Complete(onComplete); }
	protected virtual void ApplyFeedbackOnDisable(bool instant, Action onComplete) { Complete(onComplete); }
	protected virtual void ApplyFeedbackOnPress(bool instant, Action onComplete) { Complete(onComplete); }
	protected virtual void ApplyFeedbackOnRelease(bool instant, Action onComplete) { Complete(onComplete); }
	protected virtual void ApplyFeedbackOnSelect(bool instant, Action onComplete) { Complete(onComplete); }
	protected virtual void ApplyFeedbackOnFocus(bool instant, Action onComplete) { Complete(onComplete); }

	static void Complete(Action onComplete)
	{
		// Runs the callback synchronously, in the same frame; a null callback is skipped.
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
