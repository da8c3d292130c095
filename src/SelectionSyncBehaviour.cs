/// <summary>
/// Groups selection targets by kind inside a categorized list. The first pass keeps only the kinds
/// that have at least one target, in the order given, and passes them to the base list as
/// categories. The second pass fills each category view's inner list with the targets of that kind.
/// Both working lists are fields that are cleared on each call.
/// </summary>
public class SelectionSyncBehaviour : CategorizedList<TargetSelection.TargetKind, TargetSelection> {
	private System.Collections.Generic.List<TargetSelection.TargetKind> usedKinds;
	private System.Collections.Generic.List<TargetSelection> kindTargets;
	public void SetTargets(System.Collections.Generic.List<TargetSelection.TargetKind> kinds, System.Collections.Generic.List<TargetSelection> targets) {
		// Example: kinds [A, B, C] with targets of kinds C and A gives usedKinds [A, C]. A kind
		// listed twice in kinds is added twice.
		ListUtility.ClearOrCreate<TargetSelection.TargetKind>(ref usedKinds, (System.Collections.Generic.IEnumerable<TargetSelection.TargetKind>)null);
		for (int i = 0; i < kinds.Count; i++) {
			TargetSelection.TargetKind kind = kinds[i];
			for (int j = 0; j < targets.Count; j++) {
				if (targets[j].TargetType2 == kind) {
					usedKinds.Add(kind);
					break;
				}
			}
		}
		base.SetItems((System.Collections.Generic.ICollection<TargetSelection.TargetKind>)usedKinds, (UnityEngine.GameObject)null, false);
		for (int i = 0; i < usedKinds.Count; i++) {
			TargetSelection.TargetKind kind = usedKinds[i];
			ListUtility.ClearOrCreate<TargetSelection>(ref kindTargets, (System.Collections.Generic.IEnumerable<TargetSelection>)null);
			int j;
			TargetSelection target;
			for (j = 0; j < targets.Count; j++) {
				target = targets[j];
				if (target.TargetType2 == kind) {
					kindTargets.Add(target);
				}
			}
			// Index i pairs this view with usedKinds[i], so this step relies on the base SetItems
			// creating its views in usedKinds order.
			CategoryItemView categoryView = ItemViews[i] as CategoryItemView;
			ListViewBase<TargetSelection> listView = categoryView.GetItemListForFilter();
			listView.SetItems((System.Collections.Generic.ICollection<TargetSelection>)kindTargets, (UnityEngine.GameObject)null, false);
		}
	}
	public SelectionSyncBehaviour() {
	}
	/// <summary>
	/// Each of these three methods only forwards to SetTargets.
	/// </summary>
	public void NFNEHLNMPIN(System.Collections.Generic.List<TargetSelection.TargetKind> kinds, System.Collections.Generic.List<TargetSelection> targets) { SetTargets(kinds, targets); }
	public void AHAPIGEPAAK(System.Collections.Generic.List<TargetSelection.TargetKind> kinds, System.Collections.Generic.List<TargetSelection> targets) { SetTargets(kinds, targets); }
	public void NGEELMGJPAM(System.Collections.Generic.List<TargetSelection.TargetKind> kinds, System.Collections.Generic.List<TargetSelection> targets) { SetTargets(kinds, targets); }
}
