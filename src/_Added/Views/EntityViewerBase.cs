/*
 * Holds the entity it shows and, on each refresh, places the root transform between that entity's
 * previous and current positions according to the turn's progress. It also turns the model to face
 * the entity's forward. Binding stores the entity and ProcessEntityQueue clears it; while no
 * entity is bound, every refresh does nothing. Most public methods are aliases that forward to
 * BindEntityHidden, RefreshView, LayoutTagsFinal, ProcessEntityQueue or CacheTargetImageOnEnable,
 * so overriding a virtual one of these changes all of its aliases.
 */
using UnityEngine;

// The view of one match entity.
public class EntityViewerBase : BotBehaviour
{
	[SerializeField]
	protected Transform modelTfm;
	[SerializeField]
	private Transform cameraTarget;
	private Entity entity;

	public Entity GetEntity() { return entity; }
	public Entity GetNodeLink() { return entity; }
	public Entity GetLinkedEntity() { return entity; }

	/// <summary>
	/// Null when no entity is bound or when the bound entity is not a Bot.
	/// </summary>
	public Bot KIKAEMMFNDB
	{
		get { return entity as Bot; }
	}

	public Transform GetModelTransform()
	{
		return modelTfm != null ? modelTfm : GetRootTransform();
	}

	// What the cameras follow; null: the root
	public Transform GetCameraTarget()
	{
		return cameraTarget;
	}

	protected virtual void OnEnable()
	{
		CacheTargetImageOnEnable();
	}

	/// <summary>
	/// From enable on, modelTfm is never null. For a view with no assigned model,
	/// UpdateTransformFromEntity then turns the root itself to face the entity's forward.
	/// </summary>
	public virtual void CacheTargetImageOnEnable()
	{
		if (modelTfm == null)
		{
			modelTfm = GetRootTransform();
		}
	}

	public virtual void CacheTargetMarkerImage() { CacheTargetImageOnEnable(); }
	public virtual void CacheIconRectsOnPrefab() { CacheTargetImageOnEnable(); }
	public virtual void CacheIconRectsOnReset() { CacheTargetImageOnEnable(); }
	public virtual void CacheIconRectsOnAwake() { CacheTargetImageOnEnable(); }
	public virtual void CacheIconRectsOnStart() { CacheTargetImageOnEnable(); }

	// The subclasses build their model first, then refresh the view
	public virtual void BindEntityHidden(Entity entity)
	{
		// Only stores the entity; nothing is moved until RefreshView or one of its aliases runs.
		this.entity = entity;
	}

	public virtual void BindEntityDefault(Entity entity) { BindEntityHidden(entity); }
	public virtual void BindEntityWithMarkers(Entity entity) { BindEntityHidden(entity); }
	public virtual void BindEntityWithHighlight(Entity entity) { BindEntityHidden(entity); }
	public virtual void OnTargetAssigned(Entity entity) { BindEntityHidden(entity); }

	public void RefreshView()
	{
		// GetLivePosition and UpdateTransformFromEntity read the entity without a null check, so
		// they must run only after this test.
		if (entity != null)
		{
			UpdateTransformFromEntity();
		}
	}

	// Where the entity is shown now: between its positions before and after the last turn
	protected virtual Vector3 GetLivePosition()
	{
		// Without a match controller the progress is 1, so the entity is drawn at its current
		// position.
		float progress = MatchController2.Instance == null ? 1f : MatchController2.Instance.GetTurnProgress();
		// Both ends use the same ToVector3(1000L) scale. Vector3.Lerp clamps progress to the range
		// 0 to 1, so a progress of 0.5 puts the entity halfway and values outside that range stop
		// at an end.
		return Vector3.Lerp(entity.GetPreviousPosition().ToVector3(1000L), entity.Position.ToVector3(1000L), progress);
	}

	protected virtual void UpdateTransformFromEntity()
	{
		GetRootTransform().localPosition = GetLivePosition();
		ColorPalette.Vector3L forward = entity.GetForward();
		// A zero forward vector gives no direction to face, so the model keeps its last rotation.
		if (modelTfm != null && forward.SqrMagnitude() > 0L)
		{
			modelTfm.forward = forward.ToVector3(1000L);
		}
	}

	protected virtual void UpdateCoverSpot() { UpdateTransformFromEntity(); }
	protected virtual void UpdateMissionVictoryCount() { UpdateTransformFromEntity(); }

	// Each frame
	public virtual void LayoutTagsFinal()
	{
		RefreshView();
	}

	public void LayoutTagsTertiary() { RefreshView(); }
	public void LayoutTagsQuaternary() { RefreshView(); }

	public virtual void UpdateVisibilityA() { LayoutTagsFinal(); }
	public virtual void UpdateFromStateOne() { LayoutTagsFinal(); }
	public virtual void UpdateSecondaryState() { LayoutTagsFinal(); }
	public virtual void UpdateTertiaryState() { LayoutTagsFinal(); }
	public virtual void UpdateQuaternaryState() { LayoutTagsFinal(); }

	// Model rebuilds of the views that show one
	public virtual void SpawnPrimaryBots() { RefreshView(); }
	public virtual void SpawnAlternateBots() { RefreshView(); }
	public virtual void SpawnTertiaryBots() { RefreshView(); }
	public virtual void SpawnQuaternaryBots() { RefreshView(); }

	// UI that depends on the match state (running or not, debug info)
	public virtual void RefreshUI() { RefreshUIAlt(); }
	public virtual void RefreshUIAlt() { RefreshView(); }

	protected virtual void HandleSimulatedEvent(BotActionMessage message)
	{
		// The base class shows no event and only warns, naming the concrete subclass; a view that
		// shows events must override this.
		Debug.LogWarningFormat("{0}: event {1} not shown", GetType().Name, message.ActionType);
	}

	// The entity left the match
	public virtual void ProcessEntityQueue()
	{
		// With the entity cleared, later refreshes and ApplySortingOrder return without doing
		// anything.
		entity = null;
	}

	public virtual void ResumeEventProcessing() { ProcessEntityQueue(); }
	public virtual void PauseEventProcessing() { ProcessEntityQueue(); }
	public virtual void ProcessEventsOnDisable() { ProcessEntityQueue(); }
	public virtual void OnDeselectRelease() { ProcessEntityQueue(); }
	public virtual void OnCancelAim() { ProcessEntityQueue(); }

	public virtual void ReleaseBot()
	{
		// Destroys the whole game object through Release, not just this component.
		Release();
	}

	// Later entities draw over earlier ones
	public void ApplySortingOrder()
	{
		if (entity == null)
		{
			return;
		}
		// The true argument also includes renderers on inactive children, so they already have the
		// order when they are shown.
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sortingOrder = entity.GetId();
		}
	}
}
