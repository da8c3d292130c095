using UnityEngine;
using System.Collections.Generic;
using Cinemachine;

public class BotSlotController : MonoBehaviour
{
    /// <summary>
    /// The view indexes are negative so they never collide with a slot index. They share the
    /// animator's "BotIndex" parameter with slot indexes.
    /// </summary>
    public const int TeamViewIndex = -1;
    public const int MenusViewIndex = -2;

    #region Private Variables

    [SerializeField] private Transform   botSlotsContainer;
    [SerializeField] private GameObject  botSlotPrefab;
    [SerializeField] private Vector3     botSlotColumnPadding;
    [SerializeField] private Vector3     botSlotRowPadding;

    [SerializeField] private float       targetRatio;
    [SerializeField] private float       botSlotRadius;

    [SerializeField] private CinemachineTargetGroup cmTargetGroup;
    [SerializeField] private int         teamViewMaxBotCount;

    // CMView
    [SerializeField] private GameObject  menusCMCam;
    [SerializeField] private GameObject  teamCMCam;

    [SerializeField] private GameObject  sceneContainer;
    [SerializeField] private Animator    sceneAnimator;
    #endregion

    #region Internal Variables

    // State
    Match.TeamSetup2 teamSetup;
    /// <summary>
    /// This is the number of active slots. botSlots may hold more, which are hidden.
    /// </summary>
    int localTeamSize;

    bool assignBots;

    List<CinemachineTargetGroup.Target> targetBuffer;
    List<SceneBotController> botSlots = new List<SceneBotController>();

    #endregion

    #region UIFlow Control

    // Action: Hide Scene
    public void HideScene()
    {
        sceneContainer.SetActive(false);
    }

    // Action: Show Scene
    public void ShowScene()
    {
        sceneContainer.SetActive(true);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// <para> Returns SceneBotController by index </para>
    /// </summary>
    /// <param name="index"> BotSlot index </param>
    /// <returns> Out of range => null </returns>
    public SceneBotController GetBotSlot(int index)
    {
        // With no slots the upper bound is -1, so every index returns null.
        if(index < 0 || index > botSlots.Count - 1)
            return null;
        return botSlots[index];
    }

    // Action: Start the rotator sequence of slot at index
    public void SetBotSlotEnabled(int index, bool enabled)
    {
        SceneBotController botSlot = GetBotSlot(index);
        if(botSlot != null)
            botSlot.StartRotatorSequence(enabled);
    }

    // Action: Toggle the rotator of slot at index
    public void SetBotSlotHighlight(int index, bool running)
    {
        SceneBotController botSlot = GetBotSlot(index);
        if(botSlot != null)
            botSlot.SetRotatorRunning(running);
    }

    // Action: Switch to the menus view
    public void ShowMenusViewDefault()
    {
        if(AnimatorUtil.IsUsable(sceneAnimator))
        {
            sceneAnimator.SetInteger("BotIndex", MenusViewIndex);
        }
        menusCMCam.SetActive(true);
        teamCMCam.SetActive(false);
        for(int index = 0; index < botSlots.Count; ++index)
        {
            SceneBotController botSlot = GetBotSlot(index);
            // All slots collapse here, but not instantly, unlike DisableAllBotSlots.
            botSlot.ApplyIdleState(false, false);
        }
    }

    // Action: Focus the slot at index, or one of the team / menus views
    public void SelectBotView(int botIndex)
    {
        if(AnimatorUtil.IsUsable(sceneAnimator))
        {
            sceneAnimator.SetInteger("BotIndex", botIndex);
        }

        // This is true for the team view (-1) and for any slot index. The menus view (-2) leaves
        // the slots' idle state untouched.
        if(TeamViewIndex <= botIndex)
        for(int index = 0; index < botSlots.Count; ++index)
        {
            SceneBotController botSlot = GetBotSlot(index);
            // Only the chosen slot expands. In the team view no index matches, so every slot
            // collapses instantly.
            botSlot.ApplyIdleState(index == botIndex, TeamViewIndex == botIndex);
        }

        menusCMCam.SetActive(MenusViewIndex == botIndex);
        teamCMCam.SetActive(TeamViewIndex == botIndex);
    }

    // Action: Collapse all slots instantly
    public void DisableAllBotSlots()
    {
        for(int index = 0; index < botSlots.Count; ++index)
        {
            SceneBotController botSlot = GetBotSlot(index);
            botSlot.ApplyIdleState(false, true);
        }
    }

    // Action: Hide the labels of all slots
    public void ClearAllBotSlots()
    {
        for(int index = 0; index < botSlots.Count; ++index)
        {
            SceneBotController botSlot = botSlots[index];
            botSlot.SetLabelVisible(false);
        }
    }

    // Action: Putting on the slot at index a behaviour label
    public void SetBotLoadout(int index, AiBehaviorTree behaviorTree)
    {
        // The index must name an existing slot, because the result is used without a null check.
        SceneBotController botSlot = GetBotSlot(index);
        botSlot.SetLabelName(behaviorTree);
    }

    /// <summary>
    /// <para> Shows a bot class and skin on the slot at index </para>
    /// </summary>
    public void ApplyBotAssignment(int index, BotClass botClass, SkinPattern skin, bool expanded, bool instant, bool assignBot = true)
    {
        SceneBotController botSlot = GetBotSlot(index);
        botSlot.ShowBot(botClass, skin);
        botSlot.ApplyIdleState(expanded, instant);
    }

    /// <summary>
    /// <para> Shows the bot configured by a team slot on the slot at index </para>
    /// </summary>
    public void ApplyConfigAssignment(int index, Match.GameMode gameMode, Match.TeamSlot teamSlot, bool expanded, bool instant, bool useOverride = true)
    {
        BotClass botClass = teamSlot.GetWeapon(useOverride);
        ApplyBotAssignment(index, botClass, teamSlot.BuildAllStats(gameMode, index, useOverride, false), expanded, instant, true);
    }

    /// <summary>
    /// <para> Sets up the slot at index as an active member of the team </para>
    /// </summary>
    /// <param name="index"> Slot index </param>
    /// <param name="gameMode"> Mode of the match </param>
    /// <param name="teamSlot"> Data config for this slot </param>
    /// <param name="assignBot"> Whether this slot gets its assigned bot as label</param>
    public void ConfigureBotSlotActive(int index, Match.GameMode gameMode, Match.TeamSlot teamSlot, bool expanded = false, bool instant = false, bool useOverride = true, bool assignBot = true)
    {
        // The index must name an existing slot, because the result is used without a null check.
        SceneBotController botSlot = GetBotSlot(index);
        ApplyConfigAssignment(index, gameMode, teamSlot, expanded, instant, useOverride);
        botSlot.ShowBot(teamSlot.GetWeapon(useOverride), teamSlot.BuildAllStats(gameMode, index, useOverride, false));
        AiBehaviorTree behaviorTree = (!assignBot) ? null : teamSlot.GetAssignedBot();
        botSlot.SetLabelName(behaviorTree);
        botSlot.SetLabelVisible(true);
        // Only slots within the target array get camera weight, and the array holds at most
        // teamViewMaxBotCount targets.
        if(null != cmTargetGroup && index < cmTargetGroup.m_Targets.Length)
            cmTargetGroup.m_Targets[index].weight = 1f;
        botSlot.ApplyIdleState(expanded, instant);
    }

    /// <summary>
    /// <para> Hides the slot at index and drops it from the camera group </para>
    /// </summary>
    /// <param name="index"> Slot index </param>
    public void ClearBotSlot(int index)
    {
        // The index must name an existing slot, because the result is used without a null check.
        SceneBotController botSlot = GetBotSlot(index);
        botSlot.HideBot();
        // A zero weight keeps the target in the group but drops it from framing.
        if(null != cmTargetGroup && index < cmTargetGroup.m_Targets.Length)
            cmTargetGroup.m_Targets[index].weight = 0f;
    }

    /// <summary>
    /// <para> Sets up the positions and configs of all bot slots </para>
    /// </summary>
    /// <param name="gameMode"> Mode of the match </param>
    /// <param name="setup"> Team setup holding the slot configs </param>
    /// <param name="assignBots"> Whether the slots get their assigned bots as labels </param>
    /// <param name="teamSize"> Overrides the team size if greater than zero </param>
    public void LayoutMatch(Match.GameMode gameMode, Match.TeamSetup2 setup, bool assignBots = true, bool useOverride = true, int teamSize = -1)
    {
        this.teamSetup = setup;
        this.assignBots = assignBots;

        // A teamSize of zero or less means the setup's own slot count is used.
        localTeamSize = teamSize <= 0
                      ? this.teamSetup.Slots.Length
                      : teamSize;

        // The pool only grows. Slots beyond the team size are kept and hidden below, not
        // destroyed.
        if (localTeamSize > botSlots.Count)
        {
            for (int index = botSlots.Count; index < localTeamSize; ++index)
            {
                GameObject slotObject = FeatureGate.GetInstance().Spawn(botSlotPrefab, botSlotsContainer.position, botSlotsContainer.rotation, botSlotsContainer, true, FeatureGate.SpawnMode.Default);
                SceneBotController botSlot = slotObject.GetComponent<SceneBotController>();
                botSlots.Add(botSlot);
            }
        }

        // Rows grow with the square root of the team size over targetRatio, so targetRatio must be
        // above zero. For 5 bots at ratio 1: sqrt(5)=2.23 gives 2 rows, ceil(5/2)=3 columns.
        int rowCount = Mathf.Max(1, Mathf.FloorToInt(Mathf.Sqrt(localTeamSize / targetRatio)));
        int columnCount = Mathf.CeilToInt((float)localTeamSize / (float)rowCount);
        // The first row absorbs the shortfall of rows*columns over the team size. For 5 bots in
        // 2x3 the first row holds 3+(5-6)=2 and the second row holds 3.
        int firstRowCount = columnCount + (localTeamSize - rowCount * columnCount);
        int slotOffset = 0;
        for (int row = 0; row < rowCount; ++row)
        {
            int rowSize = (row != 0) ? columnCount : firstRowCount;

            for (int column = 0; column < rowSize; ++column)
            {
                int slotIndex = column + slotOffset;
                SceneBotController botSlot = botSlots[slotIndex];
                // When teamSize overrides the setup and exceeds its slot count, the extra slots
                // get a default TeamSlot.
                Match.TeamSlot teamSlot = CollectionUtil.GetOrDefault(this.teamSetup.Slots, slotIndex, default(Match.TeamSlot));
                // Spacing
                Vector3 position = Vector3.zero;
                // This centres the row on the container. For a row of 3 with padding p, the slots
                // sit at -p, 0 and +p.
                position -= botSlotColumnPadding * (rowSize - 1) / 2f; // Offset to left
                position += botSlotColumnPadding * column;
                position += botSlotRowPadding * row;
                botSlot.GetSlotTransform().localPosition = position;

                ConfigureBotSlotActive(slotIndex, gameMode, teamSlot, false, false, useOverride, this.assignBots);
            }
            slotOffset += rowSize;
        }

        for (int index = localTeamSize; index < botSlots.Count; ++index)
            ClearBotSlot(index);

        // Update cmTargetGroup targets
        if (null != cmTargetGroup)
        {
            int targetSize = Mathf.Min(teamViewMaxBotCount, localTeamSize);
            // The target array is only rebuilt when it is too short, and it never shrinks. Extra
            // targets stay in place with the zero weight set by ClearBotSlot.
            if (targetSize > cmTargetGroup.m_Targets.Length)
            {
                // This runs after the slots were configured, so slots whose target did not exist
                // yet at ConfigureBotSlotActive get weight 1 here.
                AppendBotTargetsUnitWeight(ref targetBuffer, false);
                cmTargetGroup.m_Targets = targetBuffer.ToArray();
            }
        }
    }

    /// <summary>
    /// <para> Adds a camera target for each shown bot slot </para>
    /// </summary>
    /// <param name="targets"> Target list to fill </param>
    /// <param name="append"> Keep the list's current targets if true </param>
    public void AppendBotTargetsUnitWeight(ref List<CinemachineTargetGroup.Target> targets, bool append = false)
    {
        // Without append, earlier targets are dropped before the new ones are added.
        if(!append)
            ListUtility.Reset(ref targets, (IEnumerable<CinemachineTargetGroup.Target>)null);

        // Targets are capped at teamViewMaxBotCount even when more slots are active.
        for(int count = Mathf.Min(teamViewMaxBotCount, localTeamSize), index = 0; index < count; ++index)
        {
            CinemachineTargetGroup.Target target = default(CinemachineTargetGroup.Target);
            target.target = botSlots[index].CamGroupTransform;
            target.weight = 1f;
            target.radius = botSlotRadius;
            targets.Add(target);
        }
    }

    #endregion

    /// <summary>
    /// These members forward unchanged. The three weight variants all add targets of weight 1.
    /// </summary>
    public void ShowSceneForMenu() { ShowScene(); }
    public void HideSceneForTeam() { HideScene(); }
    public void ResetAllBotSlots() { DisableAllBotSlots(); }
    public void LayoutMatchFromOne(Match.GameMode gameMode, Match.TeamSetup2 setup, bool assignBots = true, bool useOverride = true, int teamSize = -1) { LayoutMatch(gameMode, setup, assignBots, useOverride, teamSize); }
    public void AppendBotTargetsHighWeight(ref List<CinemachineTargetGroup.Target> targets, bool append = false) { AppendBotTargetsUnitWeight(ref targets, append); }
    public void AppendBotTargetsMidWeight(ref List<CinemachineTargetGroup.Target> targets, bool append = false) { AppendBotTargetsUnitWeight(ref targets, append); }
    public void AppendBotTargetsLowWeight(ref List<CinemachineTargetGroup.Target> targets, bool append = false) { AppendBotTargetsUnitWeight(ref targets, append); }
}
