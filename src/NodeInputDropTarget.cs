/*
 * Highlights a node's input area while a link handle from another node is dragged over it. When
 * the pointer leaves, it restores the colour captured at initialization.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NodeInputDropTarget : ActivatableBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private NodeViewer parentNodeViewer;

	[SerializeField]
	private Color highlightColor;

	[SerializeField]
	private Image image;

	private Color originalColor;

	public NodeViewer ParentNodeViewer
	{
		get
		{
			return parentNodeViewer;
		}
	}

	/// <summary>
	/// Returns null unless the dragged object carries a NodeLinkHandle from a different source
	/// node, so a node never highlights for its own link.
	/// </summary>
	private NodeLinkHandle GetDraggedLinkHandle(PointerEventData eventData)
	{
		GameObject gameObject = eventData.pointerDrag;
		if (gameObject == null)
		{
			return null;
		}
		NodeLinkHandle component = gameObject.GetComponent<NodeLinkHandle>();
		if (component == null)
		{
			return null;
		}
		if (component.SourceNodeViewer == parentNodeViewer)
		{
			return null;
		}
		return component;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		TextUtil.SetColor(image, originalColor, true);
	}

	public override void InitializeComponents()
	{
		base.InitializeComponents();
		if (image == null)
		{
			image = GetComponent<Image>();
		}
		// Captured once here and restored unconditionally by OnPointerExit.
		originalColor = image.color;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		NodeLinkHandle linkHandle = GetDraggedLinkHandle(eventData);
		if (linkHandle != null)
		{
			TextUtil.SetColor(image, highlightColor, true);
		}
	}
}
