/*
 * Draws and edits one output link of a node in the AI graph editor. BindLink sets the viewer, the
 * source node and an optional target. With no target, the handle is an open output whose line
 * stretches toward the pointer while dragged. With a target, LateUpdate redraws the line toward
 * the target's input slot whenever either end moves. The delete button passes the target's node id
 * back to the source node.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NodeLinkHandle : ActivatableBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	[SerializeField]
	private RectTransform linkRT;

	[SerializeField]
	private RectTransform lineRT;

	[SerializeField]
	private RectTransform linkDeleteIconRT;

	[SerializeField]
	private RectTransform iconRT;

	[SerializeField]
	private RectTransform dragZone;

	[SerializeField]
	private string linkSFX;

	[SerializeField]
	private float lineScalingParam1 = 1f;

	[SerializeField]
	private float lineScalingParam2 = 0.75f;

	[SerializeField]
	private float dragZoneScalingParam1 = 1f;

	[SerializeField]
	private float dragZoneScalingParam2 = 0.75f;

	[SerializeField]
	private CanvasGroup canvasGroup;

	private AIViewer viewer;

	private Vector3 lastLinkPosition;

	private Vector3 lastTargetPosition;


	public void OnDrag(PointerEventData eventData)
	{
		if (viewer.IsReadOnly)
		{
			return;
		}
		// Bound links can't be dragged; only open outputs follow the pointer.
		if (TargetNodeViewer != null)
		{
			return;
		}
		Vector3 worldPoint;
		// The pointer is projected onto the viewer's scaler rect so the endpoint stays in the
		// zoomed graph plane; if projection fails the line keeps its last shape.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(viewer.ScalerRect, eventData.position, eventData.pressEventCamera, out worldPoint))
		{
			UpdateLinkEndpoint(worldPoint);
		}
	}

	public void UpdateLinkEndpoint(Vector3 worldPosition)
	{
		Vector3 vector = worldPosition - linkRT.position;
		Vector2 vector2 = GridMath.BEABGOHLJAN(vector);
		// Converts world distance to local height, e.g. 200 at lossy scale 2 gives 100.
		float num = vector2.magnitude / linkRT.lossyScale.x;
		linkRT.sizeDelta = new Vector2(linkRT.sizeDelta.x, num);
		// Vector3.Angle is unsigned, so the sign of x picks the turn direction: a target straight
		// below gives 0, straight above 180, level to the right 90 about z.
		linkRT.eulerAngles = Mathf.Sign(vector.x) * Vector3.Angle(Vector3.up, -vector) * Vector3.forward;
	}

	public void ShowLinkAnimated()
	{
		UiVisibility.Hide(linkRT, true, VisibilityMode.LNMEELNFDEI);
	}

	public void UpdateLineScale()
	{
		// Counters zoom only partly: with the defaults 1 and 0.75 and a lossy z scale of 0.5, the
		// width factor is about 1.68.
		float num = lineScalingParam1 / Mathf.Pow(lineRT.lossyScale.z, lineScalingParam2);
		if (lineRT.localScale.x != num)
		{
			lineRT.localScale = new Vector3(num, 1f, 1f);
		}
		// The drag zone is rescaled only while usable, for open outputs or during a drag.
		if (TargetNodeViewer == null || IsDragging)
		{
			float num2 = dragZoneScalingParam1 / Mathf.Pow(dragZone.lossyScale.z, dragZoneScalingParam2);
			if (dragZone.localScale.x != num2)
			{
				dragZone.localScale = new Vector3(num2, num2, 1f);
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		IsDragging = false;
		// Ending over the viewer background or any part of a node keeps the line; anywhere else
		// collapses it.
		if (eventData.pointerEnter == null || (eventData.pointerEnter.GetComponent<AIViewer>() == null && eventData.pointerEnter.GetComponentInParent<NodeViewer>() == null))
		{
			CollapseLink();
		}
	}

	public bool TryConnectNode(NodeViewer nodeViewer)
	{
		if (viewer.IsReadOnly)
		{
			return false;
		}
		if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LNJKCLBFNPB))
		{
			return false;
		}
		// The sound plays before the add attempt, so it plays even when TryAddSubNode refuses.
		AudioManager.GetInstance().PlaySound(linkSFX);
		return SourceNodeViewer.TryAddSubNode(nodeViewer, true);
	}

	public NodeViewer SourceNodeViewer { get; private set; }

	public void SetDragZoneActive(bool active)
	{
		dragZone.gameObject.SetActive(active);
	}

	public override void InitializeComponents()
	{
		base.InitializeComponents();
		if (canvasGroup == null)
		{
			canvasGroup = GetComponent<CanvasGroup>();
		}
	}

	public RectTransform LinkDeleteIcon
	{
		get
		{
			return linkDeleteIconRT;
		}
	}

	public void SetDeleteIconVisible(bool visible)
	{
		UiVisibility.SetVisible(linkDeleteIconRT, visible, false, VisibilityMode.ODIKBMMNGKJ);
		if (visible)
		{
			linkDeleteIconRT.SendMessage("OnCanvasGroupChanged", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (viewer.IsReadOnly)
		{
			return;
		}
		if (TargetNodeViewer != null)
		{
			return;
		}
		UiVisibility.Show(linkRT, false, VisibilityMode.ODIKBMMNGKJ);
		IsDragging = true;
	}

	private void LateUpdate()
	{
		RefreshLink();
	}

	public CanvasGroup LinkCanvasGroup
	{
		get
		{
			return canvasGroup;
		}
	}

	public bool IsDragging { get; private set; }

	public void CollapseLink()
	{
		UiVisibility.Hide(linkRT, false, VisibilityMode.ODIKBMMNGKJ);
	}

	/// <summary>
	/// Must run before any drag or delete handler, since they read viewer. A null target shows icon
	/// and drag zone and hides the line.
	/// </summary>
	public void BindLink(AIViewer viewer, NodeViewer sourceNodeViewer, NodeViewer targetNodeViewer = null)
	{
		this.viewer = viewer;
		SourceNodeViewer = sourceNodeViewer;
		TargetNodeViewer = targetNodeViewer;
		IsDragging = false;
		UiVisibility.SetVisible(iconRT, TargetNodeViewer == null, false, VisibilityMode.ODIKBMMNGKJ);
		UiVisibility.SetVisible(linkRT, TargetNodeViewer != null, false, VisibilityMode.ODIKBMMNGKJ);
		// The delete icon needs a bound link, an editable viewer and the unlocked feature.
		bool flag = TargetNodeViewer != null && !this.viewer.IsReadOnly;
		flag &= TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.NHPLJPFNFEP);
		SetDeleteIconVisible(flag);
		RefreshLink(true);
		SetDragZoneActive(TargetNodeViewer == null);
		canvasGroup.alpha = 1f;
		UpdateLineScale();
	}

	private void RefreshLink(bool force = false)
	{
		if (TargetNodeViewer != null && !IsDragging)
		{
			Vector3 position = linkRT.position;
			Vector3 position2 = TargetNodeViewer.InputSlotRect.position;
			// Skips redrawing when neither the link origin nor the target slot moved since the
			// last draw.
			if (!force && position == lastLinkPosition && position2 == lastTargetPosition)
			{
				return;
			}
			UpdateLinkEndpoint(position2);
			UiVisibility.Show(linkRT, false, VisibilityMode.ODIKBMMNGKJ);
			UiVisibility.Hide(iconRT, false, VisibilityMode.ODIKBMMNGKJ);
			lastLinkPosition = position;
			lastTargetPosition = position2;
		}
	}

	public void OnDeleteButtonClick()
	{
		if (viewer.IsReadOnly)
		{
			Debug.LogWarning("AINodeOutput.DeleteLink: READ ONLY!");
			return;
		}
		if (TargetNodeViewer == null)
		{
			Debug.LogWarning("AINodeOutput.DeleteLink: NO LINKED NODE!");
			return;
		}
		// Returns silently here, unlike the two logged cases above.
		if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.NHPLJPFNFEP))
		{
			return;
		}
		
		SourceNodeViewer.FCIHMLLANEI(TargetNodeViewer.NodeDataRef.NodeId, true);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_LinkDeleteButtonClick, true);
	}

	public RectTransform IconRect
	{
		get
		{
			return iconRT;
		}
	}

	public NodeViewer TargetNodeViewer { get; private set; }
}
