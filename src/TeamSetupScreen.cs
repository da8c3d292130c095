/*
 * Drives a team setup screen where the player picks a class, AI and skin for each bot in a team
 * slot, and keeps those choices in a stored player config. Every read and write goes through
 * MatchController2: a slot is loaded by config key, match mode and player slot, edited, then saved
 * back at once. The screen is entered through ShowForGameType or ShowWithConfig, which store the
 * callbacks, mode and key, and OnBeforeShow then runs LayoutTeam and DeselectAll. Bot selection in
 * selectedIndex is the main state. It gates which side panels show and whether slots can be
 * changed, with -1 meaning no bot is selected. The screen revalidates the team's class mix after
 * layout and after each class change.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;


public class TeamSetupScreen : HeaderFooterScene
{
    //teams
    [SerializeField] BotSlotController teamSetupScene;

    public GameObject TeamSetupRoot;
    public Vector3 CameraOffset;
    public Vector3 CameraTargetOffset;
    public float ZoomSpeed;
    public float ZoomDistance;
    public Transform CameraTarget;

    public CinemachineTargetGroup CameraTargetGroup;
    public int Level;
    public GameObject LeftArrowObject;
    public GameObject RightArrowObject;
    public GameObject LoadingObject;
    public Animator ClassAnimator;
    /// <summary>
    /// Index of the bot being edited, or -1 when none is selected. Slot views use it to decide
    /// which one is active, and they allow editing only while it is -1.
    /// </summary>
    int selectedIndex = -1;

    private MatchController2.GameMode2 gameType = MatchController2.GameMode2.MultiplayerMatch_Join; //could be any, just being initialized
    /// <summary>
    /// Starts as the numeric game mode value and is replaced by a key from BuildPlayerSetupKey once
    /// the screen is set up. It must match the key the config was saved under.
    /// </summary>
    private string configName = EnumConverter.ToInt(MatchController2.GameMode2.MultiplayerMatch_Join).ToString();
    private Match.GameMode matchMode = Match.GameMode.Collection;
    private int playerSlot = 1;

    [SerializeField]
    Animator screenAnimator;
    [SerializeField]
    ActionButton readyButton;
    [SerializeField]
    RectTransform readyButtonContainer;
    [SerializeField]
    ActionButton previousBotButton;
    [SerializeField]
    ActionButton nextBotButton;
    [SerializeField]
    ActionButton backButton;
    [SerializeField]
    PointsPurchaseView unlockPointsUI;
    [SerializeField]
    string botSelectionSFXName;   

    [SerializeField, Header("Game modes")]
    RectTransform setupTogglesContainer;
    [SerializeField]
    ModeToggle[] setupToggles;

    [SerializeField, Header("Match modes")]
    RectTransform matchModesTogglesContainer;
    [SerializeField]
    ModeToggle collectionModeToggle;
    [SerializeField]
    ModeToggle dominationModeToggle;
    [SerializeField]
    ModeToggle eliminationModeToggle;

    [SerializeField, Header("Classes")]
    BotClassSelectPanel botClassListPanel;
    [SerializeField]
    RectTransform teamCompositionErrorGroup;
    [SerializeField]
    TextLabel teamCompositionErrorLabel;

    [SerializeField, Header("Skins")]
    SkinCustomizationScreen customizationPanel;

    [SerializeField, Header("AIs")]
    AISelectPanel aiListPanel;
    System.Action callbackOnReady;
    System.Action callbackOnBack;
    /// <summary>
    /// Number of bot slots, worked out in LayoutTeam. It stays 0 until the first layout, which
    /// Refresh uses to force one.
    /// </summary>
    int teamSize;
    /// <summary>
    /// Predefined teams passed in by the caller. When set, they size the team and supply class
    /// weights for the composition error.
    /// </summary>
    Match predefTeamsCollection;
    MarkerLayout aiSetCustom;
    /// <summary>
    /// Scratch list that FindInvalidBotClass refills on every call.
    /// </summary>
    List<BotClass> botClasses;
    /// <summary>
    /// Collects the stored class of slots 0 to teamSize-1 and asks MatchController2 for a class
    /// that breaks the composition rule. It returns null when the team is acceptable. Each
    /// GetBotClass call reloads the stored config.
    /// </summary>
    private BotClass FindInvalidBotClass()
    {
        ListUtility.ResetList(ref botClasses, null);
        for (int i = 0; i < teamSize; i++)
        {
            BotClass botClass = GetBotClass(i);
            botClasses.Add(botClass);
        }
        return MatchController2.Instance.FindDominantUnitInSlot(botClasses, predefTeamsCollection); 
    }

    public MatchController2.GameMode2 GetGameType()
    {
        return gameType;
    }

    /// <summary>
    /// Does nothing when the screen was opened without a ready callback. LayoutTeam also hides the
    /// ready button in that case.
    /// </summary>
    public void OnReadyButtonClick()
    {
        if (callbackOnReady != null)
        {
            callbackOnReady();
        }
    }

    public void OnEliminationModeButtonClick()
    {
        SetMatchMode(Match.GameMode.Elimination);
    }
    
    public void SetBotClassForAllBots(BotClass botClass)
    {
        for (int i = 0; i < teamSize; i++)
        {
            SetBotClass(botClass, i);
        }
    }

    public void SaveSkinForSelectedBot(SkinPattern skin)
    {
        SaveSkin(skin, selectedIndex);
    }

    AiBehaviorTree GetAssignedAI(int index)
    {
        return GetSlot(index).GetAssignedBot();
    }

    BotClass GetBotClass(int index)
    {
        return GetSlot(index).GetWeapon(true);
    }

    /// <summary>
    /// Loads the stored setup and, when the slot array is too short for the requested index, grows
    /// it to index+1 and copies the existing slots in. For example, with 2 stored slots and index
    /// 4, the result has 5 slots: 0 and 1 are copied and 2 to 4 hold default entries. The grown
    /// array is only returned, not saved, until a caller saves it.
    /// </summary>
    private Match.TeamSetup2 LoadTeamSetup(int addOrRefreshIndex = -1)
    {
        Match.TeamSetup2 currTeamsData = MatchController2.Instance.LoadPlayerConfig(configName, matchMode, playerSlot);
        if (addOrRefreshIndex >= 0 && CollectionUtil.IsNullOrEmpty(currTeamsData.Slots) || currTeamsData.Slots.Length < addOrRefreshIndex + 1)
        {
            Match.TeamSlot[] tmpCfg = new Match.TeamSlot[addOrRefreshIndex + 1];
            if (!CollectionUtil.IsNullOrEmpty(currTeamsData.Slots))
            {
                currTeamsData.Slots.CopyTo(tmpCfg, 0);
            }
            currTeamsData.Slots = tmpCfg;
        }
        return currTeamsData;
    }

    /// <summary>
    /// Sends a skin to the slot view only and does not store it. CloseSelectedPanel later reloads
    /// the stored values over such a preview.
    /// </summary>
    private void PreviewSkin(int index, SkinPattern aiCfg)
    {
        BotClass botClass = GetBotClass(index);
        bool isActive = index == selectedIndex;
        bool canModify = selectedIndex == -1;
        teamSetupScene.ApplyBotAssignment(index, botClass, aiCfg, isActive, canModify, true);
    }
        
    /// <summary>
    /// Stores the AI id in the slot's config before updating the slot's loadout view. This way a
    /// reload right after, such as GetAssignedAI, already sees the new AI.
    /// </summary>
    void SetBotAI(int index, AiBehaviorTree aiCfg)
    {
        Match.TeamSetup2 currTeamsData = LoadTeamSetup(index);
        currTeamsData.Slots[index].BotId = aiCfg.ID;
        MatchController2.Instance.SavePlayerConfig(configName, matchMode, currTeamsData, playerSlot);

        teamSetupScene.SetBotLoadout(index, aiCfg);
    }

    /// <summary>
    /// Switching from one selected bot to another closes the open panel without unselecting it, so
    /// the same panel stays open for the new bot. Passing -1 clears the selection, which is how
    /// DeselectAll works. Reselecting the current bot returns early and leaves panels as they are.
    /// </summary>
    public void SelectBot(int index)
    {
        if (selectedIndex >= 0)
        {
            if (index == selectedIndex) return;
            
            CloseSelectedPanel(false, false);
            customizationPanel.HideOptionLists();
        }
        selectedIndex = index;
        teamSetupScene.SelectBotView(selectedIndex);

        if (AnimatorUtil.IsValid(screenAnimator)) screenAnimator.SetBool("IsBotSelected", selectedIndex >= 0);

        if (selectedIndex >= 0)
        {
            // Each side panel is either filled from the selected bot's stored config or hidden,
            // depending on whether the tutorial has unlocked that feature.
            if(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AISelection))
            {
                AiBehaviorTree aiCfg = GetAssignedAI(selectedIndex);
                aiListPanel.ShowAIFoldersByGroup(aiCfg);
            }
            else
            {
                aiListPanel.Hide();
            }
                
            BotClass botClass = GetBotClass(selectedIndex);
            if(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.BotClassSelection))
            {
                botClassListPanel.ShowBotClassListForRemoval(botClass);
            }
            else
            {
                botClassListPanel.Hide();
            }
                
            if(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.Skins))
            {
                customizationPanel.LoadCharacter(matchMode, selectedIndex, GetSlot(selectedIndex));
                UpdateCustomizationView();
            }
            else
            {
                customizationPanel.Hide();
            }

            // With teamSize 3, index 0 shows only the next arrow, index 1 shows both, and index 2
            // shows only the previous arrow.
            previousBotButton.SetVisible(selectedIndex > 0);
            nextBotButton.SetVisible(selectedIndex < teamSize - 1);
            backButton.Show();
        }

        if (selectedIndex >= 0)
        {
            TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.TeamSetupScreen_BotSelection, true);
        }
    }

    /// <summary>
    /// Clicks on slots are ignored while the screen is hidden or while a bot is already selected.
    /// Switching between bots then goes through the arrow buttons.
    /// </summary>
    public void OnBotClick(int index)
    {
        if (!base.IsShown()) return;
        if (selectedIndex >= 0) return;

        SelectBot(index);

        AudioManager.GetInstance().PlaySound(botSelectionSFXName);
    }

    public void PreviewSkinForSelectedBot(SkinPattern skin)
    {
        PreviewSkin(selectedIndex, skin);
    }

    void ApplySlotConfig(int index, Match.TeamSlot botsData)
    {
        bool isActive = index == selectedIndex;
        bool canModify = selectedIndex == -1;
        teamSetupScene.ApplyConfigAssignment(index, matchMode, botsData, isActive, canModify, true);
    }

    /// <summary>
    /// Saves the same skin on every bot. When its info does not suit a bot's class, that bot keeps
    /// the info from its current team, so each bot can end up with different info.
    /// </summary>
    public void ApplySkinToAllBots(SkinPattern skin)
    {
        for(int i=0; i<teamSize; i++)
        {
            BotClass botClass = GetBotClass(i);
            SkinPattern aiCfg = skin;
            if (!aiCfg.Info.IsCompatible(0, botClass))
            {
                aiCfg.Info = teamSetupScene.GetBotSlot(i).CurrentTeam.Info;
            }
            PreviewSkin(i, aiCfg);
            SaveSkin(aiCfg, i);
        }
    }
    
    void SaveSkin(SkinPattern skin, int index)
    {
        Match.TeamSetup2 currTeamsData = LoadTeamSetup(index);
        currTeamsData.Slots[index].Loadout = skin.CreateSlotEditor();
        MatchController2.Instance.SavePlayerConfig(configName, matchMode, currTeamsData, playerSlot);
    }

    /// <summary>
    /// Lays the team out again only when forced or when it has never been laid out, where teamSize
    /// is still 0. It always clears the selection and resets all slot views.
    /// </summary>
    public void Refresh(bool forcePreDef = false)
    {
        if (forcePreDef || teamSize < 1)
        {
            LayoutTeam();
        }
        DeselectAll();
        teamSetupScene.ShowSceneForMenu();
        teamSetupScene.ResetAllBotSlots();
    }

    /// <summary>
    /// Tutorial and Sandbox game types fall back to Campaign. With no predefined teams, layout or
    /// callbacks, the ready button is hidden and the back button stays hidden after DeselectAll.
    /// </summary>
    public void ShowDefault()
    {
        if (gameType == MatchController2.GameMode2.Tutorial || gameType == MatchController2.GameMode2.Sandbox)
        {
            gameType = MatchController2.GameMode2.Campaign;
        }
        ShowForGameType(null, gameType, matchMode, 1, null, null, null);
    }

    /// <summary>
    /// Keeps the current match mode. The config key is rebuilt before LayoutTeam because layout
    /// loads the config by that key.
    /// </summary>
    public void Setup(MatchController2.GameMode2 gameType = MatchController2.GameMode2.Campaign, int playerSlot = 1, MarkerLayout customLayout = null)
    {
        this.gameType = gameType;
        this.playerSlot = playerSlot;
        configName = MatchController2.Instance.BuildPlayerSetupKey(this.gameType, matchMode, this.playerSlot);
        aiSetCustom = customLayout;
        LayoutTeam();
    }

    public void SetupWithMatchMode(Match.GameMode matchMode, MatchController2.GameMode2 gameType = MatchController2.GameMode2.Campaign, int playerSlot = 1, MarkerLayout customLayout = null)
    {
        this.matchMode = matchMode;
        this.gameType = gameType;
        this.playerSlot = playerSlot;
        configName = MatchController2.Instance.BuildPlayerSetupKey(this.gameType, this.matchMode, this.playerSlot);
        aiSetCustom = customLayout;
        LayoutTeam();
    }

    /// <summary>
    /// Builds the config key from the game type, mode and player slot, then hands off to
    /// ShowWithConfig.
    /// </summary>
    public void ShowForGameType(Match predefinedTeams, MatchController2.GameMode2 gameType, Match.GameMode matchMode, int playerSlot = 1, MarkerLayout customLayout = null, System.Action onReady = null, System.Action onBack = null, bool showHeader = true, bool showFooter = true)
    {
        this.gameType = gameType;
        string setupKey = MatchController2.Instance.BuildPlayerSetupKey(this.gameType, matchMode, playerSlot);
        ShowWithConfig(predefinedTeams, setupKey, matchMode, playerSlot, customLayout, onReady, onBack, showHeader, showFooter);
    }

    void ConfigureSlot(int index)
    {
        Match.TeamSlot botsData = GetSlot(index);
        bool isActive = index == selectedIndex;
        bool canModify = selectedIndex == -1;
        teamSetupScene.ConfigureBotSlotActive(index, matchMode, botsData, isActive, canModify, true, true);
    }

    bool needHeader, needFooter;
    /// <summary>
    /// Only stores state and shows the screen. Layout and deselection happen in OnBeforeShow. The
    /// header and footer flags are kept so that later reshows, such as after a mode change or the
    /// AI editor, reuse them. The points UI appears only when the footer is hidden.
    /// </summary>
    public void ShowWithConfig(Match predefinedTeams, string configName, Match.GameMode matchMode, int playerSlot = 1, MarkerLayout customLayout = null, System.Action onReady = null, System.Action onBack = null, bool showHeader = true, bool showFooter = true)
    {
        callbackOnReady = onReady;
        callbackOnBack = onBack;
        needHeader = showHeader;
        needFooter = showFooter;

        predefTeamsCollection = predefinedTeams;
        this.configName = configName;
        this.matchMode = matchMode;
        aiSetCustom = customLayout;
        this.playerSlot = playerSlot;
        unlockPointsUI.SetVisible(!needFooter);
        Show();
    }

    /// <summary>
    /// Team size is taken in this order: the custom layout's spawn count for the player slot, then
    /// the predefined teams, then the match mode config.
    /// </summary>
    void LayoutTeam()
    {
        if (aiSetCustom != null)
        {
            teamSize = aiSetCustom.CountSpawnsInSlotAll(playerSlot);
        }
        else if (predefTeamsCollection != null)
        {
            teamSize = predefTeamsCollection.GetTeamSize();
        }
        else
        {
            teamSize = SharedConfigManager.Instance.GameConfig.RequireMatchModeConfig(matchMode).TeamSize;
        }
        UnityEngine.Debug.LogFormat("Team setup: teamSize={0}", teamSize);

        Match.TeamSetup2 currSetup = MatchController2.Instance.LoadPlayerConfig(configName, matchMode, playerSlot);
        teamSetupScene.LayoutMatch(matchMode, currSetup, true, true, teamSize);
        
        // The ready button shows only when the caller gave a ready callback.
        UiVisibility.SetVisible(readyButtonContainer, callbackOnReady != null, false, VisibilityMode.GameObject);

        bool showSetupTogglesContainer = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.TeamSetups);
        UiVisibility.SetVisible(setupTogglesContainer, showSetupTogglesContainer, false, VisibilityMode.GameObject);
        if (showSetupTogglesContainer)
        {
            for (int i = 0; i < setupToggles.Length; i++)
            {
                ModeToggle tg = setupToggles[i];
                // A setup toggle is marked on when its GameObject name equals the current config
                // key. OnSetupButtonClick also uses the clicked name directly as the key, so
                // toggle names must be config keys.
                tg.SetToggled(configName == tg.name);
            }
        }
        // Match mode toggles are offered only when there is no ready callback and the game config
        // does not hide them.
        bool showMatchModesTogglesContainer = callbackOnReady == null && !SharedConfigManager.Instance.GameConfig.HideMatchModes;
        UiVisibility.SetVisible(matchModesTogglesContainer, showMatchModesTogglesContainer, false, VisibilityMode.GameObject);
        if (showMatchModesTogglesContainer)
        {
            collectionModeToggle.SetToggled(matchMode == Match.GameMode.Collection);
            dominationModeToggle.SetToggled(matchMode == Match.GameMode.Domination);
            eliminationModeToggle.SetToggled(matchMode == Match.GameMode.Elimination);
        }
        

        ValidateTeamComposition();
    }

    /// <summary>
    /// An invalid mix shows the error group and disables the ready button. A valid mix hides the
    /// error group and enables the button.
    /// </summary>
    private void ValidateTeamComposition()
    {
        BotClass fullComposition = FindInvalidBotClass();
        bool isValid = fullComposition == null;
        
        UiVisibility.SetVisible(teamCompositionErrorGroup, !isValid, false, VisibilityMode.GameObject);
        readyButton.SetInteractable(isValid);

        if (!isValid)
        {
            // Without predefined teams the class's MoveInterval is used as the weight; otherwise
            // the predefined teams give the class weight. The label shows it times 100, so 0.25
            // appears as "25".
            float weight = predefTeamsCollection == null ? fullComposition.MoveInterval : predefTeamsCollection.GetWeaponWeight(fullComposition.Name);
            teamCompositionErrorLabel.SetParameters(new string[] {
                LanguageManager.Instance.Localize("TeamSetup/BotClass", fullComposition.Name),
                (100f * weight).ToString(),
            });
        }
    }

    public void OnPreviousBotButtonClick()
    {
        if (selectedIndex > 0) SelectBot(selectedIndex - 1);
    }

    public void OnNextBotButtonClick()
    {
        if (selectedIndex < teamSize - 1) SelectBot(selectedIndex + 1);
    }

    /// <summary>
    /// Stores the chosen setup name as the current one for this game type, mode and player slot,
    /// then reshows the screen with that name as the config key.
    /// </summary>
    public void OnSetupButtonClick(string name)
    {
        MatchController2.Instance.SetTeamSetupName(gameType, matchMode, name, playerSlot);
        ShowWithConfig(predefTeamsCollection, name, matchMode, playerSlot, aiSetCustom, callbackOnReady, callbackOnBack, needHeader, needFooter);
    }

    public void OnCollectionModeButtonClick()
    {
        SetMatchMode(Match.GameMode.Collection);
    }

    public void OnDominationModeButtonClick()
    {
        SetMatchMode(Match.GameMode.Domination);
    }

    /// <summary>
    /// Switching mode rebuilds the key for the new mode and reshows, so each match mode keeps its
    /// own stored team.
    /// </summary>
    public void SetMatchMode(Match.GameMode matchMode)
    {
        string setupKey = MatchController2.Instance.BuildPlayerSetupKey(gameType, matchMode, playerSlot);
        ShowWithConfig(predefTeamsCollection, setupKey, matchMode, playerSlot, aiSetCustom, callbackOnReady, callbackOnBack, needHeader, needFooter);
    }


    /// <summary>
    /// The selected index and the AI panel state are captured before the editor opens, so the
    /// closure can restore them when the editor returns.
    /// </summary>
    public void OnAddAIButtonClick()
    {
        int index = selectedIndex;
        bool reopenAiPanel = aiListPanel.IsSelected();
        AIEditorScreen aiEditorPanel = ServiceLocator.GetInstance().Resolve<AIEditorScreen>();

        aiEditorPanel.OpenEditorForNewAI(() => ReopenAfterEditor(index, reopenAiPanel), false, true, true);
        aiEditorPanel.OnAddAIButtonClick();
    }

    /// <summary>
    /// Unlike OnAddAIButtonClick, this reads selectedIndex only when the editor closes, through
    /// OnAIEditorClosed, and does not reopen the AI list.
    /// </summary>
    public void OnAIEditorButtonClick()
    {
        AIEditorScreen aiEditorPanel = ServiceLocator.GetInstance().Resolve<AIEditorScreen>();
        aiEditorPanel.OpenEditorForNewAI(OnAIEditorClosed, false, true, true);
    }

    /// <summary>
    /// Reshows with the current state, which runs layout and deselection. It then selects the bot
    /// again and can reopen the AI list, because the reshow clears the selection.
    /// </summary>
    void ReopenAfterEditor(int indexToSelect = -1, bool reopenAiPanel = false)
    {
        ShowWithConfig(predefTeamsCollection, configName, matchMode, playerSlot, aiSetCustom, callbackOnReady, callbackOnBack, needHeader, needFooter);
        if (indexToSelect >= 0)
        {
            SelectBot(indexToSelect);
            if (reopenAiPanel)
            {
                aiListPanel.OnSelectButtonClick();
            }
        }
    }

    void OnAIEditorClosed()
    {
        ReopenAfterEditor(selectedIndex, false);
    }

    public void SetAIForSelectedBot(AiBehaviorTree aiCfg)
    {
        SetBotAI(selectedIndex, aiCfg);
    }

    /// <summary>
    /// Does nothing until the tutorial unlocks the AI editor.
    /// </summary>
    public void EditAI(AiBehaviorTree aiCfg)
    {
        if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AIEditor))
        {
            return;
        }

        int index = selectedIndex;
        bool reopenAiPanel = aiListPanel.IsSelected();
        AIEditorScreen aiEditorPanel = ServiceLocator.GetInstance().Resolve<AIEditorScreen>();
        aiEditorPanel.OpenExistingAI(aiCfg, () => ReopenAfterEditor(index, reopenAiPanel), false, needHeader, needFooter);
    }

    void RefreshBotSlot(int index)
    {
        Match.TeamSlot botsData = GetSlot(index);
        ApplySlotConfig(index, botsData);
    }

    /// <summary>
    /// SelectBot(-1) runs first to close any panel and reset the animator. After that, every panel
    /// is unselected and all slot views are disabled. The back button shows only when a back
    /// callback exists.
    /// </summary>
    public void DeselectAll()
    {
        SelectBot(-1);
        aiListPanel.SetSelectedState(false);
        botClassListPanel.SetSelectedState(false);
        customizationPanel.SetSelectedState(false);
        teamSetupScene.DisableAllBotSlots();
        backButton.SetVisible(!(callbackOnBack == null));
    }

    /// <summary>
    /// Back works in two steps: with a bot selected it closes the open panel, and otherwise it runs
    /// the back callback and hides the screen.
    /// </summary>
    public void OnBackButtonClick()
    {
        if (selectedIndex >= 0)
        {
            CloseSelectedPanel();
        }
        else
        {
            if (callbackOnBack != null)
            {
                callbackOnBack();
            }
            Hide();
        }
    }


    /// <summary>
    /// Only the first selected panel, checked in the order AI, class, customization, is handled.
    /// Its view is reset from the stored config, which drops unsaved previews.
    /// </summary>
    void CloseSelectedPanel(bool unselectAppropriatePanel = true, bool showAllPanelsOnFallback = true)
    {
        // Hide selected bot panel
        if (selectedIndex < 0)
        {
            return;
        }

        if (aiListPanel.IsSelected())
        {
            AiBehaviorTree aiCfg = GetAssignedAI(selectedIndex);
            aiListPanel.ShowAIFoldersByGroup(aiCfg);

            if (unselectAppropriatePanel) aiListPanel.SetSelectedState(false);
        }
        else if (botClassListPanel.IsSelected())
        {
            RefreshBotSlot(selectedIndex);
            BotClass botClass = GetBotClass(selectedIndex);
            botClassListPanel.ShowBotClass(botClass);

            if (unselectAppropriatePanel) botClassListPanel.SetSelectedState(false);
        }
        else if (customizationPanel.IsSelected())
        {
            RefreshBotSlot(selectedIndex);
            Match.TeamSlot botCfg = GetSlot(selectedIndex);

            customizationPanel.SetColorPattern(botCfg.GetPrimarySkin(matchMode, selectedIndex, true, false));

            // Customization parts are handled as slots 1 to 4. Emission is set twice: the last
            // flag picks the main value first and the alternate value second.
            for (int slot = 1; slot <= 4; slot++)
            {
                customizationPanel.SetSlotColor(slot, botCfg.GetSecondaryPerk(matchMode, selectedIndex, slot, true, false));
                customizationPanel.SetSlotEmission(slot, botCfg.GetRange(matchMode, selectedIndex, slot, true, false, false), false);
                customizationPanel.SetSlotAltColor(slot, botCfg.GetPerk(matchMode, selectedIndex, slot, true, false));
                customizationPanel.SetSlotEmission(slot, botCfg.GetRange(matchMode, selectedIndex, slot, true, false, true), true);
                customizationPanel.SetSlotTexture(slot, botCfg.GetAttachmentOrDefault(matchMode, selectedIndex, slot, true, false));
                customizationPanel.SetSlotTextureScale(slot, botCfg.GetFireRate(matchMode, selectedIndex, slot, true, false));
                customizationPanel.SetSlotMoveSpeed(slot, botCfg.GetOffset(matchMode, selectedIndex, slot, true, false));
            }

            if (unselectAppropriatePanel) customizationPanel.SetSelectedState(false);
            
            UpdateCustomizationView();
        }
        else if (showAllPanelsOnFallback)
        {
            DeselectAll();
        }
    }

    public void HideScene()
    {
        teamSetupScene.HideSceneForTeam();
    }

    public void ShowMenusView()
    {
        teamSetupScene.ShowMenusViewDefault();
        backButton.Hide();
    }

    protected override void ExitTeamSetupAndPushPlayerData()
    {
        base.ExitTeamSetupAndPushPlayerData();
        // Counts how often the screen is shown and tells the tutorial before showing the scene
        // again.
        LocalizationKeyProvider.Instance.IncrementStat("TSSS", 1, true);
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.TeamSetupScreen_Show, true);
        teamSetupScene.ShowSceneForMenu();
    }

    /// <summary>
    /// Runs layout before deselection, so DeselectAll works on slots sized for the current team.
    /// </summary>
    protected override void OnBeforeShow()
    {
        base.OnBeforeShow();
        LayoutTeam();
        DeselectAll();
    }

    /// <summary>
    /// Saves the class and then refreshes the slot view. Because the class may change the skins on
    /// offer, it reloads the customization character and revalidates the team mix.
    /// </summary>
    void SetBotClass(BotClass botClass, int index)
    {
        Match.TeamSetup2 currTeamsData = LoadTeamSetup(index);
        currTeamsData.Slots[index].WeaponName = botClass.Name;
        MatchController2.Instance.SavePlayerConfig(configName, matchMode, currTeamsData, playerSlot);

        ConfigureSlot(index);
        if(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.Skins))
        {
            customizationPanel.LoadCharacter(matchMode, index, GetSlot(index));
        }
        ValidateTeamComposition();
    }

    public void SetBotClassForSelectedBot(BotClass botClass)
    {
        SetBotClass(botClass, selectedIndex);
    }

    /// <summary>
    /// Reloads the stored config on every call. An index past the stored slots gives a default
    /// entry from the grown array, which is not saved.
    /// </summary>
    Match.TeamSlot GetSlot(int index)
    {
        return LoadTeamSetup(index).Slots[index];
    }

    public void SetAIForAllBots(AiBehaviorTree aiCfg)
    {
        for (int i = 0; i < teamSize; i++)
        {
            SetBotAI(i, aiCfg);
        }
    }

    /// <summary>
    /// Redraws the selected slot from the stored config.
    /// </summary>
    public void RefreshSelectedBotView(BotClass botClass)
    {
        RefreshBotSlot(selectedIndex);
    }

    /// <summary>
    /// The selected slot view is enabled only while the customization panel is selected. With no
    /// bot selected, -1 is passed.
    /// </summary>
    public void UpdateCustomizationView()
    {
        teamSetupScene.SetBotSlotEnabled(selectedIndex, customizationPanel.IsSelected());
    }
    

    public Match.GameMode GetMatchMode()
    {
        return matchMode;
    }

    public MatchController2.GameMode2 CurrentGameType { get { return gameType; } }
    public string ConfigName { get { return configName; } }
    public Match.GameMode CurrentMode { get { return matchMode; } }
    /// <summary>
    /// Returns null when no bot is selected.
    /// </summary>
    public SceneBotController GetSelectedBot()
    {
        if (selectedIndex < 0) return null;
        return teamSetupScene.GetBotSlot(selectedIndex);
    }

    /// <summary>
    /// Entry points below only forward to the methods above with their arguments unchanged.
    /// </summary>
    public void Open() { ShowDefault(); }
    public void Open(Match predefinedTeams, MatchController2.GameMode2 gameType, Match.GameMode matchMode, int playerSlot, MarkerLayout customLayout, System.Action onReady, System.Action onBack, bool showHeader, bool showFooter) { ShowForGameType(predefinedTeams, gameType, matchMode, playerSlot, customLayout, onReady, onBack, showHeader, showFooter); }
    public void ODLIMPEGHFH(Match predefinedTeams, MatchController2.GameMode2 gameType, Match.GameMode matchMode, int playerSlot, MarkerLayout customLayout, System.Action onReady, System.Action onBack, bool showHeader, bool showFooter) { ShowForGameType(predefinedTeams, gameType, matchMode, playerSlot, customLayout, onReady, onBack, showHeader, showFooter); }
    public void ApplyAllModes(MatchController2.GameMode2 gameType, int playerSlot, MarkerLayout customLayout) { Setup(gameType, playerSlot, customLayout); }
    public void SelectMission(MatchController2.GameMode2 gameType, int playerSlot, MarkerLayout customLayout) { Setup(gameType, playerSlot, customLayout); }
    public void PreselectMission(MatchController2.GameMode2 gameType, int playerSlot, MarkerLayout customLayout) { Setup(gameType, playerSlot, customLayout); }
    public void ApplyMode(Match.GameMode matchMode, MatchController2.GameMode2 gameType, int playerSlot, MarkerLayout customLayout) { SetupWithMatchMode(matchMode, gameType, playerSlot, customLayout); }
    public void SelectVariantMission(Match.GameMode matchMode, MatchController2.GameMode2 gameType, int playerSlot, MarkerLayout customLayout) { SetupWithMatchMode(matchMode, gameType, playerSlot, customLayout); }
    /// <summary>
    /// Forwards to OnBotClick, so the same hidden-screen and already-selected checks apply.
    /// </summary>
    public void BIEAMKBKAMB(int index) { OnBotClick(index); }
    public void AssignAI(AiBehaviorTree aiCfg) { SetAIForSelectedBot(aiCfg); }
    public void ReassignAI(AiBehaviorTree aiCfg) { SetAIForSelectedBot(aiCfg); }
    public void PurchaseAI(AiBehaviorTree aiCfg) { SetAIForSelectedBot(aiCfg); }
    /// <summary>
    /// Forwards to SetAIForAllBots and applies the given AI to every slot.
    /// </summary>
    public void RenameAI(AiBehaviorTree aiCfg) { SetAIForAllBots(aiCfg); }
    public void ShowAIProfile(AiBehaviorTree aiCfg) { EditAI(aiCfg); }
    public void ApplyBotClass(BotClass botClass) { SetBotClassForSelectedBot(botClass); }
    public void UpdateBotClass(BotClass botClass) { SetBotClassForSelectedBot(botClass); }
    /// <summary>
    /// Both forward to RefreshSelectedBotView, which redraws the selected slot from the stored
    /// config.
    /// </summary>
    public void AddBotClass(BotClass botClass) { RefreshSelectedBotView(botClass); }
    public void ReplaceBotClass(BotClass botClass) { RefreshSelectedBotView(botClass); }
    /// <summary>
    /// Forwards to SetBotClassForAllBots and saves the given class on every slot.
    /// </summary>
    public void RemoveBotClass(BotClass botClass) { SetBotClassForAllBots(botClass); }
    /// <summary>
    /// Forwards to UpdateCustomizationView. The two after it forward to the skin preview and save
    /// methods for the selected bot.
    /// </summary>
    public void DCDLPNLGFNM() { UpdateCustomizationView(); }
    public void GBBBIDKNIFI(SkinPattern skin) { PreviewSkinForSelectedBot(skin); }
    public void DLGAADEFFCH(SkinPattern skin) { SaveSkinForSelectedBot(skin); }
}
