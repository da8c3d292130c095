/*
 * Runs the in-match screen for the current MatchController2 setup. ShowContent lays out the
 * deployment UI, timer, score and player-name labels, then chooses the music and starts the intro.
 * The Show*Controls methods set the playback buttons as the controller changes speed, and Update
 * refreshes the timer and scores every frame. Music phases go through the base class parameter
 * setters. The last accepted value is kept in outroBGMParamValue, so RestoreBGMParam can put it
 * back after the AI editor opened by OnAIEditorAfterBotClassCheck closes. The base class reads the
 * chosen music name and parameter name through the overridden getters.
 */
using Gladiabots;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides the HeaderFooterScene music-name getters and cleanup hooks, and exposes button
/// handlers and state-display methods that the match flow calls.
/// </summary>
public class AiEditorScreen : HeaderFooterScene
{
    #region serialized fields

    [SerializeField]
    [Header("UI")]
    ActionButton aiEditorButton;

    /// <summary>
    /// Before the AI editor opens, these viewers are scanned so the AI one of them currently shows
    /// can be opened instead of the selected bot's own. FitAIDebuggersToViewport also refits each
    /// of them.
    /// </summary>
    [SerializeField]
    AIViewer[] aiDebuggers;

#pragma warning disable NAC0002
    /// <summary>
    /// ShowContent hides this group during deployment. ConfirmTeamSetup shows it again only when
    /// LockedFeature1 is available and DaemonMatchWatcher is disabled.
    /// </summary>
    [SerializeField]
    [Header("Playback")]
    RectTransform playbackGroup;
#pragma warning restore

    [SerializeField]
    ActionButton restartButton;

    [SerializeField]
    ActionButton resumeButton;

    [SerializeField]
    ActionButton pauseButton;

    [SerializeField]
    ActionButton slowMotionButton;

    [SerializeField]
    ActionButton tickByTickButton;

    [SerializeField]
    ActionButton fastForwardButton;

    /// <summary>
    /// ShowPausedControls always hides this single button and shows the shiftBackwardButtons array
    /// instead, whenever GMIMCKLLGDB is available.
    /// </summary>
    [SerializeField]
    ActionButton shiftBackwardButton;

    [SerializeField]
    ActionButton[] shiftBackwardButtons;

    /// <summary>
    /// Visibility is toggled only by ShowShiftForward and HideShiftForward. Every playback state
    /// except paused makes it interactable, and ShowPausedControls leaves that setting as it was.
    /// </summary>
    [SerializeField]
    ActionButton shiftForwardButton;

#pragma warning disable NAC0002
    [SerializeField]
    [Header("Mission UI")]
    TextLabel titleLabel;

    [SerializeField]
    TextLabel subTitleLabel;

    /// <summary>
    /// ShowContent makes the timer visible only when the mission has a positive timeout or the mode
    /// is Sandbox. Update refreshes the timer text only while this rect is visible.
    /// </summary>
    [SerializeField]
    [Header("Time UI")]
    RectTransform timerRectTfm;    
    
    [SerializeField]
    Text timerLabel;    
    
    /// <summary>
    /// Update feeds it an integer "remainingTime" in milliseconds, or int.MaxValue when the match
    /// has no countdown.
    /// </summary>
    [SerializeField]
    Animator timerAnimator;

    /// <summary>
    /// Shown only for the Collection, Domination and Elimination victory conditions. Update writes
    /// scores only for those same three.
    /// </summary>
    [SerializeField]
    [Header("Score UI")]
    RectTransform scoreRectTfm;
    
    [SerializeField]
    Image matchModeIcon;    

    [SerializeField]
    RectTransform playerNamesGroup;

    [SerializeField]
    TextLabel leftPlayerName;

    [SerializeField]
    Image leftPlayerIcon;

    [SerializeField]
    TextLabel leftPlayerScore;

    [SerializeField]
    TextLabel rightPlayerName;

    [SerializeField]
    Image rightPlayerIcon;

    [SerializeField]
    TextLabel rightPlayerScore;

    [SerializeField]
    [Header("Arena UI")]
    RectTransform arenaPlayerNamesGroup;

    /// <summary>
    /// Each label is filled by the current setup through VisitProps in ShowContent.
    /// </summary>
    [SerializeField]
    TextLabel[] arenaMapNameLabels;

    [SerializeField]
    Text arenaLeftPlayerScoreLabel;

    [SerializeField]
    Text arenaLeftPlayerNameLabel;

    [SerializeField]
    Text arenaRightPlayerNameLabel;

    [SerializeField]
    Text arenaRightPlayerScoreLabel;

    [SerializeField]
    [Header("Deployment UI")]
    RectTransform deploymentPhaseGroup;

    [SerializeField]
    RectTransform teamSetupButton; 
    
    [SerializeField]
    RectTransform leftTeamSetupButton;

    [SerializeField]
    RectTransform rightTeamSetupButton;

    [SerializeField]
    RectTransform readyButton;

    [SerializeField]
    RectTransform watchButton;

    [SerializeField]
    [Header("Intro/outro")]
    MatchIntroPanel intro;

    [SerializeField]
    MatchResultScreen outro;

    /// <summary>
    /// In Tutorial mode this name is returned as the intro music. tutorialBGMName, below, becomes
    /// the current music for the rest of the tutorial match.
    /// </summary>
    [SerializeField]
    [Header("Audio")]
    string tutorialBGMName_OLD;

    [SerializeField]
    string tutorialBGMName;

    [SerializeField]
    string tutorialBGMParamName;

    /// <summary>
    /// Each phase has a normal value and a tutorial value. The Apply*Bgm methods pick one by game
    /// mode and write it to the current music's parameter.
    /// </summary>
    [SerializeField]
    float gameStartBGMParamValue;

    [SerializeField]
    float aggroBGMParamValue;

    [SerializeField]
    float scoreBGMParamValue;

    [SerializeField]
    float stressBGMParamValue;

    [SerializeField]
    float tutorialGameStartBGMParamValue;

    [SerializeField]
    float tutorialAggroBGMParamValue;

    [SerializeField]
    float tutorialScoreBGMParamValue;

    [SerializeField]
    float tutorialStressBGMParamValue;

    [SerializeField]
    float victoryBGMParamValue;

    [SerializeField]
    float defeatBGMParamValue;

    [SerializeField]
    float aiEditorBGMParamValue;

    [SerializeField]
    float tutorialAIEditorBGMParamValue;

    /// <summary>
    /// UpdateBGMParam writes pauseBGMParamActiveValue to this parameter while paused and the match
    /// is not over, and writes 0 otherwise. The slow-motion and fast-forward parameters below
    /// follow the same rule.
    /// </summary>
    [SerializeField]
    string pauseBGMParamName;

    [SerializeField]
    float pauseBGMParamActiveValue;

    [SerializeField]
    string slowMotionBGMParamName;

    [SerializeField]
    float slowMotionBGMParamActiveValue;

    [SerializeField]
    string fastForwardBGMParamName;

    [SerializeField]
    float fastForwardBGMParamActiveValue;

    /// <summary>
    /// ShowFastForwardControls starts this sound with its parameter at 0. Writing
    /// fastForwardSFXParamStopValue to the parameter is how the code ends it.
    /// </summary>
    [SerializeField]
    string fastForwardSFXName;

    [SerializeField]
    string fastForwardSFXParamName;

    [SerializeField]
    float fastForwardSFXParamStopValue;

    /// <summary>
    /// ShiftBackward starts this sound with its parameter at 0. StopRewindSfx and both reset
    /// methods write rewindSFXParamStopValue to end it.
    /// </summary>
    [SerializeField]
    string rewindSFXName;

    [SerializeField]
    string rewindSFXParamName;

    [SerializeField]
    float rewindSFXParamStopValue;

#pragma warning restore NAC0002

    #endregion


    #region private and protected fields

    /// <summary>
    /// Set by ShowContent. When true, the ready button is hidden and OnIntroDone confirms the team
    /// setup by itself.
    /// </summary>
    bool autoConfirmTeamSetup;
    /// <summary>
    /// Set to true when the AI editor is opened from a replay. ExitTeamSetupAndPushPlayerData reads
    /// it once, restarts the simulation, and clears it.
    /// </summary>
    bool replayImported;
    /// <summary>
    /// Chosen in ShowContent only when playMusic is true, so it stays null until then. The reset
    /// methods skip the music parameters while it is null or empty.
    /// </summary>
    string currentBGMName;
    string currentBGMParamName;
    /// <summary>
    /// Holds the last music parameter value the base class accepted. The AI editor writes its own
    /// value without touching this field, so RestoreBGMParam can reapply the value from before the
    /// editor opened.
    /// </summary>
    float outroBGMParamValue;

    /// <summary>
    /// Starting at -1 means the first Update differs from any non-negative minute, second or score,
    /// so the labels get written at least once.
    /// </summary>
    int cachedTimerMinutes = -1;
    int cachedTimerSeconds = -1;
    int cachedLeftScore = -1;
    int cachedRightScore = -1;

    #endregion


    /// <summary>
    /// Chooses the victory or defeat music value and keeps it as the restore value only when
    /// TrySetBgmParameter succeeds. It then turns off bot selection before the result panel opens
    /// for the current game mode.
    /// </summary>
    public void ShowMissionOutro(
        bool victory, 
        bool playSFX, 
        int wonFrame,
        Match data, 
        float cascadeDelay = 1.0f, 
        bool stopReplayAfterShow = false)
    {
        float newBGMParamValue = victory ? victoryBGMParamValue : defeatBGMParamValue;
        
        if (base.TrySetBgmParameter(newBGMParamValue))
            outroBGMParamValue = newBGMParamValue;
        
        MatchController2.Instance.SetSelectionActive(false, false);

        outro.ShowResult(
            victory,
            playSFX,
            wonFrame,
            data,
            MatchController2.Instance.GameMode,
            stopReplayAfterShow,
            null
            );
    }

    /// <summary>
    /// Rewinds by the third fixed shift from the game config. The first and second variants below
    /// differ only in the config value they pass.
    /// </summary>
    public void OnShiftBackward3ButtonClick()
    {
        ShiftBackward(SharedConfigManager.Instance.GameConfig.BackwardTimeShift3);
    }

    public void OnShiftBackward2ButtonClick()
    {
        ShiftBackward(SharedConfigManager.Instance.GameConfig.BackwardTimeShift2);
    }

    /// <summary>
    /// Close callback for the new-AI editor opened from a replay with no bot selected. It only
    /// navigates back and restores the music and game view, without replaying the match.
    /// </summary>
    private void JustExitEditor()
    {
        ServiceLocator.GetInstance().GoBack();

        RestoreBGMParam();
    }

    /// <summary>
    /// Cancels any pending match start in the controller before raising the tutorial pre-hide
    /// event.
    /// </summary>
    protected override void OnScreenHiding()
    {
        base.OnScreenHiding();

        MatchController2.Instance.StopPendingStart();
        
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PreHide, true);
    }

    /// <summary>
    /// Opens the AI editor on a bot chosen by game mode and selection, then switches the music to
    /// the editor value. Each path passes its own close callback. Every callback calls
    /// RestoreBGMParam, and some also replay the match or navigate back.
    /// </summary>
    void OnAIEditorAfterBotClassCheck()
    {
        // Replay and AI Editor interaction

        if(MatchController2.Instance.GameMode == MatchController2.GameMode2.MultiplayerMatch_Replay &&
            ! ((ConfigStore)SessionManager2.Instance)
                .GetBool("MAIW", 1, true))
        {
            // In a replay, when the stored flag read by GetBool is false, a warning is shown and
            // the method returns. This method is passed as the dialog callback, so the whole check
            // runs again from the top after the dialog.
            DialogService.GetInstance().Show(
                "Multiplayer",
                "EditAIDuringReplayWarning",
                null,
                null,
                OnAIEditorAfterBotClassCheck,
                null,
                true,
                null,
                TextAnchor.MiddleCenter,
                false,
                DialogService.DialogStyle.Warning,
                null,
                null,
                null,
                null);

            return;
        }

        // Remembered here so ExitTeamSetupAndPushPlayerData knows it must restart the replay
        // simulation later.
        replayImported = MatchController2.Instance.GameMode == MatchController2.GameMode2.MultiplayerMatch_Replay;

        // Preselect AI Bots

        var factory = ServiceLocator.GetInstance().Get<AIEditorScreen>();

        // With a controllable bot selected, the editor starts on that bot's BDDDBGKKEFA. The first
        // debugger that has a CurrentAI and for which NMOPIIHLGAM returns true overrides that
        // choice, and the loop stops there.
        if (MatchController2.Instance.SelectedEntity != null &&
            MatchController2.Instance.SelectedEntity.Data.IsControllable()
            )
        {
            var desiredBotClass = MatchController2.Instance.SelectedEntity.Data.BDDDBGKKEFA;

            for (int i = 0; i < aiDebuggers.Length; i++)
            {
                var aiDebugger = aiDebuggers[i];
                if (aiDebugger.CurrentAI != null &&
                    aiDebugger.NMOPIIHLGAM()
                    )
                {
                    desiredBotClass = aiDebugger.CurrentAI;
                    break;
                }
            }

            switch (MatchController2.Instance.GameMode)
            {
                case MatchController2.GameMode2.MultiplayerMatch_Replay:
                    {
                        // In a replay, the bot shown belongs to the match, so the active entry
                        // store is searched for a bot with the same name. If one is found, that
                        // bot is opened. Otherwise a blank AI is opened, with a close callback
                        // that only navigates back.
                        var botClassLibrary = MatchResultReporter.Instance.GetActiveEntryStore();
                        
                        // prefer the custom bot with the same name

                        var customBotClass = botClassLibrary.FindByName(
                            desiredBotClass.Name,
                            false
                            );

                        if (customBotClass != null)
                        {
                            factory.OpenExistingAI(
                                customBotClass,
                                OnReplayAIEditorClosed,
                                true,
                                false,
                                false);
                        }
                        else
                        {
                            factory.OpenEditorForNewAI(
                                OnReplayNewAIEditorClosed,
                                true,
                                true,
                                true);
                        }
                    }
                    break;

                default:                    

                    // Outside replays, the chosen AI is opened directly. When the editor closes,
                    // OnOpenAIEditorAfterCheck replays the match.
                    factory.OpenExistingAI(
                        desiredBotClass,
                        OnOpenAIEditorAfterCheck,
                        true,
                        false,
                        false);

                    break;

            }
        }
        else
        {
            switch (MatchController2.Instance.GameMode)
            {
                case MatchController2.GameMode2.Tutorial:
                    
                    // With no controllable selection in the tutorial, the first AI from the
                    // initializer singleton is opened. Closing it replays the match.
                    var customBotClass = ((Initializer<AiBehaviorTree>)SingletonHolder.Instance)
                        .GetFirst();

                    factory.OpenExistingAI(
                        customBotClass,
                        OnTutorialAIEditorClosed,
                        true,
                        false,
                        false);

                    break;

                case MatchController2.GameMode2.MultiplayerMatch_Replay:

                    // With no controllable selection in a replay, a new AI is opened and closing
                    // it only navigates back. In any other mode, closing replays the match.
                    factory.OpenEditorForNewAI(
                        JustExitEditor,
                        true,
                        true,
                        true);

                    break;

                default:
                    factory.OpenEditorForNewAI(
                        OnAIEditorAfterBotClassCheckCancel,
                        true,
                        true,
                        true);
                    break;
            }
        }
        
        // Applied after the editor opens, through SetBgmParameter, which does not change
        // outroBGMParamValue. The early-return warning path never reaches this line.
        SetAIEditorConfiguration();
    }

    /// <summary>
    /// Tutorial matches use the tutorial score value and every other mode the normal one. The
    /// restore value changes only when the base setter accepts it. ApplyAggroBgm, ApplyStressBgm
    /// and ApplyGameStartBgm follow the same pattern.
    /// </summary>
    public void ApplyScoreBgm()
    {
        float newBGMParamValue = MatchController2.Instance.GameMode != MatchController2.GameMode2.Tutorial ? scoreBGMParamValue : tutorialScoreBGMParamValue;

        if (base.TrySetBgmParameter(newBGMParamValue))
            outroBGMParamValue = newBGMParamValue;      
    }

    void OnReplayNewAIEditorClosed()
    {
        ServiceLocator.GetInstance().GoBack();

        RestoreBGMParam();
    }

    /// <summary>
    /// While paused only resume is clickable. Because shiftButtonsVisible is the constant false,
    /// the single shift-backward button is always hidden. The fixed-amount shift-backward buttons
    /// are shown whenever GMIMCKLLGDB is available, and restart is shown under the same condition.
    /// </summary>
    public void ShowPausedControls()
    {        
        restartButton.SetInteractable(false);
        resumeButton.SetInteractable(true);
        pauseButton.SetInteractable(false);
        slowMotionButton.SetInteractable(false);
        tickByTickButton.SetInteractable(false);
        fastForwardButton.SetInteractable(false);
        shiftBackwardButton.SetInteractable(false);
        
        for (int i = 0; i < shiftBackwardButtons.Length; i++)
            shiftBackwardButtons[i].SetInteractable(false);

        restartButton.SetVisible(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.GMIMCKLLGDB));

        const bool shiftButtonsVisible = false;

        shiftBackwardButton.SetVisible(   TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.GMIMCKLLGDB) &&  shiftButtonsVisible);

        for (int i = 0; i < shiftBackwardButtons.Length; i++)
            shiftBackwardButtons[i].SetVisible(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.GMIMCKLLGDB) && !shiftButtonsVisible);

    }

    void QuitMission()
    {
        // The mode and mission are read before ClearMatch, so the routing below uses the values
        // from the match being left.
        var missionMode = MatchController2.Instance.GameMode;
        var missionConfig = MatchController2.Instance.GetCurrentMission();

        MatchController2.Instance.ClearMatch();

        switch (missionMode)
        {
            case MatchController2.GameMode2.Campaign:
                var campaignEntry = missionConfig as CampaignLevel;
                // A campaign mission returns to the campaign menu on the variant given by the
                // level's GetVictorySide. Tutorial and Sandbox return to their own menu entries.
                ServiceLocator.GetInstance()
                    .Get<GameModeMenu>()
                    .SelectCampaignVariant(
                    campaignEntry.GetVictorySide()
                    );
                break;

            case MatchController2.GameMode2.Tutorial:
                ServiceLocator.GetInstance()
                    .Get<GameModeMenu>()
                    .SelectTutorialToggle();
                break;

            case MatchController2.GameMode2.Sandbox:
                ServiceLocator.GetInstance()
                    .Get<GameModeMenu>()
                    .SelectSandboxAndShow();
                break;

            default:
                // Any other mode, such as the multiplayer ones, goes back to the multiplayer
                // screen.
                ServiceLocator.GetInstance().ShowPanel<MultiplayerScreen>();
                break;
        }

    }

    /// <summary>
    /// Restarts the match with a delay of shiftBackward, then starts the rewind sound with its
    /// parameter at 0. The sound keeps running until StopRewindSfx or a reset writes the stop
    /// value.
    /// </summary>
    void ShiftBackward(float shiftBackward)
    {
        MatchController2.Instance.RestartMatchWithDelay(shiftBackward);

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PlaybackButtonClick, true);                
        
        AudioManager.GetInstance().PlaySound(rewindSFXName);
        AudioManager.GetInstance().SetParameter(rewindSFXName, rewindSFXParamName, 0.0f);
    }

    /// <summary>
    /// Ends the rewind sound started by ShiftBackward by writing its stop value.
    /// </summary>
    public void StopRewindSfx()
    {
        AudioManager.GetInstance().SetParameter(rewindSFXName, rewindSFXParamName, rewindSFXParamStopValue);
    }

    public void ApplyAggroBgm()
    {
        float newBGMParamValue = MatchController2.Instance.GameMode != MatchController2.GameMode2.Tutorial ? aggroBGMParamValue : tutorialAggroBGMParamValue;

        if (base.TrySetBgmParameter(newBGMParamValue))
            outroBGMParamValue = newBGMParamValue;   
    }

    /// <summary>
    /// Clears the pause, slow-motion and fast-forward music parameters only when a music track has
    /// been chosen. It stops the rewind and fast-forward sounds in every case. ResetBGMParams below
    /// performs the same writes.
    /// </summary>
    void ResetBGMParamsOnExit()
    {
        if (!StringUtil.IsNullOrEmpty(currentBGMName))
        {
            AudioManager.GetInstance().SetParameter(currentBGMName, pauseBGMParamName, 0.0f);
            AudioManager.GetInstance().SetParameter(currentBGMName, slowMotionBGMParamName, 0.0f);
            AudioManager.GetInstance().SetParameter(currentBGMName, fastForwardBGMParamName, 0.0f);
        }

        AudioManager.GetInstance().SetParameter(rewindSFXName, rewindSFXParamName, rewindSFXParamStopValue);
        AudioManager.GetInstance().SetParameter(fastForwardSFXName, fastForwardSFXParamName, fastForwardSFXParamStopValue);
    }

    /// <summary>
    /// Used by CollectGarbage and OnRestartButtonClick to return every speed-related audio
    /// parameter to its resting value.
    /// </summary>
    void ResetBGMParams()
    {
        if (!StringUtil.IsNullOrEmpty(currentBGMName))
        {
            AudioManager.GetInstance().SetParameter(currentBGMName, pauseBGMParamName, 0.0f);
            AudioManager.GetInstance().SetParameter(currentBGMName, slowMotionBGMParamName, 0.0f);
            AudioManager.GetInstance().SetParameter(currentBGMName, fastForwardBGMParamName, 0.0f);
        }
                
        AudioManager.GetInstance().SetParameter(rewindSFXName, rewindSFXParamName, rewindSFXParamStopValue);
        AudioManager.GetInstance().SetParameter(fastForwardSFXName, fastForwardSFXParamName, fastForwardSFXParamStopValue);
    }

    void OnReplayAIEditorClosed()
    {
        ServiceLocator.GetInstance().GoBack();

        RestoreBGMParam();
    }

    /// <summary>
    /// Unlike OnAIEditorShortcut, the button runs no camera, feature or simulation checks before
    /// opening the editor.
    /// </summary>
    public void OnAIEditorButtonClick()
    {        
        OnAIEditorAfterBotClassCheck();
    }

    public void OnTickByTickButtonClick()
    {       
        MatchController2.Instance.RefreshDebugger();
    }

    /// <summary>
    /// The left button opens team setup for slot 1 and the right button for slot 2.
    /// OnTeamSetupSlot0ButtonClick uses slot 0.
    /// </summary>
    public void OnLeftTeamSetupButtonClick()
    {
        OnTeamSetupButtonClick(1);
    }

    /// <summary>
    /// Close callback for an existing AI opened outside replays. It replays the match, then
    /// restores the music and reactivates the game view.
    /// </summary>
    void OnOpenAIEditorAfterCheck()
    {
        MatchController2.Instance.ReplayMatch();

        RestoreBGMParam();
    }

    /// <summary>
    /// Closes the AI debugger only while simulating, resets every audio parameter, hides the intro
    /// and outro, and deactivates the game view. The exit variant AKOPONMMDDP leaves the game view
    /// active instead.
    /// </summary>
    protected override void CollectGarbage()
    {
        base.CollectGarbage();

        if (MatchController2.Instance.IsSimulating())
            MatchController2.Instance.CloseAiDebugger();

        ResetBGMParams();
        
        intro.Hide();
        outro.Hide();

        MatchController2.Instance.SetGameViewActive(false);
    }

    /// <summary>
    /// Runs only after the AI editor was opened from a replay. It hides the result panel, restarts
    /// the simulation and calls OnMatchUnloaded, then clears the flag so a later team-setup exit
    /// does not repeat this.
    /// </summary>
    protected override void ExitTeamSetupAndPushPlayerData()
    {
        base.ExitTeamSetupAndPushPlayerData();

        if (replayImported)
        {
            outro.Hide();

            MatchController2.Instance.StartSimulation();

            MatchController2.Instance.OnMatchUnloaded();

            replayImported = false;
        }
    }

    /// <summary>
    /// Everything except fast-forward becomes clickable. The fast-forward sound starts at parameter
    /// 0, and UpdateBGMParam then writes its stop value at once if the controller is not fast
    /// forwarding or the match is over.
    /// </summary>
    public void ShowFastForwardControls()
    {
        restartButton.SetInteractable(true);
        resumeButton.SetInteractable(true);
        pauseButton.SetInteractable(true);
        slowMotionButton.SetInteractable(true);
        fastForwardButton.SetInteractable(false);
        shiftBackwardButton.SetInteractable(true);

        for (int i = 0; i < shiftBackwardButtons.Length; i++)
            shiftBackwardButtons[i].SetInteractable(true);
        
        shiftForwardButton.SetInteractable(true);
        
        AudioManager.GetInstance().PlaySound(fastForwardSFXName);
        AudioManager.GetInstance().SetParameter(fastForwardSFXName, fastForwardSFXParamName, 0.0f);

        UpdateBGMParam();
    }

    /// <summary>
    /// Sets the controller speed to the configured SlowMotionSpeed. It raises the playback tutorial
    /// event through TriggerStartEvent with false, where the button handlers use TriggerEvent with
    /// true.
    /// </summary>
    public void ApplySlowMotion()
    {
        MatchController2.Instance.OnFastForward(SharedConfigManager.GetInstance().GameConfig.SlowMotionSpeed);

        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.GameScreen_PlaybackButtonClick, false);
    }

    public void ApplyStressBgm()
    {
        float newBGMParamValue = MatchController2.Instance.GameMode != MatchController2.GameMode2.Tutorial ? stressBGMParamValue : tutorialStressBGMParamValue;

        if (base.TrySetBgmParameter(newBGMParamValue))
            outroBGMParamValue = newBGMParamValue;   
    }

    /// <summary>
    /// Used by shift backward button
    /// </summary>    
    public void OnShiftBackwardButtonClick()
    {
        // The playing shift is the default. A paused match uses the paused shift, and pause is
        // checked first, so it wins over fast-forward. Only a running fast-forward uses the
        // fast-forward shift.
        float shiftAmount = SharedConfigManager.Instance.GameConfig.PlayingBackwardTimeShift;

        if (MatchController2.Instance.IsTimePaused())
        {
            shiftAmount = SharedConfigManager.Instance.GameConfig.PausedBackwardTimeShift;
        }
        else if (MatchController2.Instance.IsFastForwarding())
        {
            shiftAmount = SharedConfigManager.Instance.GameConfig.FastForwardBackwardTimeShift;
        }

        ShiftBackward(shiftAmount);
    }

    public void OnTeamSetupSlot0ButtonClick()
    {
        OnTeamSetupButtonClick(0);
    }

    /// <summary>
    /// Exit-time counterpart of CollectGarbage. It calls the base CollectGarbageOnExit and resets
    /// audio through ResetBGMParamsOnExit, and it ends with the game view active.
    /// </summary>
    protected override void AKOPONMMDDP()
    {
        base.CollectGarbageOnExit();

        if (MatchController2.Instance.IsSimulating())
            MatchController2.Instance.CloseAiDebugger();

        ResetBGMParamsOnExit();

        intro.Hide();
        outro.Hide();

        MatchController2.Instance.SetGameViewActive(true);
    }

    void OnAIEditorAfterBotClassCheckCancel()
    {
        MatchController2.Instance.ReplayMatch();

        RestoreBGMParam();
    }

    /// <summary>
    /// Returns null until ShowContent has run with playMusic set to true.
    /// </summary>
    protected override string GetCurrentBgmName()
    {
        return currentBGMName;
    }

    public void HideShiftForward()
    {
        bool shiftButtonsVisible = false;
        shiftForwardButton.SetVisible(shiftButtonsVisible);
    }

    /// <summary>
    /// Slow-motion state: pause is disabled, and restart, resume, slow-motion, fast-forward and the
    /// shift buttons stay clickable. UpdateBGMParam then matches the music to the controller's
    /// speed.
    /// </summary>
    public void ShowSlowMotionControls()
    {
        restartButton.SetInteractable(true);
        resumeButton.SetInteractable(true);
        pauseButton.SetInteractable(false);
        slowMotionButton.SetInteractable(true);
        fastForwardButton.SetInteractable(true);
        shiftBackwardButton.SetInteractable(true);
        
        for (int i = 0; i < shiftBackwardButtons.Length; i++)
            shiftBackwardButtons[i].SetInteractable(true);

        shiftForwardButton.SetInteractable(true);

        UpdateBGMParam();
    }

    public void OnReadyButtonClick()
    {
        ConfirmTeamSetup();
    }

    public void OnFastForwardButtonClick()
    {
        // Sets the controller speed to the configured FastForwardSpeed and raises the playback
        // tutorial event.
        MatchController2.Instance.OnSlowMotion(SharedConfigManager.Instance.GameConfig.FastForwardSpeed);

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PlaybackButtonClick, true);
    }

    /// <summary>
    /// A non-null result from CreateWeapon marks the setup as invalid. The error dialog names the
    /// localized bot class and its weight as a percentage: a weight of 0.25 gives "25". Confirming
    /// the dialog reopens team setup for slot 1, and the game mode is never applied.
    /// </summary>
    public void ConfirmTeamSetup()
    {
        var botClass = MatchController2.Instance.CurrentSetup.CreateWeapon();

        if(botClass != null)
        {
            float botClassSuccessRate = MatchController2.Instance.CurrentSetup.GetWeaponWeight(botClass.Name);

            DialogService.GetInstance().Show(
                "TeamSetup", 
                "InvalidTeamCompositionError", 
                null, 
                ListUtility.MPKAKOHGKDN(
                    ((LocalizationService)LanguageManager.Instance)
                        .Translate("TeamSetup/BotClass", botClass.Name, new string[0]),
                    (100.0f * botClassSuccessRate).ToString()),
                OnSelectTeamAfterBotClassCheckRestart,
                null,
                true,
                null,
                TextAnchor.MiddleCenter,
                false,
                DialogService.DialogStyle.Error,
                null,
                null,
                null,
                null);

            return;
        }

        // Applied before the mode switch, so the branches below work on a setup configured for the
        // current mode. Modes not listed, such as MultiplayerMatch_Creation, only get the ready
        // tutorial event.
        MatchController2.Instance.CurrentSetup.ApplyGameMode(MatchController2.Instance.GameMode);

        switch (MatchController2.Instance.GameMode)
        {
            case MatchController2.GameMode2.Campaign:
            case MatchController2.GameMode2.Sandbox:
            case MatchController2.GameMode2.MultiplayerMatch_Replay:
            case MatchController2.GameMode2.Tutorial:

                // Local modes leave deployment. Playback controls appear only when LockedFeature1
                // is available and no daemon watcher is running.
                UiVisibility.Hide(deploymentPhaseGroup, false, VisibilityMode.Immediate);
                                                
                bool showPlayback = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature1);
                
                showPlayback &= !DaemonMatchWatcher.Instance.IsEnabled();

                UiVisibility.SetVisible(playbackGroup, showPlayback, false, VisibilityMode.Immediate);

                bool startCampaignMissionImmediately = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature11);
                // With LockedFeature11 available, the match starts at once. The controller
                // receives StartSimulation, OnMatchUnloaded and OnMatchEnd in that order.
                if(startCampaignMissionImmediately)
                {
                    MatchController2.Instance.StartSimulation();
                    MatchController2.Instance.OnMatchUnloaded();
                    MatchController2.Instance.OnMatchEnd();
                }                

                var customBotClassCreator = MatchController2.Instance.SelectedEntity;

                // Deselecting and then reselecting the same bot, both with false flags, re-runs
                // selection for the now-confirmed setup.
                if(customBotClassCreator != null)
                {
                    customBotClassCreator.DeselectBot(false, false);
                    customBotClassCreator.SelectBot(false, false);
                }
                break;

            case MatchController2.GameMode2.MultiplayerMatch_Join:

                // A joined match commits the team in the player's own slot to the result reporter.
                var multiplayerMatch = MatchController2.Instance.CurrentSetup as MultiplayerMatch;

                var multiplayerData = multiplayerMatch.GetTeam(
                    multiplayerMatch.PlayerSlot);

                MatchResultReporter.Instance.CommitMultiplayerMatch(multiplayerMatch, multiplayerData);

                break;
        }

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_ReadyButtonClick, true);
    }

    public void ApplyCreationAggroBgm()
    {
        float newBGMParamValue = MatchController2.Instance.GameMode != MatchController2.GameMode2.MultiplayerMatch_Creation ? aggroBGMParamValue : tutorialAggroBGMParamValue;

        if (base.TrySetBgmParameter(newBGMParamValue))
            outroBGMParamValue = newBGMParamValue;           
    }
    
    public void OnShiftBackward1ButtonClick()
    {
        ShiftBackward(SharedConfigManager.Instance.GameConfig.BackwardTimeShift1);
    }

    /// <summary>
    /// Keyboard shortcut path. It is ignored while the camera is being dragged or when either
    /// editor feature is locked. On mobile, a visible disclaimer is closed first and consumes the
    /// press. Otherwise the editor opens only when no simulation is running.
    /// </summary>
    public void OnAIEditorShortcut()
    {
        if (CameraDirector.Instance.IsDragging())
            return;

        if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature12)
            || !TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LPNNPCAIPFB))
            return;

        if (DemoTextProvider.Instance.IsMobilePlatform(true) 
            && DisclaimerPopup.GetInstance().IsVisible()
            )
        {
            DisclaimerPopup.GetInstance().Hide();
        }
        
        else if (!MatchController2.Instance.IsSimulating())
        {
            OnAIEditorAfterBotClassCheck();
        }        
    }

    /// <summary>
    /// Tutorial matches use tutorialBGMName_OLD as intro music. Every other mode uses the base
    /// class choice.
    /// </summary>
    override protected string GetIntroBgmName()
    {
        if (MatchController2.Instance.GameMode == MatchController2.GameMode2.Tutorial)
            return tutorialBGMName_OLD;

        return base.GetIntroBgmName();
    }

    /// <summary>
    /// The outro keeps the match track, so the result screen changes only the parameter value and
    /// not the music.
    /// </summary>
    override protected string GetOutroBgmName()
    {
        return currentBGMName;
    }

    /// <summary>
    /// Each speed parameter gets its active value only while that mode is on and the match is not
    /// over. For example, paused mid-match gives the pause value and 0 for the other two, and after
    /// the match ends all three become 0. The fast-forward sound is stopped in the same cases.
    /// </summary>
    void UpdateBGMParam()
    {
        AudioManager.GetInstance().SetParameter(currentBGMName, pauseBGMParamName, !MatchController2.Instance.IsTimePaused() || MatchController2.Instance.IsMatchOver ? 0.0f : pauseBGMParamActiveValue);
        AudioManager.GetInstance().SetParameter(currentBGMName, fastForwardBGMParamName, !MatchController2.Instance.IsFastForwarding() || MatchController2.Instance.IsMatchOver ? 0.0f : fastForwardBGMParamActiveValue);
        AudioManager.GetInstance().SetParameter(currentBGMName, slowMotionBGMParamName, !MatchController2.Instance.IsSlowMotion() || MatchController2.Instance.IsMatchOver ? 0.0f : slowMotionBGMParamActiveValue);
        
        if (!MatchController2.Instance.IsFastForwarding() || MatchController2.Instance.IsMatchOver)
        {
            AudioManager.GetInstance().SetParameter(fastForwardSFXName, fastForwardSFXParamName, fastForwardSFXParamStopValue);
        }
    }

    /// <summary>
    /// Leaves without asking when no simulation is running or the match has ended. Otherwise a
    /// warning dialog asks first, and its confirm callback is QuitMission.
    /// </summary>
    public void OnBackButtonClick()
    {
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_BackButtonClick, true);

        if (!MatchController2.Instance.IsSimulating()
            || MatchController2.Instance.IsMatchOver
            )
        {
            QuitMission();
        }
        else
        {
            DialogService.GetInstance().Show(
                "Game",
                "QuitMissionDisclaimer",
                null,
                null,
                QuitMission,
                null,
                true,
                null,
                TextAnchor.MiddleCenter,
                false,
                DialogService.DialogStyle.Warning,
                null,
                null,
                null,
                null
            );
        }        
    }

    public void OnRightTeamSetupButtonClick()
    {
        OnTeamSetupButtonClick(2);
    }

    /// <summary>
    /// Runs once the intro finishes, or at once when there is no intro. With auto-confirm set, it
    /// confirms the team setup so the match proceeds without the ready button.
    /// </summary>
    void OnIntroDone(bool playIntro)
    {
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_Visible, true);
        
        if (autoConfirmTeamSetup)
        {
            ConfirmTeamSetup();
        }
    }

    public void OnTeamSetupButtonClick()
    {
        OnTeamSetupButtonClick(1);
    }

    public void ApplyGameStartBgm()
    {
        float newBGMParamValue = MatchController2.Instance.GameMode != MatchController2.GameMode2.Tutorial ? gameStartBGMParamValue : tutorialGameStartBGMParamValue;

        if (base.TrySetBgmParameter(newBGMParamValue))
            outroBGMParamValue = newBGMParamValue;   
    }

    /// <summary>
    /// Skipped when the controller has no setup or mission, or runs headless. The step string
    /// records how far the method got. Any NullReferenceException is rethrown with that step in the
    /// message and the original as the inner exception.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (MatchController2.Instance.CurrentSetup == null)
        {
            return;
        }

        var matchConfig = MatchController2.Instance.CurrentSetup.GetMission(false);

        if (matchConfig == null)
        {
            return;
        }

        if(MatchController2.Instance.IsHeadless())
        {
            return;
        }

        string step = "start";
        try
        {

        step = "if 1";
            if (UiVisibility.IsVisible(timerRectTfm, VisibilityMode.Immediate))
            {
                                        step = "if 1 a";
                // Game Time Left
                long time = MatchController2.Instance.CurrentSetup.GetMissionTimeout();
                long showTime = 0;

                                        step = "if 1 b";
                // Sandbox counts up the controller's current time while IsMatchLoaded is false,
                // and otherwise shows 0. Timed modes count down: the timeout minus the current
                // time while not loaded, or the full timeout when loaded. A negative result is
                // clamped to 0.
                if (MatchController2.Instance.GameMode == MatchController2.GameMode2.Sandbox)
                {
                                        step = "if 1 bc";
                    if (!MatchController2.Instance.IsMatchLoaded)
                    {
                                        step = "if 1 bd";
                        showTime = MatchController2.Instance.GetCurrentTime();
                    }
                                        step = "if 1 be";
                }
                else if (time > 0)
                {
                                        step = "if 1 ba";
                    showTime = time;

                    if (!MatchController2.Instance.IsMatchLoaded)
                    {
                                        step = "if 1 bb";
                        showTime -= MatchController2.Instance.GetCurrentTime();
                    }
                                        step = "if 1 bc";
                }

                if (showTime < 0)
                    showTime = 0;

                                        step = "if 1 c";
                // Adding 0.999 s rounds partial seconds up. 61500 ms becomes 62.499 s and shows
                // 01:02, while exactly 0 ms becomes 0.999 s and shows 00:00.
                double seconds = showTime / 1000.0 + 0.999;
                TimeSpan t = TimeSpan.FromSeconds(seconds);

                // The text and sound change only when the displayed minute or second differs from
                // the cached one, so each label is written once per displayed second.
                if (t.Minutes != cachedTimerMinutes || t.Seconds != cachedTimerSeconds)
                {
                    TextUtil.SetText(
                        timerLabel,
                        "{0:D2}:{1:D2}",
                        t.Minutes,
                        t.Seconds
                        );
                    cachedTimerMinutes = t.Minutes;
                    cachedTimerSeconds = t.Seconds;

                    // In timed non-Sandbox matches, each newly displayed second at or under 10000
                    // ms left plays the countdown sound. 10000 ms shows 00:10 and plays, and 00:00
                    // plays too.
                    if (time > 0
                        && MatchController2.Instance.GameMode != MatchController2.GameMode2.Sandbox
                        && showTime <= 10000L
                        )
                        AudioManager.GetInstance().PlaySound("Countdown");
                }

                                        step = "if 1 d";
                if (AnimatorUtil.IsValid(timerAnimator))
                {
                    // Untimed and Sandbox matches send int.MaxValue, so the animator never sees a
                    // small remaining time.
                    timerAnimator.SetInteger(
                        "remainingTime",
                        (time <= 0L || MatchController2.Instance.GameMode ==
                            MatchController2.GameMode2.Sandbox)
                            ? int.MaxValue
                            : (int)showTime);
                }

                                        step = "if 1 e";

            }

                                        step = "if 2";
            // Slot 1 feeds the left score labels and slot 2 the right ones. Each side rewrites
            // both its labels only when its score differs from the cached value.
            switch (matchConfig.Victory)
            {
                case MatchController2.VictoryCondition.Collection:
                case MatchController2.VictoryCondition.Domination:
                case MatchController2.VictoryCondition.Elimination:
                    // left score

                                        step = "if 2 a";
                    int score = MatchController2.Instance.GetSlotScore(1);
                    if (score != cachedLeftScore)
                    {
                        leftPlayerScore.SetText(score.ToString());
                        
                        TextUtil.SetText(
                            arenaLeftPlayerScoreLabel, 
                            score.ToString()
                            );

                        cachedLeftScore = score;
                    }

                    // right score
                                        step = "if 2 b";
                    int score2 = MatchController2.Instance.GetSlotScore(2);
                    if (score2 != cachedRightScore)
                    {
                        rightPlayerScore.SetText(score2.ToString());
                        
                        TextUtil.SetText(
                            arenaRightPlayerScoreLabel, 
                            score2.ToString()
                            );

                        cachedRightScore = score2;                        
                    }

                                        step = "if 2 c";
                    break;

                default:
                    break;

            }            

                                        step = "out";
        }
        catch (NullReferenceException e)
        {
            throw new NullReferenceException(
                string.Format(
                    "GameScreen.Update > step={0}",
                    step),
                e);
        }

    }

    /// <summary>
    /// Running state: resume is disabled and all other playback buttons are clickable. The speed
    /// music parameters are then recomputed.
    /// </summary>
    public void ShowPlayingControls()
    {
        restartButton.SetInteractable(true);
        resumeButton.SetInteractable(false);
        pauseButton.SetInteractable(true);
        slowMotionButton.SetInteractable(true);
        fastForwardButton.SetInteractable(true);                
        shiftBackwardButton.SetInteractable(true);
        for (int i = 0; i < shiftBackwardButtons.Length; i++)
            shiftBackwardButtons[i].SetInteractable(true);

        shiftForwardButton.SetInteractable(true);

        UpdateBGMParam();
    }

    public void ApplyCampaignStartBgm()
    {
        float newBGMParamValue = MatchController2.Instance.GameMode != MatchController2.GameMode2.Campaign ? gameStartBGMParamValue : tutorialGameStartBGMParamValue;

        if (base.TrySetBgmParameter(newBGMParamValue))
            outroBGMParamValue = newBGMParamValue;   
    }

    /// <summary>
    /// Writes the editor music value through SetBgmParameter, leaving outroBGMParamValue untouched
    /// so the editor close callbacks can restore the earlier value.
    /// </summary>
    void SetAIEditorConfiguration()
    {
        float newBGMParamValue = MatchController2.Instance.GameMode != MatchController2.GameMode2.Tutorial ? aiEditorBGMParamValue : tutorialAIEditorBGMParamValue;

        base.SetBgmParameter(newBGMParamValue);
    }

    /// <summary>
    /// Opens team setup for the given slot with the current setup, mode, map and setup mode.
    /// ReplayMatch is passed as both callbacks, so either way out replays the match.
    /// </summary>
    void OnTeamSetupButtonClick(int index = 1)
    {
        TeamSetupScreen config = ServiceLocator.GetInstance().Get<TeamSetupScreen>();

        MarkerLayout d = MatchController2.Instance.GetCurrentMap();

        config.ODLIMPEGHFH(
            MatchController2.Instance.CurrentSetup,
            MatchController2.Instance.GameMode,
            MatchController2.Instance.CurrentSetup.GetMode(),
            index,
            d,
            MatchController2.Instance.ReplayMatch,
            MatchController2.Instance.ReplayMatch,
            true,
            true
            );
    }

    public void UpdateTickButton()
    {
        // Stepping tick by tick needs a selected bot, so the button is clickable only while one is
        // selected.
        tickByTickButton.SetInteractable(
            MatchController2.Instance.SelectedEntity != null);
    }

    public void OnSlowMotionButtonClick()
    {
        MatchController2.Instance.OnFastForward(SharedConfigManager.Instance.GameConfig.SlowMotionSpeed);

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PlaybackButtonClick, true);
    }

    protected override string GetPendingBgmParamName()
    {
        return currentBGMParamName;
    }

    public void OnPlayButtonClick()
    {
        MatchController2.Instance.OnMatchEnd();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PlaybackButtonClick, true);
    }

    /// <summary>
    /// Slow-motion playback state: the slow-motion button is disabled and the rest are clickable.
    /// The speed music parameters are then recomputed.
    /// </summary>
    public void ShowSlowMotionPlaybackControls()
    {
        restartButton.SetInteractable(true);
        resumeButton.SetInteractable(true);
        pauseButton.SetInteractable(true);
        slowMotionButton.SetInteractable(false);
        fastForwardButton.SetInteractable(true);
        shiftBackwardButton.SetInteractable(true);

        for (int i = 0; i < shiftBackwardButtons.Length; i++)
            shiftBackwardButtons[i].SetInteractable(true);

        shiftForwardButton.SetInteractable(true);

        UpdateBGMParam();
    }

    /// <summary>
    /// Close callback for the tutorial AI. It replays the match, then restores the music and
    /// reactivates the game view.
    /// </summary>
    void OnTutorialAIEditorClosed()
    {
        MatchController2.Instance.ReplayMatch();

        RestoreBGMParam();
    }

    public void ShowContent(
        bool playIntro = true, 
        bool autoConfirm = false,
        bool playMusic = true)
    {
        // Read later by OnIntroDone and by the ready-button check below.
        autoConfirmTeamSetup = autoConfirm;

        var currentState = MatchController2.Instance.GameMode;
        var isTutorialState = currentState == MatchController2.GameMode2.Tutorial;

        // This cast is non-null only for multiplayer setups. It is read only in the replay branch
        // further down.
        var config = MatchController2.Instance.CurrentSetup as MultiplayerMatch;
        var matchConfig = MatchController2.Instance.CurrentSetup.GetMission(false);

        // The setup writes its own title and subtitle into these labels.
        MatchController2.Instance.CurrentSetup.VisitSpawns(titleLabel);
        MatchController2.Instance.CurrentSetup.VisitLayout(subTitleLabel);

        UiVisibility.SetVisible(
            timerRectTfm,
            MatchController2.Instance.CurrentSetup.GetMissionTimeout() > 0L 
            || MatchController2.Instance.GameMode == MatchController2.GameMode2.Sandbox,
            false,
            VisibilityMode.Immediate
            );

        bool needsScore = false;

        // Only these three victory conditions keep a score, so any other condition hides the score
        // panel.
        switch (matchConfig.Victory)
        {
            case MatchController2.VictoryCondition.Collection:
            case MatchController2.VictoryCondition.Domination:
            case MatchController2.VictoryCondition.Elimination:
                needsScore = true;
                break;
        }

        UiVisibility.SetVisible(scoreRectTfm, needsScore, false, VisibilityMode.Immediate);

        matchModeIcon.sprite = MatchController2.Instance.GetMatchModeConfig().Icon;

        outro.Hide();

        // The tutorial start event fires only when the intro plays.
        if (isTutorialState && playIntro)
        {
            TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.TutorialMissionStart, true);      
        }

        // LockedFeature12 controls whether the editor button is visible and LPNNPCAIPFB whether it
        // is clickable. When the button is hidden, its clickable state is left as it was.
        bool aiEditorButtonIsShown = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature12);

        aiEditorButton.SetVisible(aiEditorButtonIsShown);

        if(aiEditorButtonIsShown)
        {
            bool aiEditorCanBeEntered = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LPNNPCAIPFB);

            aiEditorButton.SetInteractable(aiEditorCanBeEntered);
        }

        // The match opens in the deployment phase. Playback controls stay hidden until
        // ConfirmTeamSetup.
        UiVisibility.Show(deploymentPhaseGroup, false, VisibilityMode.Immediate);
        UiVisibility.Hide(playbackGroup, false, VisibilityMode.Immediate);
                
        // Auto-confirm hides the ready button, because OnIntroDone confirms the setup itself.
        var isGameStartAllowed = 
            TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature2)
            && !this.autoConfirmTeamSetup
            ;


        // shows only if required
        var canTeamSetup = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.MKIMBLMBLFE);

        // Sandbox uses separate left and right setup buttons. Other modes, apart from replays, use
        // the single button, and replays show no setup button.
        UiVisibility.SetVisible(
            teamSetupButton,
            canTeamSetup
            && MatchController2.Instance.GameMode != MatchController2.GameMode2.MultiplayerMatch_Replay 
            && currentState != MatchController2.GameMode2.Sandbox,
            false,
            VisibilityMode.Immediate);

        UiVisibility.SetVisible(
            leftTeamSetupButton,
            canTeamSetup
            && currentState == MatchController2.GameMode2.Sandbox,
            false,
            VisibilityMode.Immediate);
        
        UiVisibility.SetVisible(
            rightTeamSetupButton,
            canTeamSetup
            && currentState == MatchController2.GameMode2.Sandbox,
            false,
            VisibilityMode.Immediate);

        // shown only if needed/required
        UiVisibility.SetVisible(
            readyButton,
            isGameStartAllowed
            && MatchController2.Instance.GameMode != MatchController2.GameMode2.MultiplayerMatch_Replay 
            && !DaemonMatchWatcher.Instance.IsEnabled(),
            false,
            VisibilityMode.Immediate
            );

        // Ready appears only outside replays and watch only in replays, so at most one of them
        // shows, and neither shows while the daemon watcher runs.
        UiVisibility.SetVisible(
            watchButton,
            isGameStartAllowed
            && MatchController2.Instance.GameMode == MatchController2.GameMode2.MultiplayerMatch_Replay 
            && !DaemonMatchWatcher.Instance.IsEnabled(),
            false,
            VisibilityMode.Immediate
            );
        // player names
        var isMultiplayer = MatchController2.Instance.GameMode ==
            MatchController2.GameMode2.MultiplayerMatch_Replay;

        // Player names are shown only for replays, the only case the isMultiplayer flag covers.
        UiVisibility.SetVisible(playerNamesGroup, isMultiplayer, false, VisibilityMode.Immediate);
        UiVisibility.SetVisible(arenaPlayerNamesGroup, isMultiplayer, false, VisibilityMode.Immediate);
        // reset score values
        var leftTeamColor = MatchResultReporter.Instance.GetPlayerColor(1);
        // Team colors for slots 1 and 2 go on the score labels in every mode, and on the name
        // labels only in replays.
        var rightTeamColor = MatchResultReporter.Instance.GetPlayerColor(2);

        if (isMultiplayer)
        {
            leftPlayerIcon.sprite = MatchResultReporter.Instance.GetPlayerIconSpriteOrDefault(
                config.Team1Icon);
            leftPlayerName.SetColor(leftTeamColor, false);
            
            TextUtil.SetColor(arenaLeftPlayerNameLabel, leftTeamColor, false);

            // Each name label gets two parameters, the team name and that team's score from the
            // setup.
            leftPlayerName.SetParameters(new string[] {
                config.Team1Name,
                config.PlayerOneScore.ToString()
                });

            TextUtil.SetText(
                arenaLeftPlayerNameLabel,
                config.Team1Name);

            rightPlayerIcon.sprite = MatchResultReporter.Instance.GetPlayerIconSpriteOrDefault(
                config.Team2Icon);
            rightPlayerName.SetColor(rightTeamColor, false);

            TextUtil.SetColor(arenaRightPlayerNameLabel, rightTeamColor, false);

            rightPlayerName.SetParameters(new string[] {
                config.Team2Name,
                config.PlayerTwoScore.ToString()
                });

            TextUtil.SetText(
                arenaRightPlayerNameLabel,
                config.Team2Name);
        }

        leftPlayerScore.SetColor(leftTeamColor, false);
        TextUtil.SetColor(arenaLeftPlayerScoreLabel, leftTeamColor, false);

        // Both arena score labels start empty until Update writes a score.
        TextUtil.SetText(
            arenaLeftPlayerScoreLabel, 
            string.Empty
        );

        rightPlayerScore.SetColor(rightTeamColor, false);
        TextUtil.SetColor(arenaRightPlayerScoreLabel, rightTeamColor, false);

        TextUtil.SetText(
            arenaRightPlayerScoreLabel, 
            string.Empty
        );


        // arena info

        for(int i = 0;i < arenaMapNameLabels.Length;i++)
        {
            var mapNameLabel = arenaMapNameLabels[i];
            MatchController2.Instance.CurrentSetup.VisitProps(mapNameLabel);
        }

        // Without music, the method stops here. The music choice, Show, the intro and OnIntroDone
        // are all skipped.
        if (!playMusic)
            return;

        // Tutorial matches use the tutorial track and parameter. Other modes use the base class
        // bgmName and bgmParamName.
        switch (MatchController2.Instance.GameMode)
        {
            case MatchController2.GameMode2.Tutorial:
                currentBGMName = tutorialBGMName;
                currentBGMParamName = tutorialBGMParamName;
                break;

            default:
                currentBGMName = bgmName;
                currentBGMParamName = bgmParamName;
                break;
        }
                
        // set showing as bgm state
        base.SetBgmParameter(showBGMParamValue);

        // The show value becomes the restore value, so an editor close before any phase music
        // returns to it.
        outroBGMParamValue = showBGMParamValue;

        Show();

        if (playIntro)
        {
            var vh = MatchController2.Instance.CurrentSetup;
            // The intro calls OnIntroDone through this lambda when it finishes. Without an intro,
            // OnIntroDone runs straight away.
            intro.ShowTeamsIntroHidden(
                vh,
                () => {
                    OnIntroDone(playIntro);
                });
        }
        else
        {
            OnIntroDone(playIntro);
        }
    }

    /// <summary>
    /// Shared by every AI editor close path. It reapplies the last accepted music value and
    /// reactivates the game view.
    /// </summary>
    void RestoreBGMParam()
    {
        base.TrySetBgmParameter(outroBGMParamValue);

        MatchController2.Instance.SetGameViewActive(true);
    }

    public void OnPauseButtonClick()
    {
        MatchController2.Instance.OnMatchReset();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PlaybackButtonClick, true);
    }

    public void FitAIDebuggersToViewport()
    {
        for (int i = 0; i < aiDebuggers.Length; i++)
        {
            var aiDebugger = aiDebuggers[i];
            aiDebugger.FitAIToViewport();
        }
    }

    protected override string GetBgmParamName()
    {
        return currentBGMParamName;
    }

    /// <summary>
    /// Restarts the current match, raises the playback tutorial event, and returns every speed
    /// audio parameter to rest.
    /// </summary>
    public void OnRestartButtonClick()
    {
        MatchController2.Instance.StartCurrentMatch();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PlaybackButtonClick, true);

        ResetBGMParams();
    }

    public void ShowShiftForward()
    {
        bool shiftButtonsVisible = true;
        shiftForwardButton.SetVisible(shiftButtonsVisible);
    }

    /// <summary>
    /// Retry callback for the invalid-team dialog. It reopens team setup for slot 1.
    /// </summary>
    void OnSelectTeamAfterBotClassCheckRestart()
    {
        OnTeamSetupButtonClick(1);
    }

    /// <summary>
    /// Forwards to ShowContent with the same three flags.
    /// </summary>
    public void Show(bool playIntro, bool autoConfirm, bool playMusic)
    {
        ShowContent(playIntro, autoConfirm, playMusic);
    }

    /// <summary>
    /// Short aliases. ShowRunningControls and ShowEndControls both show the running state.
    /// RefreshSelectionPanel and RefreshView both update the tick button, and ApplyChanges refits
    /// the AI viewers.
    /// </summary>
    public void ShowSpeedControls() { ShowSlowMotionPlaybackControls(); }

    public void ShowRunningControls() { ShowPlayingControls(); }

    public void ShowEndControls() { ShowPlayingControls(); }

    public void ShowOverlay() { ShowShiftForward(); }

    public void RefreshSelectionPanel() { UpdateTickButton(); }

    public void RefreshView() { UpdateTickButton(); }

    public void ApplyChanges() { FitAIDebuggersToViewport(); }
}
