/*
 * Holds editor-side debug and override switches as a Unity ScriptableObject asset, which
 * CreateAssetMenu lets you create from the Assets menu. It has no behaviour of its own: every
 * member is a public field that Unity saves into the asset and shows in the Inspector, grouped
 * under Header labels for game, app modes, platform, Steam, unlocks, network and persistence.
 */
using System;
using Gladiabots;
using Newtonsoft.Json;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine;

namespace Gladiabots
{
	// Docs: https://docs.unity3d.com/ScriptReference/ScriptableObject.html
	[System.Serializable]
	[CreateAssetMenu]
	public class GladiabotsEditorConfig : ScriptableObject
	{
		/// <summary>
		/// Unity stores these values by field name, so renaming a field drops its saved value from
		/// existing assets unless FormerlySerializedAs gives the old name.
		/// </summary>
		[Header("Game")]
		public bool SeeOpponentView;
		public bool DisableGameCamFocus;
		public float ShiftForwardAmount;
		public bool ShowDebugMissions;
		public bool DebugDeterminism;
		public bool StayOnBootScene;

		public bool DisableTutorialScripting;
		
		[Header("Localization")]
		public bool DebugMissingLocalization;

		[Header("App Modes")]
		public bool DemoMode;
		public bool DaemonMode;
		public bool DaemonMode_SkipDisplay;
		public bool DaemonMode_ControlOBS;
		public string DaemonMode_DaemonType;
		public int DaemonMode_TournamentID;
		public bool RematchMode;
		
		[Header("Application")]
		public bool OverridePlatform;
		public RuntimePlatform Platform;
		/// <summary>
		/// The EditorButton attribute is attached to this bool, with the arguments Refresh UI and
		/// RefreshUI.
		/// </summary>
		[EditorButton("Refresh UI", "RefreshUI", true)] public bool _RefreshUIButton;

		[Header("Pro")]
		public bool OverrideProFlag;
		public bool ProFlag;
		
		[Header("Steam")]
		public bool OverrideSteam;
		public bool Steam;
		public string SteamID;
		public string SteamPlayerName;
		public bool SteamMainDLCInstalled;
		public bool SteamDLCAcquired;
		public string[] InstalledDLCAppIDs;

		[Header("Locked feature")]
		public bool UnlockAllFeatures;
		public bool OverrideUnlockedFeatures;
		public bool SandboxModeUnlocked;
		public bool UnrankedMatchesUnlocked;
		public bool PrivateMatchesUnlocked;
		public bool ReplayMatchesUnlocked;
		public bool PlayerStatsUnlocked;
		public bool CampaignChaptersUnlocked;
		public bool AdvancedSkinsUnlocked;

		[Header("Locked content")]
		public bool UnlockAllCampaignMissions;
		public bool UnlockAllCustomizationItems;

		[Header("Network")]
		public string WebServiceURLOverride;
		public string ServerVersionOverride;
		public bool FakeTimeout;
		public bool FakeOffline;
		
		[Header("Persistence")]
		public bool FakeNoPlayerPrefs;
	}
}
