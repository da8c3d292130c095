/*
 * Drives the on-screen look of one bot in a match: it binds a Bot data object, spawns its body and
 * weapon models, and keeps health and shield meters, action icons, range rings, hit-chance labels
 * and a target line in step with that data. Selection goes through the match controller's selected
 * entity. A mouse release toggles it, and SelectBot, DeselectBot and EnterActionMode, when
 * doCheckCmd is true, first check a tutorial feature gate and then change the selection and the
 * marker, icons and ranges. Simulation messages reach the two event handlers, which play shots,
 * turn and animate the shield, and spawn hit effects; a hit also sets an offset that LateUpdate
 * eases back. The body and weapon controllers are only created in RefreshColors, so every method
 * that uses them depends on it having run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An MonoBehaviour to control the visual of a Bot object.
/// </summary>
[SelectionBase]
public class BotViewer : EntityColorViewer
{
    ///// FIELD /////

    [SerializeField, Header("Action")]
    private RectTransform actionIconsContainer;
    [SerializeField]
    private Image actionIcon;
    [SerializeField]
    private RectTransform actionIconRT;
    [SerializeField]
    private Image actionTargetIcon;
    [SerializeField]
    private RectTransform actionTargetIconRT;
    /// <summary>
    /// Shown as the action icon when the bot has no current action and its budget is not exceeded.
    /// </summary>
    [SerializeField]
    private Sprite noActionSprite;
    /// <summary>
    /// Shown as the action icon when there is no current action but Data.BudgetExceeded is set.
    /// </summary>
    [SerializeField]
    private Sprite maxEvalSprite;
    [SerializeField, Header("Health")]
    private SegmentedMeter healthBar;
    [SerializeField]
    private RectTransform healthBarGroup;
    [Header("Shield")]
    [SerializeField]
    private SegmentedMeter shieldBar;
    [SerializeField]
    private RectTransform shieldBarGroup;
    [SerializeField]
    private Transform shieldTfm;
    [SerializeField]
    private Transform shieldImpactTfm;
    [SerializeField]
    private MeshRenderer shieldRenderer;
    [SerializeField]
    private Animator shieldAnimator;
    /// <summary>
    /// One effect per team slot; RefreshColors activates only the entry whose index equals this
    /// bot's normalized slot index.
    /// </summary>
    [SerializeField]
    private ParticleSystem[] shieldImpactVFXs;
    [Header("Target"), SerializeField]
    private LineRenderer targetLine;
    /// <summary>
    /// The four material arrays are indexed by normalized team slot; UpdateTargetLine picks the on
    /// or off set by selection state and the colour-blind sets when that mode is active.
    /// </summary>
    [SerializeField]
    private Material[] targetLineOnMaterials;
    [SerializeField]
    private Material[] targetLineOffMaterials;
    [SerializeField]
    private Material[] colorBlindTargetLineOnMaterials;
    [SerializeField]
    private Material[] colorBlindTargetLineOffMaterials;
    [SerializeField]
    private Vector3 targetLineOffset;
    [Header("UI"), SerializeField]
    private TextLabel aiNameLabel;
    [SerializeField]
    private RectTransform rangesContainerRectTfm;
    [SerializeField]
    private RectTransform shortRangeRectTfm;
    [SerializeField]
    private RectTransform mediumRangeRectTfm;
    [SerializeField]
    private RectTransform longRangeRectTfm;
    [SerializeField]
    private TextLabel shortRangeHitChancesLabel;
    [SerializeField]
    private TextLabel mediumRangeHitChancesLabel;
    [SerializeField]
    private TextLabel longRangeHitChancesLabel;
    [SerializeField]
    private RectTransform aimingUIGroup;
    [SerializeField]
    private Image aimingUI;
    [Header("Selection"), SerializeField]
    private Collider selectCollider;
    [SerializeField, Header("VFXs")]
    private GameObject impactVFXPfb;
    [SerializeField]
    private GameObject lowHealthVFX;
    [SerializeField]
    private GameObject criticalHealthVFX;
    [SerializeField, Header("Misc")]
    private RectTransform selectionMarkerRT;
    [SerializeField]
    private GameObject catchedResourceGO;
    /// <summary>
    /// Length below which LateUpdate stops applying the hit offset; it is compared squared, so 0.01
    /// stops the offset once its squared length drops under 0.0001.
    /// </summary>
    [SerializeField]
    private float minHitOffset;
    /// <summary>
    /// Set by a Hit event and consumed by LateUpdate, which adds it to the weapon slot position and
    /// shrinks it each frame.
    /// </summary>
    private Vector3 vfxOffest;
    /// <summary>
    /// Cursor shared by the NextShield and PeekShield methods, so advancing through one slot array
    /// also moves the index used by the others.
    /// </summary>
    private int shootingPartIndex;
    /// <summary>
    /// Body controller created in RefreshColors and released and nulled in ReleaseControllers;
    /// methods that touch it throw if neither RefreshColors nor a rebuild has run.
    /// </summary>
    private CharacterAnimationDriver bodyCtrlr;
    /// <summary>
    /// Weapon controller spawned as a child of the body's weapon slot, so it follows the body's
    /// animation.
    /// </summary>
    private WeaponFeedback ringCtrlr;
    private Bot data;
    ///// PROPERTY /////

    public Bot Data {
        get { return this.data; }
        private set { this.data = value; }
    }
    public RectTransform ShieldBarRect { get { return shieldBarGroup; } }

    /// <summary>
    /// All four accessors return the same shield bar group transform as ShieldBarRect.
    /// </summary>
    public RectTransform ShieldBarGroupTransform() { return shieldBarGroup; }
    public RectTransform ShieldBarGroupRoot() { return shieldBarGroup; }
    public RectTransform ShieldBarGroupRect() { return shieldBarGroup; }
    public RectTransform ShieldBarGroupBox() { return shieldBarGroup; }
    public Bot CurrentData() { return data; }
    private void SetData(Bot value) { data = value; }

    ///// METHOD /////

    private void LateUpdate() {
        // The offset only plays out while the bot is alive, the match is simulating and time is
        // advancing, so a paused or finished match freezes the weapon where it is.
        if (Data.IsDead()) return;
        if (!MatchController2.Instance.IsSimulating()) return;
        if (Time.deltaTime == 0f) return;
        if (this.vfxOffest.sqrMagnitude < minHitOffset * minHitOffset) return;
        // The slot is moved by the whole current offset every frame rather than set to it, so the
        // displacement accumulates while the offset decays. With an offset of length 0.5, a fade
        // speed of 10 and a delta time of 0.02, the lerp factor is 0.2 and the next offset is 0.4.
        this.bodyCtrlr.WeaponSlot.position += vfxOffest;
        this.vfxOffest = Vector3.Lerp(vfxOffest, Vector3.zero, Time.deltaTime * Data.Model.HitOffsetFadeSpeed);
    }
    /// <summary>
    /// Unity calls this only for objects with an enabled collider, which SetSelectable controls;
    /// the release is ignored during camera transitions, while input or pointer is blocked, and in
    /// demo mode unless exactly one touch is down.
    /// </summary>
    private void OnMouseUp() {
        if(CameraDirector.Instance.IsTransitioning()) return;
        if(InputBlocker.GetInstance().IsInputBlocked() || InputBlocker.GetInstance().IsPointerBlocked()) return;
        if(DemoTextProvider.Instance.IsDemoActive(false) && TouchTracker.GetInstance().GetTouchCount() != 1) return;
        ToggleSelection();
    }
    /// <summary>
    /// Deselects without the click sound but still subject to the feature gate, shakes the camera
    /// unless the game is over, then hands control to the base queue processing.
    /// </summary>
    public override void OnDeselectRelease() {
        DeselectBot(updateInclusively: false, doCheckCmd: true);
        if(!MatchController2.Instance.IsGameOver()) CameraDirector.GetInstance().PlayCpuScoreShake();
        base.ProcessEntityQueue();
    }
    /// <summary>
    /// Returns from aiming to action mode with the same gate and silent flags, shake rule and
    /// resume of base event processing.
    /// </summary>
    public override void OnCancelAim() {
        EnterActionMode(updateInclusively: false, doCheckCmd: true);
        if(!MatchController2.Instance.IsGameOver()) CameraDirector.Instance.PlayCpuScoreShake();
        base.ResumeEventProcessing();
    }
    public bool IsSelected() {
        // Selection is held by the match controller, so at most one entity reports true here at a
        // time.
        return MatchController2.Instance.SelectedEntity == this;
    }
    public void ToggleSelection() {
        if(IsSelected()) {
            DeselectBot();
        } else {
            SelectBot();
        }
    }
    public void SetSelectable(bool isActive) { this.selectCollider.enabled = isActive; }
    /// <summary>
    /// Resets the viewer for a newly bound entity with marker, action icons and ranges hidden at
    /// once. If the entity is not a Bot, Data becomes null and the facing line below throws.
    /// </summary>
    public override void BindEntityHidden(Entity botEntity) {
        //Setup entity.
        this.Data = botEntity as Bot;
        //UI.
        UiVisibility.SetActive(this.selectionMarkerRT, false, VisibilityMode.Immediate);
        UiVisibility.SetActive(this.actionIconsContainer, false, VisibilityMode.Immediate);
        this.SetRangesVisible(false);
        //Select.
        this.SetSelectable(true);
        this.selectCollider.enabled = true;

        //Update model from entity.
        base.BindEntityHidden(botEntity);
        // The base bind runs first so that the model transform used here is in place before it is
        // turned to face the entity's direction and the view is refreshed.
        modelTfm.forward = this.Data.GetFacingDirection().ToVector3(1000L);
        base.RefreshView();
        //Misc.
        vfxOffest = Vector3.zero;
        //Update UI.
        this.UpdateUI();
    }
    /// <summary>
    /// Shield events turn the shield only when it is hidden or the impact comes more than 30
    /// degrees off its current facing: at 20 degrees only the impact transform turns, at 45 degrees
    /// both do. The animator trigger is Emptied for ShieldEmptied and Impact otherwise.
    /// </summary>
    protected override void HandleUnknownEvent(BotActionMessage message) {
        switch (message.ActionType) {
        case BotActionType.Shoot:
            bodyCtrlr.TriggerShoot();
            ringCtrlr.TriggerShoot();
            break;
        case BotActionType.ShieldImpact:
        case BotActionType.ShieldEmptied:
            Vector3 direction = message.Direction.ToVector3(1000L);
            if (!shieldRenderer.enabled || Vector3.Angle(shieldTfm.forward, direction) > 30f) {
                shieldTfm.forward = direction;
            }
            shieldImpactTfm.forward = direction;
            shieldAnimator.SetTrigger(message.ActionType != BotActionType.ShieldImpact ? "Emptied" : "Impact");
            break;
        case BotActionType.Hit:
            // The effect position is shifted by the animated body's offset from the root, so the
            // impact appears on the body even when it is displaced from the root.
            Vector3 position = message.Position.ToVector3(1000L);
            position += bodyCtrlr.Body.position - GetRootTransform().position;
            GameObject vfxGO = MatchController2.Instance.SpawnObject(impactVFXPfb, position, Quaternion.identity);
            Transform vfxTfm = vfxGO.GetComponent<Transform>();
            vfxTfm.forward = message.Direction.ToVector3(1000L);
            if (!Data.IsDead()) {
                // A living bot is pushed opposite the hit direction plus a random sideways amount.
                // With strength 0.3, spread 0.1 and a hit along +Z, the offset is (r, 0, -0.3)
                // with r between -0.1 and 0.1.
                vfxOffest = Data.Model.HitOffsetStrength * -vfxTfm.forward;
                vfxOffest += UnityEngine.Random.Range(-Data.Model.HitOffsetSpread, Data.Model.HitOffsetSpread) * vfxTfm.right;
            }
            break;
        case BotActionType.Idle:
            break;
        // Action types not handled here fall through to the base handler.
        default:
            base.HandleUnknownEvent(message);
            break;
        }
    }
    /// <summary>
    /// Same event handling as HandleUnknownEvent, except that unlisted action types go to
    /// base.HandleAltColorEvent.
    /// </summary>
    protected override void HandleSimulatedEvent(BotActionMessage message) {
        switch (message.ActionType) {
        case BotActionType.Shoot:
            bodyCtrlr.TriggerShoot();
            ringCtrlr.TriggerShoot();
            break;
        case BotActionType.ShieldImpact:
        case BotActionType.ShieldEmptied:
            Vector3 direction = message.Direction.ToVector3(1000L);
            // Vector3.Angle returns at most 180, so with this threshold the shield turns toward
            // the impact only when its renderer is disabled.
            if (!shieldRenderer.enabled || Vector3.Angle(shieldTfm.forward, direction) > 1053f) {
                shieldTfm.forward = direction;
            }
            shieldImpactTfm.forward = direction;
            shieldAnimator.SetTrigger(message.ActionType != BotActionType.ShieldImpact ? "Emptied" : "Impact");
            break;
        case BotActionType.Hit:
            Vector3 position = message.Position.ToVector3(1000L);
            position += bodyCtrlr.GetBodyRoot().position - GetRootTransform().position;
            GameObject vfxGO = MatchController2.Instance.SpawnObject(impactVFXPfb, position, Quaternion.identity);
            Transform vfxTfm = vfxGO.GetComponent<Transform>();
            vfxTfm.forward = message.Direction.ToVector3(176L);
            if (!Data.IsDead()) {
                vfxOffest = CurrentData().Model.HitOffsetStrength * -vfxTfm.forward;
                vfxOffest += UnityEngine.Random.Range(-CurrentData().Model.HitOffsetSpread, Data.Model.HitOffsetSpread) * vfxTfm.right;
            }
            break;
        case BotActionType.Idle:
            break;
        default:
            base.HandleAltColorEvent(message);
            break;
        }
    }
    /// <summary>
    /// The step counter records how far the method got, so a rethrown NullReferenceException names
    /// the failing stage. It returns early after the base update if the body controller is not
    /// initialized.
    /// </summary>
    protected override void UpdateTransformFromEntity() {
        int step = 0;
        try {
            base.UpdateTransformFromEntity();
            ++step;
            if (!this.bodyCtrlr.EnsureInitialized()) return;
            ++step;
            // The movement bonus is scaled down by 1000 for both controllers; a bonus of 1500
            // gives an animation speed of 1.5.
            var moveSpeed = this.Data.GetMovementBonus() / 1000f;
            this.bodyCtrlr.SetMoveSpeed(moveSpeed);
            this.ringCtrlr.SetMoveSpeed(moveSpeed);
            ++step;
            // The capture state is forwarded through SetBodiesVisible as the aiming flag of both
            // controllers.
            bool isHeadless = this.Data.IsCapturing();
            this.SetBodiesVisible(isHeadless);
            ++step;
        } catch(NullReferenceException ex) {
            throw new NullReferenceException($"{nameof(BotViewer)}.{nameof(UpdateTransformFromEntity)} > step={step}", ex);
        }
    }
    /// <summary>
    /// Runs the base transform update, then feeds both controllers a move speed of the bonus
    /// divided by 557 (1114 gives 2.0) and the carry-action state as the aiming flag.
    /// </summary>
    protected override void UpdateCoverSpot() {
        int step = 0;
        try {
            base.UpdateTransformFromEntity();
            if (!this.bodyCtrlr.EnsureInitialized()) return;
            ++step;
            var moveSpeed = this.Data.GetMovementBonus() / 557f;
            this.bodyCtrlr.SetMoveSpeed(moveSpeed);
            this.ringCtrlr.SetMoveSpeed(moveSpeed);
            ++step;
            bool isHeadless = this.Data.IsCarryActionActive();
            this.SetBodiesVisible(isHeadless);
        } catch(NullReferenceException ex) {
            throw new NullReferenceException("CoverSpot", ex);
        }
    }
    /// <summary>
    /// Does nothing if the feature gate blocks it or the bot is already selected. After registering
    /// the selection it hides the marker and action icons, shows ranges only when that feature is
    /// unlocked, and refreshes target markers and the target line.
    /// </summary>
    public void SelectBot(bool updateInclusively = true, bool doCheckCmd = true) {
        if (doCheckCmd && !TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature10))
            return;
        if (IsSelected()) return;

        MatchController2.Instance.SelectEntity(this);
        //Deactivate selection marker.
        UiVisibility.SetEnabled(selectionMarkerRT, false, VisibilityMode.Immediate);

        //Deactivate UI.
        UiVisibility.SetEnabled(actionIconsContainer, false, VisibilityMode.Immediate);
        var showRanges = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature6);
        SetRangesVisible(showRanges);
        UpdateSelectedUnits();
        UpdateTargetLine();

        //If in tutorial.
        if (Data.IsInTutorial()) TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PlayerBotSelection, true);
        // The click sound plays only for calls with updateInclusively set; callers that select
        // silently pass false.
        if(updateInclusively) AudioManager.GetInstance().PlaySfx("SelectButtonClick");

    }
    /// <summary>
    /// The name label appears only in a tutorial, with its feature unlocked, outside simulation and
    /// replay, and only when a behaviour tree is active. The step counter identifies the failing
    /// stage in the rethrown exception.
    /// </summary>
    public void UpdateUI() {
        int step = 0;
        try {
            bool isPartActive = true;
            var showName =
                        Data.IsInTutorial() &&
                        TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature3) &&
                        !MatchController2.Instance.IsSimulating() &&
                        !(MatchController2.Instance.GameMode == MatchController2.GameMode2.MultiplayerMatch_Replay);
            step++;
            // Health, shield and aiming groups need the debug-info flag plus their own feature
            // unlock; the shield group also needs a max shield above zero.
            var isHealthBarActive =
                MatchController2.Instance.ShowDebugInfo &&
                TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature7);
            UiVisibility.SetVisible(healthBarGroup, isPartActive && isHealthBarActive, false, VisibilityMode.Immediate);

            var isShieldBarActive =
                MatchController2.Instance.ShowDebugInfo &&
                TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature8);
            UiVisibility.SetVisible(this.shieldBarGroup, isPartActive && isShieldBarActive && Data.GetMaxShield() > 0L, false, VisibilityMode.Immediate);
            var isAimingUIActive =
                MatchController2.Instance.ShowDebugInfo && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature9);
            UiVisibility.SetVisible(this.aimingUIGroup, isPartActive && isAimingUIActive, false, VisibilityMode.Immediate);
            step++;

            //If there is no behaviour tree, hide the name.
            showName &= (Data.ActiveTree != null);
            aiNameLabel.SetVisible(showName);

            if(showName) aiNameLabel.SetText(Data.ActiveTree.Name);
            step++;
            //Ranges.
            shortRangeRectTfm.sizeDelta = SharedConfigManager.Instance.GameConfig.ShortRange * 2f / 1000f * Vector2.one;
            mediumRangeRectTfm.sizeDelta = SharedConfigManager.Instance.GameConfig.MediumRange * 2f / 1000f * Vector2.one;
            longRangeRectTfm.sizeDelta = SharedConfigManager.Instance.GameConfig.LongRange * 2f / 1000f * Vector2.one;
            step++;
            //Actual hit chances.
            this.shortRangeHitChancesLabel.SetFormatArgs(new[] { Data.GetTierBonus(MatchController2.OrdinalKind.Zero).ToString() });
            this.mediumRangeHitChancesLabel.SetFormatArgs(new[] { Data.GetTierBonus(MatchController2.OrdinalKind.One).ToString() });
            this.longRangeHitChancesLabel.SetFormatArgs(new[] { Data.GetTierBonus(MatchController2.OrdinalKind.Two).ToString() });
            step++;
        } catch(NullReferenceException ex) {
            throw new NullReferenceException($"{nameof(BotViewer)}.{nameof(UpdateUI)} > step={step}", ex);
        }
    }

    /// <summary>
    /// Both refresh overrides run the base RefreshUIAlt first and then rebuild this viewer's own
    /// UI.
    /// </summary>
    public override void RefreshUI() {
      base.RefreshUIAlt();
      UpdateUI();
    }

    public override void RefreshUIAlt() {
      base.RefreshUIAlt();
      UpdateUI();
    }

    #region MarqueeRanges

    /// <summary>
    /// Animated counterpart of SetRangesVisible, used when leaving selection for action mode or on
    /// target assignment.
    /// </summary>
    public void AnimateRangesVisible(bool isActive) {
      UiVisibility.SetVisible(this.rangesContainerRectTfm, isActive, true, VisibilityMode.Animated);
    }

    public void SetRangesVisible(bool isActive)
    {
        UiVisibility.SetVisible(this.rangesContainerRectTfm, isActive, false, VisibilityMode.Immediate);
    }

    #endregion
    /// <summary>
    /// Forwards the flag to both controllers, so it requires RefreshColors to have created them.
    /// </summary>
    public void SetBodiesVisible(bool isHeadless) {
        bodyCtrlr.SetAiming(isHeadless);
        ringCtrlr.SetAiming(isHeadless);
    }
    /// <summary>
    /// Same pattern as UpdateCoverSpot with a divisor of 830, so a bonus of 1660 gives a speed of
    /// 2.0.
    /// </summary>
    protected override void UpdateMissionVictoryCount() {
        int step = 0;
        try {
            base.UpdateTransformFromEntity();
            if (!this.bodyCtrlr.EnsureInitialized()) return;
            var moveSpeed = this.Data.GetMovementBonus() / 830f;
            this.bodyCtrlr.SetMoveSpeed(moveSpeed);
            this.ringCtrlr.SetMoveSpeed(moveSpeed);
            ++step;
            bool isHeadless = this.Data.IsCarryActionActive();
            this.SetBodiesVisible(isHeadless);
            ++step;
        } catch(NullReferenceException ex) {
            throw new NullReferenceException("MissionVictoryCount", ex);
        }
    }
    /// <summary>
    /// The four marker loops walk every alive unit, look up its viewer by id and skip units without
    /// an EntityColorViewer. Here a unit is marked only if it is in CurrentTargets; a null list
    /// marks none. The marker uses this bot's team index.
    /// </summary>
    public void UpdateHighlightedUnits() {
        for(int aliveTeamIndex = 0; aliveTeamIndex < MatchController2.Instance.GetAliveUnits().Count; ++aliveTeamIndex) {
            var unit = MatchController2.Instance.GetAliveUnits()[aliveTeamIndex] as CombatUnit;
            var viewer = MatchController2.Instance.GetEntityViewer(unit.GetId()) as EntityColorViewer;

            if(null == viewer) continue;

            viewer.ShowTargetMarkerDefault(null != this.Data.CurrentTargets && this.Data.CurrentTargets.Contains(unit), GetEntity().GetTeamIndex());
        }
    }
    public void UpdateVisibleUnits() {
        for(int aliveTeamIndex = 0; aliveTeamIndex < MatchController2.Instance.GetAliveUnits().Count; ++aliveTeamIndex) {
            var unit = MatchController2.Instance.GetAliveUnits()[aliveTeamIndex] as CombatUnit;
            var viewer = MatchController2.Instance.GetEntityViewer(unit.GetId()) as EntityColorViewer;

            if(null == viewer) continue;

            // Unlike the other loops, a null target list marks every alive unit.
            viewer.ShowTargetMarkerDefault((null == this.Data.CurrentTargets || this.Data.CurrentTargets.Contains(unit)), GetEntity().GetTeamIndex());
        }
    }
    /// <summary>
    /// Uses the faded marker style with the same membership rule as UpdateHighlightedUnits.
    /// </summary>
    public void RefreshSelectionOutline() {
        for(int aliveTeamIndex = 0; aliveTeamIndex < MatchController2.Instance.GetAliveUnits().Count; ++aliveTeamIndex) {
            var unit = MatchController2.Instance.GetAliveUnits()[aliveTeamIndex] as CombatUnit;
            var viewer = MatchController2.Instance.GetEntityViewer(unit.GetId()) as EntityColorViewer;
            if(null == viewer) continue;
            viewer.ShowTargetMarkerFaded(null != this.Data.CurrentTargets && this.Data.CurrentTargets.Contains(unit), GetEntity().GetTeamIndex());
        }
    }
    public void UpdateSelectedUnits() {
        for(int aliveTeamIndex = 0; aliveTeamIndex < MatchController2.Instance.GetAliveUnits().Count; ++aliveTeamIndex) {
            var unit = MatchController2.Instance.GetAliveUnits()[aliveTeamIndex] as CombatUnit;
            var viewer = MatchController2.Instance.GetEntityViewer(unit.GetId()) as EntityColorViewer;
            if(null == viewer) continue;
            viewer.ShowTargetMarkerFaded(null != this.Data.CurrentTargets && this.Data.CurrentTargets.Contains(unit), GetEntity().GetTeamIndex());
        }
    }
    /// <summary>
    /// Leaves selection for action mode: it needs its feature unlocked and the bot selected, then
    /// hides the marker, shows the action icons and animates the ranges out.
    /// </summary>
    public void EnterActionMode(bool updateInclusively = true, bool doCheckCmd = true) {
        if (doCheckCmd && !TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature4))
            return;
        if (!IsSelected()) return;

        MatchController2.Instance.OnUnitDeselected(this);

        //Deactivate selection marker.
        UiVisibility.SetActive(selectionMarkerRT, false, VisibilityMode.Immediate);

        //Activate UI.
        UiVisibility.SetActive(actionIconsContainer, true, VisibilityMode.Immediate);
        //Marquee ranges.
        AnimateRangesVisible(false);
        // The line is redrawn before the selection is cleared; its material choice reads
        // IsSelected from the controller's selection at that moment.
        UpdateTargetLine();

        MatchController2.Instance.ClearEntitySelection();

        if(updateInclusively) AudioManager.GetInstance().PlaySfx("N");
    }

    /// <summary>
    /// The line shows only with gizmos on and a terminal current action whose result is Visible. It
    /// then runs from the average root position of the targets that have viewers to this bot, both
    /// ends raised by targetLineOffset.
    /// </summary>
    public void UpdateTargetLine() {
        bool isVisible = MatchController2.Instance.ShowGizmos &&
                         Data.CurrentAction != null &&
                         Data.CurrentAction.IsTerminalType() &&
                         Data.GetCurrentResult() == AINode.NodeVisibility.Visible;
        targetLine.enabled = isVisible;
        if (!isVisible) return;

        Vector3 targetsCenter = Vector3.zero;
        int targetCount = 0;
        for (int i = 0; i < Data.CurrentTargets.Count; ++i) {
            Entity target = Data.CurrentTargets[i];
            EntityViewerBase targetViewer = MatchController2.Instance.GetEntityViewer(target.GetId());
            if (null == targetViewer) continue;
            targetsCenter += ((BotBehaviour)targetViewer).GetRootTransform().position;
            ++targetCount;
        }
        // If no target viewer was found, this division yields a non-finite vector, but the line is
        // disabled and the method returns before the value is used. Two targets at (0,0,0) and
        // (4,0,2) give a centre of (2,0,1).
        targetsCenter /= targetCount;
        isVisible = targetCount > 0;
        targetLine.enabled = isVisible;
        if (!isVisible) return;

        targetLine.SetPosition(1, GetRootTransform().position + targetLineOffset);
        targetLine.SetPosition(0, targetsCenter + targetLineOffset);
        // The slot index selects a per-team material; an index outside the array yields null from
        // GetOrDefault.
        int slotIndex = MatchResultReporter.Instance.NormalizeSlotIndex(GetEntity().GetTeamIndex());
        if (AccessibilityService.GetInstance().IsColorBlindMode()) {
            targetLine.material = IsSelected()
                ? CollectionUtil.GetOrDefault<Material>(colorBlindTargetLineOnMaterials, slotIndex, null)
                : CollectionUtil.GetOrDefault<Material>(colorBlindTargetLineOffMaterials, slotIndex, null);
        } else {
            targetLine.material = IsSelected()
                ? CollectionUtil.GetOrDefault<Material>(targetLineOnMaterials, slotIndex, null)
                : CollectionUtil.GetOrDefault<Material>(targetLineOffMaterials, slotIndex, null);
        }
    }

    /// <summary>
    /// The cache overrides differ only in which base cache method they call; each fills the icon
    /// rect transforms from their images only when the inspector left them unset.
    /// </summary>
    public override void CacheIconRectsOnPrefab() {
        base.CacheTargetMarkerImage();
        if (actionIconRT == null)
            actionIconRT = actionIcon.rectTransform;
        if (actionTargetIconRT == null)
            actionTargetIconRT = actionTargetIcon.rectTransform;
    }

    public override void LayoutTagsFinal()
    {
        base.LayoutTagsFinal();
        // The target icon is first shown whenever there is an action, then narrowed below to
        // whether the action's target type has a sprite.
        UiVisibility.SetVisible(actionTargetIconRT, Data.CurrentAction != null, false, VisibilityMode.Immediate);

        // The icon falls back from the action's configured sprite to the budget-exceeded sprite to
        // the no-action sprite, and is hidden if the chosen sprite is null.
        Sprite actionIconSprite = noActionSprite;
        if (Data.CurrentAction != null)
        {
            actionIconSprite = SharedConfigManager.Instance.GameConfig.GetActionInfo(Data.CurrentAction.Action2).Sprite;
        }
        else if (Data.BudgetExceeded)
        {
            actionIconSprite = maxEvalSprite;
        }
        UiVisibility.SetVisible(actionIconRT, null != actionIconSprite, false, VisibilityMode.Immediate);
        if (null != actionIconSprite)
        {
            actionIcon.sprite = actionIconSprite;
        }

        if (Data.CurrentAction != null)
        {
            var targetIconSprite = SharedConfigManager.Instance.GameConfig.GetTargetInfo(Data.CurrentAction.TargetNode.TargetType2).Sprite;
            UiVisibility.SetVisible(actionTargetIconRT, null != targetIconSprite, false, VisibilityMode.Immediate);
            if (null != targetIconSprite)
            {
                actionTargetIcon.sprite = targetIconSprite;
            }
        }

        healthBar.FillSegmentsNormalized(Data.Health);  //健康的變化
        // Thresholds nest, so at 40 percent only the low-health effect runs and at 20 percent both
        // run.
        lowHealthVFX.gameObject.SetActive(Data.GetHealthPercent() <= 50L);
        //狀態為critical
        criticalHealthVFX.gameObject.SetActive(Data.GetHealthPercent() <= 25L);

        // Shield bars are updated only for bots that have a shield, matching the visibility rule
        // in UpdateUI.
        if (Data.GetMaxShield() > 0L) {
            shieldBar.SetBarWidth(Data.GetMaxShield());  //護盾
            shieldBar.FillSegmentsNormalized(Data.Shield);   //護盾的變化
        }

        catchedResourceGO.SetActive(Data.HasCarriedResource());
        UpdateTargetLine();

        SetAimingGaugeRatio(Data.GetChargeProgress());

        // Target markers on other units follow this bot's targets only while it is the selected
        // one.
        if (IsSelected())
        {
            UpdateSelectedUnits();
        }
    }
    /// <summary>
    /// Binds like BindEntityHidden but leaves the selection marker and action icons showing and
    /// animates the ranges out instead of hiding them at once.
    /// </summary>
    public override void OnTargetAssigned(Entity botEntity) {
        this.SetData(botEntity as Bot);
        UiVisibility.SetActive(this.selectionMarkerRT, true, VisibilityMode.Immediate);

        //UI.
        UiVisibility.SetActive(this.actionIconsContainer, true, VisibilityMode.Immediate);
        this.AnimateRangesVisible(false);
        this.SetSelectable(true);
        this.selectCollider.enabled = true;

        //Update model from entity.
        base.BindEntityHidden(botEntity);
        modelTfm.forward = this.CurrentData().GetFacingDirection().ToVector3(100L);
        base.RefreshView();

        this.vfxOffest = Vector3.zero;
        //Update UI.
        this.UpdateUI();
    }
    public override void CacheTargetImageOnEnable() {
        base.CacheTargetImageOnEnable();
        if(actionIconRT == null)
            actionIconRT = actionIcon.rectTransform;
        if(actionTargetIconRT == null)
            actionTargetIconRT = actionTargetIcon.rectTransform;
    }
    public override void CacheIconRectsOnReset() {
        base.CacheTargetImageOnEnable();
        if(actionIconRT == null)
            actionIconRT = actionIcon.rectTransform;
        if(actionTargetIconRT == null)
            actionTargetIconRT = actionTargetIcon.rectTransform;
    }
    public override void CacheIconRectsOnAwake() {
      base.CacheTargetMarkerImage();
        if(actionIconRT == null)
            actionIconRT = actionIcon.rectTransform;
        if(actionTargetIconRT == null)
            actionTargetIconRT = actionTargetIcon.rectTransform;
    }
    public override void CacheIconRectsOnStart() {
      base.CacheTargetMarkerImage();
        if(actionIconRT == null)
            actionIconRT = actionIcon.rectTransform;
        if(actionTargetIconRT == null)
            actionTargetIconRT = actionTargetIcon.rectTransform;
    }
    /// <summary>
    /// Deselects with both gate and sound skipped, then shakes the camera unless the game is over
    /// before the base queue runs.
    /// </summary>
    public override void ProcessEntityQueue() {
        DeselectBot(updateInclusively: false, doCheckCmd: false);
        if(!MatchController2.Instance.IsGameOver()) CameraDirector.Instance.PlayShake();
        base.ProcessEntityQueue();
    }

    /// <summary>
    /// Rebuilds the models from scratch: old controllers and their renderers and colour images are
    /// dropped first, so repeated calls do not stack models. One material from the bot's context is
    /// shared by body and weapon.
    /// </summary>
    public override void RefreshColors() {
        int step = 0;
        try {
            ReleaseControllers();
            ++step;
            meshRndsControllers.Clear();
            ++step;

            var material = SkinCustomizer.Instance.CreateGameMaterial(Data.Context);

            var bodyPfb = SharedConfigManager.Instance.GameConfig.GetBodyPrefab(Data.Model.BodyId);
            var bodyGO = FeatureGate.GetInstance().Spawn(bodyPfb, GetRootTransform().position, GetRootTransform().rotation, GetRootTransform(), true, FeatureGate.SpawnMode.Default);
            this.bodyCtrlr = bodyGO.GetComponent<CharacterAnimationDriver>();
            bodyCtrlr.ConfigureModel(Data.Model.BodyModelScale, material, UnityEngine.Rendering.ShadowCastingMode.On, true);
            meshRndsControllers.Add(bodyCtrlr.MeshController);
            // Later facing updates rotate the body's root transform, since it becomes the model
            // transform here.
            modelTfm = bodyCtrlr.GetRootTransform();
            ++step;

            var ringPfb = SharedConfigManager.Instance.GameConfig.GetWeaponPrefab(Data.Model.WeaponId);
            // The weapon is parented to the body's weapon slot, which is also the transform
            // LateUpdate shifts for hit recoil.
            var ringGO = FeatureGate.GetInstance().Spawn(ringPfb, bodyCtrlr.WeaponSlot.position, bodyCtrlr.WeaponSlot.rotation, bodyCtrlr.WeaponSlot, true, FeatureGate.SpawnMode.Default);
            this.ringCtrlr = ringGO.GetComponent<WeaponFeedback>();
            ringCtrlr.ConfigureModel(Data.Model.WeaponModelScale, material, UnityEngine.Rendering.ShadowCastingMode.On, true);
            meshRndsControllers.Add(ringCtrlr.MeshController);
            colorUIImages.AddRange(ringCtrlr.ColorImages);
            SetAimingGaugeRatio(0f);
            ++step;

            var slotIndex = MatchResultReporter.Instance.NormalizeSlotIndex(GetEntity().GetTeamIndex());
            ++step;

            //Update VFXs.
            for(var i = 0; i < shieldImpactVFXs.Length; ++i) {
                var vfxGO = shieldImpactVFXs[i].gameObject;
                vfxGO.SetActive(i == slotIndex);
            }
            ++step;

            this.shieldTfm.localScale = Data.Model.ShieldScale * Vector3.one;
            ++step;
            healthBar.SetProgressAndSegments(Data.GetMaxHealth());
            ++step;
            shieldBar.SetProgressAndSegments(Data.GetMaxShield());
            ++step;
            // The aiming gauge sits to the right of the wider bar. With a health bar 80 wide and a
            // shield bar 60 wide, the width is 92 and x becomes 46.1.
            var maxBarWidth = Mathf.Max(shieldBar.GetRectTransform().sizeDelta.x, healthBar.GetRectTransform().sizeDelta.x) * 1.15f;
            this.aimingUIGroup.anchoredPosition = MathUtil.WithX(aimingUIGroup.anchoredPosition, .1f + maxBarWidth / 2);
            ++step;

            // The base refresh runs last, after the renderer and colour image lists have been
            // repopulated.
            base.RefreshColors();
            ++step;
        } catch(NullReferenceException ex) {
            throw new NullReferenceException($"{nameof(BotViewer)}.UpdateModel > step={step}", ex);
        }
    }
    /// <summary>
    /// Colour images are removed from the shared list before the weapon is released, and nulling
    /// both fields makes a second call a no-op.
    /// </summary>
    private void ReleaseControllers() {
        if(null != this.bodyCtrlr) {
            this.bodyCtrlr.Release();
            this.bodyCtrlr = null;
        }
        if(null != this.ringCtrlr) {
            CollectionUtil.RemoveItems<Image>(colorUIImages, this.ringCtrlr.ColorImages);
            this.ringCtrlr.Release();
            this.ringCtrlr = null;
        }
    }
    /// <summary>
    /// Controllers are released before the base teardown.
    /// </summary>
    public override void ReleaseBot() {
        ReleaseControllers();
        base.ReleaseBot();
    }
    /// <summary>
    /// Advances the shared cursor with wraparound before returning, so with three slots an index of
    /// 2 becomes 0.
    /// </summary>
    public Transform NextShieldPoint() {
        shootingPartIndex = (shootingPartIndex + 1) % ringCtrlr.GetMuzzleSlotsQuaternary().Length;
        return ringCtrlr.GetMuzzleSlotsQuaternary()[shootingPartIndex];
    }
    public Transform NextShieldAnchor() {
        shootingPartIndex = (shootingPartIndex + 1) % ringCtrlr.MuzzleFlashSlots.Length;
        return ringCtrlr.MuzzleFlashSlots[shootingPartIndex];
    }
    /// <summary>
    /// Unlike the Next methods the cursor is not incremented, so repeated calls return the same
    /// slot.
    /// </summary>
    public Transform PeekShieldAnchor() {
        shootingPartIndex = shootingPartIndex % ringCtrlr.GetMuzzleSlotsTertiary().Length;
        return ringCtrlr.GetMuzzleSlotsQuaternary()[shootingPartIndex];
    }

    /// <summary>
    /// RefreshColors resets the gauge to 0, and LayoutTagsFinal sets it from the bot's charge
    /// progress.
    /// </summary>
    void SetAimingGaugeRatio(float ratio) { TextUtil.SetFillRatio(aimingUI, ratio); }

    #region VFX
    public Transform PeekShieldPoint() {
        shootingPartIndex = shootingPartIndex % ringCtrlr.GetMuzzleSlotsSecondary().Length;
        return ringCtrlr.GetMuzzleSlotsPrimary()[shootingPartIndex];
    }
  public Transform GetBodyTargetPoint(){
    return this.bodyCtrlr.Body;
    }
  public Transform GetBodyAimPoint(){
    return this.bodyCtrlr.GetBodyAnchor();
    }
  public Transform GetBodyHitPoint() { return this.bodyCtrlr.GetBodyCenter(); }
    /// <summary>
    /// Clears selection with its own feature gate and hides the marker, action icons and ranges at
    /// once. The target line is redrawn before the controller's selection is cleared, as in
    /// EnterActionMode.
    /// </summary>
    public void DeselectBot(bool updateInclusively = true, bool doCheckCmd = true) {
        if (doCheckCmd && !TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.UnitDeselection))
            return;
        if (!IsSelected()) return;

        MatchController2.Instance.OnUnitDeselected(this);

        //Deactivate selection marker.
        UiVisibility.SetActive(selectionMarkerRT, false, VisibilityMode.Immediate);
        //Deactivate UI.
        UiVisibility.SetActive(actionIconsContainer, false, VisibilityMode.Immediate);
        SetRangesVisible(false);
        UpdateTargetLine();

        MatchController2.Instance.ClearEntitySelection();
        if(updateInclusively) AudioManager.GetInstance().PlaySfx("UnselectButtonClick");
    }

    #endregion

    /// <summary>
    /// Returns the same bot as Data.
    /// </summary>
    public Bot Player { get { return this.Data; } }
}
