/*
 * Shows one chapter number as a list row. Bind asks the menu's mission sequence whether the
 * chapter is complete, unlocked or new, and sets the label, tags and toggle from the answers.
 * Clicking the row hands the chapter back to the menu, and the leaderboard button opens a
 * leaderboard dialog for it. Subclasses can replace the label text and the new-tag rule.
 */
using UnityEngine;

public abstract class ChapterListItem : LeaderboardRowBase<int> {

    [SerializeField]
    protected TextLabel chapterLabel;
    [SerializeField]
    protected ModeToggle toggle;
    [SerializeField]
    protected RectTransform newTag;
    [SerializeField]
    protected RectTransform completeTag;

    /// <summary>
    /// Every visual is recomputed from the sequence on each call, so rebinding to another chapter
    /// leaves nothing from the previous one.
    /// </summary>
    public override void Bind(int chapter, int index) {
        base.Bind(chapter, index);

        GameModeMenu menu = ServiceLocator.Get().Resolve<GameModeMenu>();
        IMissionSequence sequence = menu.GetDataProvider();
        bool isComplete = sequence.IsChapterComplete(GetData());
        bool isUnlocked = sequence.IsChapterUnlocked(GetData());

        UpdateChapterLabel();

        if (this.newTag != null) {
            UiVisibility.SetVisible(this.newTag, ShouldShowNewTag(), false, VisibilityMode.Instant);
        }

        ((InteractableButton)toggle).SetInteractable(isUnlocked);

        if (this.completeTag != null) {
            UiVisibility.SetVisible(this.completeTag, isComplete, false, VisibilityMode.Instant);
        }

        // Runs after the interactable state is set, so the refreshed visuals reflect it.
        toggle.RefreshVisuals();

        // Binding always leaves the toggle off; the selected row must be switched on afterwards
        // through SetToggleOn.
        SetToggleOn(false);
    }

    protected virtual void UpdateChapterLabel() {
        chapterLabel.SetText(GetData().ToString(), true);
    }

    /// <summary>
    /// A chapter counts as new only while it is also unlocked, so a locked chapter never shows the
    /// tag.
    /// </summary>
    protected virtual bool ShouldShowNewTag() {
        GameModeMenu menu = ServiceLocator.Get().Resolve<GameModeMenu>();
        IMissionSequence sequence = menu.GetDataProvider();
        bool isUnlocked = sequence.IsChapterUnlocked(GetData());
        return isUnlocked && sequence.IsChapterNew(GetData());
    }

    public void SetToggleOn(bool isOn) {
        toggle.SetIsOnWithoutNotify(isOn);
    }

    /// <summary>
    /// Selects this row's chapter in the menu.
    /// </summary>
    public void OnClick() {
        GameModeMenu menu = ServiceLocator.Get().Resolve<GameModeMenu>();
        menu.SetChapterIndex(GetData(), false);
    }

    public void OnLeaderboardButtonClick() {
        // The leaderboard id comes from the game server controller for this chapter number.
        string metricInfo = GameServerController.Instance.GetLeaderboardId(GetData());
        DialogSystem.Get().ShowLeaderboard(metricInfo, null, true);
    }
}
