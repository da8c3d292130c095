/*
 * Holds designer-set game settings as a Unity asset: default orientation flags, install links per
 * store, player colour names and materials with a separate colour-blind set, player icons, the AI
 * editor undo limit, leaderboard row limits and Steam DLC app IDs.
 */
using System;
using UnityEngine;

namespace Gladiabots
{
	/// <summary>
	/// Lets instances of this asset be created from the Unity editor's Assets &gt; Create menu.
	/// </summary>
	[CreateAssetMenu]
	[Serializable]
	public class GladiabotsConfig : ScriptableObject
	{
		/* Default orientation */
		[Header("Default Orientation")]
		public bool DefaultPortraitOrientationEnabled;
		public bool DefaultLandscapeOrientationEnabled;


		/* URLs */
		[Header("URLs")]
		public string DesktopInstallURL;
		public string SteamInstallURL;
		public string AndroidInstallURL;
		public string IOSInstallURL;


		/* Colors */
		[Header("Colors")]
		public string[] PlayerColorNames;
		public Material[] TeamMaterials;
		/// <summary>
		/// Each entry carries its own material array, so one player can use several materials; the
		/// colour-blind array below has the same shape.
		/// </summary>
		public PlayerMaterialConfig[] PlayerMaterials;
		public PlayerMaterialConfig[] ColorBlindPlayerMaterials;


		/* Player icons */
		[Header("Player icons")]
		public PlayerIconConfig[] PlayerIcons;

		[Serializable]
		public struct PlayerIconConfig
		{
			public string Name;
			public Sprite Sprite;
		}

		[Serializable]
		public struct PlayerMaterialConfig
		{
			public Material[] Materials;
		}



		/* AI editor */
		[Header("AI editor")]
		public int MaxAIUndoListSize;



		/* Leaderboard */
		[Header("Leaderboard")]
		public int LeaderboardMaxPlayerCount;
		public int LeaderboardMaxPlayerCountPortrait;


		/* Steam */
		[Header("Steam")]
		public int MainDLCAppID;
		/// <summary>
		/// Several credit pack app IDs are kept, unlike the single main DLC ID above.
		/// </summary>
		public int[] CreditPackDLCAppIDs;
	}
}
