/*
 * Main menu scene that shows or collapses its tutorial, campaign, multiplayer and Steam buttons
 * from unlock, completion and device state, and fills reward labels with point totals from the
 * shared config. RefreshOfflineButtons runs each time the footer layout initializes. On leaving
 * team setup it may start the first tutorial mission on a first launch; on the first such exit it
 * also queues server checks for data version and email plus a language disclaimer, then clears
 * doAnalysesOnEnter. The click handlers route to other panels or, for quit, to confirmation
 * dialogs.
 */
using UnityEngine;
using UnityEngine.UI;


public class MainMenuScreen2 : HeaderFooterScene
{
    [Header("Tutorial")][SerializeField] private RectTransform tutorialButton;
    [Header("Campaign")][SerializeField] private RectTransform campaignButton;
    [SerializeField] private RectTransform campaignRewardGroup;
    [SerializeField] private TextLabel campaignRewardLabel;
    [Header("Multiplayer")]
    [SerializeField] private RectTransform multiplayerButton;
    [SerializeField] private TextLabel multiplayerRewardLabel;
    [Header("Steam")]
    [SerializeField] private RectTransform steamButton;
    [SerializeField] private RectTransform steamDLCButton;
    [SerializeField] private TextLabel steamDLCRewardLabel;

    /// <summary>
    /// Starts true and is cleared at the end of ExitTeamSetupAndPushPlayerData, so the one-time
    /// work there runs once per instance of this screen.
    /// </summary>
    private bool doAnalysesOnEnter = true;

    public void RefreshOfflineButtons()
    {
        //Tutorial
        var isTutorialCompleted = TutorialMissionManager.Instance.AllCompleted();
        // The tutorial button stays visible only while some tutorial mission is unfinished.
        UiVisibility.SetVisible(tutorialButton, !isTutorialCompleted, false, VisibilityMode.Collapse);
        
        //Campaign
        var isOfflineMode = FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.SoloMissions);
        // Campaign needs both the solo missions unlock and a finished tutorial; when it is
        // unavailable, the reward group and label below are left as they were.
        var isCampaignAvailable = isOfflineMode && isTutorialCompleted;
        UiVisibility.SetVisible(campaignButton, isCampaignAvailable, false, VisibilityMode.Collapse);
        if (isCampaignAvailable)
        {
            int campaignReward = 0;
            // Sums chapter points over every storage manager whose next unlockable value is
            // positive; for example, managers returning 2, 0 and 3 add the points for 2 and for 3
            // and skip the 0.
            for (int index = 0; index < MissionStorageHub.Instance.StorageManagers.Length; index++)
            {
                var p = MissionStorageHub.Instance.StorageManagers[index];
                var count = p.GetNextUnlockableMode();
                if (count > 0) campaignReward += SharedConfigManager.Instance.GetCampaignChapterPoints(count);
            }
            // A zero total collapses the reward group and leaves the label's previous text in
            // place.
            var hasCampaignReward = campaignReward > 0;
            UiVisibility.SetVisible(campaignRewardGroup, hasCampaignReward, false, VisibilityMode.Collapse);
            if (hasCampaignReward)
            {
                campaignRewardLabel.SetText(NumberFormatter.Format(campaignReward));
            }
        }
        
        //Multiplayer
        var isMultiplayerAvailable = FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.MultiplayerMode);
        UiVisibility.SetVisible(multiplayerButton, isMultiplayerAvailable && isTutorialCompleted, false, VisibilityMode.Collapse);
        // The multiplayer reward label is set even when the multiplayer button is collapsed.
        int leagueLevel = MatchResultReporter.Instance.GetLeagueLevel();
        int league = MatchResultReporter.Instance.GetDefaultLeague();
        int lastLeague = MatchResultReporter.Instance.GetDefaultLeague2();
        // For example, league level 4 with both default leagues equal to 2 gives the level-up
        // points for 5 plus the league reward for 3, while leagues 2 and 3 give only the level-up
        // points for 5.
        int multiplayerReward = SharedConfigManager.Instance.GetLevelUpUnlockPoints(leagueLevel + 1) + (league != lastLeague ? 0 : SharedConfigManager.Instance.GetLeagueRewardPoints(league + 1));
        multiplayerRewardLabel.SetText(NumberFormatter.Format(multiplayerReward));
        
        //Steam
        var isSteamAvailable = !PageCache.Instance.IsPromptAllowedOnDevice();
        UiVisibility.SetVisible(steamButton, isSteamAvailable, false, VisibilityMode.Collapse);

        // The two Steam conditions are opposite on IsPromptAllowedOnDevice, so at most one of
        // these buttons shows; the DLC button also needs a connection and no installed DLC.
        var isSteamDLCAvailable = PageCache.Instance.IsPromptAllowedOnDevice() && !PageCache.Instance.IsDisconnected() && !DemoTextProvider.Instance.IsDlcInstalled(true);
        UiVisibility.SetVisible(steamDLCButton, isSteamDLCAvailable, false, VisibilityMode.Collapse);
        if (isSteamDLCAvailable)
        {
            steamDLCRewardLabel.SetText(NumberFormatter.Format(SharedConfigManager.Instance.GetSharedConfig().SteamDLCUnlockPointsReward));
        }
        
    }

    protected override void RefreshFooterLayoutOnInit()
    {
        base.RefreshFooterLayoutOnInit();
        RefreshOfflineButtons();
    }

    protected override void ExitTeamSetupAndPushPlayerData()
    {
        base.ExitTeamSetupAndPushPlayerData();

        // A count of zero or one counts as a first launch, which also suppresses the multiplayer
        // refresh and the email check below.
        var isFirstLaunch = DeviceReporter.Instance.GetGlCount() <= 1;
        // The first tutorial mission starts automatically only when the ATL flag reads false.
        if (isFirstLaunch && !LocalizationKeyProvider.Instance.GetBool("ATL", 1, true))
        {
            var tutorialMission = TutorialMissionManager.Instance.GetFirst();
            MatchController2.Instance.PlayTutorialMission(tutorialMission, true, true);
        }

        if (doAnalysesOnEnter)
        {
            if (FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.MultiplayerMode) && !isFirstLaunch)
            {
                Debug.Log("Refreshing multiplayer infos...");
                MultiplayerScreen om;
                om = ServiceLocator.GetInstance().GetPanel<MultiplayerScreen>();
                om.RefreshAllNewTags();
                om.ScheduleStaggeredRefresh(false, false, false, 1f);
            }
            // The server reply arrives in the callback, which compares it with the local version
            // and opens the dialog screen on any mismatch.
            GameServerController.Instance.SendHubEvent<int>("GetPlayerDataVersion", null, (remoteVersion) =>
            {
                int localVersion = DialogScreen.Instance.GetLocalVersion();
                Debug.LogFormat("PlayerDataVersion R={0} L={1}", remoteVersion, localVersion);
                if (localVersion != remoteVersion)
                {
                    DialogScreen.Instance.TryShowPanel(false, false, false, true, false);
                }
            }, null, null, null, true, -1f, true);
        }

        // The email prompt needs the first pass, a logged-in non-first launch and a false REM
        // flag, and then fires only if the server returns an empty email.
        if (doAnalysesOnEnter && !isFirstLaunch && PageCache.Instance.IsLoggedIn() && !SessionManager2.Instance.GetBool("REM", 1, true))
        {
            GameServerController.Instance.SendHubEvent<string>("GetPlayerEmail", null, (email) =>
            {
                if (StringUtil.IsEmpty(email))
                {
                    GameServerController.Instance.PromptForEmail();
                }
            }, null, null, null, true, -1f, true);
        }
        if (doAnalysesOnEnter)
        {
            LanguageManager.Instance.ShowWipDisclaimer(LanguageManager.Instance.GetCurrentLanguage());
        }
        // Cleared on every call, so later exits still run the tutorial check but skip the server
        // checks and disclaimer.
        doAnalysesOnEnter = false;
        
    }

    public void OnTutorialButtonClick()
    {
        ServiceLocator.GetInstance().GetPanel<GameModeMenu>().SelectTutorialToggle();
    }

    public void OnCampaignButtonClick()
    {
        ServiceLocator.GetInstance().GetPanel<GameModeMenu>().SelectBestCampaignVariant();
    }

    public void OnMultiplayerButtonClick()
    {
        ServiceLocator.GetInstance().ShowPanel<MultiplayerScreen>();
    }

    public void OnQuitButtonClick()
    {
        // In demo mode, confirming offers ResetDemo instead of quitting the application.
        if (DemoController.Instance.IsEnabled())
        {
            DialogService.GetInstance().Show("MainMenu", "DemoResetDisclaimer", null, null,
                DemoController.Instance.ResetDemo, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Low,
                null, null, null, null);
        }
        else
        {
            DialogScreen.Instance.TryShowPanel(false, false, false, false, false);
            // IsSaving is checked when the player confirms, so a save in progress shows the sync
            // error dialog instead of quitting.
            DialogService.GetInstance().Show("MainMenu", "QuitGameDisclaimer", null, null, () =>
                {
                    if (DialogScreen.Instance.IsSaving())
                    {
                        DialogService.GetInstance().Show("MainMenu", "QuitDataSyncError", null, null,
                            null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.High,
                            null, null, null, null);

                    }
                    else
                    {
                        DeviceInfo.Quit();
                    }
                },
                null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Low,
                null, null, null, null);
        }
    }
}
