/*
 * Concrete EntityColorViewer subclass with no members; [SelectionBase] redirects scene-view child
 * clicks to its object.
 */
using UnityEngine;

[SelectionBase]
public class SelectableMarker : EntityColorViewer
{
}
