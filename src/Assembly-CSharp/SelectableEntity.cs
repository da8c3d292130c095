/*
 * Abstract EntityColorViewer subclass with no members; marked [SelectionBase] so scene-view clicks
 * on children pick its object.
 */
using UnityEngine;

[SelectionBase]
public abstract class SelectableEntity : EntityColorViewer
{
}
