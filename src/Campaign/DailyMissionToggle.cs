/*
 * Base row for a mission list. BindMission fills the title and the optional objective text from
 * the mission, enables the button or toggle only if the mission is selectable, and sets the new
 * and complete tags. It then picks the highlighted or normal color category. A mission is
 * highlighted when its ID equals the value the feature config returns for its match mode and
 * victory side.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MissionItemBase<T> : LeaderboardRowBase<Mission> where T : Mission {
    [SerializeField]
    protected TextLabel titleLabel;
    [SerializeField]
    protected TextLabel objectiveLabel;

    [Tooltip("Button or Toggle")]
    [SerializeField]
    protected Selectable selectable;
    [SerializeField]
    protected RectTransform newTag;
    [SerializeField]
    protected RectTransform completeTag;
    [SerializeField]
    protected ColorCategorySetter colorSetter;
    [SerializeField]
    protected string normalColorCategoryPrefix;
    [SerializeField]
    protected string highlightedColorCategoryPrefix;

    public override void BindMission(Mission mission, int index) {
        base.BindMission(mission, index);

        GetData().ApplyMatchListTitle(titleLabel);

        // The objective label is optional, but titleLabel, selectable and colorSetter must be
        // assigned or binding throws.
        if (objectiveLabel != null) {
            GetData().ApplyVictoryScreen(objectiveLabel);
        }

        bool isSelectable = GetData().IsSelectable();
        selectable.interactable = isSelectable;

        if (this.newTag != null) {
            // The new tag follows CanPlayPrimary and the complete tag follows HasVictoryEntries.
            UiVisibility.SetVisible(this.newTag, GetData().CanPlayPrimary(), false, VisibilityMode.Instant);
        }

        if (this.completeTag != null) {
            UiVisibility.SetVisible(this.completeTag, GetData().HasVictoryEntries(), false, VisibilityMode.Instant);
        }

        // The prefix field itself is passed as the category, so a highlighted mission gets
        // highlightedColorCategoryPrefix unchanged.
        colorSetter.SetCategory(IsHighlighted() ? highlightedColorCategoryPrefix : normalColorCategoryPrefix);
    }

    protected virtual bool IsHighlighted() {
        int highlightedId = FeatureConfigManager.Instance.GetFeatureValueA(GetData().ResolveMatchMode(), GetData().GetVictorySide());
        return GetData().ID == highlightedId;
    }

    /// <summary>
    /// Does nothing here; subclasses override it to react to clicks.
    /// </summary>
    public virtual void OnClick() { }

    /// <summary>
    /// Has no effect when the selectable is a plain button rather than a Toggle.
    /// </summary>
    public void SetSelectableToggle(bool isOn) {
        Toggle toggle = selectable as Toggle;
        if (toggle != null) {
            toggle.isOn = isOn;
        }
    }
}
