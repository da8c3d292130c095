/*
 * Shows one TargetSelection as a list row and reports it to the AI editor panel on show and hide
 * events. Each bind override calls base.BindActiveEntry, writes selection.ToString() into the
 * label, then hands the serialized icon fields to one of the selection's UpdateTargetView variants
 * with a bool flag, passing default for the TextLabel, one RectTransform and a RectTransform[]
 * argument. Every Show override calls base.ShowFilterPanelOnInit and then
 * AIEditorPanel.Instance.OnConditionTargetChanged with the bound selection; every Hide override
 * does the same but calls OnActionTargetChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetFilterView : ListItemBase<TargetSelection> {
    [SerializeField]
    private Text label;
    [SerializeField]
    private Image targetTypeIcon;
    /// <summary>
    /// Passed as a whole array to each UpdateTargetView variant together with
    /// targetFiltersNegativeIcons; this class never indexes either array.
    /// </summary>
    [SerializeField]
    private Image[] targetFiltersIcons;
    [SerializeField]
    private RectTransform[] targetFiltersNegativeIcons;
    /// <summary>
    /// Passed as the last argument of every UpdateTargetView call.
    /// </summary>
    [SerializeField]
    private RectTransform filterEtcIcon;
    /// <summary>
    /// Reports the bound selection as the condition target after the base handling.
    /// </summary>
    protected override void ShowFilterPanel() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnConditionTargetChanged(GetData());
    }
    /// <summary>
    /// Uses UpdateTargetViewCompact with true; ApplyTargetFiltersPlain is the same call with false.
    /// </summary>
    public override void ApplyTargetFiltersAvailable(TargetSelection selection, int index) {
        base.BindActiveEntry(selection,  index);
        TextUtil.SetText(label, selection.ToString());
        selection.UpdateTargetViewCompact(true,  targetTypeIcon,  default (TextLabel),  default (RectTransform), targetFiltersIcons, targetFiltersNegativeIcons,  default (RectTransform[]), filterEtcIcon);
    }
    protected override void ShowFilterPanelOnEnable() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnConditionTargetChanged(GetData());
    }
    /// <summary>
    /// Like the Show overrides, runs base.ShowFilterPanelOnInit first, but reports the selection as
    /// the action target.
    /// </summary>
    protected override void HideFilterPanel() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnActionTargetChanged(GetData());
    }
    protected override void HideFilterPanelOnDisable() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnActionTargetChanged(GetData());
    }
    /// <summary>
    /// Uses UpdateTargetViewLegacy with false, the same body as ClearTargetFilters.
    /// </summary>
    public override void BindActiveFallbackEntry(TargetSelection selection, int index) {
        base.BindActiveEntry(selection,  index);
        TextUtil.SetText(label, selection.ToString());
        selection.UpdateTargetViewLegacy(false,  targetTypeIcon,  default (TextLabel),  default (RectTransform), targetFiltersIcons, targetFiltersNegativeIcons,  default (RectTransform[]), filterEtcIcon);
    }
    /// <summary>
    /// The only bind that uses plain UpdateTargetView.
    /// </summary>
    public override void ApplyTargetFiltersHighlighted(TargetSelection selection, int index) {
        base.BindActiveEntry(selection,  index);
        TextUtil.SetText(label, selection.ToString());
        selection.UpdateTargetView(true,  targetTypeIcon,  default (TextLabel),  default (RectTransform), targetFiltersIcons, targetFiltersNegativeIcons,  default (RectTransform[]), filterEtcIcon);
    }
    protected override void HideFilterPanelOnExit() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnActionTargetChanged(GetData());
    }
    protected override void HideFilterPanelOnPause() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnActionTargetChanged(GetData());
    }
    public override void ApplyTargetFiltersPlain(TargetSelection selection, int index) {
        base.BindActiveEntry(selection,  index);
        TextUtil.SetText(label, selection.ToString());
        selection.UpdateTargetViewCompact(false,  targetTypeIcon,  default (TextLabel),  default (RectTransform), targetFiltersIcons, targetFiltersNegativeIcons,  default (RectTransform[]), filterEtcIcon);
    }
    /// <summary>
    /// Uses UpdateTargetViewLegacy with true; RefreshTargetFiltersSelected repeats this body
    /// exactly.
    /// </summary>
    public override void BindActiveEntry(TargetSelection selection, int index) {
        base.BindActiveEntry(selection,  index);
        TextUtil.SetText(label, selection.ToString());
        selection.UpdateTargetViewLegacy(true,  targetTypeIcon,  default (TextLabel),  default (RectTransform), targetFiltersIcons, targetFiltersNegativeIcons,  default (RectTransform[]), filterEtcIcon);
    }
    public override void RefreshTargetFiltersSelected(TargetSelection selection, int index) {
        base.BindActiveEntry(selection,  index);
        TextUtil.SetText(label, selection.ToString());
        selection.UpdateTargetViewLegacy(true,  targetTypeIcon,  default (TextLabel),  default (RectTransform), targetFiltersIcons, targetFiltersNegativeIcons,  default (RectTransform[]), filterEtcIcon);
    }
    protected override void HideFilterPanelOnQuit() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnActionTargetChanged(GetData());
    }
    public override void ClearTargetFilters(TargetSelection selection, int index) {
        base.BindActiveEntry(selection,  index);
        TextUtil.SetText(label, selection.ToString());
        selection.UpdateTargetViewLegacy(false,  targetTypeIcon,  default (TextLabel),  default (RectTransform), targetFiltersIcons, targetFiltersNegativeIcons,  default (RectTransform[]), filterEtcIcon);
    }
    protected override void ShowFilterPanelOnResume() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnConditionTargetChanged(GetData());
    }
    protected override void ShowFilterPanelOnStart() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnConditionTargetChanged(GetData());
    }
    protected override void ShowFilterPanelOnFocus() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnConditionTargetChanged(GetData());
    }
    /// <summary>
    /// The only bind that uses UpdateTargetViewAlt.
    /// </summary>
    public override void ApplyTargetFiltersLocked(TargetSelection selection, int index) {
        base.BindActiveEntry(selection,  index);
        TextUtil.SetText(label, selection.ToString());
        selection.UpdateTargetViewAlt(true,  targetTypeIcon,  default (TextLabel),  default (RectTransform), targetFiltersIcons, targetFiltersNegativeIcons,  default (RectTransform[]), filterEtcIcon);
    }
    /// <summary>
    /// base.ShowFilterPanelOnInit in the other overrides calls the inherited version, not this
    /// override, so OnConditionTargetChanged fires once per event.
    /// </summary>
    protected override void ShowFilterPanelOnInit() {
        base.ShowFilterPanelOnInit();
        AIEditorPanel.Instance.OnConditionTargetChanged(GetData());
    }
}
