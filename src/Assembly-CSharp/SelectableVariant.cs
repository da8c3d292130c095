/*
 * Concrete SelectableEntity subclass with no members; it repeats [SelectionBase] and inherits all
 * behaviour from EntityColorViewer.
 */
using UnityEngine;

[SelectionBase]
public class SelectableVariant : SelectableEntity
{
}
