/*
 * Runs one match in a Unity scene. A Play method sets the game mode and mission through
 * InitMission or InitFromMatch, stores a Match as CurrentSetup, and then calls LoadMatch, which
 * reads both to spawn each slot's bots from the setup and the saved player configs. Each
 * simulation step goes through ApplyRepulsion, which pushes overlapping bots apart and then calls
 * CheckVictoryConditions. CheckVictoryConditions hands any decided winner to EndMatchWithWinner,
 * which sets IsMatchOver, reports the result and schedules the outro. Alongside this, the class
 * tracks the selected bot and its AI debugger panel, per-slot scores and counters, unit groups,
 * and the saved team-setup keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GARVINOR;
using Gladiabots;
using ColorPalette;

/// <summary>
/// Singleton match controller on top of BaseMatchController. The Play methods must set GameMode and
/// CurrentSetup before LoadMatch runs, because LoadMatch and the victory checks dereference
/// CurrentSetup without a null check.
/// </summary>
public class MatchController2 : BaseMatchController {
    /// <summary>
    /// Points per player slot. LoadMatch clears it, and only IncrementSlotScore and
    /// RegisterSlotPoint add to it, so a slot appears here only after it has scored. The tie-break
    /// loops in CheckVictoryConditions walk only these entries.
    /// </summary>
    private Dictionary<int, int> slotScores = new Dictionary<int, int>();
    /// <summary>
    /// Toggled by Right Ctrl+F10 in Update and read through ShowGizmos and IsGizmosShown.
    /// </summary>
    private bool showGizmos = true;
    /// <summary>
    /// Toggled by Right Ctrl+F9 in Update and read through ShowDebugInfo and IsDebugInfoShown.
    /// </summary>
    private bool showDebugInfo = true;
    /// <summary>
    /// Maps a bucket number to lists of entities keyed by runtime type. OnUnitRemoved indexes
    /// buckets 1 through Count and the removed unit's type in each, so every such bucket and type
    /// key must already exist or the indexer throws.
    /// </summary>
    public Dictionary<int, Dictionary<Type, List<Entity>>> unitsByTypeBucket = new Dictionary<int, Dictionary<Type, List<Entity>>>();
    [SerializeField]
    private GameMode2 defaultSaveGameMode = GameMode2.MultiplayerMatch_Join;
    [Header("UI")]
    [SerializeField]
    private RectTransform playerDataPushAnim;
    [Header("Debuggers")]
    [SerializeField]
    private AIViewer gameScreenAIDebugger;
    [SerializeField]
    private ActivatableBehaviour gameScreenAIDebuggerContainer;
    [SerializeField]
    private Animator gameScreenAIDebuggerSideAnimator;
    [SerializeField]
    [Header("Counters")]
    private RectTransform leftPlayerCountersContainer;
    [SerializeField]
    private PlayerSlotView[] leftPlayerCounters;
    [SerializeField]
    private PlayerSlotView[] leftPlayerTeamCounters;
    /// <summary>
    /// Right-hand counterpart of the left container, bound to slot 2.
    /// </summary>
    [SerializeField]
    private RectTransform rightPlayerCountersContainer;
    [SerializeField]
    private PlayerSlotView[] rightPlayerCounters;
    [SerializeField]
    private PlayerSlotView[] rightPlayerTeamCounters;
    [SerializeField]
    [Header("Camera")]
    private Camera gameCamera;
    [SerializeField]
    private Transform gameCameraSupportTfm;
    /// <summary>
    /// Restored as the camera support's local position on every non-headless LoadMatch.
    /// </summary>
    [SerializeField]
    private Vector3 initCameraSupportPosition;
    /// <summary>
    /// Count of TeamSetupNode entities taken right after the bots are spawned in LoadMatch. The
    /// Collection majority is derived from it.
    /// </summary>
    private int initialNodeCount;
    /// <summary>
    /// Debugger container size captured in Awake. The three container-size methods write it back.
    /// </summary>
    private Vector2 defaultDebuggerContainerSize;
    /// <summary>
    /// Handle of the pending outro callback from ScheduleMissionOutro. StopDelayedStart and
    /// StopPendingStart cancel it.
    /// </summary>
    private Coroutine delayedCoroutine;
    /// <summary>
    /// Non-null only while a bot is selected. OnUnitDeselected nulls it together with the
    /// container, and UpdateDebugger returns early when it is null.
    /// </summary>
    private AIViewer activeAIViewer;
    private ActivatableBehaviour activeAIViewerContainer;
    private Animator activeAIViewerSideAnimator;
    /// <summary>
    /// Set by RefreshDebugger and cleared by every speed or end-state callback. While it is set,
    /// RefreshIfSelected refreshes the counters for the selected bot.
    /// </summary>
    private bool isSteppingDebugger;
    /// <summary>
    /// Scratch lists. Each is passed by ref to a base Collect method and then read as that call's
    /// result.
    /// </summary>
    private List<Entity> repulsionBots;
    private List<Entity> slotBots;
    private List<Entity> carrierBots;
    /// <summary>
    /// Slot, then counter id, then value. Created lazily by GetSlotCounters, reset by LoadMatch,
    /// and shown in the team counters.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> slotCounters;
    [SerializeField]
    private AiEditorScreen gameScreen;
    private List<int> tutorialStepIds;
    /// <summary>
    /// The setup of the running session. It is null before any Play call and after ClearMatch. Its
    /// runtime type depends on the mode: ObjectResultView, BotBehaviorProfile,
    /// StoredObjectReference or a MultiplayerMatch.
    /// </summary>
    public Match CurrentSetup { get; private set; }
    private List<Entity> teamBots;
    /// <summary>
    /// Per-class-name tallies rebuilt on each FindDominantUnitInSlot call.
    /// </summary>
    private Dictionary<string, int> weaponCounts;
    /// <summary>
    /// Slot, then group id, then member entities. Filled lazily through GetUnitGroup and reset by
    /// LoadMatch.
    /// </summary>
    private Dictionary<int, Dictionary<int, List<Entity>>> unitGroups;

    public MatchController2() {
        // Instance is assigned at construction rather than in Awake, so it points at the most
        // recently constructed controller.
        Instance = this;
    }

    public static MatchController2 Instance { get; private set; }

    protected override void Awake() {
        // The container size is recorded here, before any resize can happen, so the restore
        // methods always have the prefab's size as their baseline.
        base.Awake();
        this.defaultDebuggerContainerSize = this.gameScreenAIDebuggerContainer.GetRectTransform().sizeDelta;
    }

    protected override void Update() {
        base.Update();
        // Both debug toggles need Right Ctrl held while the function key goes down, so a plain F9
        // or F10 press is ignored.
        if (Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.F9)) {
            this.showDebugInfo = !this.showDebugInfo;
        }
        if (Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.F10)) {
            this.showGizmos = !this.showGizmos;
        }
        if (Input.GetKeyDown(KeyCode.Tab)) {
            // Tab cycles the selection among bot viewers. With nothing selected the search starts
            // from index 0.
            int currentIndex = this.SelectedEntity == null ? 0 : this.entityViewers.IndexOf(this.SelectedEntity);
            // Tries at most Count - 1 other viewers, each at most once, and selects the first
            // BotViewer it reaches.
            for (int i = 1; i < this.entityViewers.Count; i++) {
                int index = currentIndex;
                if (Input.GetKey(KeyCode.LeftShift)) {
                    // Holding Shift walks backwards. Adding Count keeps the value non-negative
                    // before the modulo. Example with 5 viewers and current index 3: i = 1 gives 3
                    // - 1 + 5 = 7, and 7 % 5 = 2.
                    index -= i;
                    index += this.entityViewers.Count;
                }
                else {
                    // Forward walk. Example with 5 viewers and current index 3: i = 1 gives 4, and
                    // i = 2 gives 5 % 5 = 0, wrapping to the first viewer.
                    index += i;
                }
                index %= this.entityViewers.Count;
                EntityViewerBase viewer = this.entityViewers[index];
                if (viewer is BotViewer) {
                    var botViewer = viewer as BotViewer;
                    botViewer.SelectBot(true, true);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Closes the debugger, then rebuilds the current mission under the current mode. Creation,
    /// Replay and every other mode not listed, Join included, go through PlayReplayMultiplayerMatch
    /// with CurrentSetup cast to MultiplayerMatch.
    /// </summary>
    public void StartCurrentMatch() {
        this.CloseAiDebugger();
        // GetMission is asked for the mission of the setup being replaced. Each Play method then
        // builds a fresh CurrentSetup from it.
        var mission = this.CurrentSetup.GetMission(false);
        switch (this.GameMode) {
            case GameMode2.Campaign: {
                this.PlayCampaignMission(mission as CampaignLevel, false);
                break;
            }
            case GameMode2.Tutorial: {
                this.PlayTutorialMission(mission as TutorialMission, false, false);
                break;
            }
            case GameMode2.Sandbox: {
                this.PlaySandboxMissionFromMap(mission as SandboxMission, false, this.CurrentSetup.GameSetIndex);
                break;
            }
            case GameMode2.MultiplayerMatch_Creation:
            case GameMode2.MultiplayerMatch_Replay:
            default: {
                this.PlayReplayMultiplayerMatch(this.CurrentSetup as MultiplayerMatch, false, false);
                break;
            }
        }
    }
    /// <summary>
    /// Same dispatch as StartCurrentMatch: the debugger is closed and the mission is played again
    /// without the intro.
    /// </summary>
    public void ReplayCurrentMission() {
        this.CloseAiDebugger();
        var mission = this.CurrentSetup.GetMission(false);
        switch (this.GameMode) {
            case GameMode2.Campaign: {
                this.PlayCampaignMission(mission as CampaignLevel, false);
                break;
            }
            case GameMode2.Tutorial: {
                this.PlayTutorialMission(mission as TutorialMission, false, false);
                break;
            }
            case GameMode2.Sandbox: {
                this.PlaySandboxMissionFromMap(mission as SandboxMission, false, this.CurrentSetup.GameSetIndex);
                break;
            }
            case GameMode2.MultiplayerMatch_Creation:
            case GameMode2.MultiplayerMatch_Replay:
            default: {
                this.PlayReplayMultiplayerMatch(this.CurrentSetup as MultiplayerMatch, false, false);
                break;
            }
        }
    }
    /// <summary>
    /// Same dispatch as StartCurrentMatch, used to retry after a match.
    /// </summary>
    public void RetryMatch() {
        this.CloseAiDebugger();
        var mission = this.CurrentSetup.GetMission(false);
        switch (this.GameMode) {
            case GameMode2.Campaign: {
                this.PlayCampaignMission(mission as CampaignLevel, false);
                break;
            }
            case GameMode2.Tutorial: {
                this.PlayTutorialMission(mission as TutorialMission, false, false);
                break;
            }
            case GameMode2.Sandbox: {
                this.PlaySandboxMissionFromMap(mission as SandboxMission, false, this.CurrentSetup.GameSetIndex);
                break;
            }
            case GameMode2.MultiplayerMatch_Creation:
            case GameMode2.MultiplayerMatch_Replay:
            default: {
                this.PlayReplayMultiplayerMatch(this.CurrentSetup as MultiplayerMatch, false, false);
                break;
            }
        }
    }
    /// <summary>
    /// Does not close the debugger first. Join mode replays the joined match with clearEntities
    /// true. Creation, Replay and Custom match no case and do nothing.
    /// </summary>
    public void ReplayMatch() {
        var mission = this.CurrentSetup.GetMission(false);
        switch (this.GameMode) {
            case GameMode2.Campaign: {
                this.PlayCampaignMission(mission as CampaignLevel, false);
                break;
            }
            case GameMode2.Tutorial: {
                this.PlayTutorialMission(mission as TutorialMission, false, false);
                break;
            }
            case GameMode2.Sandbox: {
                this.PlaySandboxMissionFromMap(mission as SandboxMission, false, this.CurrentSetup.GameSetIndex);
                break;
            }
            case GameMode2.MultiplayerMatch_Join: {
                this.PlayJoinedMultiplayerMatch(this.CurrentSetup as MultiplayerMatch, false, true);
                break;
            }
        }
    }
    /// <summary>
    /// Moves to the mission returned by GetNextMission with its intro shown. Nothing happens when
    /// there is no next mission or in multiplayer modes.
    /// </summary>
    public void ReplayNextMatch() {
        this.CloseAiDebugger();
        var mission = this.CurrentSetup.GetMission(false);
        var nextMission = mission.GetNextMission();
        if (nextMission != null) {
            switch (this.GameMode) {
                case GameMode2.Campaign: {
                    this.PlayCampaignMission(nextMission as CampaignLevel, true);
                    break;
                }
                case GameMode2.Tutorial: {
                    this.PlayTutorialMission(nextMission as TutorialMission, true, true);
                    break;
                }
                case GameMode2.Sandbox: {
                    // The next sandbox map is played with seed -1 instead of the current
                    // GameSetIndex.
                    this.PlaySandboxMissionFromMap(nextMission as SandboxMission, true, -1);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Makes a bot the selection and configures the AI debugger panel for it. Selecting the bot
    /// that is already selected does nothing.
    /// </summary>
    public void SelectEntity(BotViewer botViewer) {
        if (this.SelectedEntity == botViewer) {
            return;
        }
        bool isControllable = botViewer.Data.IsControllable();
        // Deselects the previous bot without animation or notification before the swap, so no
        // stale deselect callback arrives after the new selection.
        this.SetSelectionActive(false, false);
        this.SelectedEntity = botViewer;
        this.activeAIViewer = this.gameScreenAIDebugger;
        this.activeAIViewerContainer = this.gameScreenAIDebuggerContainer;
        this.activeAIViewerSideAnimator = this.gameScreenAIDebuggerSideAnimator;
        // The debugger view appears only for a controllable bot, and only once the tutorial has
        // unlocked the AIDebugger feature.
        bool showDebugger = isControllable && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AIDebugger);
        Bot selectedBot = this.SelectedEntity.Data;
        this.activeAIViewer.SetVisible(showDebugger);
        if (showDebugger) {
            AiBehaviorTree tree = selectedBot.ActiveTree;
            if (tree != null) {
                AiBehaviorTree parentTree = null;
                AINode parentNode = null;
                // When the action path has more than one entry, the last entry is the node that
                // entered a subtree and the one before it is the tree holding that node. The
                // viewer then loads the subtree found by the node's ExtraId, with that parent
                // context.
                if (selectedBot.ActionPath.Count > 1) {
                    parentNode = CollectionUtil.Last<IAIReference>(selectedBot.ActionPath) as AINode;
                    parentTree = selectedBot.ActionPath[selectedBot.ActionPath.Count - 2] as AiBehaviorTree;
                    tree = tree.FindSubTree(parentNode.ExtraId, true);
                }
                // Loading is asynchronous. The callback refreshes the status only if this viewer
                // still exists and the same bot is still selected when loading finishes.
                this.activeAIViewer.LoadAIAsync(tree, true, true, parentTree, parentNode, false, new Action(delegate {
                    if (this.activeAIViewer != null && this.SelectedEntity.Data == selectedBot) {
                        this.activeAIViewer.SetStatusEvaluatorAndRefresh(selectedBot);
                    }
                }), false, null, false, selectedBot.ActionPath, true, true);
            }
            // The panel goes to the side opposite the bot. Example: on a 1920-pixel-wide screen,
            // an anchor at screen x = 700 is left of 960, so rightSide is true.
            bool rightSide = this.gameCamera.WorldToScreenPoint(((BotBehaviour)this.SelectedEntity).GetAnchor().position).x < (float)Screen.width / 2f;
            // Tutorial locks can force a side. The left-side check runs last, so when both sides
            // are locked the panel ends on the right.
            if (rightSide && !TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AIDebuggerRightSide)) {
                rightSide = false;
            }
            if (!rightSide && !TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AIDebuggerLeftSide)) {
                rightSide = true;
            }
            this.activeAIViewerSideAnimator.SetBool("RightSide", rightSide);
        }
        // The container follows controllability alone, so a controllable bot gets a visible
        // container even while the debugger view inside it is hidden by the tutorial lock.
        this.activeAIViewerContainer.SetVisible(isControllable);
        if (this.ShouldRefreshCounters()) {
            this.RefreshPlayerCounters();
        }
        this.gameScreen.RefreshSelectionPanel();
    }
    /// <summary>
    /// Clears the selection whichever viewer reports the deselection. It hides the debugger
    /// container and drops the active viewer references, then refreshes the counters and the
    /// selection panel.
    /// </summary>
    public void OnUnitDeselected(BotViewer botViewer) {
        if (this.SelectedEntity == null) {
            return;
        }
        this.SelectedEntity = null;
        if (this.activeAIViewer != null) {
            this.activeAIViewerContainer.Hide();
            this.activeAIViewer = null;
            this.activeAIViewerContainer = null;
        }
        if (this.ShouldRefreshCounters()) {
            this.RefreshPlayerCounters();
        }
        this.gameScreen.RefreshSelectionPanel();
    }
    /// <summary>
    /// Counts the resources still in play: the remaining TeamSetupNode entities plus one for each
    /// bot carrying a resource. Example: 3 nodes on the ground and 2 carrying bots give 5.
    /// </summary>
    private int CountRemainingResources() {
        int count = base.CountEntities<TeamSetupNode>();
        base.CollectEntities<Bot>(ref this.carrierBots, true);
        for (int i = 0; i < this.carrierBots.Count; i++) {
            var bot = this.carrierBots[i] as Bot;
            if (bot.HasCarriedResource()) {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// The container is hidden and the selection cleared only when the base class reports that it
    /// closed something. Otherwise this returns false and leaves the state as it is.
    /// </summary>
    public override bool CloseAiDebugger() {
        if (!base.CloseAiDebugger()) {
            return false;
        }
        this.gameScreenAIDebuggerContainer.Hide();
        this.SetSelectionActive(false, false);
        return true;
    }
    public bool ShowDebugInfo {
        get {
            return this.showDebugInfo;
        }
    }
    public bool IsDebugInfoShown() {
        return this.showDebugInfo;
    }
    public bool ShowGizmos {
        get {
            return this.showGizmos;
        }
    }
    public bool IsGizmosShown() {
        return this.showGizmos;
    }
    /// <summary>
    /// All three container-size methods write back the size captured in Awake.
    /// </summary>
    public void ApplyDefaultContainerSize() {
        this.gameScreenAIDebuggerContainer.GetRectTransform().sizeDelta = this.defaultDebuggerContainerSize;
    }
    public void RestoreDefaultContainerSize() {
        this.gameScreenAIDebuggerContainer.GetRectTransform().sizeDelta = this.defaultDebuggerContainerSize;
    }
    public void ResetContainerSize() {
        this.gameScreenAIDebuggerContainer.GetRectTransform().sizeDelta = this.defaultDebuggerContainerSize;
    }
    public void PlayTutorialMission(TutorialMission tutorialMission, bool resetTrees = true, bool showIntro = true) {
        if (!MatchResultReporter.Instance.IsGameVersionUnsupported()) {
            return;
        }
        UnityEngine.Debug.LogFormat("GladiabotsGame.PlayTutorialMission: tutorialMission={0}", new object[] {
            tutorialMission.Name
        });
        // InitMission has to run before CurrentSetup is replaced, so that GameMode and MissionId
        // are set before LoadMatch reads them.
        this.InitMission(tutorialMission.ResolveMatchMode(), tutorialMission);
        // With resetTrees set, the stored AI trees are cleared and each tutorial template tree is
        // cloned and renamed.
        if (resetTrees) {
            ((Initializer<AiBehaviorTree>)SingletonHolder.Instance).Clear(false);
            tutorialMission.CollectStepIds(ref this.tutorialStepIds);
            for (int i = 0; i < tutorialMission.Steps.Bots.Length; i++) {
                AiBehaviorTree template = tutorialMission.Steps.Bots[i];
                var tree = template.Clone<AiBehaviorTree>((Initializer<AiBehaviorTree>)SingletonHolder.Instance, true, true);
                // The new name is the translated folder and the translated tree name joined by a
                // slash. Example: folder "Basics" and name "Collector" give "Basics/Collector".
                tree.SetName(string.Format("{0}/{1}", ((LocalizationService)LanguageManager.Instance).Translate("Tutorial/AIFolder", tree.GetFolderKey(true), new string[0]), ((LocalizationService)LanguageManager.Instance).Translate("Tutorial/AI", tree.GetNameKey(), new string[0])), true);
            }
        }
        this.CurrentSetup = new ObjectResultView(tutorialMission);
        this.LoadMatch(true, true);
        this.gameScreen.Show(showIntro, false, true);
        PresenceService.GetInstance().SetState("Training");
        PresenceService.GetInstance().SetDetails(string.Format("\"{0}\" mission", tutorialMission.Name));
    }
    /// <summary>
    /// Rewinds by reloading the match and fast-forwarding to an earlier time. Focus state and the
    /// selected entity id are captured first, because StopMatch and the reload replace the viewers.
    /// </summary>
    public void RestartMatchWithDelay(float rewindSeconds) {
        bool wasFocused = CameraDirector.Instance.IsFocused;
        int selectedEntityId = this.SelectedEntity == null ? 0 : this.SelectedEntity.Data.GetEntityId();
        long targetTime = base.GetElapsedTime();
        // The target is the elapsed time minus rewindSeconds * 1000, passed through
        // NumberFormatter.ToFixed. The clamp means a rewind longer than the elapsed time replays
        // from time 0.
        targetTime -= NumberFormatter.ToFixed(rewindSeconds * 1000f);
        targetTime = Math.Max(targetTime, 0L);
        base.StopMatch(true);
        this.StartCurrentMatch();
        ServiceLocator.GetInstance().Get<AiEditorScreen>().ConfirmTeamSetup();
        CameraDirector.Instance.ExitFocusMode();
        this.OnMatchReset();
        // Runs after the fast-forward ends. It reselects the bot with the same entity id, where id
        // 0 means nothing was selected, restores camera focus and stops the rewind sound.
        base.FastForwardTo(targetTime, delegate {
            if (selectedEntityId > 0) {
                var botViewer = this.FindViewer(selectedEntityId) as BotViewer;
                if (botViewer != null) {
                    botViewer.SelectBot(false, true);
                }
            }
            if (wasFocused) {
                CameraDirector.Instance.FocusActiveVirtualCamera(true);
            }
            this.gameScreen.StopRewindSfx();
        });
    }
    /// <summary>
    /// Restarts the clock and fast-forwards to the given time. The controls are then chosen from
    /// Time.timeScale as read before the restart: 0 calls OnMatchReset, below 1 calls
    /// OnFastForward, above 1 calls OnSlowMotion, and exactly 1 calls none of them.
    /// </summary>
    public void ApplyTimeScale(float targetSeconds) {
        float timeScale = Time.timeScale;
        bool wasFocused = CameraDirector.Instance.IsFocused;
        long targetTime = NumberFormatter.ToFixed(targetSeconds * 1000f);
        base.RestartClock();
        base.FastForwardTo(targetTime, null);
        if (timeScale == 0f) {
            this.OnMatchReset();
        }
        else if (timeScale < 1f) {
            this.OnFastForward(timeScale);
        }
        else if (timeScale > 1f) {
            this.OnSlowMotion(timeScale);
        }
        if (wasFocused) {
            CameraDirector.Instance.FocusActiveVirtualCamera(true);
        }
    }
    /// <summary>
    /// Returns null when no setup exists. The bounds helpers rely on this to treat a missing map as
    /// unbounded.
    /// </summary>
    public MarkerLayout GetCurrentMap() {
        if (this.CurrentSetup == null) {
            return null;
        }
        return this.CurrentSetup.GetSpawnList();
    }
    /// <summary>
    /// Schedules the end-of-match sequence after delay seconds and keeps the coroutine so it can be
    /// cancelled. The outro panel needs the MissionOutro feature, but the victory or defeat
    /// tutorial event fires either way.
    /// </summary>
    private void ScheduleMissionOutro(bool won, bool perfect, int winnerSlot, Match match, float delay = 1f, bool resultReported = false) {
        this.delayedCoroutine = CoroutineRunner.GetInstance().InvokeAfterRealtime(delegate {
            this.OnMatchReset();
            if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.MissionOutro)) {
                this.gameScreen.ShowMissionOutro(won, perfect, winnerSlot, match, delay, resultReported);
            }
            TutorialManager.Instance.TriggerEvent((!won) ? TutorialManager.TutorialEvent.GameScreen_Defeat : TutorialManager.TutorialEvent.GameScreen_Victory, true);
        }, delay);
    }
    /// <summary>
    /// Init must come first, because the feature call reads the GameMode and MissionId that Init
    /// has just set.
    /// </summary>
    private void InitMission(GameMode2 gameMode, Mission mission) {
        this.Init(gameMode, mission.ID);
        FeatureConfigManager.Instance.SetFeatureValueA(this.GameMode, mission.GetVictorySide(), this.MissionId);
    }
    /// <summary>
    /// Sets the mode and mission id that LoadMatch and the slot logic read later.
    /// </summary>
    private void Init(GameMode2 gameMode, int missionId) {
        UnityEngine.Debug.LogFormat("GladiabotsGame.Init: gameMode={0} missionID={1}", new object[] {
            gameMode.ToString(),
            missionId
        });
        this.GameMode = gameMode;
        this.MissionId = missionId;
    }
    private void InitFromMatch(GameMode2 gameMode, int missionId) {
        this.Init(gameMode, missionId);
    }
    /// <summary>
    /// Both hint methods only switch the screen to its stress music. CheckVictoryConditions calls
    /// ShowBotHint when a match nears its end.
    /// </summary>
    public void ShowBotHint() {
        this.gameScreen.ApplyStressBgm();
    }
    public void ShowBotHintFromScreen() {
        this.gameScreen.ApplyStressBgm();
    }
    public void ShowOverlay() {
        this.gameScreen.ShowOverlay();
    }
    /// <summary>
    /// Resolves the active setup name for the mode, builds that setup's config key, and commits the
    /// stored value under it.
    /// </summary>
    public void SaveStorableConfig(GameMode2 gameMode, Match.GameMode matchMode, int playerSlot) {
        string setupName = this.BuildPlayerSetupKey(gameMode, matchMode, playerSlot);
        string configKey = this.BuildPlayerConfigKey(setupName, matchMode, playerSlot);
        ((Initializer<StorableKeyValue>)SessionManager2.Instance).Commit(configKey, true, true, true);
    }
    /// <summary>
    /// GetUnitGroup creates a missing group, so even this query adds an empty entry for an unseen
    /// slot and group.
    /// </summary>
    public bool HasUnitInSlot(int playerSlot, int groupId, Entity unit) {
        var group = this.GetUnitGroup(playerSlot, groupId);
        return group.Contains(unit);
    }
    public bool HasUnitInGroup(int playerSlot, int groupId, Entity unit) {
        var group = this.GetUnitGroup(playerSlot, groupId);
        return group.Contains(unit);
    }
    /// <summary>
    /// With replace set, the group is emptied first. AddUnique keeps each entity at most once, so
    /// adding a unit twice leaves one entry.
    /// </summary>
    public void AddUnitsToGroup(int playerSlot, int groupId, List<Entity> units, bool replace = false) {
        var group = this.GetUnitGroup(playerSlot, groupId);
        if (replace) {
            group.Clear();
        }
        for (int i = 0; i < units.Count; i++) {
            Entity unit = units[i];
            CollectionUtil.AddUnique<Entity>(group, unit, null);
        }
    }
    public void RemoveUnitsFromGroup(int playerSlot, int groupId, List<Entity> units) {
        var group = this.GetUnitGroup(playerSlot, groupId);
        for (int i = 0; i < units.Count; i++) {
            Entity unit = units[i];
            group.Remove(unit);
        }
    }
    /// <summary>
    /// Creates the dictionaries and list on demand and always returns the live list, so callers
    /// change the stored group in place.
    /// </summary>
    private List<Entity> GetUnitGroup(int playerSlot, int groupId) {
        ListUtility.EnsureDictionary(ref this.unitGroups, null);
        Dictionary<int, List<Entity>> slotGroups;
        if (!this.unitGroups.TryGetValue(playerSlot, out slotGroups)) {
            slotGroups = new Dictionary<int, List<Entity>>();
            this.unitGroups[playerSlot] = slotGroups;
        }
        List<Entity> group;
        if (!slotGroups.TryGetValue(groupId, out group)) {
            group = new List<Entity>();
            slotGroups[groupId] = group;
        }
        return group;
    }
    public BotViewer SelectedEntity { get; private set; }
    /// <summary>
    /// Puts the match into its ended control state and turns on step mode, so RefreshIfSelected
    /// starts reacting. The flag is set after OnMatchEnd because OnMatchEnd resets it to false.
    /// </summary>
    public void RefreshDebugger() {
        if (this.SelectedEntity == null) {
            return;
        }
        this.OnMatchEnd();
        this.isSteppingDebugger = true;
    }
    /// <summary>
    /// Refreshes the evaluator only while the selected bot is controllable and has health above 0.
    /// A dead or uncontrollable selection hides the container once the viewer has an AI loaded.
    /// </summary>
    public void UpdateDebugger() {
        if (this.activeAIViewer == null) {
            return;
        }
        if (this.SelectedEntity != null && this.SelectedEntity.Data.IsControllable() && this.SelectedEntity.Data.Health > 0L) {
            this.activeAIViewer.SetStatusEvaluatorAndRefresh(this.SelectedEntity.Data);
        }
        else if (this.activeAIViewer.CurrentAI != null) {
            this.activeAIViewerContainer.Hide();
        }
    }
    /// <summary>
    /// Turns off the target marker on every entity viewer.
    /// </summary>
    public void ClearEntitySelection() {
        for (int i = 0; i < this.entityViewers.Count; i++) {
            var viewer = this.entityViewers[i] as EntityColorViewer;
            viewer.ShowTargetMarkerFaded(false, 0);
        }
    }
    /// <summary>
    /// A click on empty ground clears the selection, unless it ended a camera drag, input is
    /// blocked, or the pointer is over the GUI.
    /// </summary>
    public void OnGroundMouseUp() {
        if (CameraDirector.Instance.IsDragging()) {
            return;
        }
        if (InputBlocker.GetInstance().IsBlocked() || InputBlocker.GetInstance().IsPointerOverGui()) {
            return;
        }
        this.SetSelectionActive(true, true);
    }
    /// <summary>
    /// Deselects the current bot and passes animate and notify through. It does nothing when
    /// nothing is selected.
    /// </summary>
    public void SetSelectionActive(bool animate = true, bool notify = true) {
        if (this.SelectedEntity != null) {
            this.SelectedEntity.DeselectBot(animate, notify);
        }
    }
    /// <summary>
    /// Also removes the unit from its type list in every bucket numbered 1 through Count. See
    /// unitsByTypeBucket for the keys this requires.
    /// </summary>
    public override void OnUnitRemoved(Entity unit) {
        base.OnUnitRemoved(unit);
        System.Type type = unit.GetType();
        for (int i = 1; i <= this.unitsByTypeBucket.Count; i++) {
            this.unitsByTypeBucket[i][type].Remove(unit);
        }
    }
    public RectTransform PlayerDataPushAnim {
        get {
            return this.playerDataPushAnim;
        }
    }
    /// <summary>
    /// Falls back to Collection and logs an error when the setup or its mission is missing, so
    /// callers always get a value.
    /// </summary>
    public VictoryCondition GetVictoryCondition() {
        var result = VictoryCondition.Collection;
        if (this.CurrentSetup != null) {
            var mission = this.CurrentSetup.GetMission(false);
            if (mission != null) {
                result = mission.Victory;
            }
            else {
                UnityEngine.Debug.LogError("Couldn't get game's victory condition: mission is null!");
            }
        }
        else {
            UnityEngine.Debug.LogError("Couldn't get game's victory condition: match is null!");
        }
        return result;
    }
    /// <summary>
    /// Maps the four mission conditions that have a match mode. All others, such as GetTheResource
    /// or ApproachEnemy, map to Collection.
    /// </summary>
    public static Match.GameMode ToMatchMode(VictoryCondition victoryCondition) {
        if (victoryCondition == VictoryCondition.Elimination) {
            return Match.GameMode.Elimination;
        }
        if (victoryCondition == VictoryCondition.Domination) {
            return Match.GameMode.Domination;
        }
        if (victoryCondition == VictoryCondition.BattleRoyale_1Bot) {
            return Match.GameMode.BattleRoyale_1Bot;
        }
        if (victoryCondition != VictoryCondition.BattleRoyale_4Bots) {
            return Match.GameMode.Collection;
        }
        return Match.GameMode.BattleRoyale_4Bots;
    }
    /// <summary>
    /// Inverse of ToMatchMode. The five shared values round-trip, and any other match mode becomes
    /// Collection.
    /// </summary>
    public static VictoryCondition ToVictoryCondition(Match.GameMode matchMode) {
        switch (matchMode) {
            case Match.GameMode.Elimination:
                return VictoryCondition.Elimination;
            case Match.GameMode.Domination:
                return VictoryCondition.Domination;
            case Match.GameMode.BattleRoyale_1Bot:
                return VictoryCondition.BattleRoyale_1Bot;
            case Match.GameMode.BattleRoyale_4Bots:
                return VictoryCondition.BattleRoyale_4Bots;
            default:
                return VictoryCondition.Collection;
        }
    }
    /// <summary>
    /// A mapSeed of -1 is passed unchanged into both the log line and the BotBehaviorProfile.
    /// </summary>
    private void PlaySandboxMission(SandboxMission sandboxMission, bool showIntro = true, int mapSeed = -1) {
        UnityEngine.Debug.LogFormat("GladiabotsGame.PlaySandboxMission: sandboxMission={0} mapGenerationSeed={1}", new object[] {
            sandboxMission.Name,
            mapSeed
        });
        this.InitMission(GameMode2.Sandbox, sandboxMission);
        this.CurrentSetup = new BotBehaviorProfile(sandboxMission, mapSeed);
        this.LoadMatch(true, true);
        this.gameScreen.Show(showIntro, false, true);
        PresenceService.GetInstance().SetState("Playing in sandbox");
        PresenceService.GetInstance().SetDetails(string.Format("\"{0}\" map", sandboxMission.Name));
    }
    /// <summary>
    /// Requires the tutorial to be completed, then goes through the sandbox gate. Play starts in
    /// the gate's callback, and only if the map needs no generation or TryLoadMap succeeds for the
    /// seed.
    /// </summary>
    public void PlaySandboxMissionFromMap(SandboxMission sandboxMission, bool showIntro = true, int mapSeed = -1) {
        if (!MatchResultReporter.Instance.IsGameVersionUnsupported()) {
            return;
        }
        if (!MatchResultReporter.Instance.EnsureTutorialCompleted(null)) {
            return;
        }
        FeatureUnlockManager.Instance.ShowSandboxGate(IapService.UnlockSource.MultiplayerMatch_SandboxButton, new Action(delegate {
            if (!sandboxMission.GenerateMapOnLaunch || sandboxMission.TryLoadMap(mapSeed, 0)) {
                this.PlaySandboxMission(sandboxMission, showIntro, mapSeed);
            }
        }));
    }
    /// <summary>
    /// The log line is written before the guards, so it appears even when play does not start.
    /// </summary>
    public void PlayCampaignMission(CampaignLevel campaignLevel, bool showIntro = true) {
        UnityEngine.Debug.LogFormat("GladiabotsGame.PlayCampaignMission: matchMode={0} chapter={1} level={2}", new object[] {
            campaignLevel.GetVictorySide().ToString(),
            campaignLevel.SlotCount,
            campaignLevel.Level
        });
        if (!MatchResultReporter.Instance.IsGameVersionUnsupported()) {
            return;
        }
        if (!MatchResultReporter.Instance.EnsureTutorialCompleted(null)) {
            return;
        }
        var campaign = campaignLevel.StorageManager as CampaignManager;
        FeatureUnlockManager.FeatureId lockedFeature = FeatureUnlockManager.FeatureId.CollectionCampaign;
        // CanStartMatch can overwrite lockedFeature through ref. If the level is locked, the
        // unlock prompt for that feature is shown and the level starts from its callback.
        // Otherwise it starts at once.
        if (!campaign.CanStartMatch(campaignLevel.SlotCount, ref lockedFeature)) {
            FeatureUnlockIapPanel.Instance.ShowUnlockPrompt(lockedFeature, IapService.UnlockSource.CampaignMissionsScreen, new Action(delegate {
                this.StartCampaignLevel(campaignLevel, showIntro);
            }), null);
        }
        else {
            this.StartCampaignLevel(campaignLevel, showIntro);
        }
    }
    private void StartCampaignLevel(CampaignLevel campaignLevel, bool showIntro = true) {
        this.InitMission(GameMode2.Campaign, campaignLevel);
        this.CurrentSetup = new StoredObjectReference(campaignLevel);
        this.LoadMatch(true, true);
        this.gameScreen.Show(showIntro, false, true);
        PresenceService.GetInstance().SetState("Playing campaign");
        // Example: SlotCount 2 and Level 5 give "Level 2-5".
        PresenceService.GetInstance().SetDetails(string.Format("Level {0}-{1}", campaignLevel.SlotCount, campaignLevel.Level));
    }
    /// <summary>
    /// Both stop methods cancel the pending outro coroutine if one was scheduled.
    /// </summary>
    public void StopDelayedStart() {
        if (this.delayedCoroutine != null) {
            CoroutineRunner.GetInstance().StopCoroutine(this.delayedCoroutine);
        }
    }
    public void StopPendingStart() {
        if (this.delayedCoroutine != null) {
            CoroutineRunner.GetInstance().StopCoroutine(this.delayedCoroutine);
        }
    }
    /// <summary>
    /// Reloads the current setup under the same mode, without re-running any Play method or its
    /// guards.
    /// </summary>
    public void ResetMatch() {
        this.CloseAiDebugger();
        this.LoadMatch(true, true);
    }
    public Mission GetCurrentMission() {
        if (this.CurrentSetup == null) {
            return null;
        }
        return this.CurrentSetup.GetMission(false);
    }
    /// <summary>
    /// Falls back to slot 1 when there is no setup or the setup has no slot.
    /// </summary>
    public int GetLocalPlayerSlot() {
        if (!this.IsNoActiveMatch() && this.CurrentSetup != null) {
            return this.CurrentSetup.PlayerSlot;
        }
        return 1;
    }
    public int GetOpponentSlot() {
        return this.MirrorSlot(this.GetLocalPlayerSlot());
    }
    /// <summary>
    /// Reflects a slot across the map's slot range as 1 + max - slot. Example: with 2 slots, 1 and
    /// 2 swap. With 4 slots, 1 becomes 4 and 3 becomes 2. A current map is required.
    /// </summary>
    public int MirrorSlot(int playerSlot) {
        MarkerLayout map = this.GetCurrentMap();
        return 1 + map.GetMaxSlot() - playerSlot;
    }
    public bool IsNoActiveMatch() {
        return !(this.CurrentSetup != null && this.CurrentSetup.HasSlot());
    }
    /// <summary>
    /// Sandbox counts every slot as active. Otherwise only the local slot is, and only during an
    /// active match.
    /// </summary>
    public override bool IsPlayerActive(int playerSlot) {
        if (this.GameMode == GameMode2.Sandbox) {
            return true;
        }
        return !this.IsNoActiveMatch() && playerSlot == this.GetLocalPlayerSlot();
    }
    /// <summary>
    /// Records which named setup a mode and slot use, stored under the key from
    /// BuildTeamSetupNameKey.
    /// </summary>
    public void SetTeamSetupName(GameMode2 gameMode, Match.GameMode matchMode, string setupName, int playerSlot) {
        UnityEngine.Debug.LogFormat("SetGameModeTeamSetupName: gameMode={0} matchMode={1} playerSlot={2} setupName={3}", new object[] {
            gameMode.ToString(),
            matchMode,
            playerSlot,
            setupName
        });
        string key = this.BuildTeamSetupNameKey(gameMode, matchMode, playerSlot);
        ((ConfigStore)SessionManager2.Instance).SetString(key, setupName, true);
    }
    /// <summary>
    /// Returns a setup name, not a storage key. Tutorial always uses the name "Tutorial". The
    /// fallback name is the mode's integer as text, for example "0" for Campaign.
    /// </summary>
    public string BuildPlayerSetupKey(GameMode2 gameMode, Match.GameMode matchMode, int playerSlot) {
        if (gameMode == GameMode2.Tutorial) {
            return "Tutorial";
        }
        // With seasons disabled, every mode reads the name stored for defaultSaveGameMode.
        if (!MatchResultReporter.Instance.IsSeasonEnabled()) {
            gameMode = this.defaultSaveGameMode;
        }
        string key = this.BuildTeamSetupNameKey(gameMode, matchMode, playerSlot);
        string setupName = ((ConfigStore)SessionManager2.Instance).GetString(key, EnumConverter.ToInt<GameMode2>(gameMode).ToString());
        return setupName;
    }
    /// <summary>
    /// Example: Sandbox (1), a match mode whose integer is 3, and slot 2 give "TSN_G1_M3_P2".
    /// Changing the enum numbers changes these keys.
    /// </summary>
    private string BuildTeamSetupNameKey(GameMode2 gameMode, Match.GameMode matchMode, int playerSlot) {
        return string.Format("TSN_G{0}_M{1}_P{2}", EnumConverter.ToInt<GameMode2>(gameMode), EnumConverter.ToInt<Match.GameMode>(matchMode), playerSlot);
    }
    private string BuildPlayerConfigKey(string setupName, Match.GameMode matchMode, int playerSlot) {
        playerSlot = 1;
        return string.Format("TSPC_G{0}_M{1}_P{2}", setupName, EnumConverter.ToInt<Match.GameMode>(matchMode), playerSlot);
    }
    public bool IsMatchOver { get; private set; }
    public bool IsMatchLoaded { get; private set; }
    /// <summary>
    /// Drops the setup, which makes IsNoActiveMatch true, and puts the mode back to Campaign.
    /// </summary>
    public void ClearMatch() {
        this.CurrentSetup = null;
        this.GameMode = GameMode2.Campaign;
    }
    /// <summary>
    /// Compares twice each coordinate with map.Seed along x and map.Checksum along z, which avoids
    /// rounding when halving them. Example: with Seed 21, x = 10 (20) is inside and x = 11 (22) is
    /// outside. A missing map never counts as out of bounds.
    /// </summary>
    public bool IsOutOfBounds(Vector3L position) {
        MarkerLayout map = this.GetCurrentMap();
        return map != null && (position.x * 2L < -map.Seed || position.x * 2L > map.Seed || position.z * 2L < -map.Checksum || position.z * 2L > map.Checksum);
    }
    /// <summary>
    /// Distance to the nearer edge along x or z, negative once outside. Example: Seed 20, Checksum
    /// 30 and position x 7, z 3 give min(10 - 7, 15 - 3) = 3. Returns 0 with no map.
    /// </summary>
    public long GetBotDistance(Vector3L position) {
        MarkerLayout map = this.GetCurrentMap();
        if (map == null) {
            return 0L;
        }
        return Math.Min(map.Seed / 2L - Math.Abs(position.x), map.Checksum / 2L - Math.Abs(position.z));
    }
    /// <summary>
    /// Clamps x into ±Seed/2 and z into ±Checksum/2 and leaves y alone. Example: Seed 20 turns x =
    /// 14 into 10. Without a map the position comes back unchanged.
    /// </summary>
    public Vector3L ClampToMap(Vector3L position) {
        MarkerLayout map = this.GetCurrentMap();
        if (map == null) {
            return position;
        }
        return new Vector3L(Math.Min(Math.Max(position.x, -map.Seed / 2L), map.Seed / 2L), position.y, Math.Min(Math.Max(position.z, -map.Checksum / 2L), map.Checksum / 2L));
    }
    public Match.TeamSetup2 LoadPlayerConfig(string setupName, Match.GameMode matchMode, int playerSlot) {
        string configKey = this.BuildPlayerConfigKey(setupName, matchMode, playerSlot);
        Match.TeamSetup2 result = default(Match.TeamSetup2);
        // When nothing is stored under the key, the default setup is sized to the match mode so
        // that every slot exists.
        if (!((ConfigStore)SessionManager2.Instance).TryGet<Match.TeamSetup2>(configKey, ref result)) {
            result.ResizeToModeSize(matchMode);
        }
        bool classAvailable = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.BotClassSelection);
        bool aiAvailable = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.BotAISelection);
        bool skinAvailable = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.BotSkinSelection);
        // Blanks each part of every slot whose tutorial feature is still locked: weapon name to
        // null, bot id to -1, skin to default. Slots stay as loaded only when all three features
        // are unlocked.
        if (!CollectionUtil.IsNullOrEmpty<Match.TeamSlot>(result.Slots) && (!classAvailable || !aiAvailable || !skinAvailable)) {
            for (int i = 0; i < result.Slots.Length; i++) {
                if (!classAvailable) {
                    result.Slots[i].WeaponName = null;
                }
                if (!aiAvailable) {
                    result.Slots[i].BotId = -1;
                }
                if (!skinAvailable) {
                    result.Slots[i].Loadout = default(CharacterSkin);
                }
            }
        }
        return result;
    }
    public Match.TeamSetup2 LoadPlayerConfig(GameMode2 gameMode, Match.GameMode matchMode, int playerSlot) {
        // Join mode always reads the slot 1 config, whatever slot the player holds.
        if (gameMode == GameMode2.MultiplayerMatch_Join) {
            playerSlot = 1;
        }
        string setupName = this.BuildPlayerSetupKey(gameMode, matchMode, playerSlot);
        return this.LoadPlayerConfig(setupName, matchMode, playerSlot);
    }
    public void SavePlayerConfig(string setupName, Match.GameMode matchMode, Match.TeamSetup2 playerConfig, int playerSlot) {
        // Logs "NULL" as the team size when Slots is null, so saving an empty config does not fail
        // while building the log line.
        UnityEngine.Debug.LogFormat("SavePlayerConfigToPlayerPref: setupName={0} matchMode={1} playerConfig teamSize={2} playerSlot={3}", new object[] {
            setupName,
            matchMode,
            (playerConfig.Slots == null) ? "NULL" : playerConfig.Slots.Length.ToString(),
            playerSlot
        });
        string configKey = this.BuildPlayerConfigKey(setupName, matchMode, playerSlot);
        ((ConfigStore)SessionManager2.Instance).Set<Match.TeamSetup2>(configKey, playerConfig, true);
    }
    /// <summary>
    /// Decides the winner for the mission's victory condition. A winner of 0 means undecided, -1 a
    /// draw, and a positive value the winning slot. EndMatchWithWinner is called only when the
    /// result is not 0. Undecided cases may instead play the stress hint.
    /// </summary>
    private void CheckVictoryConditions() {
        int winner = 0;
        int localSlot = this.GetLocalPlayerSlot();
        int opponentSlot = this.GetOpponentSlot();
        int localScore = this.GetSlotScore(localSlot);
        int opponentScore = this.GetSlotScore(opponentSlot);
        var mission = this.CurrentSetup.GetMission(false);
        var map = this.CurrentSetup.GetSpawnList();
        long timeout = this.CurrentSetup.GetMissionTimeout();
        long timeLeft = timeout - base.GetElapsedTime();
        // Time runs out only when the mission has a timeout. A timeout of 0 never ends a match by
        // time.
        bool timeUp = timeout > 0L && timeLeft <= 0L;
        int maxSlot = map.GetMaxSlot();
        bool canRespawn = this.CurrentSetup.GetRespawnDelay() > 0L;
        int localBots = base.CountAliveInSlot<Bot>(localSlot);
        bool localEliminated = localBots == 0;
        int enemyBots = base.CountEnemiesOf<Bot>(localSlot);
        bool enemyEliminated = enemyBots == 0;
        int totalBots = base.CountEntities<Bot>();
        bool noBotsLeft = totalBots < 1;
        int remainingResources = this.CountRemainingResources();
        bool noResourcesLeft = remainingResources < 1;
        bool decided = false;
        switch (mission.Victory) {
            case VictoryCondition.Collection: {
                // Without respawns, an eliminated side that is also behind on points loses at
                // once. If scores are level, play continues.
                if (!canRespawn) {
                    if (localEliminated && opponentScore > localScore) {
                        winner = opponentSlot;
                        break;
                    }
                    if (enemyEliminated && localScore > opponentScore) {
                        winner = localSlot;
                        break;
                    }
                }
                // More than half of the nodes present at load wins. Example: 7 nodes give 3 + 1 =
                // 4, and 6 nodes also give 4.
                int majority = Mathf.FloorToInt((float)this.initialNodeCount / 2f) + 1;
                for (int i = 1; i <= maxSlot; i++) {
                    int score = this.GetSlotScore(i);
                    if (score >= majority) {
                        winner = i;
                        decided = true;
                        break;
                    }
                }
                if (decided) {
                    break;
                }
                // When time is up, no bots remain without respawn, or no resources are left, the
                // highest score wins.
                if (timeUp || ((noBotsLeft && !canRespawn) || noResourcesLeft)) {
                    winner = -1;
                    int bestScore = -1;
                    // A later slot with an equal best score turns the winner into -1 until a
                    // higher score follows. Example: {1:3, 2:3} is a draw, and {1:3, 2:3, 3:5}
                    // goes to slot 3. If no slot has scored at all, the result stays -1.
                    foreach (var entry in this.slotScores) {
                        int slot = entry.Key;
                        int score = entry.Value;
                        if (score > bestScore) {
                            winner = slot;
                            bestScore = score;
                        }
                        else if (score == bestScore) {
                            winner = -1;
                        }
                    }
                }
                else if (remainingResources <= 1 || (timeout > 0L && timeLeft <= SharedConfigManager.Instance.GameConfig.TimeLeftStressThreshold)) {
                    this.ShowBotHint();
                }
                else {
                    for (int i = 1; i <= maxSlot; i++) {
                        int score = this.GetSlotScore(i);
                        // The hint also plays as soon as any slot is one point short of the
                        // majority.
                        if (score >= majority - 1) {
                            this.ShowBotHint();
                            break;
                        }
                    }
                }
                break;
            }
            case VictoryCondition.Elimination: {
                // Mutual elimination is a draw. One-sided elimination goes to the survivor. A
                // timeout or an empty arena falls back to the best score with the same tie rule as
                // Collection.
                if (localEliminated && enemyEliminated) {
                    winner = -1;
                }
                else if (localEliminated) {
                    winner = opponentSlot;
                }
                else if (enemyEliminated) {
                    winner = localSlot;
                }
                else if (timeUp || noBotsLeft) {
                    winner = -1;
                    int bestScore = -1;
                    foreach (var entry in this.slotScores) {
                        int slot = entry.Key;
                        int score = entry.Value;
                        if (score > bestScore) {
                            winner = slot;
                            bestScore = score;
                        }
                        else if (score == bestScore) {
                            winner = -1;
                        }
                    }
                }
                else if (localBots <= 2 || enemyBots <= 2 || (timeout > 0L && timeLeft <= SharedConfigManager.Instance.GameConfig.TimeLeftStressThreshold)) {
                    this.ShowBotHint();
                }
                break;
            }
            case VictoryCondition.BattleRoyale_1Bot:
            case VictoryCondition.BattleRoyale_4Bots: {
                if (localEliminated && enemyEliminated) {
                    winner = -1;
                }
                else if (localEliminated) {
                    winner = opponentSlot;
                }
                else if (enemyEliminated) {
                    winner = localSlot;
                }
                else if (timeUp || noBotsLeft) {
                    winner = -1;
                    int bestCount = -1;
                    // On timeout the slot with the most living bots wins, and a tie for the most
                    // gives -1. Example: slots with 2, 2 and 1 bots give a draw.
                    for (int slot = 1; slot <= maxSlot; slot++) {
                        int aliveCount = base.CountAliveInSlot<Bot>(slot);
                        if (aliveCount > bestCount) {
                            bestCount = aliveCount;
                            winner = slot;
                        }
                        else if (aliveCount == bestCount) {
                            winner = -1;
                        }
                    }
                }
                else if (localBots <= 2 || enemyBots <= 2 || (timeout > 0L && timeLeft <= SharedConfigManager.Instance.GameConfig.TimeLeftStressThreshold)) {
                    this.ShowBotHint();
                }
                break;
            }
            case VictoryCondition.Domination: {
                // Only the timer ends Domination, scored by points with the same tie rule. Without
                // a timeout this case never decides.
                if (timeUp) {
                    winner = -1;
                    int bestScore = -1;
                    foreach (var entry in this.slotScores) {
                        int slot = entry.Key;
                        int score = entry.Value;
                        if (score > bestScore) {
                            winner = slot;
                            bestScore = score;
                        }
                        else if (score == bestScore) {
                            winner = -1;
                        }
                    }
                }
                else if (timeout > 0L && timeLeft <= SharedConfigManager.Instance.GameConfig.TimeLeftStressThreshold) {
                    this.ShowBotHint();
                }
                break;
            }
            case VictoryCondition.GetTheResource: {
                // The first slot, in slot order, that has a bot carrying a resource wins, so a
                // lower slot takes precedence when several carry at once.
                for (int slot = 1; slot <= this.PlayerCount; slot++) {
                    base.CollectSlotEntities<Bot>(slot, ref this.slotBots, true);
                    for (int i = 0; i < this.slotBots.Count; i++) {
                        var bot = this.slotBots[i] as Bot;
                        if (bot.HasCarriedResource()) {
                            winner = slot;
                            decided = true;
                            break;
                        }
                    }
                    if (decided) {
                        break;
                    }
                    if (winner > 0) {
                        break;
                    }
                }
                if (decided) {
                    break;
                }
                if (timeUp || noBotsLeft) {
                    winner = -1;
                }
                break;
            }
            case VictoryCondition.ScoreTheResource: {
                // The first slot in slotScores with at least one point wins.
                foreach (var entry in this.slotScores) {
                    int slot = entry.Key;
                    int score = entry.Value;
                    if (score >= 1) {
                        winner = slot;
                        decided = true;
                        break;
                    }
                }
                if (decided) {
                    break;
                }
                if (timeUp || noBotsLeft) {
                    winner = -1;
                }
                break;
            }
            case VictoryCondition.ScoreAllResources: {
                // The local side gets -1 if it is wiped out while resources remain, and wins if it
                // survives with none left.
                if (localEliminated && !noResourcesLeft) {
                    winner = -1;
                }
                else if (!localEliminated && noResourcesLeft) {
                    winner = localSlot;
                }
                else if (timeUp || noBotsLeft) {
                    winner = -1;
                }
                break;
            }
            case VictoryCondition.PreventEnemyFromScoring: {
                // Slot 2 is the enemy here. Any score by slot 2 gives it the win, and eliminating
                // slot 2 gives the local player the win.
                if (this.GetSlotScore(2) > 0) {
                    winner = 2;
                }
                else if (base.CountAliveInSlot<Bot>(2) < 1) {
                    winner = localSlot;
                }
                break;
            }
            case VictoryCondition.ApproachEnemy: {
                // The local player wins as soon as any of its bots is within short range of the
                // nearest structure FindNearestStructureByKey returns for it.
                base.CollectSlotEntities<Bot>(localSlot, ref this.slotBots, true);
                for (int i = 0; i < this.slotBots.Count; i++) {
                    var bot = this.slotBots[i] as Bot;
                    if (bot == null) {
                        continue;
                    }
                    var enemy = bot.FindNearestStructureByKey(localSlot, null);
                    if (enemy == null) {
                        continue;
                    }
                    if (enemy.IsInShortRange(bot)) {
                        winner = localSlot;
                        break;
                    }
                }
                break;
            }
            case VictoryCondition.KillAllEnemies: {
                // Every outcome except wiping the enemy while surviving goes to the opponent,
                // including mutual elimination and timeout.
                if (localEliminated && enemyEliminated) {
                    winner = opponentSlot;
                }
                else if (localEliminated) {
                    winner = opponentSlot;
                }
                else if (enemyEliminated) {
                    winner = localSlot;
                }
                else if (timeUp || noBotsLeft) {
                    winner = opponentSlot;
                }
                break;
            }
        }
        if (winner != 0) {
            this.EndMatchWithWinner(winner, timeUp);
        }
    }
    /// <summary>
    /// Finalises the match once. Later calls return straight away because IsMatchOver is already
    /// set.
    /// </summary>
    public void EndMatchWithWinner(int winnerSlot, bool timeUp = false) {
        if (this.IsMatchOver) {
            return;
        }
        // Builds a hash text from the turn and a roll seeded by the winner's slot seed and the
        // elapsed time, for example "T120_R…". Draws and undecided results use slot 1's seed.
        string gameOverHash = HashUtil.ComputeHash(string.Format("T{0}_R{1}", base.GetTurn(), HitRoller.Roll(base.GetSlotSeed(winnerSlot <= 0 ? 1 : winnerSlot), 0L, base.GetElapsedTime())));
        UnityEngine.Debug.LogFormat("Player slot#{0} won! (gameOverHash={1}, turn={2})", new object[] {
            winnerSlot,
            gameOverHash,
            base.GetTurn()
        });
        this.IsMatchOver = true;
        int localSlot = this.GetLocalPlayerSlot();
        int opponentSlot = this.GetOpponentSlot();
        bool won = winnerSlot == localSlot;
        // A timeout moves to the reset controls and deselects. An end during fast-forward or slow
        // motion shows the end controls instead.
        if (timeUp) {
            this.OnMatchReset();
            this.SetSelectionActive(true, true);
        }
        else if (base.IsFastForwarding() || base.IsSlowMotion()) {
            this.OnMatchEnd();
        }
        this.RefreshPlayerCounters();
        Mission mission = this.CurrentSetup.GetMission(false);
        // A win counts as perfect only when the mission has no victory entries.
        bool perfect = won && !mission.HasVictoryEntries();
        bool reportResult = this.GameMode != GameMode2.MultiplayerMatch_Replay;
        // In replay mode the result is sent through RequestJoin. On success the match takes the
        // returned seed and the multiplayer list refreshes. The outro is scheduled in the callback
        // with the success flag, which is why it is not scheduled here.
        if (this.GameMode == GameMode2.MultiplayerMatch_Replay) {
            var match = this.CurrentSetup as MultiplayerMatch;
            long timeout = this.CurrentSetup.GetMissionTimeout();
            long timeLeft = timeout - base.GetElapsedTime();
            match.RequestJoin(winnerSlot, this.GetSlotScore(1), this.GetSlotScore(2), timeLeft, gameOverHash, new Action<bool, MatchResultReporter.MatchResultPayload>(delegate (bool success, MatchResultReporter.MatchResultPayload payload) {
                if (success) {
                    match.Difficulty = payload.Player1Seed;
                    var multiplayerScreen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
                    multiplayerScreen.RefreshMatchList(match.GetMatchType(), multiplayerScreen.SelectedMatchMode, multiplayerScreen.SelectedMatchScope, false, false, true, false, null, null);
                }
                this.ScheduleMissionOutro(won, perfect, winnerSlot, this.CurrentSetup, 1f, success);
            }));
            // Replays report the local mission result only when the match has a slot and
            // WinningTeam is still 0.
            reportResult = match.HasSlot() && match.WinningTeam == 0;
        }
        else {
            this.ScheduleMissionOutro(won, perfect, winnerSlot, this.CurrentSetup, 1f, false);
        }
        if (reportResult) {
            mission.ReportMissionResult(won, base.GetElapsedTime(), this.GetSlotScore(localSlot), this.GetSlotScore(opponentSlot));
        }
    }
    /// <summary>
    /// clearEntities goes to both LoadMatch and the screen. The team setup is confirmed immediately
    /// after loading, so no manual confirmation step is needed.
    /// </summary>
    public void PlayJoinedMultiplayerMatch(MultiplayerMatch match, bool showIntro = true, bool clearEntities = true) {
        if (!MatchResultReporter.Instance.IsGameVersionUnsupported()) {
            return;
        }
        UnityEngine.Debug.LogFormat("GladiabotsGame.PlayJoinedMultiplayerMatch: matchID={0} missionID={1}", new object[] {
            match.ID,
            match.MissionId
        });
        this.InitFromMatch(GameMode2.MultiplayerMatch_Join, match.MissionId);
        this.CurrentSetup = match;
        this.LoadMatch(true, clearEntities);
        this.gameScreen.Show(showIntro, false, clearEntities);
        PresenceService.GetInstance().SetState(string.Format("Joining a {0} match", ((LocalizationService)LanguageManager.Instance).TranslateEnum<MultiplayerMatch.MatchType>("Multiplayer/MatchType", match.GetMatchType(), new string[0]).ToLower()));
        this.gameScreen.ConfirmTeamSetup();
    }
    /// <summary>
    /// Unlike a join, a replay always clears entities, passes instantStart to the screen, and
    /// publishes the match id to the presence service.
    /// </summary>
    public void PlayReplayMultiplayerMatch(MultiplayerMatch match, bool showIntro = true, bool instantStart = false) {
        if (!MatchResultReporter.Instance.IsGameVersionUnsupported()) {
            return;
        }
        UnityEngine.Debug.LogFormat("GladiabotsGame.ReplayMultiplayerMatch: matchID={0} missionID={1}", new object[] {
            match.ID,
            match.MissionId
        });
        this.InitFromMatch(GameMode2.MultiplayerMatch_Replay, match.MissionId);
        this.CurrentSetup = match;
        this.LoadMatch(true, true);
        this.gameScreen.Show(showIntro, instantStart, true);
        PresenceService.GetInstance().SetState(string.Format("Playing a {0} match", ((LocalizationService)LanguageManager.Instance).TranslateEnum<MultiplayerMatch.MatchType>("Multiplayer/MatchType", match.GetMatchType(), new string[0]).ToLower()));
        PresenceService.GetInstance().SetDetails(string.Format("Replay #{0}", match.ID.ToString()));
        PresenceService.GetInstance().SetMatchId(match.ID.ToString());
    }
    /// <summary>
    /// These counters are separate from slotScores. They feed the team counter views and never
    /// affect victory.
    /// </summary>
    public bool TryGetSlotScore(int playerSlot, int counterId, out int value) {
        var counters = this.GetSlotCounters(playerSlot);
        return counters.TryGetValue(counterId, out value);
    }
    public void SetSlotScore(int playerSlot, int counterId, int value) {
        var counters = this.GetSlotCounters(playerSlot);
        CollectionUtil.SetValue<int, int>(counters, counterId, value);
    }
    public void AssignSlotScore(int playerSlot, int counterId, int value) {
        var counters = this.GetSlotCounters(playerSlot);
        CollectionUtil.SetValue<int, int>(counters, counterId, value);
    }
    /// <summary>
    /// A counter that does not exist yet starts from 0. Example: a missing counter becomes 1, and 4
    /// with amount 2 becomes 6.
    /// </summary>
    public void IncrementSlotVariable(int playerSlot, int counterId, int amount = 1) {
        int value = 0;
        this.TryGetSlotScore(playerSlot, counterId, out value);
        this.SetSlotScore(playerSlot, counterId, value + amount);
    }
    /// <summary>
    /// Creates the per-slot dictionary on first use and returns the live dictionary.
    /// </summary>
    private Dictionary<int, int> GetSlotCounters(int playerSlot) {
        ListUtility.EnsureDictionary(ref this.slotCounters, null);
        Dictionary<int, int> counters;
        if (!this.slotCounters.TryGetValue(playerSlot, out counters)) {
            counters = new Dictionary<int, int>();
            this.slotCounters[playerSlot] = counters;
        }
        return counters;
    }
    /// <summary>
    /// Slots that have never scored read as 0.
    /// </summary>
    public int GetSlotScore(int playerSlot) {
        int score = 0;
        this.slotScores.TryGetValue(playerSlot, out score);
        return score;
    }
    /// <summary>
    /// Both increment methods add one point and switch the screen to its score music.
    /// </summary>
    public void IncrementSlotScore(int playerSlot) {
        if (!this.slotScores.ContainsKey(playerSlot)) {
            this.slotScores.Add(playerSlot, 0);
        }
        this.slotScores[playerSlot] = this.slotScores[playerSlot] + 1;
        this.RefreshScores();
    }
    public void RegisterSlotPoint(int playerSlot) {
        if (!this.slotScores.ContainsKey(playerSlot)) {
            this.slotScores.Add(playerSlot, 0);
        }
        this.slotScores[playerSlot] = this.slotScores[playerSlot] + 1;
        this.RefreshScores();
    }
    public void RefreshScores() {
        this.gameScreen.ApplyScoreBgm();
    }
    public GameMode2 GameMode { get; private set; }
    /// <summary>
    /// Resets all match state and spawns every slot's bots from the setup and saved configs. The
    /// step counter is raised before each phase, so a NullReferenceException is rethrown tagged
    /// with the phase reached. Example: a failure inside the team loop reports step=6.
    /// </summary>
    private void LoadMatch(bool focusCamera = true, bool clearEntities = true) {
        int step = 0;
        try {
            step++;
            if (clearEntities) {
                // Entities are cleared before the setup is reconfigured, so no bots from the
                // previous match are collected in the team loop.
                base.ClearEntities(true);
            }
            step++;
            this.CurrentSetup.ApplyGameMode(this.GameMode);
            step++;
            this.CurrentSetup.ResetStats();
            step++;
            this.SetSelectionActive(false, false);
            this.ResetTurn();
            // Scores, unit groups and counters are reset here, so a retry or rewind starts from
            // zero.
            this.slotScores.Clear();
            ListUtility.ResetDictionary(ref this.unitGroups, null);
            ListUtility.ResetDictionary(ref this.slotCounters, null);
            System.GC.Collect();
            step++;
            Mission mission = this.CurrentSetup.GetMission(false);
            MarkerLayout map = this.CurrentSetup.GetSpawnList();
            MapSelector.Instance.ShowMatchArenaForTeamC(map);
            mission.OnFinished();
            step++;
            int localSlot = this.GetLocalPlayerSlot();
            Match.GameMode matchMode = this.CurrentSetup.GetMode();
            Match.TeamSetup2 savedSetup = default(Match.TeamSetup2);
            Match.TeamSlot savedSlot = default(Match.TeamSlot);
            this.CurrentSetup.EnsureTeams();
            int maxSlot = map.GetMaxSlot();
            for (int i = 0; i < maxSlot; i++) {
                int slot = i + 1;
                var team = this.CurrentSetup.GetTeam(slot);
                base.CollectSlotEntities<Bot>(slot, ref this.teamBots, true);
                // If the setup has fewer slot configs than the map spawned bots, the array is
                // grown by copying, so team.Slots[j] is valid for every bot. The added entries are
                // default.
                if (team.Slots.Length < this.teamBots.Count) {
                    UnityEngine.Debug.LogWarningFormat("Fixing player {0} bot config size ({1} < {2})", new object[] {
                        slot,
                        team.Slots.Length,
                        this.teamBots.Count
                    });
                    var resizedSlots = new Match.TeamSlot[this.teamBots.Count];
                    team.Slots.CopyTo(resizedSlots, 0);
                    team.Slots = resizedSlots;
                    this.CurrentSetup.SetTeam(slot, team);
                }
                // Saved configs apply to the local slot, or to every slot in sandbox, but never to
                // a replay, which keeps the recorded teams.
                bool useSavedSetup = (slot == localSlot || this.GameMode == GameMode2.Sandbox) && this.GameMode != GameMode2.MultiplayerMatch_Replay;
                if (useSavedSetup) {
                    // Slots above 2 share slot 2's saved config. Example: sandbox slot 4 loads the
                    // config for slot 2.
                    int configSlot = Mathf.Min(slot, 2);
                    savedSetup = this.LoadPlayerConfig(this.GameMode, matchMode, configSlot);
                }
                for (int j = 0; j < this.teamBots.Count; j++) {
                    var teamSlot = team.Slots[j];
                    var weapon = teamSlot.GetWeapon(false);
                    var tree = (teamSlot.BotId <= 0) ? null : this.CurrentSetup.FindBot(slot, teamSlot.BotId, true);
                    var skin = teamSlot.BuildAllStats(matchMode, j, false, slot != localSlot);
                    if (useSavedSetup) {
                        // A saved setup shorter than the team gives default slots for the extra
                        // bots.
                        if (!CollectionUtil.TryGetAt<Match.TeamSlot>(savedSetup.Slots, j, ref savedSlot)) {
                            savedSlot = default(Match.TeamSlot);
                        }
                        // Each unlocked feature replaces that part of the setup's slot with the
                        // saved one. Locked parts keep the setup's values.
                        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.BotClassSelection)) {
                            weapon = savedSlot.GetWeapon(true);
                        }
                        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.BotAISelection)) {
                            tree = savedSlot.GetAssignedBot();
                        }
                        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.BotSkinSelection)) {
                            skin = savedSlot.BuildAllStats(matchMode, j, true, slot != localSlot);
                        }
                    }
                    // The chosen weapon, tree and skin are written back to the setup before
                    // spawning, so the stored team matches what is on the field. A null weapon or
                    // tree is written as a null name or -1.
                    this.CurrentSetup.SetTeamSlot(slot, j, (weapon == null) ? null : weapon.Name, (tree == null) ? -1 : tree.ID, skin.CreateSlotEditor());
                    var bot = this.teamBots[j] as Bot;
                    bot.SpawnFromDefinition(weapon, skin);
                    bot.SetBehaviourTree(tree);
                }
            }
            step++;
            // Taken after spawning. The Collection majority is based on this count.
            this.initialNodeCount = base.CountEntities<TeamSetupNode>();
            if (!base.IsHeadless()) {
                this.IsMatchOver = false;
            }
            step++;
            this.gameScreen.ShowPausedControls();
            step++;
            Instance.PrepareEntities();
            if (!base.IsHeadless()) {
                this.gameCameraSupportTfm.localPosition = this.initCameraSupportPosition;
                this.RefreshPlayerCounters();
                if (focusCamera) {
                    CameraDirector.Instance.FocusActiveVirtualCamera(true);
                }
            }
            step++;
            // Marked loaded before LaunchMission, so the mission's own start logic already sees a
            // loaded match.
            this.IsMatchLoaded = true;
            step++;
            mission.LaunchMission();
            step++;
        } catch (System.NullReferenceException ex) {
            throw new System.NullReferenceException(string.Format("GladiabotsGame.LoadMatch > step={0}", step), ex);
        }
    }
    /// <summary>
    /// Slot 1 always fills the left panels and slot 2 the right ones. The per-bot counters show the
    /// selected bot's variables only when that bot belongs to the panel's slot. Otherwise they show
    /// as having no value.
    /// </summary>
    protected override void RefreshPlayerCounters() {
        base.RefreshPlayerCounters();
        this.UpdateDebugger();
        bool hideCounters = !TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.PlayerCounters);
        bool showLeft = !hideCounters && this.IsPlayerActive(1);
        bool showRight = !hideCounters && this.IsPlayerActive(2);
        UiVisibility.SetVisible(this.leftPlayerCountersContainer, showLeft, false, VisibilityMode.Fade);
        UiVisibility.SetVisible(this.rightPlayerCountersContainer, showRight, false, VisibilityMode.Fade);
        if (showLeft) {
            int leftSlotIndex = MatchResultReporter.Instance.NormalizeSlotIndex(1);
            for (int i = 0; i < this.leftPlayerCounters.Length; i++) {
                var counterView = this.leftPlayerCounters[i];
                int counterId = i + 1;
                int value = 0;
                bool hasValue = this.SelectedEntity != null && this.SelectedEntity.Data.GetSlot() == 1 && this.SelectedEntity.Data.TryGetVariable(counterId, out value);
                counterView.SetSlotMuted(leftSlotIndex, hasValue, value);
            }
            for (int j = 0; j < this.leftPlayerTeamCounters.Length; j++) {
                var counterView = this.leftPlayerTeamCounters[j];
                int counterId = j + 1;
                int value = 0;
                bool hasValue = this.TryGetSlotScore(1, counterId, out value);
                counterView.SetSlotMuted(leftSlotIndex, hasValue, value);
            }
        }
        if (showRight) {
            int rightSlotIndex = MatchResultReporter.Instance.NormalizeSlotIndex(2);
            for (int k = 0; k < this.rightPlayerCounters.Length; k++) {
                var counterView = this.rightPlayerCounters[k];
                int counterId = k + 1;
                int value = 0;
                bool hasValue = this.SelectedEntity != null && this.SelectedEntity.Data.GetSlot() == 2 && this.SelectedEntity.Data.TryGetVariable(counterId, out value);
                counterView.SetSlotMuted(rightSlotIndex, hasValue, value);
            }
            for (int l = 0; l < this.rightPlayerTeamCounters.Length; l++) {
                var counterView = this.rightPlayerTeamCounters[l];
                int counterId = l + 1;
                int value = 0;
                bool hasValue = this.TryGetSlotScore(2, counterId, out value);
                counterView.SetSlotMuted(rightSlotIndex, hasValue, value);
            }
        }
    }
    /// <summary>
    /// Separates overlapping bots with fixed-point math, moves them, then runs the victory check.
    /// Each bot's AimPoint is used as an accumulator and is zeroed first.
    /// </summary>
    protected override void ApplyRepulsion() {
        base.CollectEntities<Bot>(ref this.repulsionBots, true);
        int overlapCount = 1;
        int iteration = 1;
        for (int i = 0; i < this.repulsionBots.Count; i++) {
            var bot = this.repulsionBots[i] as Bot;
            bot.AimPoint = Vector3L.zero;
        }
        // Repeats a full pair pass up to BotsRepulsionMaxIterations times while the previous pass
        // found any overlap. Positions are only read inside the loop, so pushes from repeated
        // passes add up in AimPoint.
        for (; overlapCount > 0 && iteration <= SharedConfigManager.Instance.GameConfig.BotsRepulsionMaxIterations; iteration++) {
            overlapCount = 0;
            for (int i = 0; i < this.repulsionBots.Count; i++) {
                var first = this.repulsionBots[i] as Bot;
                for (int j = i + 1; j < this.repulsionBots.Count; j++) {
                    var second = this.repulsionBots[j] as Bot;
                    // A bot with a pending move is checked at its next waypoint rather than at its
                    // current position.
                    Vector3L firstPosition = !first.MovePending ? first.Position : first.NextWaypoint;
                    Vector3L secondPosition = !second.MovePending ? second.Position : second.NextWaypoint;
                    Vector3L offset = Vector3L.Subtract(secondPosition, firstPosition);
                    // If two planned positions coincide, the current positions give the push a
                    // direction instead.
                    if (offset.SqrMagnitude() == 0L) {
                        offset = Vector3L.Subtract(second.Position, first.Position);
                    }
                    long sqrDistance = offset.SqrMagnitude();
                    // Bots overlap when they are closer than the sum of their approach values.
                    // Squared values are compared, so no square root is needed for the test.
                    long minDistance = first.GetApproachValue() + second.GetApproachValue();
                    long sqrMinDistance = minDistance * minDistance;
                    if (sqrDistance < sqrMinDistance) {
                        overlapCount++;
                        long distance = NumberFormatter.Sqrt(sqrDistance);
                        // A zero distance is bumped to 1 so the division that follows cannot
                        // divide by zero.
                        if (distance == 0L) {
                            distance = 1L;
                        }
                        // Example: approach values 500 and 500 give a minimum of 1000. At distance
                        // 600 the overlap is 400, scaled by the repulsion multiplier through
                        // SnapMath.ToFixed.
                        long push = minDistance - distance;
                        push = SnapMath.ToFixed(push * SharedConfigManager.Instance.GameConfig.BotsRepulsionForceMultiplier);
                        // The push runs along the offset from first to second. The second bot
                        // moves along it and the first the opposite way.
                        Vector3L pushVector = Vector3L.Divide(Vector3L.Scale(push, offset), distance);
                        Vector3L firstPush = Vector3L.Negate(pushVector);
                        Vector3L secondPush = pushVector;
                        Vector2L pushDirection = firstPush.Flatten();
                        Vector2L firstMoveDirection = Vector3L.Subtract(firstPosition, first.Position).Flatten();
                        Vector2L secondMoveDirection = Vector3L.Subtract(secondPosition, second.Position).Flatten();
                        // The plain push is kept unless the first bot's flattened push equals
                        // either bot's intended move or the separation vector. In that case one of
                        // the adjustments below is used.
                        bool keepPush = !Vector2L.AreEqual(pushDirection, firstMoveDirection) && !Vector2L.AreEqual(pushDirection, secondMoveDirection) && !Vector2L.AreEqual(pushDirection, Vector3L.Subtract(secondPosition, firstPosition).Flatten());
                        if (!keepPush) {
                            bool adjusted = false;
                            if (!adjusted && !Vector2L.AreEqual(pushDirection, firstPosition.Flatten())) {
                                long firstSqrMagnitude = firstPosition.SqrMagnitude();
                                long secondSqrMagnitude = secondPosition.SqrMagnitude();
                                // First choice: the bot nearer the origin is also pulled toward
                                // the origin by the push amount. A bot at the origin or an equal
                                // distance skips this.
                                if (firstSqrMagnitude < secondSqrMagnitude && Vector3L.NotEqual(firstPosition, Vector3L.zero)) {
                                    firstPush = Vector3L.Subtract(firstPush, Vector3L.Divide(Vector3L.Scale(push, firstPosition), firstPosition.Magnitude()));
                                    adjusted = true;
                                }
                                else if (firstSqrMagnitude > secondSqrMagnitude && Vector3L.NotEqual(secondPosition, Vector3L.zero)) {
                                    secondPush = Vector3L.Subtract(secondPush, Vector3L.Divide(Vector3L.Scale(push, secondPosition), secondPosition.Magnitude()));
                                    adjusted = true;
                                }
                            }
                            // Second choice, only when the push has positive x: the bot nearer z =
                            // 0 is pushed further toward z = 0.
                            if (!adjusted && pushDirection.x > 0L) {
                                long firstDepth = Math.Abs(firstPosition.z);
                                long secondDepth = Math.Abs(secondPosition.z);
                                if (firstDepth < secondDepth) {
                                    firstPush = Vector3L.Subtract(firstPush, Vector3L.Scale(push * Math.Sign(firstPosition.z), Vector3L.forward));
                                    adjusted = true;
                                }
                                else if (firstDepth > secondDepth) {
                                    secondPush = Vector3L.Subtract(secondPush, Vector3L.Scale(push * Math.Sign(secondPosition.z), Vector3L.forward));
                                    adjusted = true;
                                }
                            }
                            // If neither adjustment applied, moving bots get no push from this
                            // pair.
                            if (!adjusted) {
                                if (first.MovePending) {
                                    firstPush = Vector3L.zero;
                                }
                                if (second.MovePending) {
                                    secondPush = Vector3L.zero;
                                }
                            }
                        }
                        first.AimPoint = Vector3L.Add(first.AimPoint, firstPush);
                        second.AimPoint = Vector3L.Add(second.AimPoint, secondPush);
                    }
                }
            }
        }
        for (int i = 0; i < this.repulsionBots.Count; i++) {
            var bot = this.repulsionBots[i] as Bot;
            // From resolution version 54 on, bots in cover are not moved by repulsion.
            if (Instance.CurrentSetup.GetResolutionVersion() >= 54 && bot.IsInCover()) {
                continue;
            }
            Vector3L basePosition = !bot.MovePending ? bot.Position : bot.NextWaypoint;
            Vector3L targetPosition = Vector3L.Add(basePosition, bot.AimPoint);
            if (bot.MovePending) {
                // For a moving bot the adjusted target is extended 1000 times along the line from
                // its current position, and its next waypoint is recomputed toward that point. An
                // idle bot is placed directly at its target.
                targetPosition = Vector3L.Add(targetPosition, Vector3L.Scale(Vector3L.Subtract(targetPosition, bot.Position), 1000L));
                bot.ComputeNextWaypoint(targetPosition, 0L);
            }
            else {
                bot.Position = targetPosition;
            }
        }
        base.ApplyRepulsion();
        // The victory check runs after every repulsion step until the match has ended.
        if (!this.IsMatchOver) {
            this.CheckVictoryConditions();
        }
    }
    /// <summary>
    /// Returns the first class whose share of the whole list exceeds its limit, or null if none
    /// does. The limit is the match's weapon weight, or the class's MoveInterval when no match is
    /// given. Example: 4 bots with limit 0.5 return the class on its third copy (3/4 = 0.75). Two
    /// copies give exactly 0.5, which does not exceed the limit.
    /// </summary>
    public BotClass FindDominantUnitInSlot(List<BotClass> botClasses, Match match) {
        if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.DominantClassWarning)) {
            return null;
        }
        ListUtility.ResetDictionary(ref this.weaponCounts, null);
        for (int i = 0; i < botClasses.Count; i++) {
            BotClass botClass = botClasses[i];
            CollectionUtil.AddIfMissing<string, int>(this.weaponCounts, botClass.Name, 0, false);
            this.weaponCounts[botClass.Name] = this.weaponCounts[botClass.Name] + 1;
            float maxShare = (match == null) ? botClass.MoveInterval : match.GetWeaponWeight(botClass.Name);
            if ((float)this.weaponCounts[botClass.Name] / (float)botClasses.Count > maxShare) {
                return botClass;
            }
        }
        return null;
    }
    public Match.GameMode GetMatchMode() {
        return MatchController2.ToMatchMode(this.GetVictoryCondition());
    }
    /// <summary>
    /// Each of these callbacks runs the base handler, switches the screen to the matching control
    /// set, and except for OnMatchReset clears step mode.
    /// </summary>
    public override void OnMatchReset() {
        base.OnMatchReset();
        this.gameScreen.ShowSlowMotionControls();
    }
    public override void OnFastForward(float timeScale) {
        base.OnFastForward(timeScale);
        this.gameScreen.ShowSpeedControls();
        this.isSteppingDebugger = false;
    }
    public override void OnSlowMotion(float timeScale) {
        base.OnSlowMotion(timeScale);
        this.gameScreen.ShowFastForwardControls();
        this.isSteppingDebugger = false;
    }
    public override void OnMatchPaused(float timeScale) {
        base.OnFastForward(timeScale);
        this.gameScreen.ShowRunningControls();
        this.isSteppingDebugger = false;
    }
    public override void OnMatchEnd() {
        base.OnMatchEnd();
        this.gameScreen.ShowEndControls();
        this.isSteppingDebugger = false;
        this.ShowOverlay();
    }
    /// <summary>
    /// Clears IsMatchLoaded after the base unload.
    /// </summary>
    public override void OnMatchUnloaded() {
        base.OnMatchUnloaded();
        this.IsMatchLoaded = false;
        this.gameScreen.HideShiftForward();
    }
    /// <summary>
    /// Uses a fixed 100 while the daemon match watcher is enabled with display skipped. Otherwise
    /// the base duration applies.
    /// </summary>
    protected override float GetTurnDuration() {
        if (DaemonMatchWatcher.Instance.IsEnabled() && DaemonMatchWatcher.Instance.SkipDisplay) {
            return 100f;
        }
        return base.GetTurnDuration();
    }
    public void RefreshScreen() {
        this.gameScreen.ApplyAggroBgm();
    }
    /// <summary>
    /// Only reacts in step mode and only for the selected bot. It then moves to the reset controls
    /// and refreshes the counters.
    /// </summary>
    public void RefreshIfSelected(Bot bot) {
        if (!this.isSteppingDebugger) {
            return;
        }
        if (this.SelectedEntity == null || bot != this.SelectedEntity.Data) {
            return;
        }
        this.OnMatchReset();
        this.RefreshPlayerCounters();
    }
    public int MissionId { get; private set; }
    public GladiabotsGameConfig.MatchModeConfig GetMatchModeConfig() {
        return SharedConfigManager.Instance.GameConfig.RequireMatchModeConfig(this.GetMatchMode());
    }
    public static Match.GameMode ToMatchModeLegacy(VictoryCondition victoryCondition) {
        return MatchController2.ToMatchMode(victoryCondition);
    }
    /// <summary>
    /// These integers go into saved keys and default setup names, so renumbering them changes which
    /// stored setups are found.
    /// </summary>
    public enum GameMode2 {
        Campaign = 0,
        Sandbox = 1,
        MultiplayerMatch_Creation = 2,
        MultiplayerMatch_Join = 3,
        MultiplayerMatch_Replay = 4,
        Tutorial = 5,
        Custom = 100,
    }
    /// <summary>
    /// Numbered explicitly and not in declaration order. The switch in CheckVictoryConditions and
    /// the conversions depend on names, but stored data may depend on the numbers.
    /// </summary>
    public enum VictoryCondition {
        Collection = 2,
        Elimination = 3,
        Domination = 6,
        BattleRoyale_1Bot = 7,
        BattleRoyale_4Bots = 8,
        GetTheResource = 0,
        ScoreTheResource = 1,
        ScoreAllResources = 4,
        PreventEnemyFromScoring = 5,
        ApproachEnemy = 9,
        KillAllEnemies = 10,
    }
    public enum OrdinalKind {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
    }
}
