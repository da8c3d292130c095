/*
 * Recolors the visuals of a bound entity to its team's color, and shows or hides its tutorial,
 * target, bot-tag and team-tag markers. Every bind override does the same setup: it calls
 * base.BindEntityHidden, caches the entity as a CombatUnit, resets lastColorIndex to -1 and calls
 * RefreshColors, so each new binding repaints. The bind variants differ only in which markers they
 * show afterwards. The queue and lifecycle overrides first drain the combat unit's pending orders
 * through ProcessPendingOrders and then call base.ProcessEntityQueue. LayoutTagsFinal decides tag
 * visibility from MatchController2's selected entity or local player slot, and also drains orders
 * when it finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class EntityColorViewer : EntityViewerBase
{
    /// <summary>
    /// ApplyTeamColors recolors each list below as a group; an empty list is simply skipped.
    /// </summary>
    [SerializeField]
    [Header("Team Color Controllers")]
    protected List<Text> colorUITexts;
    [SerializeField]
    protected List<Image> colorUIImages;
    [SerializeField]
    protected List<LineRenderer> colorLineRnds;
    [SerializeField]
    protected List<VertexColorController> vertexColorControllers;
    /// <summary>
    /// FormerlySerializedAs lets Unity load values that were saved under the old field name
    /// materialsControllers.
    /// </summary>
    [FormerlySerializedAs("materialsControllers")]
    [SerializeField]
    protected List<MeshColorController> meshRndsControllers;
    [SerializeField]
    protected List<SpriteRenderer> colorSpriteRenderers;
    [SerializeField]
    protected List<Light> colorLights;
    /// <summary>
    /// Each marker transform is optional, and every method that shows or hides a marker checks it
    /// for null first.
    /// </summary>
    [SerializeField]
    [Header("UI")]
    private RectTransform tutorialMarker;
    [SerializeField]
    private RectTransform tutorialClickAnim;
    [SerializeField]
    private RectTransform targetMarker;
    /// <summary>
    /// If this image is not assigned in the inspector, the cache methods fill it with the Image
    /// component on targetMarker.
    /// </summary>
    [SerializeField]
    private Image targetMarkerImg;
    [SerializeField]
    protected RectTransform botTagsContainer;
    /// <summary>
    /// In LayoutTagsFinal, botTags[i] stands for slot i + 1; teamTags maps to slots the same way.
    /// </summary>
    [SerializeField]
    protected Image[] botTags;
    [SerializeField]
    protected RectTransform teamTagsContainer;
    [SerializeField]
    protected Image[] teamTags;
	/// <summary>
	/// This is the normalized team slot that was last painted; -1 marks "not painted yet", and the
	/// bind methods reset it so the next paint is not skipped.
	/// </summary>
	private int lastColorIndex = -1;
    /// <summary>
    /// This is null when the bound entity is not a CombatUnit, and ProcessPendingOrders uses it
    /// without a null check.
    /// </summary>
    private CombatUnit combatUnit;
    /// <summary>
    /// The early-return check compares normalized slot indices, but the color and materials are
    /// looked up with the raw team id. Example: if team id 5 normalizes to 1 and slot 1 was already
    /// painted, the method returns and nothing is recolored.
    /// </summary>
    private void ApplyTeamColors()
    {
        int teamIndex = MatchResultReporter.Instance.NormalizeSlotIndex(this.GetEntity().GetTeamId());
        if (lastColorIndex == teamIndex)
        {
            return;
        }
        var teamColor = MatchResultReporter.Instance.GetPlayerColor(this.GetEntity().GetTeamId());
        var teamMaterials = MatchResultReporter.Instance.GetMaterialsForIndex(this.GetEntity().GetTeamId());
        // Each loop indexes every entry directly, with no null check per element.
        for (int i = 0; i < colorUITexts.Count; i++)
        {
            TextUtil.SetColor(colorUITexts[i], teamColor, false);
        }
        for (int i = 0; i < colorUIImages.Count; i++)
        {
            TextUtil.SetColor(colorUIImages[i], teamColor, false);
        }
        for (int i = 0; i < colorLineRnds.Count; i++)
        {
            colorLineRnds[i].startColor = teamColor;
            colorLineRnds[i].endColor   = teamColor;
        }
        for (int i = 0; i < vertexColorControllers.Count; i++)
        {
            vertexColorControllers[i].DHPICOGNLHH(teamColor);
        }
        for (int i = 0; i < meshRndsControllers.Count; i++)
        {
            // Each mesh controller receives both the shared TeamMaterials from the app config and
            // this team's materials.
            meshRndsControllers[i].BPFBCHFKHJP(SharedConfigManager.Instance.AppConfig.TeamMaterials, teamMaterials);
        }
        for (int i = 0; i < colorSpriteRenderers.Count; i++)
        {
            SpriteColorHelper.SetColor(colorSpriteRenderers[i],  teamColor, false);
        }
        for (int i = 0; i < colorLights.Count; i++)
        {
            LightColorHelper.SetColor(colorLights[i], teamColor);
        }
        // The cache is updated only after every group has been painted, so if an exception stops
        // painting midway, the next call tries again.
        lastColorIndex = teamIndex;
    }
    public virtual void RefreshColors()
    {
        ApplyTeamColors();
    }
    /// <summary>
    /// This is the default per-order handler; it only logs the order's CBIKJOHCMOI value, and
    /// subclasses may override it.
    /// </summary>
    protected virtual void HandleUnknownEvent(BotActionMessage dFEvent)
    {
        UnityEngine.Debug.LogError(
            "BWEntityViewer.ExecuteEvent: invalid event! (" + dFEvent.CBIKJOHCMOI + ")"
        );
    }
    /// <summary>
    /// In headless mode the orders are not dispatched, but they are still cleared, so they never
    /// carry over to a later pass.
    /// </summary>
    private void ProcessPendingOrders()
    {
        if (!MatchController2.Instance.IsHeadless())
        {
            var bfEvents = combatUnit.GetOrders();
            for (int bfIndex = 0; bfIndex < bfEvents.Count; bfIndex++)
            {
                HandleUnknownEvent(bfEvents[bfIndex]);
            }
        }
        combatUnit.ClearOrders();
    }
    /// <summary>
    /// The ShowTargetMarker variants differ in the third SetVisible argument, the visibility mode,
    /// the color lookup (GetTeamColor or GetPlayerColor) and the last SetColor flag. Hiding a
    /// marker skips the recolor, so it keeps its previous color.
    /// </summary>
    public void ShowTargetMarker(bool show, int colorIndex = 0)
    {
        if (targetMarker != null)
        {
            UiVisibility.SetVisible(targetMarker, show, true, VisibilityMode.Animated);
            if (show)
            {
                var markerColor = MatchResultReporter.Instance.GetTeamColor(colorIndex);
                TextUtil.SetColor(targetMarkerImg, markerColor, false);
            }
        }
    }
    /// <summary>
    /// This runs the same steps as CacheTargetImageOnEnable: the base cache method first, then the
    /// image lookup.
    /// </summary>
    public override void CacheTargetMarkerImage()
    {
        base.CacheTargetImageOnEnable();
        if (targetMarkerImg == null && targetMarker != null)
        {
            targetMarkerImg = targetMarker.GetComponent<Image>();
        }
    }
    public void SetTutorialMarker(bool show)
    {
        if (tutorialMarker != null)
        {
            UiVisibility.SetVisible(tutorialMarker, show, false, VisibilityMode.Animated);
        }
    }
    /// <summary>
    /// Resume, Pause, ProcessEventsOnDisable and ProcessEntityQueue all drain orders first. The
    /// base.ProcessEntityQueue call reaches the base implementation, not this class's override, so
    /// orders are not drained a second time.
    /// </summary>
    public override void ResumeEventProcessing()
    {
        ProcessPendingOrders();
        base.ProcessEntityQueue();
    }
    public override void PauseEventProcessing()
    {
        ProcessPendingOrders();
        base.ProcessEntityQueue();
    }
    /// <summary>
    /// This gives the same result as BindEntityWithMarkers: tutorial marker on, click animation
    /// off, and the target marker shown with player color 0.
    /// </summary>
    public override void BindEntityDefault(Entity entity)
    {
        base.BindEntityHidden(entity);
        combatUnit   = (object)entity as CombatUnit;
        lastColorIndex = -1;
        RefreshColors();
        SetTutorialMarker(true);
        ShowTutorialClickAnim(false);
        ShowTargetMarkerWithColor(true, 0);
    }
    public override void BindEntityWithMarkers(Entity entity)
    {
        base.BindEntityHidden(entity);
        combatUnit   = (object)entity as CombatUnit;
        lastColorIndex = -1;
        RefreshColors();
        SetTutorialMarker(true);
        ShowTutorialClickAnim(false);
        ShowTargetMarkerWithColor(true, 0);
    }
    /// <summary>
    /// Unlike SetTutorialClickAnim, this passes false as the third SetVisible argument and animates
    /// the change.
    /// </summary>
    public void ShowTutorialClickAnim(bool show)
    {
        if (tutorialClickAnim != null)
        {
            UiVisibility.SetVisible(tutorialClickAnim, show, false, VisibilityMode.Animated);
        }
    }
    public override void CacheTargetImageOnEnable()
    {
        base.CacheTargetImageOnEnable();
        if (targetMarkerImg == null && this.targetMarker != null)
        {
            targetMarkerImg = this.targetMarker.GetComponent<Image>();
        }
    }
    public override void ProcessEventsOnDisable()
    {
        ProcessPendingOrders();
        base.ProcessEntityQueue();
    }
    /// <summary>
    /// This hides all three markers. Because ShowTargetMarkerFaded is called with show set to
    /// false, the target marker is hidden without being recolored.
    /// </summary>
    public override void BindEntityHidden(Entity entity)
    {
        base.BindEntityHidden(entity);
        combatUnit   = (object)entity as CombatUnit;
        lastColorIndex = -1;
        RefreshColors();
        SetTutorialMarker(false);
        ShowTutorialClickAnim(false);
        ShowTargetMarkerFaded(false, 0);
    }
    public void ShowTargetMarkerWithColor(bool show, int colorIndex = 0)
    {
        if (targetMarker != null)
        {
            UiVisibility.SetVisible(targetMarker, show, true, VisibilityMode.Animated);
            if (show)
            {
                var markerColor = MatchResultReporter.Instance.GetPlayerColor(colorIndex);
                TextUtil.SetColor(targetMarkerImg, markerColor, false);
            }
        }
    }
    /// <summary>
    /// This is a second overridable order handler; by default it only logs the order's CBIKJOHCMOI
    /// value, wrapped in the literal text shown.
    /// </summary>
    protected virtual void HandleAltColorEvent(BotActionMessage dFEvent)
    {
        UnityEngine.Debug.LogError(
            "_AltColor4Emission" + dFEvent.CBIKJOHCMOI + "ML_"
        );
    }
    /// <summary>
    /// This applies the change in Immediate mode and passes true as the third SetVisible argument,
    /// unlike ShowTutorialClickAnim.
    /// </summary>
    public void SetTutorialClickAnim(bool show)
    {
        if (tutorialClickAnim != null)
        {
            UiVisibility.SetVisible(tutorialClickAnim, show, true, VisibilityMode.Immediate);
        }
    }
    /// <summary>
    /// This is the only bind variant that shows the click animation; it keeps the tutorial marker
    /// on and hides the target marker.
    /// </summary>
    public override void BindEntityWithHighlight(Entity entity)
    {
        base.BindEntityHidden(entity);
        combatUnit   = (object)entity as CombatUnit;
        lastColorIndex = -1;
        RefreshColors();
        SetTutorialMarker(true);
        SetTutorialClickAnim(true);
        ShowTargetMarkerFaded(false, 0);
    }
    public void ShowTargetMarkerDefault(bool show, int colorIndex = 0)
    {
        if (targetMarker != null)
        {
            UiVisibility.SetVisible(targetMarker, show, false, VisibilityMode.Animated);
            if (show)
            {
                var markerColor = MatchResultReporter.Instance.GetTeamColor(colorIndex);
                TextUtil.SetColor(targetMarkerImg, markerColor, false);
            }
        }
    }
    public void ShowTargetMarkerSecondary(bool show, int colorIndex = 0)
    {
        if (targetMarker != null)
        {
            UiVisibility.SetVisible(targetMarker, show, false, VisibilityMode.Immediate);
            if (show)
            {
                var markerColor = MatchResultReporter.GetInstance().GetPlayerColor(colorIndex);
                TextUtil.SetColor(targetMarkerImg, markerColor, false);
            }
        }
    }
    public void ShowTargetMarkerFaded(bool show, int colorIndex = 0)
    {
        if (targetMarker != null)
        {
            UiVisibility.SetVisible(targetMarker, show, false, VisibilityMode.Animated);
            if (show)
            {
                var markerColor = MatchResultReporter.Instance.GetPlayerColor(colorIndex);
                TextUtil.SetColor(targetMarkerImg, markerColor, true);
            }
        }
    }
    public override void ProcessEntityQueue()
    {
        ProcessPendingOrders();
        base.ProcessEntityQueue();
    }
    public override void LayoutTagsFinal()
    {
        base.LayoutTagsFinal();
        if (botTagsContainer != null)
        {
            // Bot tags are colored by the selected entity's team whenever any entity is selected,
            // whether or not it is controllable; otherwise they use the local player's slot.
            int playerSlot = (MatchController2.Instance.SelectedEntity != null)
                ? MatchController2.Instance.SelectedEntity.KIKAEMMFNDB.GetTeamId()
                : MatchController2.Instance.GetLocalPlayerSlot();
            int shownBotTags = 0;
            // Slots are 1-based. Example: with three bot tags, slots 1, 2 and 3 are queried, and
            // the results drive botTags[0] through botTags[2].
            for (int slot = 1; slot <= botTags.Length; slot++)
            {
                var botTag = botTags[slot - 1];
                bool isShown = false;
                // Tags are shown only when the selected entity is controllable; with no selection,
                // or an uncontrollable one, every bot tag stays hidden.
                if (MatchController2.Instance.SelectedEntity != null
                && MatchController2.Instance.SelectedEntity.KIKAEMMFNDB.IsControllable())
                {
                    isShown = MatchController2.Instance.SelectedEntity.KIKAEMMFNDB.KNDCEDHGCNC(slot, this.GetEntity());
                }
                UiVisibility.SetVisible(botTag.rectTransform, isShown, false, VisibilityMode.Animated);
                if (isShown)
                {
                    TextUtil.SetColor(botTag, MatchResultReporter.Instance.GetPlayerColor(playerSlot), true);
                    shownBotTags++;
                }
            }
            // The container is visible only while at least one tag inside it is shown.
            UiVisibility.SetVisible(botTagsContainer, shownBotTags > 0, false, VisibilityMode.Animated);
        }
        if (teamTagsContainer != null)
        {
            // Unlike playerSlot, this uses the selected entity's team only when that entity is
            // also controllable.
            int teamSlot = (MatchController2.Instance.SelectedEntity != null)
            && MatchController2.Instance.SelectedEntity.KIKAEMMFNDB.IsControllable()
                ? MatchController2.Instance.SelectedEntity.KIKAEMMFNDB.GetTeamId()
                : MatchController2.Instance.GetLocalPlayerSlot();
            var noActiveMatch = MatchController2.Instance.IsNoActiveMatch();
            int shownTeamTags = 0;
            for (int slot = 1; slot <= teamTags.Length; slot++)
            {
                var teamTag = teamTags[slot - 1];
                bool isShown = false;
                // When there is no active match, every team tag is hidden and the container is
                // hidden with them.
                if (!noActiveMatch)
                {
                    isShown = MatchController2.Instance.HasUnitInSlot(teamSlot, slot, this.GetEntity());
                }
                UiVisibility.SetVisible(teamTag.rectTransform,   isShown, false, VisibilityMode.Animated);
                if (isShown)
                {
                    TextUtil.SetColor(teamTag, MatchResultReporter.Instance.GetPlayerColor(teamSlot), true);
                    shownTeamTags++;
                }
            }
            UiVisibility.SetVisible(teamTagsContainer, shownTeamTags > 0, false, VisibilityMode.Animated);
        }
        // Tag layout ends by draining the pending orders, just as the queue overrides do.
        ProcessPendingOrders();
    }
}
