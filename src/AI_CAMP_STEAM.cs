/// <summary>
/// Shows one TargetSelection.TargetKind as a list row with a localized label and an icon from the
/// game config, and returns localized strings for that kind. Each Bind method calls
/// base.BindActiveEntry with the kind and index, names the kind through the label, then reads the
/// kind's sprite from the shared game config and shows the icon only when a sprite exists. The text
/// getters look up GetData(), the kind stored by the base, under a fixed key. The selection,
/// detail, dismiss and focus handlers call base.OnSelected and then hand the same kind to a
/// TypeCategoryManager dialog handler.
/// </summary>
public class MissionItemView : ListItemBase<TargetSelection.TargetKind> {
    /// <summary>
    /// Receives the localized kind name; the second SetLocalizedEnum argument is true only in
    /// BindActiveEntry and BindActiveFallbackEntry.
    /// </summary>
    [UnityEngine.SerializeField]
    private TextLabel label;
    /// <summary>
    /// Each Bind method disables this image when the config returns no sprite for the kind.
    /// </summary>
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image icon;
    /// <summary>
    /// Passes false to SetLocalizedEnum and reads the sprite through
    /// GetInstance().GetGameConfigAlt(); the icon handling matches the other Bind methods.
    /// </summary>
    public override void BindInactiveEntry(TargetSelection.TargetKind kind, int index) {
        base.BindActiveEntry(kind,  index);
        label.SetLocalizedEnum(kind,  false);
        UnityEngine.Sprite sprite = SharedConfigManager.GetInstance().GetGameConfigAlt().GetTargetTypeInfo(kind).Sprite;
        // UnityEngine.Object's overloaded != also treats a destroyed sprite as missing, so enabled
        // is false for both a null and a destroyed sprite.
        icon.enabled =  (bool) (sprite !=  default (UnityEngine.Sprite));
        bool flag = !(sprite ==  default (UnityEngine.Sprite));
        // The sprite is assigned only when present; with none, the previous sprite stays on the
        // now disabled Image.
        if (flag) {
            icon.sprite = sprite;
        }
    }
    /// <summary>
    /// GetEnumText gets the key, the bound kind and two empty arguments built by
    /// ListUtility.CreateArgs.
    /// </summary>
    public override string GetBgmText() {
        return ((LocalizationService) LanguageManager.Instance).GetEnumText<TargetSelection.TargetKind>("BGM", GetData(), ListUtility.CreateArgs("", ""));
    }
    public override string GetTotalLaunchCountText() {
        return ((LocalizationService) LanguageManager.Instance).GetEnumText<TargetSelection.TargetKind>("TotalMissionLaunchCount", GetData(), ListUtility.CreateArgs("", ""));
    }
    public override string GetSteamIdText() {
        // text starts as null, so if TryGetEnumText writes nothing into it, null is returned.
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("Steam ID: {0}", GetData(), ref text,  new object[0]);
        return text;
    }
    /// <summary>
    /// Unlike the inactive, fallback and session binds, this passes true to SetLocalizedEnum, and
    /// it reads the sprite through Instance.GameConfig.
    /// </summary>
    public override void BindActiveEntry(TargetSelection.TargetKind kind, int index) {
        base.BindActiveEntry(kind,  index);
        label.SetLocalizedEnum(kind,  true);
        UnityEngine.Sprite sprite = SharedConfigManager.Instance.GameConfig.GetTargetTypeInfo(kind).Sprite;
        icon.enabled =  (bool) (sprite !=  default (UnityEngine.Sprite));
        bool flag = !(sprite ==  default (UnityEngine.Sprite));
        if (flag) {
            icon.sprite = sprite;
        }
    }
    public override void BindFallbackEntry(TargetSelection.TargetKind kind, int index) {
        base.BindActiveEntry(kind,  index);
        label.SetLocalizedEnum(kind,  false);
        UnityEngine.Sprite sprite = SharedConfigManager.GetSingleton().GetGameConfig().GetTargetTypeInfo(kind).Sprite;
        icon.enabled =  (bool) (sprite !=  default (UnityEngine.Sprite));
        bool flag = !(sprite ==  default (UnityEngine.Sprite));
        if (flag) {
            icon.sprite = sprite;
        }
    }
    /// <summary>
    /// Reads the sprite with GetTargetTypeInfoAlt instead of GetTargetTypeInfo; otherwise the same
    /// as BindFallbackEntry.
    /// </summary>
    public override void BindSessionEntry(TargetSelection.TargetKind kind, int index) {
        base.BindActiveEntry(kind,  index);
        label.SetLocalizedEnum(kind,  false);
        UnityEngine.Sprite sprite = SharedConfigManager.Instance.GetGameConfigAlt().GetTargetTypeInfoAlt(kind).Sprite;
        icon.enabled =  (bool) (sprite !=  default (UnityEngine.Sprite));
        bool flag = !(sprite ==  default (UnityEngine.Sprite));
        if (flag) {
            icon.sprite = sprite;
        }
    }
    /// <summary>
    /// Runs the base selection handling first, then passes the bound kind to
    /// HandleSelectionWithDialogD; OnPressedDetail does the same through GetManager.
    /// </summary>
    protected override void OnSelected() {
        base.OnSelected();
        TypeCategoryManager.Instance.HandleSelectionWithDialogD(GetData());
    }
    public override string GetSlotNumberText() {
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("1", GetData(), ref text,  new object[0]);
        return text;
    }
    public override string GetShortCodeText() {
        return ((LocalizationService) LanguageManager.Instance).GetEnumText<TargetSelection.TargetKind>("SRK", GetData(), ListUtility.CreateArgs("", ""));
    }
    public override string GetMissingSlotMessage() {
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("No slot {0} in skin({1})!", GetData(), ref text,  new object[0]);
        return text;
    }
    public override string GetTargetTypeDescription() {
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("AI/AINodeTargetType_Description", GetData(), ref text,  new object[0]);
        return text;
    }
    protected override void OnPressedDetail() {
        base.OnSelected();
        TypeCategoryManager.GetManager().HandleSelectionWithDialogD(GetData());
    }
    /// <summary>
    /// Runs base.OnSelected, then routes the kind to HandleSelectionWithDialogC.
    /// </summary>
    protected override void OnDismissed() {
        base.OnSelected();
        TypeCategoryManager.GetManager().HandleSelectionWithDialogC(GetData());
    }
    public override string GetTdwcText() {
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("TDWC", GetData(), ref text,  new object[1]);
        return text;
    }
    public override string GetResolutionEngineVersionText() {
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("resolutionEngineVersion", GetData(), ref text,  new object[1]);
        return text;
    }
    /// <summary>
    /// Routes the kind to HandleSelectionWithDialogB after the base selection handling.
    /// </summary>
    protected override void OnFocused() {
        base.OnSelected();
        TypeCategoryManager.GetSharedManager().HandleSelectionWithDialogB(GetData());
    }
    public override string GetBotPreTurnStepText() {
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("Bot.PreTurn > step={0}", GetData(), ref text,  new object[1]);
        return text;
    }
    public override string GetSandboxModeText() {
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("SandboxMode", GetData(), ref text,  new object[0]);
        return text;
    }
    public override string GetUnlockText() {
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("Unlock", GetData(), ref text,  new object[0]);
        return text;
    }
    /// <summary>
    /// Like BindActiveEntry, this passes true to SetLocalizedEnum, but it reads the sprite through
    /// GetTargetTypeInfoAlt.
    /// </summary>
    public override void BindActiveFallbackEntry(TargetSelection.TargetKind kind, int index) {
        base.BindActiveEntry(kind,  index);
        label.SetLocalizedEnum(kind,  true);
        UnityEngine.Sprite sprite = SharedConfigManager.GetInstance().GetGameConfig().GetTargetTypeInfoAlt(kind).Sprite;
        icon.enabled =  (bool) (sprite !=  default (UnityEngine.Sprite));
        bool flag = !(sprite ==  default (UnityEngine.Sprite));
        if (flag) {
            icon.sprite = sprite;
        }
    }
    public override string GetSourceText() {
        return ((LocalizationService) LanguageManager.Instance).GetEnumText<TargetSelection.TargetKind>("Source", GetData(), ListUtility.CreateArgs("", ""));
    }
    public override string GetEnglishText() {
        return ((LocalizationService) LanguageManager.Instance).GetEnumText<TargetSelection.TargetKind>("EN", GetData(), ListUtility.CreateArgs("", ""));
    }
    public override string GetCampaignText() {
        return ((LocalizationService) LanguageManager.Instance).GetEnumText<TargetSelection.TargetKind>("Campaign", GetData(), ListUtility.CreateArgs("", ""));
    }
    /// <summary>
    /// Same key as GetSourceText, but it uses TryGetEnumText with no arguments, so it can return
    /// null where GetSourceText returns GetEnumText's result.
    /// </summary>
    public override string GetSourceLabelText() {
        string text =  default (string);
        ((LocalizationService) LanguageManager.Instance).TryGetEnumText<TargetSelection.TargetKind>("Source", GetData(), ref text,  new object[0]);
        return text;
    }
    public override string GetTargetTypeText() {
        return ((LocalizationService) LanguageManager.Instance).GetEnumText<TargetSelection.TargetKind>("AI/AINodeTargetType", GetData(), ListUtility.CreateArgs("", ""));
    }
}
