/*
 * Displays one SelectorKind in a selector list as a text label plus an optional icon. Every bind
 * variant calls the base BindSelectorItemOctonary, writes the label with a true or false flag,
 * then fetches the kind's config through SharedConfigManager and shows its Sprite. The Image is
 * hidden when that sprite is null. Every selection notification calls base.NotifyDefaultSelection
 * and then hands this item's kind to AIEditorPanel.Instance.SetActionSelector, so every
 * notification path delivers the same kind to the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectorItemView : ListItemBase<TargetSelection.SelectorKind> {
    /// <summary>
    /// The second SetText argument is true in the Secondary, Senary, Denary and Octonary binds and
    /// false in the other seven.
    /// </summary>
    [SerializeField] private TextLabel label;
    /// <summary>
    /// When the kind's config has no sprite, this Image is disabled; its previous sprite stays
    /// assigned but is not drawn.
    /// </summary>
    [SerializeField] private Image icon;
    
    protected override void NotifyDefaultSelection()
    {
        base.NotifyDefaultSelection();
        // GetData is read after the base call, which gives the editor the kind this item currently
        // holds.
        AIEditorPanel.Instance.SetActionSelector(GetData());
    }
    protected override void NotifyQuinarySelection()
    {
        // Calls base.NotifyDefaultSelection rather than a matching base method, so all eight
        // overrides share the default base behaviour.
        base.NotifyDefaultSelection();
        AIEditorPanel.Instance.SetActionSelector(GetData());
    }
    protected override void NotifySenarySelection()
    {
        base.NotifyDefaultSelection();
        AIEditorPanel.Instance.SetActionSelector(GetData());
    }
    protected override void NotifySeptenarySelection() {
        base.NotifyDefaultSelection();
        AIEditorPanel.Instance.SetActionSelector(GetData());
    }
    protected override void NotifyQuaternarySelection()
    {
        base.NotifyDefaultSelection();
        AIEditorPanel.Instance.SetActionSelector(GetData());
    }
    protected override void NotifyTertiarySelection()
    {
        base.NotifyDefaultSelection();
        AIEditorPanel.Instance.SetActionSelector(GetData());
    }
    protected override void NotifyPrimarySelection()
    {
        base.NotifyDefaultSelection();
        AIEditorPanel.Instance.SetActionSelector(GetData());
    }
    protected override void NotifySecondarySelection()
    {
        base.NotifyDefaultSelection();
        AIEditorPanel.Instance.SetActionSelector(GetData());
    }
    
    public override void BindSelectorItemPrimary(TargetSelection.SelectorKind kind, int index)
    {
        // This calls the base class's BindSelectorItemOctonary, not the override in this class, so
        // there is no recursion, and every bind variant shares that base step.
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, false);
        // The lookup result's Sprite is read directly, so the config for every bound kind must
        // exist.
        var bombSprite = SharedConfigManager.Instance.GetGameConfigAlt().GetKindConfig(kind).Sprite;
        // Enabling and assigning are separate steps: a null sprite turns the Image off and leaves
        // its current sprite alone, while a non-null sprite turns it on and replaces the sprite.
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemSecondary(TargetSelection.SelectorKind kind, int index)
    {
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, true);
        // FindKindConfig is used here and in the Undenary, Senary, Nonary and Denary binds; the
        // other binds use GetKindConfig.
        var bombSprite = SharedConfigManager.GetSingleton().GameConfig.FindKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemUndenary(TargetSelection.SelectorKind kind, int index)
    {
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, false);
        var bombSprite = SharedConfigManager.GetSingleton().GetGameConfig().FindKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemSenary(TargetSelection.SelectorKind kind, int index)
    {
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, true);
        var bombSprite = SharedConfigManager.Instance.GetGameConfig().FindKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemNonary(TargetSelection.SelectorKind kind, int index)
    {
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, false);
        var bombSprite = SharedConfigManager.GetInstance().GetGameConfigAlt().FindKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemDenary(TargetSelection.SelectorKind kind, int index)
    {
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, true);
        var bombSprite = SharedConfigManager.Instance.GetGameConfigAlt().FindKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemSeptenary(TargetSelection.SelectorKind kind, int index)
    {
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, false);
        var bombSprite = SharedConfigManager.GetInstance().GetGameConfig().GetKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemTertiary(TargetSelection.SelectorKind kind, int index)
    {
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, false);
        var bombSprite = SharedConfigManager.GetInstance().GetGameConfigAlt().GetKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemQuinary(TargetSelection.SelectorKind kind, int index)
    {
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, false);
        var bombSprite = SharedConfigManager.Instance.GameConfig.GetKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemOctonary(TargetSelection.SelectorKind kind, int index)
    {
        // Here base refers to the base class's version of this same method, so it does not call
        // itself.
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, true);
        var bombSprite = SharedConfigManager.Instance.GameConfig.GetKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
    public override void BindSelectorItemQuaternary(TargetSelection.SelectorKind kind, int index)
    {
        base.BindSelectorItemOctonary(kind, index);
        label.SetText(kind, false);
        var bombSprite = SharedConfigManager.GetInstance().GetGameConfigAlt().GetKindConfig(kind).Sprite;
        icon.enabled = bombSprite != null;
        if (bombSprite != null) {
            icon.sprite = bombSprite;
        }
    }
}
