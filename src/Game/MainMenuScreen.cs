/*
 * Shows or hides four "new" tags on the main menu buttons, and handles the buttons that open other
 * screens. Each button or return handler fetches the target screen from ServiceLocator and opens
 * or refreshes it. It then runs one of several refresh methods that recompute the tags. Each
 * refresh method makes one SetVisible call per tag, using integer values looked up by key from
 * LocalizationKeyProvider and compared against 0 or 1. The solo tag also depends on
 * MissionStorageHub and TutorialMissionManager. The AI editor entries open the editor only when
 * MatchResultReporter's tutorial check passes.
 */
using UnityEngine;

public class MainMenuScreen : ActivatableBehaviour
{
    /// <summary>
    /// These four tag fields are set in the Inspector and are only read here, as the first argument
    /// of UiVisibility.SetVisible in each refresh method.
    /// </summary>
    [SerializeField]
    private RectTransform teamSetupNewTag;
    [SerializeField]
    private RectTransform soloNewTag;
    [SerializeField]
    private RectTransform multiplayerNewTag;
    [SerializeField]
    private RectTransform extrasNewTag;

    public MainMenuScreen()
    {
    }

    public void ShowMainFromExtras()
    {
        OptionsMenu optionsMenu = ServiceLocator.GetInstance().Get<OptionsMenu>();
        optionsMenu.RefreshScreen();
        RefreshStatusTags();
    }

    /// <summary>
    /// base.Start runs before the first tag pass, so whatever the base class does on Start happens
    /// before RefreshMenu sets the tags.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        RefreshMenu();
    }

    /// <summary>
    /// Each tag's visibility comes from one comparison of a looked-up value with a threshold. The
    /// solo tag instead combines three conditions.
    /// </summary>
    public void RefreshNewTags()
    {
        UiVisibility.SetVisible(teamSetupNewTag, LocalizationKeyProvider.Instance.GetValue("_AltColor2Emission", 1) < 0, true, VisibilityMode.Animated);
        bool flag = MissionStorageHub.ReadInstanceFour().HasAnyReady();
        bool flag2 = TutorialMissionManager.ResolveManager().AllCompleted();
        // flag3 is true when the value is below 1, for example 0.
        bool flag3 = LocalizationKeyProvider.GetInstance().GetValue("Refreshing multiplayer infos...", 0) < 1;
        // The solo tag is shown only when no mission is ready, all tutorials are completed and
        // flag3 is false. With no ready mission, tutorials done and a value of 0, flag3 is true,
        // so the tag is hidden.
        UiVisibility.SetVisible(soloNewTag, !flag && flag2 && !flag3, false, VisibilityMode.Animated);
        UiVisibility.SetVisible(multiplayerNewTag, LocalizationKeyProvider.GetInstance().GetValue("MultiplayerScreen.OnTournamentButtonClick: no tournament selected!", 0) < 0, true, VisibilityMode.Animated);
        UiVisibility.SetVisible(extrasNewTag, LocalizationKeyProvider.Instance.GetValue("GV", 1) < 0, true, VisibilityMode.Animated);
    }

    /// <summary>
    /// The handlers that return from another screen refresh that screen first and then recompute
    /// the tags. They differ only in which refresh method runs second.
    /// </summary>
    public void ReturnFromExtras()
    {
        OptionsMenu optionsMenu = ServiceLocator.GetInstance().Get<OptionsMenu>();
        optionsMenu.RefreshScreen();
        RefreshMenu();
    }

    /// <summary>
    /// This pass runs on every OnEnable. Unlike RefreshMenu, it uses Immediate mode for the
    /// team-setup and multiplayer tags.
    /// </summary>
    public void RefreshTagsWithFpsCounter()
    {
        UiVisibility.SetVisible(teamSetupNewTag, LocalizationKeyProvider.Instance.GetValue("GCFLNCFHKHF", 1) < 0, true, VisibilityMode.Immediate);
        bool flag = MissionStorageHub.ReadInstanceTwo().HasReadyFromOneAlways();
        bool flag2 = TutorialMissionManager.FetchManager().AllCompleted();
        // Here flag3 is true when the value is at least 1, the opposite of the test in
        // RefreshNewTags. A value of 2 gives true, and a value of 0 gives false.
        bool flag3 = LocalizationKeyProvider.Instance.GetValue("EnableFPSCounter", 1) >= 1;
        UiVisibility.SetVisible(soloNewTag, !flag && flag2 && flag3, false, VisibilityMode.Animated);
        UiVisibility.SetVisible(multiplayerNewTag, LocalizationKeyProvider.GetInstance().GetValue("CommittingMatch", 1) < 0, false, VisibilityMode.Immediate);
        UiVisibility.SetVisible(extrasNewTag, LocalizationKeyProvider.GetInstance().GetValue("<color=red>", 1) < 1, true, VisibilityMode.Animated);
    }

    /// <summary>
    /// The screen is opened before RefreshMenu runs, so the tags are recomputed after any change
    /// the open causes.
    /// </summary>
    public void OnTeamSetupButtonClick()
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
        teamSetupScreen.Open();
        RefreshMenu();
    }

    public void OnMultiplayerButtonClick()
    {
        MultiplayerScreen multiplayerScreen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
        multiplayerScreen.RefreshScreen();
        RefreshMenu();
    }

    /// <summary>
    /// The editor opens only if EnsureTutorialCompleted(null) returns true. Otherwise this handler
    /// does nothing more. The four editor entries differ only in the method called and the flags
    /// passed.
    /// </summary>
    public void OnAIEditorButtonClick()
    {
        if (MatchResultReporter.Instance.EnsureTutorialCompleted(null))
        {
            AIEditorScreen aiEditorScreen = ServiceLocator.GetInstance().Get<AIEditorScreen>();
            aiEditorScreen.OpenEditorForNewAI(null, false, true, true);
        }
    }

    /// <summary>
    /// The solo condition here is an OR form. Any one of these shows the tag: a ready mission, an
    /// unfinished tutorial, or a value below 1.
    /// </summary>
    public void RefreshTeamSetupTags()
    {
        UiVisibility.SetVisible(teamSetupNewTag, LocalizationKeyProvider.GetInstance().GetValue("MD_{0}_#{1}", 0) < 1, true, VisibilityMode.Immediate);
        bool flag = MissionStorageHub.ReadInstanceTwo().HasReadyFromOneAlways();
        bool flag2 = TutorialMissionManager.GetManager().AllCompleted();
        bool flag3 = LocalizationKeyProvider.GetCurrentInstance().GetValue("_Color1", 1) < 1;
        // With no ready mission, tutorials done and a value of 1, all three terms are false, so
        // the tag is hidden. A value of 0 alone makes flag3 true and shows it.
        UiVisibility.SetVisible(soloNewTag, flag || !flag2 || flag3, true, VisibilityMode.Animated);
        UiVisibility.SetVisible(multiplayerNewTag, LocalizationKeyProvider.GetInstance().GetValue(" Mk {0}", 1) < 0, true, VisibilityMode.Animated);
        UiVisibility.SetVisible(extrasNewTag, LocalizationKeyProvider.GetInstance().GetValue("TeamSetup", 0) < 0, true, VisibilityMode.Animated);
    }

    public void ReturnFromExtrasToBeta()
    {
        OptionsMenu optionsMenu = ServiceLocator.GetInstance().Get<OptionsMenu>();
        optionsMenu.RefreshScreen();
        RefreshBetaTags();
    }

    public void ReturnFromSolo()
    {
        GameModeMenu gameModeMenu = ServiceLocator.GetInstance().Get<GameModeMenu>();
        gameModeMenu.RefreshScreen();
        RefreshStatusTags();
    }

    /// <summary>
    /// flag3 is true for any value of 0 or more, so only a negative value hides the solo tag
    /// through that term.
    /// </summary>
    public void RefreshStatusTags()
    {
        UiVisibility.SetVisible(teamSetupNewTag, LocalizationKeyProvider.GetInstance().GetValue("securityCode", 1) < 1, false, VisibilityMode.Animated);
        bool flag = MissionStorageHub.ReadInstanceOne().HasAnyReady();
        bool flag2 = TutorialMissionManager.ResolveManager().AllCompleted();
        bool flag3 = LocalizationKeyProvider.GetCurrentInstance().GetValue("Time scale: {0}", 1) >= 0;
        // The solo tag is shown when HasAnyReady is false, AllCompleted is true and the value is
        // non-negative. For example false, true and 3 show it, while -1 hides it.
        UiVisibility.SetVisible(soloNewTag, !flag && flag2 && flag3, false, VisibilityMode.Animated);
        UiVisibility.SetVisible(multiplayerNewTag, LocalizationKeyProvider.GetCurrentInstance().GetValue("HealthPackSpawnPoint", 1) < 0, false, VisibilityMode.Animated);
        UiVisibility.SetVisible(extrasNewTag, LocalizationKeyProvider.Instance.GetValue("DownloadingAIs", 1) < 1, false, VisibilityMode.Immediate);
    }

    public void ShowAiEditorFull()
    {
        if (MatchResultReporter.GetInstance().EnsureTutorialCompleted(null))
        {
            AIEditorScreen aiEditorScreen = ServiceLocator.GetInstance().Get<AIEditorScreen>();
            aiEditorScreen.OpenEditorInMode(null, true, true, true);
        }
    }

    public void ShowAiEditorLimited()
    {
        if (MatchResultReporter.Instance.EnsureTutorialCompleted(null))
        {
            AIEditorScreen aiEditorScreen = ServiceLocator.GetInstance().Get<AIEditorScreen>();
            aiEditorScreen.OpenEditorInMode(null, false, false, true);
        }
    }

    public void OnTeamSetupReturnClick()
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
        teamSetupScreen.Open();
        RefreshMenu();
    }

    public void OnTeamSetupExitClick()
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
        teamSetupScreen.Open();
        RefreshAccountTags();
    }

    public void ShowAiEditorPartial()
    {
        if (MatchResultReporter.GetInstance().EnsureTutorialCompleted(null))
        {
            AIEditorScreen aiEditorScreen = ServiceLocator.GetInstance().Get<AIEditorScreen>();
            aiEditorScreen.OpenEditorForNewAI(null, false, false, true);
        }
    }

    /// <summary>
    /// base.OnEnable runs first. After that, every re-enable recomputes the tags with
    /// RefreshTagsWithFpsCounter rather than RefreshMenu.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        RefreshTagsWithFpsCounter();
    }

    public void ShowAiEditorMixed()
    {
        if (MatchResultReporter.Instance.EnsureTutorialCompleted(null))
        {
            AIEditorScreen aiEditorScreen = ServiceLocator.GetInstance().Get<AIEditorScreen>();
            aiEditorScreen.OpenEditorForNewAI(null, true, true, false);
        }
    }

    /// <summary>
    /// The solo tag reads its readiness from ReadInstanceThree().HasReadyFromOneAlways, while
    /// RefreshMenu uses MissionStorageHub.Instance.HasAnyReady.
    /// </summary>
    public void RefreshBetaTags()
    {
        UiVisibility.SetVisible(teamSetupNewTag, LocalizationKeyProvider.GetCurrentInstance().GetValue("Alpha 9.3/10.2 migration", 1) < 0, false, VisibilityMode.Animated);
        bool flag = MissionStorageHub.ReadInstanceThree().HasReadyFromOneAlways();
        bool flag2 = TutorialMissionManager.LookupManager().AllCompleted();
        bool flag3 = LocalizationKeyProvider.Instance.GetValue("AU", 1) >= 0;
        // flag3 is true for a value of 0 or more. The tag is therefore shown when nothing is
        // ready, tutorials are done and the value is not negative.
        UiVisibility.SetVisible(soloNewTag, !flag && flag2 && flag3, true, VisibilityMode.Animated);
        UiVisibility.SetVisible(multiplayerNewTag, LocalizationKeyProvider.GetInstance().GetValue("Y", 1) < 0, false, VisibilityMode.Animated);
        UiVisibility.SetVisible(extrasNewTag, LocalizationKeyProvider.Instance.GetValue("Defeat", 0) < 1, false, VisibilityMode.Immediate);
    }

    /// <summary>
    /// Every lookup here passes 0 as the second argument, and every tag uses Animated mode. This is
    /// the pass run by Start and by most click handlers.
    /// </summary>
    public void RefreshMenu()
    {
        UiVisibility.SetVisible(teamSetupNewTag, LocalizationKeyProvider.Instance.GetValue("TSSS", 0) < 1, false, VisibilityMode.Animated);
        bool flag = MissionStorageHub.Instance.HasAnyReady();
        bool flag2 = TutorialMissionManager.Instance.AllCompleted();
        bool flag3 = LocalizationKeyProvider.Instance.GetValue("TSS", 0) >= 1;
        // The solo tag is shown when a mission is ready, a tutorial is unfinished, or the TSS
        // value is below 1. With nothing ready, tutorials done and TSS at 1, the tag is hidden.
        UiVisibility.SetVisible(soloNewTag, flag || !flag2 || !flag3, false, VisibilityMode.Animated);
        // The multiplayer and extras tags are shown while their values stay below 1, for example
        // 0.
        UiVisibility.SetVisible(multiplayerNewTag, LocalizationKeyProvider.Instance.GetValue("MSS", 0) < 1, false, VisibilityMode.Animated);
        UiVisibility.SetVisible(extrasNewTag, LocalizationKeyProvider.Instance.GetValue("ESSS", 0) < 1, false, VisibilityMode.Animated);
    }

    public void OnSoloButtonClick()
    {
        GameModeMenu gameModeMenu = ServiceLocator.GetInstance().Get<GameModeMenu>();
        gameModeMenu.RefreshScreen();
        RefreshMenu();
    }

    public void ShowAiEditorNone()
    {
        if (MatchResultReporter.GetInstance().EnsureTutorialCompleted(null))
        {
            AIEditorScreen aiEditorScreen = ServiceLocator.GetInstance().Get<AIEditorScreen>();
            aiEditorScreen.OpenEditorInMode(null, false, false, false);
        }
    }

    public void OnExtrasButtonClick()
    {
        OptionsMenu optionsMenu = ServiceLocator.GetInstance().Get<OptionsMenu>();
        optionsMenu.RefreshScreen();
        RefreshMenu();
    }

    /// <summary>
    /// Refreshes the options menu, then recomputes the tags with the same pass that OnEnable uses.
    /// </summary>
    public void ReturnFromExtrasWithFps()
    {
        OptionsMenu optionsMenu = ServiceLocator.GetInstance().Get<OptionsMenu>();
        optionsMenu.RefreshScreen();
        RefreshTagsWithFpsCounter();
    }

    public void ReturnFromSoloToAccount()
    {
        GameModeMenu gameModeMenu = ServiceLocator.GetInstance().Get<GameModeMenu>();
        gameModeMenu.RefreshScreen();
        RefreshAccountTags();
    }

    /// <summary>
    /// Refreshes the multiplayer screen, then recomputes the tags with RefreshTeamSetupTags rather
    /// than RefreshMenu.
    /// </summary>
    public void ReturnFromMultiplayerToTeams()
    {
        MultiplayerScreen multiplayerScreen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
        multiplayerScreen.RefreshScreen();
        RefreshTeamSetupTags();
    }

    /// <summary>
    /// Most tags here switch with Immediate mode. Only the extras tag is Animated.
    /// </summary>
    public void RefreshAccountTags()
    {
        UiVisibility.SetVisible(teamSetupNewTag, LocalizationKeyProvider.GetCurrentInstance().GetValue("Account", 1) < 0, false, VisibilityMode.Immediate);
        bool flag = MissionStorageHub.Instance.HasReadyFromOneAlways();
        bool flag2 = TutorialMissionManager.GetActiveManager().AllCompleted();
        bool flag3 = LocalizationKeyProvider.GetInstance().GetValue("Unexpected multiplayer match statuses found during comparison! ({0}={1}/{2}={3})", 1) >= 0;
        // flag3 needs a value of 0 or more. So a value of -1 shows the solo tag even when nothing
        // is ready and every tutorial is completed.
        UiVisibility.SetVisible(soloNewTag, flag || !flag2 || !flag3, true, VisibilityMode.Immediate);
        UiVisibility.SetVisible(multiplayerNewTag, LocalizationKeyProvider.GetInstance().GetValue("UnlockPointsIAPPanel_Show", 0) < 0, false, VisibilityMode.Immediate);
        UiVisibility.SetVisible(extrasNewTag, LocalizationKeyProvider.GetInstance().GetValue("Deleting deprecated stats...", 0) < 1, true, VisibilityMode.Animated);
    }
}
