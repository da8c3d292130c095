/*
 * Chooses tooltip text from a node's type and shows or hides that tooltip while the pointer hovers
 * the node. The text getters that return content read aiNodeViewer.NodeDataRef and return its
 * BuildDescription for a chosen pair of node types, and null for any other type. The per-frame
 * update shows the tooltip only while demo text is enabled, the viewer's controller is a
 * SelectionPanel, the pointer is over the node, and no editor panel, node selector, dialog or AI
 * list is open. A pointer press opens the tooltip when demo text is enabled and the controller is
 * read-only. The viewer setup methods fill aiNodeViewer from a NodeViewer on the same GameObject
 * when the inspector left it empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Implementing IPointerDownHandler lets Unity's event system call OnPointerDown on a press, and
/// every node lookup goes through the serialized aiNodeViewer field.
/// </summary>
public class AiNodeClickHandler : LocalizedTooltipBase, IPointerDownHandler
{
    //----- Fields -----

    [SerializeField]
    private NodeViewer aiNodeViewer;

    //----- Public Methods -----

    public override string GetDisplayText()
    {
        // Idle or Active nodes get the built description as display text, so a Paused node returns
        // null here but gets text from GetAlternateText.
        if (aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Idle
            || aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Active)
        {
            return aiNodeViewer.NodeDataRef.BuildDescription();
        }

        return null;
    }


    public override void CacheViewerReference()
    {
        base.InitializeViewer();
        // An inspector-assigned viewer is kept, and GetComponent runs only when the field is
        // empty.
        if (aiNodeViewer == null)
        {
            aiNodeViewer = GetComponent<NodeViewer>();
        }
    }

    public override void HandlePointerEnter(PointerEventData eventData)
    {
        
    }

    public override string GetEmptyLabel()
    {
        return null;
    }

    public override void HandlePointerExit(PointerEventData eventData)
    {
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        // These early returns leave the tooltip in whatever state it already had, because neither
        // ShowTooltip nor HideTooltip runs when demo text is off.
        if (!DemoTextProvider.Instance.IsEnabled(true))
        {
            return;
        }

        // Hover tooltips apply only under a SelectionPanel controller, and any other controller
        // skips the whole check.
        if (!(aiNodeViewer.Controller is SelectionPanel))
        {
            return;
        }

        // Every condition must hold, so an open editor panel, node selector, dialog or shown AI
        // list hides the tooltip even while the pointer is on the node.
        var contextValid = aiNodeViewer.IsPointerOver(true)
                           && !AIEditorPanel.Instance.IsActive()
                           && !AIEditorNodeSelector.Instance.IsActive()
                           && !DialogService.GetInstance().IsActive()
                           && !DialogService.GetInstance().IsActive()
                           && !ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown;

        if (contextValid)
        {
            ShowTooltip();
        }
        else
        {
            HideTooltip();
        }
    }

    protected override void RefreshNodeStateFixed()
    {
        base.LateUpdate();

        if (!DemoTextProvider.ObtainInstance().IsEnabled(true))
        {
            return;
        }

        if (!(aiNodeViewer.Controller is SelectionPanel))
        {
            return;
        }

        // This uses the same gating as LateUpdate, except that IsPointerOver is called with false
        // instead of true.
        var contextValid = aiNodeViewer.IsPointerOver(false)
                           && !AIEditorPanel.Instance.IsActive()
                           && !AIEditorNodeSelector.GetInstance().IsActive()
                           && !DialogService.GetInstance().IsActive()
                           && !DialogService.GetInstance().IsActive()
                           && !ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown;

        if (contextValid)
        {
            ShowTooltip();
        }
        else
        {
            HideTooltip();
        }
    }

    public override void HandlePointerDrag(PointerEventData eventData)
    {
        
    }

    public override string GetHoverText()
    {
        return null;
    }

    public override void HandlePointerRelease(PointerEventData eventData)
    {
    }

    public override string GetSecondaryText()
    {
        return null;
    }

    public override string GetAlternateText()
    {
        // Paused or Finished nodes supply the description as alternate text, the pair that
        // GetDisplayText leaves out.
        if (aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Paused
            || aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Finished)
        {
            return aiNodeViewer.NodeDataRef.BuildDescription();
        }

        return null;
    }

    public override void InitializeViewer()
    {
        base.InitializeViewer();
        if (aiNodeViewer == null)
        {
            aiNodeViewer = GetComponent<NodeViewer>();
        }
    }

    public override string GetPrimaryText()
    {
        return null;
    }

    public override void TryActivateFromPointer(PointerEventData eventData)
    {
        if (!DemoTextProvider.FetchInstance().IsEnabled(true))
        {
            return;
        }

        // A press opens the tooltip only when the controller is read-only, and an editable
        // controller returns without doing anything.
        if (!aiNodeViewer.Controller.IsReadOnly)
        {
            return;
        }

        OpenTooltip();
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Unity calls this on a press through IPointerDownHandler, and it applies the same demo and
    /// read-only checks as TryActivateFromPointer.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (!DemoTextProvider.Instance.IsEnabled(true))
        {
            return;
        }

        if (!aiNodeViewer.Controller.IsReadOnly)
        {
            return;
        }

        OpenTooltip();
    }

    public override void HandlePointerMove(PointerEventData eventData)
    {
    }

    public override string GetFocusText()
    {
        if (aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Paused
            || aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Finished)
        {
            return aiNodeViewer.NodeDataRef.BuildDescription();
        }

        return null;
    }

    public override string GetIconText()
    {
        return null;
    }

    public override string GetWarningText()
    {
        // Warning text uses the Paused or Active pair, the same pair as GetSummaryText.
        if (aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Paused
            || aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Active)
        {
            return aiNodeViewer.NodeDataRef.BuildDescription();
        }

        return null;
    }

    public override string GetErrorText()
    {
        // Ready or Finished nodes get the description as error text, and every other type returns
        // null.
        if (aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Ready
            || aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Finished)
        {
            return aiNodeViewer.NodeDataRef.BuildDescription();
        }

        return null;
    }

    public override void EnsureViewerAssigned()
    {
        base.InitializeViewer();
        if (aiNodeViewer == null)
        {
            aiNodeViewer = GetComponent<NodeViewer>();
        }
    }

    public override string GetSummaryText()
    {
        if (aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Paused
            || aiNodeViewer.NodeDataRef.Type2 == AINode.NodeType.Active)
        {
            return aiNodeViewer.NodeDataRef.BuildDescription();
        }

        return null;
    }

    public override string GetDetailText()
    {
        return null;
    }

    public override void ValidateViewerReference()
    {
        base.InitializeViewer();
        if (aiNodeViewer == null)
        {
            aiNodeViewer = GetComponent<NodeViewer>();
        }
    }
}
