/*
 * Abstract EntityColorViewer subclass with no members; [SelectionBase] makes Unity's scene view
 * select its object when a child is clicked.
 */
using UnityEngine;

[SelectionBase]
public abstract class SelectableBase : EntityColorViewer
{
}
