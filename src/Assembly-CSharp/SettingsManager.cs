/*
 * Keeps player preferences in the feature config store: several on/off toggles saved as 0 or 1
 * ints, and a UI scale saved as an invariant-culture string. Readers pass the serialized defaults
 * as the fallback argument and treat any stored value above 0 as enabled. Start reapplies the
 * saved FPS counter state and UI scale. The three Initialize methods each fetch every registered
 * view of one kind through the service locator and refresh them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsManager : InputBlocker
{
    /// <summary>
    /// Can be left unassigned; ApplyFpsCounterState still saves the preference in that case.
    /// </summary>
    [UnityEngine.HeaderAttribute("FPS counter")]
    [UnityEngine.SerializeField]
    private FpsCounter fpsCounter;

    /// <summary>
    /// These are the fallbacks used when reading each toggle; the UI scale has no default here.
    /// </summary>
    [UnityEngine.SerializeField]
    [UnityEngine.HeaderAttribute("Default prefs")]
    private bool defaultFPSCounterVisibility;

    [UnityEngine.SerializeField]
    private bool defaultFastAIEditionEnabled;

    [UnityEngine.SerializeField]
    private bool defaultMPMatchResultRevealEnabled;

    [UnityEngine.HeaderAttribute("Screen parts")]
    [UnityEngine.SerializeField]
    private ActivatableBehaviour screenBackground;

    /// <summary>
    /// Passed by ref to FindAll in the matching Initialize method and then iterated.
    /// </summary>
    private System.Collections.Generic.List<LeagueProgressView> leagueProgressViews;

    private System.Collections.Generic.List<PointsPurchaseView> pointsPurchaseViews;

    private System.Collections.Generic.List<LevelProgressPanel> levelProgressPanels;

    /// <summary>
    /// Assigned in the constructor, so it refers to the most recently constructed instance.
    /// </summary>
    public static SettingsManager Instance { get; private set; }

    /// <summary>
    /// Enabled is written as 1 and disabled as 0, which the matching getter reads back with a
    /// greater-than-zero test.
    /// </summary>
    public void SaveFastAIEdition(bool enabled)
    {
        ((ConfigStore)FeatureConfigManager.Instance).SetInt("EnableFastAIEdition", (!enabled) ? 0 : 1, true);
    }

    public ActivatableBehaviour Background
    {
        get
        {
            return screenBackground;
        }
    }

    /// <summary>
    /// Fills the list first and then refreshes each panel in order; an empty result does nothing.
    /// </summary>
    public void InitializeUpdatables()
    {
        ServiceLocator2.GetInstance().FindAll<LevelProgressPanel>(ref levelProgressPanels);
        for (int a = 0; a < levelProgressPanels.Count; a = a + 1)
        {
            LevelProgressPanel b = levelProgressPanels[a];
            b.RefreshDefaultProgress();
        }
    }

    public void InitializeHandlers()
    {
        ServiceLocator2.GetInstance().FindAll<PointsPurchaseView>(ref pointsPurchaseViews);
        for (int a = 0; a < pointsPurchaseViews.Count; a = a + 1)
        {
            PointsPurchaseView b = pointsPurchaseViews[a];
            b.RefreshPointsOnEnable();
        }
    }

    public void InitializeUnits()
    {
        ServiceLocator2.GetInstance().FindAll<LeagueProgressView>(ref leagueProgressViews);
        for (int a = 0; a < leagueProgressViews.Count; a = a + 1)
        {
            LeagueProgressView b = leagueProgressViews[a];
            b.RefreshLeagueProgress();
        }
    }

    public void ApplyFpsCounterState(bool visible)
    {
        if (fpsCounter != null)
        {
            fpsCounter.SetVisible(visible);
        }
        ((ConfigStore)FeatureConfigManager.Instance).SetInt("EnableFPSCounter", (!visible) ? 0 : 1, true);
    }

    public bool IsMPMatchResultRevealed()
    {
        return ((ConfigStore)FeatureConfigManager.Instance).GetInt("EnableMPMatchResultReveal", (!defaultMPMatchResultRevealEnabled) ? 0 : 1) > 0;
    }

    public void SaveMPMatchResultReveal(bool enabled)
    {
        ((ConfigStore)FeatureConfigManager.Instance).SetInt("EnableMPMatchResultReveal", (!enabled) ? 0 : 1, true);
    }

    /// <summary>
    /// While the demo controller is enabled, this never reports blocked; otherwise the base rule
    /// decides.
    /// </summary>
    public override bool IsCurrentlyBlocked()
    {
        if (DemoController.Instance.IsEnabled())
        {
            return false;
        }
        return base.IsCurrentlyBlocked();
    }

    public bool IsFpsCounterEnabled()
    {
        return ((ConfigStore)FeatureConfigManager.Instance).GetInt("EnableFPSCounter", (!defaultFPSCounterVisibility) ? 0 : 1) > 0;
    }

    protected override void Start()
    {
        base.Start();
        // Pushes the stored or default FPS visibility to the counter and writes it back to the
        // store.
        ApplyFpsCounterState(IsFpsCounterEnabled());
        // A missing or unparsable UIScale leaves the canvas scalers untouched. Invariant culture
        // matches how SetUIScale writes the value, so 1.25 round-trips as "1.25" rather than
        // "1,25".
        float uiScale;
        if (float.TryParse(((ConfigStore)FeatureConfigManager.Instance).GetString("UIScale", null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out uiScale))
        {
            SetUIScale(uiScale);
        }
    }

    public bool IsFastAIEditionEnabled()
    {
        return ((ConfigStore)FeatureConfigManager.Instance).GetInt("EnableFastAIEdition", (!defaultFastAIEditionEnabled) ? 0 : 1) > 0;
    }

    public SettingsManager()
    {
        Instance = this;
    }

    /// <summary>
    /// Returns null if this transform is not a RectTransform.
    /// </summary>
    public RectTransform GetRectTransform()
    {
        return transform as RectTransform;
    }

    // Scene clicks (3D bots) are ignored while the pointer is over the UI
    public bool PJGKPDJCJID()
    {
        return IsPointerOverGui();
    }

    public void SetDebugUIEnabled(bool enabled)
    {
        ((ConfigStore)FeatureConfigManager.Instance).SetInt("EnableDebugUI", (!enabled) ? 0 : 1, true);
    }

    public void SetMouseButtonShortcutsEnabled(bool enabled)
    {
        ((ConfigStore)FeatureConfigManager.Instance).SetInt("EnableMouseButtonShortcuts", (!enabled) ? 0 : 1, true);
    }

    public void SetUIScale(float scale)
    {
        // Applies only to the CanvasScalers found at call time, then persists the value.
        foreach (UnityEngine.UI.CanvasScaler canvasScaler in FindObjectsOfType<UnityEngine.UI.CanvasScaler>())
        {
            canvasScaler.scaleFactor = scale;
        }
        ((ConfigStore)FeatureConfigManager.Instance).SetString("UIScale", scale.ToString(System.Globalization.CultureInfo.InvariantCulture), true);
    }
}
