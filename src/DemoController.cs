/*
 * Watches raw input every tick and, once no key, touch or mouse movement has been seen for longer
 * than a timeout, wipes tutorial, campaign and multiplayer-join progress and returns the game to a
 * start state. RunTick records the real time of the last input and picks the short or the long
 * timeout depending on which screens are visible. It calls ResetDemo when that idle time is
 * exceeded or Ctrl+F5 is pressed. ResetDemo sets m_ResettingDemo and m_StartRealTime, and RunTick
 * then waits for the first click more than one second later to launch the first tutorial mission
 * and clear the flag. Timing uses Time.realtimeSinceStartup, which keeps counting whatever
 * Time.timeScale is.
 */
using UnityEngine;

/// <summary>
/// Controller for the demo mode: after a period without user input it resets
/// the tutorial and campaign progression and brings the game back to its start.
/// </summary>
public class DemoController : CommandGatedBehaviour
{
    /// <summary> The singleton instance, set when the component is created</summary>
    public static DemoController Instance { get; private set; }

    /// <summary> Idle time before the demo is reset</summary>
    [SerializeField]
    float shortTimeout = 0.0f;

    /// <summary> Idle time used while the AI editor or team setup screens are shown</summary>
    [SerializeField]
    float longTimeout = 0.0f;

    /// <summary> Set after a reset, until the first user input starts the first tutorial mission </summary>
    bool m_ResettingDemo = false;

    /// <summary> Last time the mouse / keyboard / touch screen was used</summary>
    float m_LastUserInputRealTime;

    /// <summary> Real time of the last reset </summary>
    float m_StartRealTime;

    /// <summary> This is used to detect mouse move. Though Input.anyKeyDown wont't detect it</summary>
    Vector3 m_PreviousMousePosition;

    /// <summary>
    /// Instance is assigned here, so the most recently constructed DemoController is the one every
    /// static getter returns.
    /// </summary>
    public DemoController()
    {
        Instance = this;
    }

    /// <summary>
    /// m_PreviousMousePosition is only updated at the very end, so the comparison below always sees
    /// the position from the previous tick.
    /// </summary>
    protected override void RunTick()
    {
        bool isClick = false;

        // Input.anyKeyDown is true only in the frame a key or button goes down, while touchCount
        // stays above zero for every frame a finger is held.
        if(Input.anyKeyDown || Input.touchCount > 0)
        {
            isClick = true;
        }

        bool isMouseMove = false;

        // On the first tick m_PreviousMousePosition is still the zero vector, so any non-zero
        // pointer position counts as movement.
        if(m_PreviousMousePosition != Input.mousePosition)
        {
            isMouseMove = true;
        }

        // m_LastUserInputRealTime starts at 0, so before any input the idle time is measured from
        // startup.
        if(isClick || isMouseMove)
        {
            m_LastUserInputRealTime = Time.realtimeSinceStartup;
        }

        // The first input after a reset starts the first tutorial mission
        if(isClick
            && m_ResettingDemo
            && Time.realtimeSinceStartup > m_StartRealTime + 1f)
        {
            // The one-second margin ignores clicks made just after a reset: with a reset at 100.0
            // s, a click at 100.6 s is ignored and a click at 101.2 s starts the mission. Clearing
            // the flag first means only one mission is started.
            m_ResettingDemo = false;

            var configDefault =
                TutorialMissionManager.Instance
                           .GetFirst();

            MatchController2.Instance
                       .PlayTutorialMission(
                configDefault, true, true);
        }

        AIEditorScreen aiEditorScreen =
            ServiceLocator.GetInstance()
                       .Get<AIEditorScreen>();

        AiEditorScreen postMatchScreen =
            ServiceLocator.GetInstance()
                       .Get<AiEditorScreen>();

        TeamSetupScreen teamSetupScreen =
            ServiceLocator.GetInstance()
                       .Get<TeamSetupScreen>();

        // A screen that the locator doesn't return counts as not visible. For example, with
        // shortTimeout 60, longTimeout 180 and last input at 1000 s, a reset happens after 1060 s,
        // or after 1180 s while one of the three screens is visible.
        float realTimeout = shortTimeout;

        if((aiEditorScreen != null
            && aiEditorScreen.IsVisible())
            || (postMatchScreen != null
                && postMatchScreen.IsVisible())
            || (teamSetupScreen != null
                && teamSetupScreen.IsVisible()))
        {
            realTimeout = longTimeout;
        }

        // While m_ResettingDemo is set, neither the timeout nor Ctrl+F5 resets again, so the game
        // stays at its start state until a click. The comparison is strict, so with a timeout of 0
        // any tick without input triggers a reset.
        if(!m_ResettingDemo)
        {
            if((Input.GetKey(KeyCode.LeftControl) 
                && Input.GetKeyDown(KeyCode.F5))
                || Time.realtimeSinceStartup
                - m_LastUserInputRealTime > realTimeout)
            {
                ResetDemo();
            }
        }

        // F3 opens the settings screen on any tick, regardless of the reset state.
        if(Input.GetKeyDown(KeyCode.F3))
        {
            ServiceLocator2.GetInstance()
                       .Get<AudioAndGameSettingsScreen>()
                       .Show();
        }

        // Stored last so the next tick can detect pointer movement by comparing against it.
        m_PreviousMousePosition = Input.mousePosition;
    }
    /// <summary>
    /// Returns before touching any state when IsEnabled is false, so m_ResettingDemo and
    /// m_StartRealTime stay unchanged and RunTick may call again on a later tick.
    /// </summary>
    public void ResetDemo()
    {
        if (!IsEnabled()) return;
        Debug.LogWarning(">>> ResetDemo!");
        DialogService.GetInstance().CloseAll();
        AIStorageManager.Instance.OpenEditorPanel();
        var players = TutorialMissionManager.Instance.GetAll();
        // For each tutorial entry, its three keys are removed and the inner loop runs
        // CountSpawnsInSlotAll(1) times on the map from GetMap(-1, 0). A count of zero means no
        // SaveStorableConfig calls for that entry.
        for (int i = 0; i < players.Count; i++)
        {
            var player = players[i];
            LocalizationKeyProvider.Instance
                       .Remove(
                player.BuildMissionLabelKey(), true, true, false);

            LocalizationKeyProvider.Instance
                       .Remove(
                player.BuildMissionVictoryKey(), true, true, false);

            LocalizationKeyProvider.Instance
                       .Remove(
                player.BuildMatchDisclaimerKey(), true, true, false);

            int unlockedMaxLevel = player.GetMap(-1, 0)
                                         .CountSpawnsInSlotAll(1);

            for (int l = 0; l < unlockedMaxLevel; l++)
            {
                MatchController2.Instance
                           .SaveStorableConfig(
                    MatchController2.GameMode2.Tutorial,
                    Match.GameMode.Collection, 1);

                MatchController2.Instance
                           .SaveStorableConfig(
                    MatchController2.GameMode2.Tutorial,
                    Match.GameMode.Elimination, 1);

                MatchController2.Instance
                           .SaveStorableConfig(
                    MatchController2.GameMode2.Tutorial,
                    Match.GameMode.Domination, 1);
            }
        }

        // These three fixed keys are removed with the last argument true, unlike the per-mission
        // removals above and below, which pass false.
        LocalizationKeyProvider.Instance
                   .Remove(
            "BTCMC", true, true, true);

        LocalizationKeyProvider.Instance
                   .Remove(
            "ITCMC", true, true, true);

        LocalizationKeyProvider.Instance
                   .Remove(
            "ATCMC", true, true, true);

        // Repeats the tutorial pattern for every mission of every storage manager in
        // MissionStorageHub, saving under GameMode2.Campaign instead.
        var playerLevels = MissionStorageHub.Instance.StorageManagers;
        for (int i = 0; i < playerLevels.Length; i++)
        {
            var playerLevel = playerLevels[i];
            var levels = playerLevel.GetAll();
            for (int l = 0; l < levels.Count; l++)
            {
                var level = levels[l];
                LocalizationKeyProvider.Instance
                           .Remove(
                    level.BuildMissionLabelKey(), true, true, false);

                LocalizationKeyProvider.Instance
                           .Remove(
                    level.BuildMissionVictoryKey(), true, true, false);

                LocalizationKeyProvider.Instance
                           .Remove(
                    level.BuildMatchDisclaimerKey(), true, true, false);

                int unlockedMaxLevel = level.GetMap(-1, 0)
                                            .CountSpawnsInSlotAll(1);

                for (int t = 0; t < unlockedMaxLevel; t++)
                {
                    MatchController2.Instance
                               .SaveStorableConfig(
                        MatchController2.GameMode2.Campaign,
                        Match.GameMode.Collection, 1);

                    MatchController2.Instance
                               .SaveStorableConfig(
                        MatchController2.GameMode2.Campaign,
                        Match.GameMode.Elimination, 1);

                    MatchController2.Instance
                               .SaveStorableConfig(
                        MatchController2.GameMode2.Campaign,
                        Match.GameMode.Domination, 1);
                }
            }
        }

        // The TeamSize of the Collection match-mode config sets how many rounds of
        // MultiplayerMatch_Join saves are made. A TeamSize of 0 skips them.
        var matchup = SharedConfigManager.Instance
                                 .GameConfig
                                 .GetMatchModeConfigByKey(
            MatchController2.VictoryCondition.Collection);

        int maxTeamSize = matchup.TeamSize;
        for (int i = 0; i < maxTeamSize; i++)
        {
            MatchController2.Instance
                       .SaveStorableConfig(
                MatchController2.GameMode2.MultiplayerMatch_Join,
                Match.GameMode.Collection, 1);

            MatchController2.Instance
                       .SaveStorableConfig(
                MatchController2.GameMode2.MultiplayerMatch_Join,
                Match.GameMode.Elimination, 1);

            MatchController2.Instance
                       .SaveStorableConfig(
                MatchController2.GameMode2.MultiplayerMatch_Join,
                Match.GameMode.Domination, 1);
        }

        TeamSetupScreen teamSetupScreen =
            ServiceLocator.GetInstance()
                       .Get<TeamSetupScreen>();

        // Refreshed after the progress above has changed.
        teamSetupScreen.Refresh(true);

        // Back to normal game speed
        Time.timeScale = 1f;

        AIEditorScreen aiEditorScreen =
            ServiceLocator.GetInstance()
                       .Get<AIEditorScreen>();

        aiEditorScreen.GraphView
                         .PNCIACLFIJO(false);

        aiEditorScreen.GraphView
                         .FCFPKNBIJIP(false);

        aiEditorScreen.ClearClipboard();

        // Shows the BgmVolumeSetting panel through the locator after the editor calls above.
        ServiceLocator.GetInstance()
                   .ShowPanel<BgmVolumeSetting>();

        // Set last, so RunTick's one-second click window is measured from the end of the reset and
        // the idle timeout stays suppressed until that click.
        m_ResettingDemo = true;
        m_StartRealTime = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Forwards to the base class; ResetDemo relies on this to decide whether to do anything.
    /// </summary>
    public override bool IsEnabled()
    {
        return base.IsEnabled();
    }

    /// <summary>
    /// All three static getters return the same Instance, which is null until a DemoController has
    /// been constructed.
    /// </summary>
    public static DemoController GetInstance() { return Instance; }

    public static DemoController GetMenuInstance() { return Instance; }

    public static DemoController GetSharedInstance() { return Instance; }
}
