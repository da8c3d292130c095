/*
 * Runs scripted tutorial missions by turning game and editor events into configured steps, and
 * answers which actions, conditions, targets, bot models and features the current tutorial allows.
 * Screens report events through the On* handlers, TriggerEvent or TriggerStartEvent. Each of these
 * refreshes the cached MissionTutorialConfig through IsTutorialActive or IsTutorialMode, handles a
 * few special events, then shows the first StepBehaviour whose start event and step prerequisites
 * match. ShowStepWithConfig clears the previous highlight and, after an optional real-time delay,
 * ShowStep records the step, runs its callbacks, changes scene elements resolved by
 * GetSceneElement, places the UI or world highlighter with its message and animations, and may
 * schedule the step's next event. The shared state is the cached config, currentStepName,
 * completedStepNames and the highlighter, which ClearHighlights resets; TutorialMissionStart
 * resets the step history.
 */
using System;
using System.Collections.Generic;
using Gladiabots;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// One scene component that reaches its collaborators through MatchController2.Instance,
/// ServiceLocator and the serialized references below, and is reached by others through the static
/// Instance.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    #region Constants

    public const float DefaultAngle = 0f;
    public const float HalfTurnAngle = 180f;

    #endregion

    #region Members - Private - Serialized Fields

    /// <summary>
    /// Sound name passed to AudioManager when a shown step placed a UI or world highlight; steps
    /// without either highlight play no sound.
    /// </summary>
    [SerializeField]
    private string highlightSFXName;

    #endregion

    #region Members - Private

    /// <summary>
    /// Entities currently carrying the tutorial marker. HighlightEntities stores the caller's list
    /// reference here rather than copying it, and ClearHighlights walks that same list object to
    /// unmark, so whatever it holds at that moment decides what gets unmarked.
    /// </summary>
    private List<Entity> highlightedEntities;
    /// <summary>
    /// Scratch list refilled by FindEntities in ExecuteCallback and then handed to
    /// HighlightEntities, so it usually ends up as the highlightedEntities list as well.
    /// </summary>
    private List<Entity> callbackEntities;

    /// <summary>
    /// While a highlight is shown, exactly one of uiHighlighterSync and worldHighlighterSync is
    /// enabled; HighlightUiElement and HighlightWorldElement each enable their own and disable the
    /// other, and ClearHighlights disables both and drops their targets.
    /// </summary>
    [Header("Highlighter")]
    [SerializeField]
    private RectPanelBase           uiHighlighterSync;
    [SerializeField]
    private TransformPanelBase      worldHighlighterSync;
    [SerializeField]
    private ActivatableBehaviour    highlighterMessageGroup;
    [SerializeField]
    private Animator                highlighterMessageAnimator;
    [SerializeField]
    private TextLabel               highlighterLabel;
    [SerializeField]
    private Image                   highlighterImage;

    [SerializeField]
    private ActivatableBehaviour    highlighterContent;

    /// <summary>
    /// Shown per step through BlockOuterInteractions and BlockInnerInteractions; showing either
    /// blocker also switches InputBlocker input off until ClearHighlights turns it back on.
    /// </summary>
    [SerializeField]
    private RectTransform       highlighterOuterInteractionBlocker;
    [SerializeField]
    private RectTransform       highlighterInnerInteractionBlocker;
    [SerializeField]
    private RectTransform       highlighterClickAnim;
    /// <summary>
    /// Its start and end anchors are set only when a step supplies both; otherwise it keeps the
    /// anchors of an earlier step.
    /// </summary>
    [SerializeField]
    private HighlighterDragAnim highlighterDragAnim;
    /// <summary>
    /// Visibility follows each step's DisplayNextButton; a click is expected to reach
    /// OnNextButtonClick.
    /// </summary>
    [SerializeField]
    private ActionButton        highlighterNextButton;
    [SerializeField]
    private RectTransform       highlighterBorders;

    /// <summary>
    /// These three animations are toggled directly by ShowStep from each step's flags.
    /// ClearHighlights does not touch them, so one stays visible until a later shown step turns it
    /// off.
    /// </summary>
    [SerializeField]
    private RectTransform       onePointDragAnim;
    [SerializeField]
    private RectTransform       dragScreenAnim;
    [SerializeField]
    private RectTransform       zoomAnim;

    /// <summary>
    /// Event fired by OnNextButtonClick, set from the step's NextButtonEvent each time the
    /// highlighter message is shown; None makes the button only clear highlights.
    /// </summary>
    private TutorialEvent       currentNextButtonEvent;

    /// <summary>
    /// Cached config of the running tutorial mission, refreshed as a side effect of every
    /// IsTutorialActive or IsTutorialMode call; members that read it without calling either rely on
    /// an earlier call having filled it.
    /// </summary>
    private MissionTutorialConfig   currentMissionTutorial;
    /// <summary>
    /// Reported with each step in the analytics event and in the context text of rethrown
    /// exceptions.
    /// </summary>
    private int                     currentMissionTutorialID;
    /// <summary>
    /// Name of the step most recently shown. It changes only when ShowStep actually runs, so during
    /// a step's start delay the previous step's name is still current; TutorialMissionStart sets it
    /// back to null.
    /// </summary>
    private string                  currentStepName;
    /// <summary>
    /// Names of every step that has been shown, whether or not the player finished it; it is null
    /// until the first TutorialMissionStart, and HasCompletedStep treats null as having no entries.
    /// </summary>
    private List<string>            completedStepNames;

    /// <summary>
    /// Pending delayed calls: the delayed ShowStep of a step with a StartDelay, and the delayed
    /// NextButtonEvent of the shown step. ShowStepWithConfig stops both before showing anything
    /// new, so a replaced step cannot fire late.
    /// </summary>
    private Coroutine   stepStartDelayCoroutine;
    private Coroutine   nextButtonDelayCoroutine;

    #region Game Screen Elements

    [Header("Game Screen")]
    [SerializeField]
    private RectTransform           gameScreenAIEditorButton;
    /// <summary>
    /// Searched in array order by GetActiveAiDebuggerButton, which returns the first visible one;
    /// the stretch icons array below is searched the same way.
    /// </summary>
    [SerializeField]
    private RectTransform[]         gameScreenAIDebuggers;
    [SerializeField]
    private RectTransform[]         gameScreenAIDebuggerStretchIcons;
    [SerializeField]
    private RectTransform           gameScreenReadyButton;
    [SerializeField]
    private RectTransform           gameScreenTeamSetupButton;
    [SerializeField]
    private RectTransform           gameScreenPlaybackUI;
    [SerializeField]
    private RectTransform           gameScreenFastForwardButton;
    [SerializeField]
    private RectTransform           gameScreenRestartButton;
    [SerializeField]
    private RectTransform           gameScreenRewindButton;
    [SerializeField]
    private RectTransform           gameScreenPlayButton;
    [SerializeField]
    private RectTransform           gameScreenPauseButton;
    [SerializeField]
    private RectTransform           gameScreenSlowMotionButton;
    [SerializeField]
    private RectTransform           gameScreenTimer;

    /// <summary>
    /// Placed at the active AI debugger's root node by the ShowAiDebuggerCounter callback and
    /// hidden again by ClearHighlights.
    /// </summary>
    [SerializeField]
    private RectTransform           aiDebuggerCounterClockwiseAnim;

    #endregion

    #region AI Editor Screen Elements

    [Header("AI Editor Screen")]
    [SerializeField]
    private AIViewer            aiEditorAIViewer;

    [SerializeField]
    private RectTransform           aiEditorBackButton;
    [SerializeField]
    private RectTransform           aiEditorSelectTargetButton;
    [SerializeField]
    private RectTransform           aiEditorFavoriteTargetButtons;
    [SerializeField]
    private RectTransform           aiEditorNewTargetButton;
    [SerializeField]
    private RectTransform           aiEditorActionNodeSelectButton;
    [SerializeField]
    private RectTransform           aiEditorConditionNodeSelectButton;
    [SerializeField]
    private RectTransform           aiEditorConnectorNodeSelectButton;
    [SerializeField]
    private RectTransform           aiEditorSubAINodeSelectButton;
    /// <summary>
    /// FormerlySerializedAs keeps references that were saved under the old field name, so renaming
    /// these fields does not lose their scene assignments.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("aiEditorTargetTypeGroup")]
    private RectTransform           aiEditorTargetGroup;
    [SerializeField]
    private RectTransform           aiEditorTargetTypeSelectButton;
    [SerializeField]
    [FormerlySerializedAs("aiEditorTargetFiltersGroup")]
    private RectTransform           aiEditorTargetFiltersSelectButton;
    [SerializeField]
    private RectTransform           aiEditorActionSelectButton;
    [FormerlySerializedAs("aiEditorTargetSelectorGroup")]
    [SerializeField]
    private RectTransform           aiEditorActionSelectorSelectButton;
    [SerializeField]
    private RectTransform           aiEditorConditionSelectButton;
    [SerializeField]
    private RectTransform           aiEditorEditNodeButton;
    [SerializeField]
    private RectTransform           aiEditorParentAIButton;
    [SerializeField]
    private RectTransform           aiEditorAIListButton;
    [SerializeField]
    private RectTransform           aiEditorFitToScreenButton;
    [SerializeField]
    private RectTransform           aiEditorUndoButton;
    /// <summary>
    /// Shared placeholder anchor. GetSceneElement moves it to an offset from the AI editor's root
    /// node for AiEditorTmpBelow and AiEditorTmpBelowLeft, so only the most recent of those
    /// requests is reflected in its position.
    /// </summary>
    [SerializeField]
    private RectTransform           aiEditorTmpRectTfm;
    /// <summary>
    /// Placed at the AI editor graph's root node by ShowAiEditorCounterCallback and hidden again by
    /// ClearHighlights.
    /// </summary>
    [SerializeField]
    private RectTransform           aiEditorCounterClockwiseAnim;
    [SerializeField]
    private RectTransform           aiEditorPositionFilterSectionTab;
    [SerializeField]
    private RectTransform           aiEditorNodeEditorApplyButton;

    #endregion

    #region Team Setup Screen Elements

    [Header("Team Setup Screen")]
    [SerializeField]
    private ActionButton teamSetupBotClassSelectButton;
    [SerializeField]
    private ActionButton teamSetupItemSelectButton;
    [SerializeField]
    private ActionButton teamSetupAISelectButton;

    #endregion

    /// <summary>
    /// Scratch list reused by the Get*Entity helpers and the GameScreenBotElement lookup; each
    /// lookup refills it, so a result must be read before the next lookup.
    /// </summary>
    private List<Entity> entities;

    #endregion

    #region Members - Public

    /// <summary>
    /// Identifies what a step shows, hides, enables, disables, highlights or uses as a drag anchor;
    /// GetSceneElement maps each id to a Transform. The values are grouped by hundreds: 1 for the
    /// shared panel, 100s for the game screen, 200s for the AI editor and 300s for team setup.
    /// Unity stores enum fields by integer value, so renumbering would change what existing step
    /// data refers to.
    /// </summary>
    public enum SceneElementId
    {
        /// <summary>
        /// GetSceneElement has no case for None2, so it resolves to null, which is how a step
        /// leaves a highlight, drag anchor or element slot empty.
        /// </summary>
        None2                               = 0,
        SharedHighlighterPanel              = 1,

        // game screen
        MainPanel                           = 100,
        GameScreenAiEditorButton            = 101,
        GameScreenAiDebugger                = 102,
        GameScreenPlaybackUi                = 103,
        GameScreenReadyButton               = 104,
        GameScreenTimer                     = 105,
        GameScreenBotElement                = 106,
        GameScreenAiDebuggerStretch         = 107,
        GameScreenFastForwardButton         = 108,
        GameScreenRestartButton             = 109,
        GameScreenRewindButton              = 110,
        GameScreenPlayButton                = 111,
        GameScreenSlowMotionButton          = 112,
        GameScreenTeamSetupButton           = 113,
        GameScreenPauseButton               = 114,

        // ai editor screen
        AiEditorPanel                       = 200,
        AiEditorViewer                      = 201,
        AiEditorActionNode                  = 202,
        AiEditorActionElement               = 203,
        AiEditorConditionNode               = 204,
        AiEditorTargetElement               = 205,
        AiEditorBackButton                  = 206,
        AiEditorTmpBelow                    = 207,
        AiEditorFavoriteTargets             = 208,
        AiEditorTargetGroup                 = 209,
        AiEditorActionSelectorButton        = 210,
        AiEditorTargetFiltersButton         = 211,
        AiEditorSelectTargetButton          = 212,
        AiEditorConditionElement            = 213,
        AiEditorEditNodeButton              = 214,
        AiEditorNewTargetButton             = 215,
        AiEditorSubAiButton                 = 216,
        AiEditorParentAiButton              = 217,
        AiEditorAiListButton                = 218,
        AiEditorFitToScreenButton           = 219,
        AiEditorLinkDeleteButton            = 220,
        AiEditorTmpBelowLeft                = 221,
        AiEditorUndoButton                  = 222,
        AiEditorPositionFilterTab           = 223,
        AiEditorActionSelectButton          = 224,
        AiEditorConditionSelectButton       = 225,
        AiEditorTargetTypeSelectButton      = 226,
        AiEditorActionNodeSelectButton      = 227,
        AiEditorConditionNodeSelectButton   = 228,
        AiEditorConnectorNodeSelectButton   = 229,
        AiEditorSubAiNodeSelectButton       = 230,
        AiEditorNodeEditorApplyButton       = 231,

        // team setup screen
        PlayerSidePanel                     = 300,
        TeamSetupBotClassButton             = 301,
        TeamSetupItemButton                 = 302,
        TeamSetupAiButton                   = 303,
    }

    /// <summary>
    /// Actions a step runs through ExecuteCallback before its elements and highlight are applied.
    /// Value 19 is not used.
    /// </summary>
    public enum CallbackType
    {
        /// <summary>
        /// None3 has no case in ExecuteCallback, so listing it does nothing.
        /// </summary>
        None3                           = 0,
        EnableStepEntities              = 1,
        EnableSecondaryEntities         = 2,
        EnableBotEntities               = 3,
        EnableTeamEntities              = 4,
        ReloadAiEditorState             = 5,
        ShowMissionScreen               = 6,
        ShowMainMenu                    = 7,
        RefreshScreen                   = 8,
        ClearHighlightsCallback         = 9,
        ShowGameOverlay                 = 10,
        HideGameOverlay                 = 11,
        ShowBotControls                 = 12,
        StartMissionCallback            = 13,
        StopAiEditorCallback            = 14,
        EnablePlayerBotSelection        = 15,
        ZoomOutCamera                   = 16,
        ApplyAiEditorChanges            = 17,
        ShowAiDebuggerCounter           = 18,
        ShowAiEditorCounterCallback     = 20,
        EnableLongRangeEntities         = 21,
        EnableItemEntities              = 22,
        EnableSkinEntities              = 23,
        SetBotSelectionState            = 24,
    }

    /// <summary>
    /// Events that start steps, either as a step's StartEvent, in its StartEvents list or as a
    /// NextButtonEvent. A few are also handled specially: the PreHide and back-button events clear
    /// highlights, NextTutorialStep advances by array order, and TutorialMissionStart resets the
    /// step history.
    /// </summary>
    public enum TutorialEvent
    {
        /// <summary>
        /// OnNextButtonClick ignores None, while TriggerStartEvent treats it as a request to clear
        /// highlights.
        /// </summary>
        None                                    = 0,

        TutorialMissionStart                    = 1,
        GameScreen_Visible                      = 2,
        GameScreen_PlaybackUIHelpPassed         = 3,
        GameScreen_PlaybackButtonClick          = 4,
        GameScreen_ReadyButtonClick             = 5,
        GameScreen_RetryButtonClick             = 6,
        GameScreen_PreHide                      = 7,

        GameScreen_BotCatchResource             = 8,
        GameScreen_BotHasNoValidAction          = 9,
        GameScreen_PlayerBotSelection           = 10,

        GameScreen_CamDragEnd                   = 11,
        GameScreen_CamZoomEnd                   = 12,

        GameScreen_AllyBotDeath                 = 13,
        GameScreen_EnemyBotDeath                = 14,

        AIEditorScreen_Show                     = 15,
        AIEditorScreen_LinkNode                 = 16,
        AIEditorScreen_PreHide                  = 17,
        AIEditorScreen_NodeTypeListPanelShow    = 18,

        /// <summary>
        /// Shows the step that follows the current one in StepBehaviours, ignoring that step's
        /// start events and prerequisites.
        /// </summary>
        NextTutorialStep                        = 19,

        GameScreen_Victory                      = 20,
        GameScreen_Defeat                       = 21,

        AIEditorScreen_CreateNode               = 22,
        AIEditorScreen_SelectNode               = 23,
        AIEditorScreen_EditNode                 = 24,
        AIEditorScreen_TargetFiltersButtonClick = 25,
        AIEditorScreen_SelectTargetButtonClick  = 26,
        AIEditorScreen_CamDragEnd               = 27,
        AIEditorScreen_CamZoomEnd               = 28,

        GameScreen_AIDebuggerStretchEnd         = 29,
        GameScreen_AIDebuggerDragEnd            = 30,
        GameScreen_AIDebuggerZoomEnd            = 31,

        AIEditorScreen_EditTargetButtonShow     = 32,
        AIEditorScreen_NewTargetButtonClick     = 33,
        AIEditorScreen_TargetEditorShow         = 34,
        AIEditorScreen_NewTargetButtonShow      = 35,
        AIEditorScreen_SubAIButtonShow          = 36,
        AIEditorScreen_ParentAIButtonShow       = 37,
        AIEditorScreen_AIListButtonClick        = 38,
        AIEditorScreen_FitToScreenButtonClick   = 39,
        AIEditorScreen_LinkDeleteButtonClick    = 40,
        AIEditorScreen_NewNodeCreated           = 41,

        GameScreen_BotTryCatchWhileCarryingResource             = 42,
        TeamSetupScreen_Show                    = 43,
        AIEditorScreen_NodeEditorPanelHide      = 44,
        GameScreen_BackButtonClick              = 45,
        GameScreen_BotHit                       = 46,

        TeamSetupScreen_BotSelection            = 47,
        TeamSetupScreen_BotClassSelectButtonClick = 48,
        TeamSetupScreen_ItemSelectButtonClick   = 49,
        TeamSetupScreen_AISelectButtonClick     = 50,

        AIEditorScreen_HideAIList               = 51,
        AIEditorScreen_FilterSectionTabClick    = 52,
        AIEditorScreen_ActionSelected           = 53,
        AIEditorScreen_ConditionSelected        = 54,
        AIEditorScreen_ActionSelectorSelected   = 55,
        AIEditorScreen_TargetTypeSelected       = 56,
        AIEditorScreen_TargetFiltersChanged     = 57,
        AIEditorScreen_ActionButtonClick        = 58,
        AIEditorScreen_ActionSelectorButtonClick      = 59,
        AIEditorScreen_ConditionButtonClick     = 60,
        AIEditorScreen_TargetTypeButtonClick    = 61,
        AIEditorScreen_ActionNodeSelected       = 62,
        AIEditorScreen_ConditionNodeSelected    = 63,
        AIEditorScreen_ConnectorNodeSelected     = 64,
        AIEditorScreen_SubAINodeSelected        = 65,
        AIEditorScreen_NodeEditorApplyButtonClick = 66,
        AIEditorScreen_ResourceButtonClick      = 67,
        AIEditorScreen_Dismiss                  = 68,

        /// <summary>
        /// Domination base events use a separate block starting at 100, leaving room between 68 and
        /// 100.
        /// </summary>
        GameScreen_DominationBaseCaptureStarted = 100,
        GameScreen_DominationBaseCaptured       = 101,
        GameScreen_DominationBaseScored         = 102,
    }

    /// <summary>
    /// Features a tutorial can lock either until a named step has been shown, through
    /// LockedFeatureConfigs, or while a particular step is current, through a step's
    /// LockedFeatures.
    /// </summary>
    public enum LockedFeature
    {
        None4           = 0,
        LockedFeature1  = 1,
        LockedFeature2  = 2,
        LockedFeature3  = 3,
        LockedFeature4  = 4,
        LockedFeature5  = 5,
        LockedFeature6  = 6,
        LockedFeature7  = 7,
        LockedFeature8  = 8,
        LockedFeature9  = 9,
        LockedFeature10 = 10,
        LockedFeature11 = 11,
        LockedFeature12 = 12,
        LockedFeature13 = 13,
        LockedFeature14 = 14,
        LockedFeature15 = 15,
        LockedFeature16 = 16,
        LockedFeature17 = 17,
        LockedFeature18 = 18,
        LockedFeature19 = 19,
        LockedFeature20 = 20,
        LockedFeature21 = 21,
        LockedFeature22 = 22,
        LockedFeature23 = 23,
        LockedFeature24 = 24,
        LockedFeature25 = 25,
        LockedFeature26 = 26,
        LockedFeature27 = 27,
        LockedFeature28 = 28,
        LockedFeature29 = 29,
        LockedFeature30 = 30,
        LockedFeature31 = 31,
        LockedFeature32 = 32,
        LockedFeature33 = 33,
        LockedFeature34 = 34,
        LockedFeature35 = 35,
        LockedFeature36 = 36,
        LockedFeature37 = 37,
        LockedFeature38 = 38,
        LockedFeature39 = 39,
        LockedFeature40 = 40,
        LockedFeature41 = 41,
        LockedFeature42 = 42,
        LockedFeature43 = 43,
        LockedFeature44 = 44,
        LockedFeature45 = 45,
        LockedFeature46 = 46,
        LockedFeature47 = 47,
        LockedFeature48 = 48,
        LockedFeature49 = 49,
        LockedFeature50 = 50,
        LockedFeature51 = 51,
        LockedFeature52 = 52,
        LockedFeature53 = 53,
        LockedFeature54 = 54,
        LockedFeature55 = 55,
        LockedFeature56 = 56,
        LockedFeature57 = 57,
        LockedFeature58 = 58,
        LockedFeature59 = 59,
        LockedFeature60 = 60,
        LockedFeature61 = 61,
        LockedFeature62 = 62,
        LockedFeature63 = 63,
        LockedFeature64 = 64,
        LockedFeature65 = 65,
        LockedFeature66 = 66,
        LockedFeature67 = 67,
        LockedFeature68 = 68,
        LockedFeature69 = 69,
        LockedFeature70 = 70,
        LockedFeature71 = 71,
        LockedFeature72 = 72,
        LockedFeature73 = 73,
        LockedFeature74 = 74,
        AIDebugger = 75,
        AIDebuggerLeftSide = 76,
        AIDebuggerRightSide = 77,
        AIEditor = 78,
        AIManagement = 79,
        AISelection = 80,
        ActionNodes = 81,
        AutoOpenSelectors = 82,
        BotAISelection = 83,
        BotClassSelection = 84,
        BotSkinSelection = 85,
        ConditionNodes = 86,
        ConnectorNodes = 87,
        DominantClassWarning = 88,
        FilterSections = 89,
        GridSnapping = 90,
        MissionOutro = 91,
        MistakeWarnings = 92,
        NodeEditor = 93,
        PlayerCounters = 94,
        Respawn = 95,
        Skins = 96,
        SubAINodes = 97,
        TargetFilters = 98,
        TeamSetups = 99,
        UnitDeselection = 100,
        DLKBKMOEAAA = 101,
        DNJBBGGAPMK = 102,
        EBLPNFPOFDL = 103,
        EIHAIFNNHPE = 104,
        FFGOGLBBGHF = 105,
        GEDOGKODALB = 106,
        GMIMCKLLGDB = 107,
        HPHOHCHNLNI = 108,
        INGHLIEHCNH = 109,
        IOBEGNJECCM = 110,
        KHMIIJGGGCG = 111,
        LNJKCLBFNPB = 112,
        /// <summary>
        /// This member is an alias of AIEditor with the value 78, so both names compare equal and
        /// 113 has no member of its own.
        /// </summary>
        LPNNPCAIPFB = AIEditor,
        MKIMBLMBLFE = 114,
        NAHOMICIGJJ = 115,
        NHPLJPFNFEP = 116,
        OLNNENBKKIP = 117,
        PNMFCFJMKHC = 118,
    }

    #endregion

    /// <summary>
    /// Points at the most recently constructed TutorialManager, because the constructor assigns it.
    /// </summary>
    public static TutorialManager Instance { get; private set; }

    public TutorialManager()
    {
        Instance = this;
    }

    #region MonoBehaviour Implementation

    /// <summary>
    /// Starts with both highlighters disabled, the message hidden, the counter animations hidden
    /// and input enabled.
    /// </summary>
    void Start()
    {
        ClearHighlights();
    }

    #endregion

    #region Tutorial State

    /// <summary>
    /// Returns true only in the Tutorial game mode when the current mission is a TutorialMission
    /// with a non-null TutorialConfig. As a side effect it stores that config in
    /// currentMissionTutorial, or null when the mission is not a TutorialMission; every lock check
    /// and TriggerEvent depend on this refresh.
    /// </summary>
    public bool IsTutorialActive()
    {
        if (MatchController2.Instance.GameMode != MatchController2.GameMode2.Tutorial)
            return false;

        Mission mission = MatchController2.Instance.GetCurrentMission();
        TutorialMission tutorialMission = mission as TutorialMission;
        if (tutorialMission == null)
        {
            currentMissionTutorial = null;
            return false;
        }

        currentMissionTutorial = tutorialMission.TutorialConfig;
        return currentMissionTutorial != null;
    }

    /// <summary>
    /// Runs the same checks and cache refresh as IsTutorialActive; TriggerStartEvent uses this one
    /// as its gate.
    /// </summary>
    public bool IsTutorialMode()
    {
        if (MatchController2.Instance.GameMode != MatchController2.GameMode2.Tutorial)
            return false;

        Mission mission = MatchController2.Instance.GetCurrentMission();
        TutorialMission tutorialMission = mission as TutorialMission;
        if (tutorialMission == null)
        {
            currentMissionTutorial = null;
            return false;
        }

        currentMissionTutorial = tutorialMission.TutorialConfig;
        return currentMissionTutorial != null;
    }

    /// <summary>
    /// Returns null outside a tutorial; otherwise the freshly cached config.
    /// </summary>
    public MissionTutorialConfig GetCurrentConfig()
    {
        if (!IsTutorialActive())
            return null;

        return currentMissionTutorial;
    }

    /// <summary>
    /// Acts on the cached config as it is, without refreshing it first, so it needs an earlier
    /// IsTutorialActive or IsTutorialMode call to have found a config.
    /// </summary>
    public void ApplyConfigFix()
    {
        currentMissionTutorial.FixConfig();
    }

    /// <summary>
    /// The ContextMenu attribute lists this as "Fix" in the component's Inspector menu; like
    /// ApplyConfigFix it uses the cached config without refreshing it.
    /// </summary>
    [ContextMenu("Fix")]
    public void FixConfig()
    {
        currentMissionTutorial.FixConfig();
    }

    /// <summary>
    /// A null history, before any TutorialMissionStart, counts as nothing completed.
    /// </summary>
    private bool HasCompletedStep(string stepName)
    {
        if (completedStepNames == null)
            return false;

        return completedStepNames.Contains(stepName);
    }

    #endregion

    #region Events

    /// <summary>
    /// The gesture-end handlers below only forward their event to TriggerEvent with logging on; any
    /// step waiting for that event starts there.
    /// </summary>
    public void OnGameCamDragEnd()
    {
        TriggerEvent(TutorialEvent.GameScreen_CamDragEnd, true);
    }

    public void OnGameCamZoomEnd()
    {
        TriggerEvent(TutorialEvent.GameScreen_CamZoomEnd, true);
    }

    public void OnAiEditorCamDragEnd()
    {
        TriggerEvent(TutorialEvent.AIEditorScreen_CamDragEnd, true);
    }

    public void OnAiEditorCamZoomEnd()
    {
        TriggerEvent(TutorialEvent.AIEditorScreen_CamZoomEnd, true);
    }

    public void OnAiDebuggerStretchEnd()
    {
        TriggerEvent(TutorialEvent.GameScreen_AIDebuggerStretchEnd, true);
    }

    public void OnAiDebuggerDragEnd()
    {
        TriggerEvent(TutorialEvent.GameScreen_AIDebuggerDragEnd, true);
    }

    public void OnAiDebuggerZoomEnd()
    {
        TriggerEvent(TutorialEvent.GameScreen_AIDebuggerZoomEnd, true);
    }

    /// <summary>
    /// Goes through TriggerStartEvent with logging off, unlike the handlers above.
    /// </summary>
    public void OnHideAiList()
    {
        TriggerStartEvent(TutorialEvent.AIEditorScreen_HideAIList, false);
    }

    /// <summary>
    /// Clears the highlight first so the step started by the stored event begins from a clean
    /// highlighter. The stored event is not reset here, so it stays set until the next message is
    /// shown.
    /// </summary>
    public void OnNextButtonClick()
    {
        ClearHighlights();

        if (currentNextButtonEvent != TutorialEvent.None)
        {
            TriggerEvent(currentNextButtonEvent, true);
        }
    }

    /// <summary>
    /// Gate, special handling, then step selection. Outside an active tutorial it does nothing,
    /// which also keeps the cached config from being read while null.
    /// </summary>
    public void TriggerEvent(TutorialEvent tutorialEvent, bool debugLog = true)
    {
        if (!IsTutorialActive())
            return;

        if (debugLog)
        {
            Debug.LogFormat("[Tutorial] Event: {0}", tutorialEvent.ToString());
        }

        // Clearing for these events does not end processing; a step listing the same event as a
        // start event is still shown by the scan below.
        if (tutorialEvent == TutorialEvent.AIEditorScreen_PreHide || tutorialEvent == TutorialEvent.GameScreen_PreHide || tutorialEvent == TutorialEvent.GameScreen_BackButtonClick)
        {
            ClearHighlights();
        }
        else if (tutorialEvent == TutorialEvent.NextTutorialStep)
        {
            // Advances by position: if the current step is entry 2 of StepBehaviours, entry 3 is
            // shown and the method returns without checking entry 3's start events or
            // prerequisites. With no current step, or when the current step is the last entry,
            // nothing is advanced and the normal scan runs instead.
            if (StringUtil.IsNullOrEmpty(currentStepName) == false)
            {
                // The bound stops one short because entry i + 1 is read; the last entry therefore
                // has no successor.
                for (int i = 0; i < currentMissionTutorial.StepBehaviours.Length - 1; i++)
                {
                    MissionTutorialConfig.StepBehaviour currentStepBehaviour = currentMissionTutorial.StepBehaviours[i];
                    if (currentStepBehaviour.Name == currentStepName)
                    {
                        ShowStepWithConfig(currentMissionTutorial.StepBehaviours[i + 1]);
                        return;
                    }
                }
            }
        }
        else if (tutorialEvent == TutorialEvent.TutorialMissionStart)
        {
            // Starts a fresh run: no completed steps, no current step and no highlight, so
            // prerequisites and single-use steps are judged from scratch.
            ListUtility.Reset(ref completedStepNames, null);
            currentStepName = null;
            ClearHighlights();
            MatchController2.Instance.RestoreDefaultContainerSize();
        }

        // Picks the first entry in array order that passes every test, so when two steps share a
        // start event, their order in the config decides which is shown. Example: step A needs
        // step X and step B does not; before X has been shown the event shows B, afterwards it
        // shows A.
        for (int i = 0; i < currentMissionTutorial.StepBehaviours.Length; i++)
        {
            MissionTutorialConfig.StepBehaviour stepBehaviour = currentMissionTutorial.StepBehaviours[i];

            if (stepBehaviour.StartEvent != tutorialEvent && CollectionUtil.Contains(stepBehaviour.StartEvents, tutorialEvent) == false)
                continue;

            // A step with a RequiredPreviousStepName waits until that step has been shown.
            if (StringUtil.IsNullOrEmpty(stepBehaviour.RequiredPreviousStepName) == false && HasCompletedStep(stepBehaviour.RequiredPreviousStepName) == false)
                continue;

            // A step with a ForbiddenPreviousStepName is skipped for good once that step has been
            // shown.
            if (StringUtil.IsNullOrEmpty(stepBehaviour.ForbiddenPreviousStepName) == false && HasCompletedStep(stepBehaviour.ForbiddenPreviousStepName))
                continue;

            // Single-use steps are skipped once shown; repeatable ones can be shown again, but
            // never while they are the current step.
            if (!stepBehaviour.CanBeExecutedSeveralTimes && HasCompletedStep(stepBehaviour.Name))
                continue;

            // Skipping the current step keeps a re-fired start event from restarting the step
            // already on screen.
            if (stepBehaviour.Name == currentStepName)
                continue;

            // Only one step is started per event.
            ShowStepWithConfig(stepBehaviour);
            break;
        }
    }

    /// <summary>
    /// Follows the same structure as TriggerEvent, but gates on IsTutorialMode and handles a
    /// different set of special events. NewNodeCreated and None clear highlights, and
    /// TeamSetupScreen_Show advances to the next step by array order. Mission start here calls
    /// ApplyDefaultContainerSize rather than RestoreDefaultContainerSize.
    /// </summary>
    public void TriggerStartEvent(TutorialEvent tutorialEvent, bool debugLog = true)
    {
        if (!IsTutorialMode())
            return;

        if (debugLog)
        {
            Debug.LogFormat("[Tutorial] Event: {0}", tutorialEvent.ToString());
        }

        // As in TriggerEvent, clearing does not stop the scan below from starting a step for this
        // event.
        if (tutorialEvent == TutorialEvent.AIEditorScreen_NewNodeCreated || tutorialEvent == TutorialEvent.None)
        {
            ClearHighlights();
        }
        else if (tutorialEvent == TutorialEvent.TeamSetupScreen_Show)
        {
            // Same positional advance as the NextTutorialStep branch of TriggerEvent: the entry
            // after the current step is shown without its own checks, and the last entry has no
            // successor.
            if (StringUtil.IsNullOrEmpty(currentStepName) == false)
            {
                for (int i = 0; i < currentMissionTutorial.StepBehaviours.Length - 1; i++)
                {
                    MissionTutorialConfig.StepBehaviour currentStepBehaviour = currentMissionTutorial.StepBehaviours[i];
                    if (currentStepBehaviour.Name == currentStepName)
                    {
                        ShowStepWithConfig(currentMissionTutorial.StepBehaviours[i + 1]);
                        return;
                    }
                }
            }
        }
        else if (tutorialEvent == TutorialEvent.TutorialMissionStart)
        {
            // Resets the step history and highlight exactly as TriggerEvent does for mission
            // start; only the container-size call differs.
            ListUtility.Reset(ref completedStepNames, null);
            currentStepName = null;
            ClearHighlights();
            MatchController2.Instance.ApplyDefaultContainerSize();
        }

        // Same first-match step selection as in TriggerEvent, with the same skip rules in the same
        // order.
        for (int i = 0; i < currentMissionTutorial.StepBehaviours.Length; i++)
        {
            MissionTutorialConfig.StepBehaviour stepBehaviour = currentMissionTutorial.StepBehaviours[i];

            if (stepBehaviour.StartEvent != tutorialEvent && CollectionUtil.Contains(stepBehaviour.StartEvents, tutorialEvent) == false)
                continue;

            if (StringUtil.IsNullOrEmpty(stepBehaviour.RequiredPreviousStepName) == false && HasCompletedStep(stepBehaviour.RequiredPreviousStepName) == false)
                continue;

            if (StringUtil.IsNullOrEmpty(stepBehaviour.ForbiddenPreviousStepName) == false && HasCompletedStep(stepBehaviour.ForbiddenPreviousStepName))
                continue;

            if (!stepBehaviour.CanBeExecutedSeveralTimes && HasCompletedStep(stepBehaviour.Name))
                continue;

            if (stepBehaviour.Name == currentStepName)
                continue;

            ShowStepWithConfig(stepBehaviour);
            break;
        }
    }

    #endregion

    #region Lock Checks

    /// <summary>
    /// Outside a tutorial everything is allowed. Inside, a locked entry always wins, an empty or
    /// missing available list allows everything else, and a non-empty available list acts as an
    /// allow list. Example: LockedActions [A] and AvailableActions [B] give A false, B true, C
    /// false; with AvailableActions empty, C is true.
    /// </summary>
    public bool IsActionAvailable(AINode.ActionKind action)
    {
        if (!IsTutorialActive())
            return true;

        // The locked list is checked first, so an action listed in both lists is unavailable.
        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.LockedActions) == false)
        {
            for (int i = 0; i < currentMissionTutorial.LockedActions.Length; i++)
            {
                AINode.ActionKind lockedAction = currentMissionTutorial.LockedActions[i];
                if (lockedAction == action)
                {
                    return false;
                }
            }
        }

        // No available list means no allow list, so anything not locked passes.
        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.AvailableActions))
        {
            return true;
        }

        for (int i = 0; i < currentMissionTutorial.AvailableActions.Length; i++)
        {
            AINode.ActionKind availableAction = currentMissionTutorial.AvailableActions[i];
            if (availableAction == action)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same lock-then-allow-list rule as IsActionAvailable, applied to action categories.
    /// </summary>
    public bool IsActionCategoryAvailable(AINode.ActionCategory actionCategory)
    {
        if (!IsTutorialActive())
            return true;

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.LockedActionCategories) == false)
        {
            for (int i = 0; i < currentMissionTutorial.LockedActionCategories.Length; i++)
            {
                AINode.ActionCategory lockedActionCategory = currentMissionTutorial.LockedActionCategories[i];
                if (lockedActionCategory == actionCategory)
                {
                    return false;
                }
            }
        }

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.AvailableActionCategories))
        {
            return true;
        }

        for (int i = 0; i < currentMissionTutorial.AvailableActionCategories.Length; i++)
        {
            AINode.ActionCategory availableActionCategory = currentMissionTutorial.AvailableActionCategories[i];
            if (availableActionCategory == actionCategory)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same lock-then-allow-list rule, applied to condition kinds.
    /// </summary>
    public bool IsConditionAvailable(AINode.ConditionKind condition)
    {
        if (!IsTutorialActive())
            return true;

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.LockedConditions) == false)
        {
            for (int i = 0; i < currentMissionTutorial.LockedConditions.Length; i++)
            {
                AINode.ConditionKind lockedCondition = currentMissionTutorial.LockedConditions[i];
                if (lockedCondition == condition)
                {
                    return false;
                }
            }
        }

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.AvailableConditions))
        {
            return true;
        }

        for (int i = 0; i < currentMissionTutorial.AvailableConditions.Length; i++)
        {
            AINode.ConditionKind availableCondition = currentMissionTutorial.AvailableConditions[i];
            if (availableCondition == condition)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same lock-then-allow-list rule, applied to target filter categories.
    /// </summary>
    public bool IsFilterCategoryUnlocked(TargetSelection.FilterCategory filterCategory)
    {
        if (!IsTutorialActive())
            return true;

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.LockedFilterCategories) == false)
        {
            for (int i = 0; i < currentMissionTutorial.LockedFilterCategories.Length; i++)
            {
                TargetSelection.FilterCategory lockedFilterCategory = currentMissionTutorial.LockedFilterCategories[i];
                if (lockedFilterCategory == filterCategory)
                {
                    return false;
                }
            }
        }

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.AvailableFilterCategories))
        {
            return true;
        }

        for (int i = 0; i < currentMissionTutorial.AvailableFilterCategories.Length; i++)
        {
            TargetSelection.FilterCategory availableFilterCategory = currentMissionTutorial.AvailableFilterCategories[i];
            if (availableFilterCategory == filterCategory)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same lock-then-allow-list rule, applied to target selector categories.
    /// </summary>
    public bool IsSelectorCategoryAvailable(TargetSelection.SelectorCategory selectorCategory)
    {
        if (!IsTutorialActive())
            return true;

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.LockedSelectorCategories) == false)
        {
            for (int i = 0; i < currentMissionTutorial.LockedSelectorCategories.Length; i++)
            {
                TargetSelection.SelectorCategory lockedSelectorCategory = currentMissionTutorial.LockedSelectorCategories[i];
                if (lockedSelectorCategory == selectorCategory)
                {
                    return false;
                }
            }
        }

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.AvailableSelectorCategories))
        {
            return true;
        }

        for (int i = 0; i < currentMissionTutorial.AvailableSelectorCategories.Length; i++)
        {
            TargetSelection.SelectorCategory availableSelectorCategory = currentMissionTutorial.AvailableSelectorCategories[i];
            if (availableSelectorCategory == selectorCategory)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same lock-then-allow-list rule, applied to target type categories.
    /// </summary>
    public bool IsTargetTypeCategoryAvailable(TargetSelection.TypeCategory targetTypeCategory)
    {
        if (!IsTutorialActive())
            return true;

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.LockedTargetTypeCategories) == false)
        {
            for (int i = 0; i < currentMissionTutorial.LockedTargetTypeCategories.Length; i++)
            {
                TargetSelection.TypeCategory lockedTypeCategory = currentMissionTutorial.LockedTargetTypeCategories[i];
                if (lockedTypeCategory == targetTypeCategory)
                {
                    return false;
                }
            }
        }

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.AvailableTargetTypeCategories))
        {
            return true;
        }

        for (int i = 0; i < currentMissionTutorial.AvailableTargetTypeCategories.Length; i++)
        {
            TargetSelection.TypeCategory availableTypeCategory = currentMissionTutorial.AvailableTargetTypeCategories[i];
            if (availableTypeCategory == targetTypeCategory)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same lock-then-allow-list rule, applied to individual target kinds.
    /// </summary>
    public bool IsTargetTypeEnabled(TargetSelection.TargetKind targetType)
    {
        if (!IsTutorialActive())
            return true;

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.LockedTargetTypes) == false)
        {
            for (int i = 0; i < currentMissionTutorial.LockedTargetTypes.Length; i++)
            {
                TargetSelection.TargetKind lockedType = currentMissionTutorial.LockedTargetTypes[i];
                if (lockedType == targetType)
                {
                    return false;
                }
            }
        }

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.AvailableTargetTypes))
        {
            return true;
        }

        for (int i = 0; i < currentMissionTutorial.AvailableTargetTypes.Length; i++)
        {
            TargetSelection.TargetKind availableType = currentMissionTutorial.AvailableTargetTypes[i];
            if (availableType == targetType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// There is no locked list for bot models; a non-empty AvailableBotModels is an allow list
    /// compared against BotModel.Name by exact string match, and an empty one allows every model.
    /// </summary>
    public bool IsBotModelAvailable(BotModel model)
    {
        if (!IsTutorialActive())
            return true;

        if (CollectionUtil.IsNullOrEmpty(currentMissionTutorial.AvailableBotModels))
            return true;

        for (int i = 0; i < currentMissionTutorial.AvailableBotModels.Length; i++)
        {
            string botModelName = currentMissionTutorial.AvailableBotModels[i];
            if (model.Name == botModelName)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Answers from two sources. A LockedFeatureConfigs entry for the feature decides alone: the
    /// feature is available only once that entry's unlock step has been shown. Without such an
    /// entry, the feature is unavailable only while the current step lists it in LockedFeatures;
    /// otherwise it is available.
    /// </summary>
    public bool IsFeatureAvailable(LockedFeature feature)
    {
        if (!IsTutorialActive())
            return true;

        // The first config entry naming the feature returns at once, so later entries for the same
        // feature are never read.
        for (int i = 0; i < currentMissionTutorial.LockedFeatureConfigs.Length; i++)
        {
            MissionTutorialConfig.FeatureLockConfig currentFeatureConfig = currentMissionTutorial.LockedFeatureConfigs[i];
            if (currentFeatureConfig.Feature != feature)
                continue;

            return HasCompletedStep(currentFeatureConfig.UnlockStepName);
        }

        // Example: the current step is entry 1 and its LockedFeatures holds AIEditor, so AIEditor
        // is unavailable until another step becomes current. The loop bound excludes the last
        // entry of StepBehaviours, so that entry's LockedFeatures is not examined here.
        if (StringUtil.IsNullOrEmpty(currentStepName) == false)
        {
            for (int i = 0; i < currentMissionTutorial.StepBehaviours.Length - 1; i++)
            {
                MissionTutorialConfig.StepBehaviour currentStepConfig = currentMissionTutorial.StepBehaviours[i];
                if (currentStepConfig.Name != currentStepName)
                    continue;

                if (CollectionUtil.IsNullOrEmpty(currentStepConfig.LockedFeatures) == false)
                {
                    for (int j = 0; j < currentStepConfig.LockedFeatures.Length; j++)
                    {
                        LockedFeature currentLockedFeature = currentStepConfig.LockedFeatures[j];
                        if (currentLockedFeature == feature)
                            return false;
                    }
                }

                break;
            }
        }

        // No config entry and no lock on the current step: the feature is available.
        return true;
    }

    /// <summary>
    /// Adds the config's AvailableFavoriteTargets to the caller's list, skipping entries already in
    /// it; outside a tutorial the list is left untouched.
    /// </summary>
    public void FillFavoriteTargets(ref List<TargetSelection> favoriteTargets)
    {
        if (!IsTutorialActive())
            return;

        CollectionUtil.AddRangeUnique(favoriteTargets, currentMissionTutorial.AvailableFavoriteTargets, null);
    }

    #endregion

    #region Entities

    /// <summary>
    /// Each Get* helper below refills the shared entities list and returns its first entry cast to
    /// the named type. An empty result makes the index throw ArgumentOutOfRangeException, and a
    /// first entry of another type comes back as null.
    /// </summary>
    public TeamSetupNode GetBotDataEntity()
    {
        MatchController2.Instance.FindAllEntities<TeamSetupNode>(ref entities, true);
        TeamSetupNode teamSetupNode = entities[0] as TeamSetupNode;
        return teamSetupNode;
    }

    /// <summary>
    /// Returns the first DominationBase found with argument 1, despite the method's name.
    /// </summary>
    public DominationBase GetTeamSetupData()
    {
        MatchController2.Instance.FindEntities<DominationBase>(1, ref entities, true);
        DominationBase dominationBase = entities[0] as DominationBase;
        return dominationBase;
    }

    /// <summary>
    /// Uses argument 2, while GetBotEntityFromList uses argument 1; both return only the first Bot
    /// found.
    /// </summary>
    public Bot GetBotEntity()
    {
        MatchController2.Instance.FindEntities<Bot>(2, ref entities, true);
        Bot bot = entities[0] as Bot;
        return bot;
    }

    public Bot GetBotEntityFromList()
    {
        MatchController2.Instance.FindEntities<Bot>(1, ref entities, true);
        Bot bot = entities[0] as Bot;
        return bot;
    }

    /// <summary>
    /// Marks each entity's viewer with the tutorial marker and, when asked, its click animation.
    /// Entries that are null, or whose viewer is not an EntityColorViewer, are logged with the
    /// current step name and skipped, so one bad entry does not stop the others.
    /// </summary>
    private void HighlightEntities(List<Entity> enabledEntities, bool displayClickAnim = false)
    {
        // The list reference itself is kept, not a copy, so ClearHighlights later unmarks whatever
        // this list object then contains.
        highlightedEntities = enabledEntities;
        for (int i = 0; i < highlightedEntities.Count; i++)
        {
            Entity entity = highlightedEntities[i];
            if (entity == null)
            {
                Debug.LogErrorFormat("Tutorial step {0}: null entity detected!", currentStepName);
                continue;
            }

            EntityColorViewer entityView = MatchController2.Instance.GetViewer(entity.GetId()) as EntityColorViewer;
            if (entityView == null)
            {
                Debug.LogErrorFormat("Tutorial step {0}: null entityViewer detected!", currentStepName);
                continue;
            }

            entityView.SetTutorialMarker(true);
            entityView.ShowTutorialClickAnim(displayClickAnim);
        }
    }

    #endregion

    #region Scene Element Position

    /// <summary>
    /// Returns the first viewer in the AI viewer's NodeViewers whose node has the given type, or
    /// null when none does; GetSceneElement calls a member on the result directly, so a miss ends
    /// up as its wrapped NullReferenceException.
    /// </summary>
    public NodeViewer FindAiNodeViewByType(AINode.NodeType nodeType)
    {
        for (int i = 0; i < aiEditorAIViewer.NodeViewers.Count; i++)
        {
            NodeViewer nodeViewer = aiEditorAIViewer.NodeViewers[i];
            AINode node = nodeViewer.NodeDataRef;
            if (node.Type2 == nodeType)
            {
                return nodeViewer;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches only nodes of type Paused whose Action2 equals the given kind; returns the first
    /// such viewer in list order, or null.
    /// </summary>
    public NodeViewer FindAiActionNodeView(AINode.ActionKind actionKind)
    {
        for (int i = 0; i < aiEditorAIViewer.NodeViewers.Count; i++)
        {
            NodeViewer nodeViewer = aiEditorAIViewer.NodeViewers[i];
            AINode node = nodeViewer.NodeDataRef;
            if (node.Type2 == AINode.NodeType.Paused && node.Action2 == actionKind)
            {
                return nodeViewer;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first debugger in serialized array order whose GameObject is visible, or null
    /// when none is, so array order decides which of several visible debuggers is used.
    /// </summary>
    public RectTransform GetActiveAiDebuggerButton()
    {
        for (int i = 0; i < gameScreenAIDebuggers.Length; i++)
        {
            RectTransform debuggerRectTransform = gameScreenAIDebuggers[i];
            if (UiVisibility.IsVisible(debuggerRectTransform, VisibilityMode.GameObject))
                return debuggerRectTransform;
        }
        return null;
    }

    /// <summary>
    /// Same search as GetActiveAiDebuggerButton, over the stretch icons.
    /// </summary>
    public RectTransform GetActiveAiDebugger()
    {
        for (int i = 0; i < gameScreenAIDebuggerStretchIcons.Length; i++)
        {
            RectTransform stretchIconRectTransform = gameScreenAIDebuggerStretchIcons[i];
            if (UiVisibility.IsVisible(stretchIconRectTransform, VisibilityMode.GameObject))
                return stretchIconRectTransform;
        }
        return null;
    }

    /// <summary>
    /// Resolves a SceneElementId to the Transform a step acts on. Most ids return a serialized
    /// reference; others are looked up live from the AI viewer, the matched entities or services.
    /// Ids without a case, such as None2, return null. Null references and bad indexes inside the
    /// lookups are rethrown with the element id, mission id and current step name attached, keeping
    /// the original as the inner exception.
    /// </summary>
    public Transform GetSceneElement(SceneElementId sceneElement)
    {
        try
        {
            switch (sceneElement)
            {
                case SceneElementId.SharedHighlighterPanel:
                    return SettingsManager.Instance.GetRectTransform();

                #region Game Screen

                case SceneElementId.MainPanel:
                    return ServiceLocator.GetInstance().Get<AiEditorScreen>().GetRectTransform();
                case SceneElementId.GameScreenAiEditorButton:
                    return gameScreenAIEditorButton;
                case SceneElementId.GameScreenAiDebugger:
                    return GetActiveAiDebuggerButton();
                case SceneElementId.GameScreenAiDebuggerStretch:
                    return GetActiveAiDebugger();
                case SceneElementId.GameScreenReadyButton:
                    return gameScreenReadyButton;
                case SceneElementId.GameScreenTeamSetupButton:
                    return gameScreenTeamSetupButton;
                case SceneElementId.GameScreenPlaybackUi:
                    return gameScreenPlaybackUI;
                case SceneElementId.GameScreenFastForwardButton:
                    return gameScreenFastForwardButton;
                case SceneElementId.GameScreenRestartButton:
                    return gameScreenRestartButton;
                case SceneElementId.GameScreenRewindButton:
                    return gameScreenRewindButton;
                case SceneElementId.GameScreenPlayButton:
                    return gameScreenPlayButton;
                case SceneElementId.GameScreenPauseButton:
                    return gameScreenPauseButton;
                case SceneElementId.GameScreenSlowMotionButton:
                    return gameScreenSlowMotionButton;
                case SceneElementId.GameScreenTimer:
                    return gameScreenTimer;
                case SceneElementId.GameScreenBotElement:

                    // Points at the shield bar of the first Bot found with argument 1; no Bot
                    // makes entities[0] throw, which is rethrown as the wrapped
                    // ArgumentOutOfRangeException.
                    MatchController2.Instance.FindEntities<Bot>(1, ref entities, true);
                    Bot selectedBot = entities[0] as Bot;
                    BotViewer selectedBotViewer = MatchController2.Instance.GetViewer(selectedBot.GetId()) as BotViewer;

                    return selectedBotViewer.ShieldBarRect;

                #endregion

                #region AI Editor Screen

                case SceneElementId.AiEditorPanel:
                    return ServiceLocator.GetInstance().Get<AIEditorScreen>().GetRectTransform();
                case SceneElementId.AiEditorViewer:
                    return aiEditorAIViewer.GetRootNodeViewer().GetRectTransform();
                case SceneElementId.AiEditorTargetElement:
                    // Uses the root node's first output; an empty Outputs yields the
                    // FirstOrDefault default of null, and reading IconRect on it leads to the
                    // wrapped NullReferenceException.
                    return CollectionUtil.FirstOrDefault(aiEditorAIViewer.GetRootNodeViewer().Outputs, null).IconRect;
                case SceneElementId.AiEditorTmpBelow:
                    // Moves the shared placeholder to the root node's local position plus an
                    // offset: a root at (100, 50) puts the anchor at (100, -350), 400 units below.
                    // AiEditorTmpBelowLeft uses (-300, -300) and moves the same object.
                    aiEditorTmpRectTfm.localPosition = aiEditorAIViewer.GetRootNodeViewer().GetRectTransform().localPosition + new Vector3(0f, -400f, 0f);
                    return aiEditorTmpRectTfm;
                case SceneElementId.AiEditorTmpBelowLeft:
                    aiEditorTmpRectTfm.localPosition = aiEditorAIViewer.GetRootNodeViewer().GetRectTransform().localPosition + new Vector3(-300f, -300f, 0f);
                    return aiEditorTmpRectTfm;
                case SceneElementId.AiEditorLinkDeleteButton:
                    // Reads the root node's second output, index 1; a root with fewer than two
                    // outputs throws ArgumentOutOfRangeException, which is rethrown with context.
                    return aiEditorAIViewer.GetRootNodeViewer().Outputs[1].LinkDeleteIcon;

                // These ids are found by node type or action kind each time they are requested;
                // when no matching node exists, the null result surfaces as the wrapped
                // NullReferenceException.
                case SceneElementId.AiEditorActionNode:
                    return FindAiNodeViewByType(AINode.NodeType.Paused).GetRectTransform();
                case SceneElementId.AiEditorActionElement:
                    return FindAiActionNodeView(AINode.ActionKind.CBHMODKHDHE).GetRectTransform();
                case SceneElementId.AiEditorConditionElement:
                    return FindAiActionNodeView(AINode.ActionKind.GJNJOJBINJA).GetRectTransform();
                case SceneElementId.AiEditorConditionNode:
                    return FindAiNodeViewByType(AINode.NodeType.Finished).GetRectTransform();
                case SceneElementId.AiEditorSubAiButton:
                    return FindAiNodeViewByType(AINode.NodeType.Ready).SubAIButtonRect;

                case SceneElementId.AiEditorBackButton:
                    return aiEditorBackButton;
                case SceneElementId.AiEditorSelectTargetButton:
                    return aiEditorSelectTargetButton;
                case SceneElementId.AiEditorFavoriteTargets:
                    return aiEditorFavoriteTargetButtons;
                case SceneElementId.AiEditorNewTargetButton:
                    return aiEditorNewTargetButton;
                case SceneElementId.AiEditorActionNodeSelectButton:
                    return aiEditorActionNodeSelectButton;
                case SceneElementId.AiEditorNodeEditorApplyButton:
                    return aiEditorNodeEditorApplyButton;
                case SceneElementId.AiEditorConditionNodeSelectButton:
                    return aiEditorConditionNodeSelectButton;
                case SceneElementId.AiEditorConnectorNodeSelectButton:
                    return aiEditorConnectorNodeSelectButton;
                case SceneElementId.AiEditorSubAiNodeSelectButton:
                    return aiEditorSubAINodeSelectButton;
                case SceneElementId.AiEditorTargetGroup:
                    return aiEditorTargetGroup;
                case SceneElementId.AiEditorTargetTypeSelectButton:
                    return aiEditorTargetTypeSelectButton;
                case SceneElementId.AiEditorTargetFiltersButton:
                    return aiEditorTargetFiltersSelectButton;
                case SceneElementId.AiEditorActionSelectButton:
                    return aiEditorActionSelectButton;
                case SceneElementId.AiEditorActionSelectorButton:
                    return aiEditorActionSelectorSelectButton;
                case SceneElementId.AiEditorConditionSelectButton:
                    return aiEditorConditionSelectButton;
                case SceneElementId.AiEditorEditNodeButton:
                    return aiEditorEditNodeButton;
                case SceneElementId.AiEditorParentAiButton:
                    return aiEditorParentAIButton;
                case SceneElementId.AiEditorAiListButton:
                    return aiEditorAIListButton;
                case SceneElementId.AiEditorFitToScreenButton:
                    return aiEditorFitToScreenButton;
                case SceneElementId.AiEditorUndoButton:
                    return aiEditorUndoButton;
                case SceneElementId.AiEditorPositionFilterTab:
                    return aiEditorPositionFilterSectionTab;

                #endregion

                #region Team Setup Screen

                // Team setup ids resolve to the screen's RectTransform from ServiceLocator or to
                // the serialized buttons' RectTransforms.
                case SceneElementId.PlayerSidePanel:
                    return ServiceLocator.GetInstance().Get<TeamSetupScreen>().GetRectTransform();
                case SceneElementId.TeamSetupBotClassButton:
                    return teamSetupBotClassSelectButton.GetRectTransform();
                case SceneElementId.TeamSetupItemButton:
                    return teamSetupItemSelectButton.GetRectTransform();
                case SceneElementId.TeamSetupAiButton:
                    return teamSetupAISelectButton.GetRectTransform();

                #endregion
            }
        }
        catch (NullReferenceException exception)
        {
            // The message adds the element id, mission id and step name, so a broken step
            // configuration can be identified from the log.
            throw new NullReferenceException(string.Format("TutorialManager.GetSceneElement > sceneElement={0} currentMissionTutorialID={1} currentStep={2}", sceneElement, currentMissionTutorialID, currentStepName), exception);
        }
        catch (ArgumentOutOfRangeException exception)
        {
            throw new ArgumentOutOfRangeException(string.Format("TutorialManager.GetSceneElement > sceneElement={0} currentMissionTutorialID={1} currentStep={2}", sceneElement, currentMissionTutorialID, currentStepName), exception);
        }

        // Reached only by ids without a case; the cases above all return.
        return null;
    }

    #endregion

    #region Highlighter

    /// <summary>
    /// Resets the highlighter to its idle state: both highlight syncs disabled without targets,
    /// message hidden, tutorial markers and click animations removed from highlighted entities,
    /// both counter animations hidden and input re-enabled. highlightedEntities is not emptied, so
    /// a later call walks the same list again.
    /// </summary>
    public void ClearHighlights()
    {
        uiHighlighterSync.SetTarget(null);
        uiHighlighterSync.enabled = false;

        worldHighlighterSync.SetTarget(null);
        worldHighlighterSync.enabled = false;

        highlighterMessageGroup.Hide();

        // Null entities and non-EntityColorViewer viewers are skipped silently here, unlike
        // HighlightEntities, which logs them.
        if (CollectionUtil.IsNullOrEmpty(highlightedEntities) == false)
        {
            for (int i = 0; i < highlightedEntities.Count; i++)
            {
                Entity entity = highlightedEntities[i];
                if (entity == null)
                    continue;

                EntityColorViewer entityView = MatchController2.Instance.GetViewer(entity.GetId()) as EntityColorViewer;
                if (entityView == null)
                    continue;

                entityView.SetTutorialMarker(false);
                entityView.ShowTutorialClickAnim(false);
            }
        }

        UiVisibility.Hide(aiEditorCounterClockwiseAnim, false, VisibilityMode.GameObject);
        UiVisibility.Hide(aiDebuggerCounterClockwiseAnim, false, VisibilityMode.GameObject);

        // Undoes the input block that ShowMessageWithinHighlighter applies when an interaction
        // blocker is shown.
        InputBlocker.GetInstance().SetInputEnabled(true);
    }

    /// <summary>
    /// Points the UI highlighter at a RectTransform, with an offset and extra size, and disables
    /// the world highlighter; every message, blocker and animation option is then applied by
    /// ShowMessageWithinHighlighter.
    /// </summary>
    public void HighlightUiElement(RectTransform uiTransform, Vector3 uiOffset, Vector2 sizeOffset,
        ColorPalette.RelativePosition relativePosition = null,
        bool clickOuter = false, bool clickInner = false, string fullText = null, Sprite imageSprite = null,
        TutorialEvent dynamicNextButtonEvent = TutorialEvent.None, bool disableBorders = false,
        bool displayNextButton = true, bool displayClickAnim = false, float clickAnimAngle = 0f, bool displayDragAnim = false,
        RectTransform dragAnimStart = null, RectTransform dragAnimEnd = null)
    {
        uiHighlighterSync.SetTarget(uiTransform, uiOffset, sizeOffset);
        uiHighlighterSync.enabled = true;
        worldHighlighterSync.enabled = false;
        ShowMessageWithinHighlighter(fullText, imageSprite, relativePosition, clickOuter, clickInner, dynamicNextButtonEvent, disableBorders, displayNextButton, displayClickAnim, clickAnimAngle, displayDragAnim, dragAnimStart, dragAnimEnd);
    }

    /// <summary>
    /// World-space counterpart of HighlightUiElement: the world highlighter follows the given
    /// Transform with a world offset plus screen position and size offsets, and the UI highlighter
    /// is disabled.
    /// </summary>
    public void HighlightWorldElement(Transform clickContainer, Vector3 worldOffset, Vector3 positionOffset,
        Vector2 sizeOffset, ColorPalette.RelativePosition relativePosition = null,
        bool clickOuter = false, bool clickInner = false, string fullText = null, Sprite imageSprite = null,
        TutorialEvent dynamicNextButtonEvent = TutorialEvent.None,
        bool disableBorders = false, bool displayNextButton = true, bool displayClickAnim = false, float clickAnimAngle = 0f,
        bool displayDragAnim = false, RectTransform dragAnimStart = null, RectTransform dragAnimEnd = null)
    {
        worldHighlighterSync.SetTarget(clickContainer, worldOffset, positionOffset, sizeOffset);
        uiHighlighterSync.enabled = false;
        worldHighlighterSync.enabled = true;
        ShowMessageWithinHighlighter(fullText, imageSprite, relativePosition, clickOuter, clickInner, dynamicNextButtonEvent, disableBorders, displayNextButton, displayClickAnim, clickAnimAngle, displayDragAnim, dragAnimStart, dragAnimEnd);
    }

    /// <summary>
    /// Applies every per-step highlighter option. Options not tied to the message are applied
    /// whether or not there is text: blockers, input, next event, next button, click and drag
    /// animations, and borders.
    /// </summary>
    private void ShowMessageWithinHighlighter(string fullText, Sprite imageSprite, ColorPalette.RelativePosition relativePosition, bool clickOuter, bool clickInner, TutorialEvent dynamicNextButtonEvent, bool disableBorders, bool displayNextButton, bool displayClickAnim, float clickAnimAngle, bool displayDragAnim, RectTransform dragAnimStart, RectTransform dragAnimEnd)
    {
        // An empty or null text hides the whole message group, so the image, animator restart and
        // placement are skipped as well.
        bool hasMessage = StringUtil.IsNullOrEmpty(fullText) == false;
        highlighterMessageGroup.SetVisible(hasMessage);
        if (hasMessage)
        {
            highlighterLabel.SetText(fullText);

            bool hasImage = imageSprite != null;
            UiVisibility.SetVisible(highlighterImage.rectTransform, hasImage, false, VisibilityMode.GameObject);
            if (hasImage)
            {
                highlighterImage.sprite = imageSprite;
            }

            // Firing the Restart trigger replays the message animation for each new message, even
            // when the group was already visible.
            if (AnimatorUtil.IsValid(highlighterMessageAnimator))
            {
                highlighterMessageAnimator.SetTrigger("Restart");
            }

            // A null position leaves the content where the previous message placed it.
            if (relativePosition != null)
            {
                highlighterContent.SetRelativePosition(relativePosition);
            }
        }

        UiVisibility.SetVisible(highlighterOuterInteractionBlocker, clickOuter, false, VisibilityMode.GameObject);
        UiVisibility.SetVisible(highlighterInnerInteractionBlocker, clickInner, false, VisibilityMode.GameObject);
        // Input stays enabled only when neither blocker is shown: clickOuter true and clickInner
        // false disables it until ClearHighlights.
        InputBlocker.GetInstance().SetInputEnabled(!clickOuter && !clickInner);
        // Replaces the stored next event for every highlight, including with None.
        currentNextButtonEvent = dynamicNextButtonEvent;

        highlighterNextButton.SetVisible(displayNextButton);
        UiVisibility.SetVisible(highlighterClickAnim, displayClickAnim, false, VisibilityMode.GameObject);
        if (displayClickAnim)
        {
            // Rotates the click animation about the screen's Z axis by clickAnimAngle degrees; at
            // 0 it keeps its authored orientation.
            highlighterClickAnim.rotation = Quaternion.AngleAxis(clickAnimAngle, Vector3.forward);
        }

        highlighterDragAnim.SetVisible(displayDragAnim);
        // Missing start or end anchors leave the drag animation visible with its previous
        // endpoints.
        if (displayDragAnim && dragAnimStart != null && dragAnimEnd != null)
        {
            highlighterDragAnim.SetStart(dragAnimStart);
            highlighterDragAnim.SetEnd(dragAnimEnd);
        }

        // Borders are shown unless the step asks to hide them.
        UiVisibility.SetVisible(highlighterBorders, !disableBorders, false, VisibilityMode.GameObject);
    }

    #endregion

    #region Step Execution

    /// <summary>
    /// Entry point for showing a step: it cancels any pending delayed step or delayed next event,
    /// clears the current highlight, then shows the step now or after StartDelay seconds of real
    /// time. Until the delayed ShowStep runs, currentStepName keeps the previous step, so the same
    /// event arriving again cancels and restarts the delay.
    /// </summary>
    private void ShowStepWithConfig(MissionTutorialConfig.StepBehaviour stepBehaviour)
    {
        // Stopping these first means a step replaced during its start delay, or before its delayed
        // next event, never fires afterwards.
        if (stepStartDelayCoroutine != null)
        {
            CoroutineRunner.GetInstance().StopCoroutine(stepStartDelayCoroutine);
            stepStartDelayCoroutine = null;
        }
        if (nextButtonDelayCoroutine != null)
        {
            CoroutineRunner.GetInstance().StopCoroutine(nextButtonDelayCoroutine);
            nextButtonDelayCoroutine = null;
        }

        ClearHighlights();
        // A StartDelay of zero or below shows the step at once.
        if (stepBehaviour.StartDelay > 0f)
        {
            stepStartDelayCoroutine = CoroutineRunner.GetInstance().InvokeAfterRealtime(() => ShowStep(stepBehaviour), stepBehaviour.StartDelay);
            return;
        }

        ShowStep(stepBehaviour);
    }

    /// <summary>
    /// Applies a step in a fixed order: record it, log analytics, resolve the message, run
    /// callbacks, show and hide elements, enable and disable elements, place the UI and then the
    /// world highlight, toggle the screen-wide animations, play the highlight sound, and schedule
    /// any delayed next event.
    /// </summary>
    private void ShowStep(MissionTutorialConfig.StepBehaviour stepBehaviour)
    {
        // The step counts as completed from the moment it is shown, which is what prerequisite,
        // forbidden-step and single-use checks test against.
        CollectionUtil.AddUnique(completedStepNames, stepBehaviour.Name, null);
        currentStepName = stepBehaviour.Name;
        Debug.LogFormat("[Tutorial] Step: {0}", currentStepName.ToString());

        // Logged for every shown step, repeats included, with the cached mission id and the step
        // name.
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("MissionID", currentMissionTutorialID);
        eventParameters.Add("Step", currentStepName.ToString());
        AnalyticsService.GetInstance().LogEvent("TutorialStep", eventParameters);

        bool hasHighlight = false;
        string localizedMessage = null;
        string message = stepBehaviour.Message;
        // MobileMessage replaces Message only when it is non-empty and
        // DemoTextProvider.Instance.IsMobile(true) returns true.
        if (StringUtil.IsNullOrEmpty(stepBehaviour.MobileMessage) == false && DemoTextProvider.Instance.IsMobile(true))
        {
            message = stepBehaviour.MobileMessage;
        }

        if (StringUtil.IsNullOrEmpty(message) == false)
        {
            // The message is a localization key looked up under the category Tutorial/ followed by
            // the config object's name; an empty message leaves localizedMessage null, which hides
            // the message group.
            string localizationCategory = string.Format("Tutorial/{0}", currentMissionTutorial.name);
            localizedMessage = LanguageManager.Instance.Translate(localizationCategory, message, new string[0]);
        }

        // Callbacks run in listed order before any element or highlight changes. A callback can
        // itself trigger an event and show another step; that nested step applies fully, and this
        // step's remaining changes are then applied on top of it.
        for (int i = 0; i < stepBehaviour.Callbacks.Length; i++)
        {
            ExecuteCallback(stepBehaviour.Callbacks[i]);
        }

        // Show and hide act on the element's GameObject. Ids that resolve to a non-RectTransform
        // become null through the cast.
        for (int i = 0; i < stepBehaviour.ShowElements.Length; i++)
        {
            RectTransform element = GetSceneElement(stepBehaviour.ShowElements[i]) as RectTransform;
            UiVisibility.Show(element, false, VisibilityMode.GameObject);
        }

        for (int i = 0; i < stepBehaviour.HideElements.Length; i++)
        {
            RectTransform element = GetSceneElement(stepBehaviour.HideElements[i]) as RectTransform;
            UiVisibility.Hide(element, false, VisibilityMode.GameObject);
        }

        // Makes the element interactable through its ActionButton, or through its ModeToggle when
        // it has no ActionButton; elements with neither component are left unchanged.
        for (int i = 0; i < stepBehaviour.EnableElements.Length; i++)
        {
            RectTransform element = GetSceneElement(stepBehaviour.EnableElements[i]) as RectTransform;
            ActionButton button = element.GetComponent<ActionButton>();
            if (button != null)
            {
                button.SetInteractable(true);
            }
            else
            {
                ModeToggle toggle = element.GetComponent<ModeToggle>();
                if (toggle != null)
                {
                    toggle.SetInteractable(true);
                }
            }
        }

        // Same component preference as above, with interactability turned off.
        for (int i = 0; i < stepBehaviour.DisableElements.Length; i++)
        {
            RectTransform element = GetSceneElement(stepBehaviour.DisableElements[i]) as RectTransform;
            ActionButton button = element.GetComponent<ActionButton>();
            if (button != null)
            {
                button.SetInteractable(false);
            }
            else
            {
                ModeToggle toggle = element.GetComponent<ModeToggle>();
                if (toggle != null)
                {
                    toggle.SetInteractable(false);
                }
            }
        }

        // A UI highlight needs a RectTransform; None2 or a non-RectTransform result skips it. The
        // drag anchors are resolved only when a highlight is placed.
        RectTransform uiHighlightElement = GetSceneElement(stepBehaviour.UIHighlight) as RectTransform;
        if (uiHighlightElement != null)
        {
            RectTransform dragAnimStart = GetSceneElement(stepBehaviour.DragAnimStart) as RectTransform;
            RectTransform dragAnimEnd = GetSceneElement(stepBehaviour.DragAnimEnd) as RectTransform;
            HighlightUiElement(uiHighlightElement, stepBehaviour.ScreenPositionOffset, stepBehaviour.AdditionalScreenSize, stepBehaviour.GetPortraitMessageSlot(),
                stepBehaviour.BlockOuterInteractions, stepBehaviour.BlockInnerInteractions, localizedMessage, stepBehaviour.sprite,
                stepBehaviour.NextButtonEvent, stepBehaviour.HideHighlighterBorders, stepBehaviour.DisplayNextButton, stepBehaviour.DisplayClickAnim,
                stepBehaviour.ClickAnimDirection, stepBehaviour.DisplayDragAnim, dragAnimStart, dragAnimEnd);
            hasHighlight = true;
        }

        // When both highlights are set, this second call wins: it disables the UI highlighter and
        // reapplies every message and animation option.
        Transform worldHighlightElement = GetSceneElement(stepBehaviour.WorldHighlight);
        if (worldHighlightElement != null)
        {
            RectTransform dragAnimStart = GetSceneElement(stepBehaviour.DragAnimStart) as RectTransform;
            RectTransform dragAnimEnd = GetSceneElement(stepBehaviour.DragAnimEnd) as RectTransform;
            HighlightWorldElement(worldHighlightElement, stepBehaviour.WorldOffset, stepBehaviour.ScreenPositionOffset, stepBehaviour.AdditionalScreenSize, stepBehaviour.GetPortraitMessageSlot(),
                stepBehaviour.BlockOuterInteractions, stepBehaviour.BlockInnerInteractions, localizedMessage, stepBehaviour.sprite,
                stepBehaviour.NextButtonEvent, stepBehaviour.HideHighlighterBorders, stepBehaviour.DisplayNextButton, stepBehaviour.DisplayClickAnim,
                stepBehaviour.ClickAnimDirection, stepBehaviour.DisplayDragAnim, dragAnimStart, dragAnimEnd);
            hasHighlight = true;
        }

        // The one-point drag, screen drag and zoom animations follow this step's flags alone and
        // are not reset by ClearHighlights.
        UiVisibility.SetVisible(onePointDragAnim, stepBehaviour.DisplayOnePointDragAnim, false, VisibilityMode.GameObject);
        if (stepBehaviour.DisplayOnePointDragAnim)
        {
            // Rotated about Z by OnePointDragAnimAngle degrees.
            onePointDragAnim.localRotation = Quaternion.Euler(stepBehaviour.OnePointDragAnimAngle * Vector3.forward);
        }

        UiVisibility.SetVisible(dragScreenAnim, stepBehaviour.DisplayDragScreenAnim, false, VisibilityMode.GameObject);
        UiVisibility.SetVisible(zoomAnim, stepBehaviour.DisplayZoomAnim, false, VisibilityMode.GameObject);

        // The sound plays once per shown step that placed either highlight.
        if (hasHighlight)
        {
            AudioManager.GetInstance().PlaySound(highlightSFXName);
        }

        // A positive NextButtonEventDelay takes precedence and uses InvokeAfter; only when it is
        // zero or below is the realtime delay used. Example: delays of 2 and 5 schedule the event
        // through InvokeAfter after 2. Either delay fires the step's NextButtonEvent through
        // TriggerEvent as if the next button had been pressed.
        if (stepBehaviour.NextButtonEventDelay > 0f)
        {
            nextButtonDelayCoroutine = CoroutineRunner.GetInstance().InvokeAfter(() => TriggerEvent(stepBehaviour.NextButtonEvent, true), stepBehaviour.NextButtonEventDelay);
        }
        else if (stepBehaviour.NextButtonEventDelayRealtime > 0f)
        {
            nextButtonDelayCoroutine = CoroutineRunner.GetInstance().InvokeAfterRealtime(() => TriggerEvent(stepBehaviour.NextButtonEvent, true), stepBehaviour.NextButtonEventDelayRealtime);
        }
    }

    /// <summary>
    /// Runs one step callback. Entity callbacks find matching entities and mark them through
    /// HighlightEntities; the others call into the match, screens, audio or camera. Types without a
    /// case do nothing. Only NullReferenceException is caught and rethrown with callback and step
    /// context; other exceptions propagate unchanged.
    /// </summary>
    public void ExecuteCallback(CallbackType callback)
    {
        try
        {
            switch (callback)
            {
                case CallbackType.EnableStepEntities:

                    // Each Enable*Entities case refills callbackEntities with a type and argument
                    // and marks the result without the click animation.
                    MatchController2.Instance.FindEntities<Bot>(1, ref callbackEntities, true);
                    HighlightEntities(callbackEntities, false);
                    break;

                case CallbackType.EnablePlayerBotSelection:

                    // With exactly one Bot found whose viewer is already selected, the selection
                    // event is fired at once and no marker is added. Otherwise every found entity
                    // is marked with the click animation. Example: two bots found means both are
                    // marked, even if one is selected.
                    MatchController2.Instance.FindEntities<Bot>(1, ref callbackEntities, true);
                    bool highlightBots = true;
                    if (callbackEntities.Count == 1)
                    {
                        Bot bot = callbackEntities[0] as Bot;
                        if (bot != null)
                        {
                            BotViewer botViewer = MatchController2.Instance.GetViewer(bot.GetId()) as BotViewer;
                            if (botViewer != null && botViewer.IsSelected())
                            {
                                // Fired from inside ShowStep's callback loop, so a step listening
                                // for this event is shown before the current step applies its
                                // elements and highlight.
                                TriggerEvent(TutorialEvent.GameScreen_PlayerBotSelection, true);
                                highlightBots = false;
                            }
                        }
                    }
                    if (highlightBots)
                    {
                        HighlightEntities(callbackEntities, true);
                    }
                    break;

                case CallbackType.EnableSecondaryEntities:

                    MatchController2.Instance.FindEntities<Bot>(2, ref callbackEntities, true);
                    HighlightEntities(callbackEntities, false);
                    break;

                case CallbackType.EnableBotEntities:

                    // Uses argument 0 for this and the following three entity callbacks, while the
                    // Bot and first DominationBase callbacks use 1 or 2.
                    MatchController2.Instance.FindEntities<TeamSetupNode>(0, ref callbackEntities, true);
                    HighlightEntities(callbackEntities, false);
                    break;

                case CallbackType.EnableTeamEntities:

                    MatchController2.Instance.FindEntities<DominationBase>(1, ref callbackEntities, true);
                    HighlightEntities(callbackEntities, false);
                    break;

                case CallbackType.EnableLongRangeEntities:

                    MatchController2.Instance.FindEntities<DominationBase>(0, ref callbackEntities, true);
                    HighlightEntities(callbackEntities, false);
                    break;

                case CallbackType.EnableItemEntities:

                    MatchController2.Instance.FindEntities<HealthPackItem>(0, ref callbackEntities, true);
                    HighlightEntities(callbackEntities, false);
                    break;

                case CallbackType.EnableSkinEntities:

                    MatchController2.Instance.FindEntities<CoverSpot>(0, ref callbackEntities, true);
                    HighlightEntities(callbackEntities, false);
                    break;

                // Clears before this step places its own highlight, which ShowStep applies after
                // the callbacks.
                case CallbackType.ClearHighlightsCallback:

                    ClearHighlights();
                    break;

                case CallbackType.ReloadAiEditorState:

                    ServiceLocator.GetInstance().Get<AiEditorScreen>().ConfirmTeamSetup();
                    break;

                case CallbackType.ShowMissionScreen:

                    MatchController2.Instance.OnMatchReset();
                    break;

                case CallbackType.ShowMainMenu:

                    MatchController2.Instance.OnMatchEnd();
                    break;

                case CallbackType.RefreshScreen:

                    MatchController2.Instance.ReplayNextMatch();
                    break;

                case CallbackType.ShowGameOverlay:

                    AudioManager.GetInstance().SetOverlayActive(true);
                    break;

                case CallbackType.HideGameOverlay:

                    AudioManager.GetInstance().SetOverlayActive(false);
                    break;

                case CallbackType.ShowBotControls:

                    MatchController2.Instance.SetSelectionActive(false, false);
                    break;

                case CallbackType.SetBotSelectionState:

                    // Selects only the first Bot found; an empty result, a non-Bot first entry or
                    // a missing BotViewer leaves selection unchanged.
                    MatchController2.Instance.FindEntities<Bot>(1, ref callbackEntities, true);
                    if (CollectionUtil.IsNullOrEmpty(callbackEntities) == false)
                    {
                        Bot firstBot = callbackEntities[0] as Bot;
                        if (firstBot != null)
                        {
                            BotViewer firstBotViewer = MatchController2.Instance.GetViewer(firstBot.GetId()) as BotViewer;
                            if (firstBotViewer != null)
                            {
                                firstBotViewer.SelectBot(false, false);
                            }
                        }
                    }
                    break;

                case CallbackType.StartMissionCallback:

                    MatchController2.Instance.RestoreDefaultContainerSize();
                    break;

                case CallbackType.StopAiEditorCallback:

                    ServiceLocator.GetInstance().Get<AIEditorScreen>().FitAIToScreen();
                    break;

                case CallbackType.ApplyAiEditorChanges:

                    ServiceLocator.GetInstance().Get<AiEditorScreen>().ApplyChanges();
                    break;

                case CallbackType.ZoomOutCamera:

                    // Leaves focus mode before widening the view, then adds 2 to the camera's
                    // orthographic size: a size of 5 becomes 7.
                    CameraDirector.Instance.ExitFocusMode();
                    CameraDirector.Instance.GetCamera().orthographicSize += 2f;
                    break;

                case CallbackType.ShowAiDebuggerCounter:
                    {
                        // GetActiveAiDebuggerButton returns null when no debugger is visible; the
                        // member access on it then surfaces as the wrapped NullReferenceException.
                        RectTransform debuggerRectTransform = GetActiveAiDebuggerButton();
                        AIViewer debuggerViewer = debuggerRectTransform.GetComponentInChildren<RefreshingSceneState>();
                        if (debuggerViewer != null)
                        {
                            NodeViewer rootNodeViewer = debuggerViewer.GetRootNodeViewer();
                            if (rootNodeViewer != null)
                            {
                                aiDebuggerCounterClockwiseAnim.localPosition = rootNodeViewer.GetRectTransform().localPosition;
                                UiVisibility.Show(aiDebuggerCounterClockwiseAnim, false, VisibilityMode.GameObject);
                            }
                        }
                    }
                    break;

                case CallbackType.ShowAiEditorCounterCallback:
                    {
                        // Positions the counter animation at the graph's root node; with no graph
                        // view or root node it stays hidden.
                        AIEditorScreen aiEditorScreen = ServiceLocator.GetInstance().Get<AIEditorScreen>();
                        AIViewer graphView = aiEditorScreen.GraphView;
                        if (graphView != null)
                        {
                            NodeViewer rootNodeViewer = graphView.GetRootNodeViewer();
                            if (rootNodeViewer != null)
                            {
                                aiEditorCounterClockwiseAnim.localPosition = rootNodeViewer.GetRectTransform().localPosition;
                                UiVisibility.Show(aiEditorCounterClockwiseAnim, false, VisibilityMode.GameObject);
                            }
                        }
                    }
                    break;
            }
        }
        catch (NullReferenceException exception)
        {
            // Adds the callback name, mission id and step name to the message and keeps the
            // original as the inner exception.
            throw new NullReferenceException(string.Format("TutorialManager.ExecuteCallback > callback={0} currentMissionTutorialID={1} currentStep={2}", callback.ToString(), currentMissionTutorialID, currentStepName), exception);
        }
    }

    #endregion

    /// <summary>
    /// Gives the same answer as IsFeatureAvailable, including its config refresh.
    /// </summary>
    public bool IsFeatureUnlocked(LockedFeature feature) { return IsFeatureAvailable(feature); }
}
