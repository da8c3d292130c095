/*
 * Declares a service class derived from SingletonBase, with a static Instance property that only
 * the class itself can set and a nested enum of unlock sources.
 */
using UnityEngine;

public class IapService : SingletonBase
{
    public static IapService Instance { get; private set; }

    /// <summary>
    /// No member has an explicit value, so each takes its position as its integer value
    /// (RestoredPurchase is 0, MainMenuScreen is 1). Inserting or reordering members shifts the
    /// values of every later member, which matters wherever these values are stored or compared as
    /// integers.
    /// </summary>
    public enum UnlockSource
    {
        RestoredPurchase,
        MainMenuScreen,
        CampaignMissionsScreen,
        SandboxMissionsScreen,
        MultiplayerScreen,
        MultiplayerFreeDemoLimitMessage,
        MultiplayerScreen_PrivateMatchesTab,
        MultiplayerMatch_PrivateInvitationButton,
        LeaderboardPlayer_PrivateInvitationButton,
        MainMenuScreen_SandboxModeButton,
        SoloMissionUnlockAd,
        PremiumButton,
        GameScreen_LockedBotModel,
        TeamSetupScreen,
        MultiplayerMatch_SandboxButton,
        ExtrasScreen,
        CampaignScreen,
        TeamSetupScreen_UnlockSkinButton,
        MultiplayerMenuScreen_PrivateMatchesButton,
        MultiplayerMenuScreen_ReplayMatchesButton,
        MultiplayerMenuScreen_UnrankedMatchesButton,
        TeamSetupScreen_UnlockExclusiveSkinsButton,
        MultiplayerMenuScreen_PlayerStatsButton,
        ScreenFooter,
        TeamSetupScreen_AdvancedSkinsButtons,
    }
}
