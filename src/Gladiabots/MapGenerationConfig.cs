/*
 * Holds, as an editor-created asset, the settings for generating a map: a victory condition, scale
 * bounds, weighted symmetry choices, per-entity-kind count, group, position and spawn-time ranges,
 * pairwise distance constraints between entity kinds, retry limits and per-team-size fallback
 * seeds. The type carries only data and has no methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gladiabots
{
	[CreateAssetMenu]
	[Serializable]
	public class MapGenerationConfig : ScriptableObject
	{
		/// <summary>
		/// Unity's serializer does not handle a list of lists directly, so wrapping the inner seed
		/// list in a serializable struct lets TeamSizeFallbackSeeds hold one seed list per entry.
		/// </summary>
		[Serializable]
		public struct TeamSizeFallbackConfig
		{
			public List<int> Seeds;
		}

		[Serializable]
		public struct SymmetryConfig
		{
			public MarkerLayout.SymmetryMode Symmetry;

			public int Weight;
		}

		[Serializable]
		public struct EntityTypeConfig
		{
			public EntityKind Type;

			public bool Disabled;

			public int CentralEntityProbability;

			public int MinEntityCount;

			public int MaxEntityCount;

			public int MinGroupCount;

			public int MaxGroupCount;

			public int GroupMaxEntityCount;

			public int MinX;

			public int MaxX;

			public int MinZ;

			public int MaxZ;

			public int MinSpawnTime;

			public int MaxSpawnTime;

			public bool DontCreateSymmetricalEntity;
		}

		[Serializable]
		public struct EntityConstraintConfig
		{
			public string Name;

			public bool Disabled;

			public EntityKind Type1;

			public EntityKind Type2;

			public bool CheckTeam;

			public bool SameTeam;

			public bool CheckGroup;

			public bool SameGroup;

			public bool IgnoreSymmetricalEntity;

			public int MinDistance;

			public int MaxDistance;

			public int MaxDistanceFromClosest;
		}

		public MatchController2.VictoryCondition VictoryCondition;

		public int MaxResolutionEngineVersion = 0;

		public bool OverrideTeamSize;

		[Header("Scale")]
		public int GenerationZoneSize = 0;

		/// <summary>
		/// TessellationSize is the only scale or retry setting given a nonzero default; the others
		/// stay 0 unless set on the asset.
		/// </summary>
		public int TessellationSize = 1000;

		public int MinScale = 0;

		public int MaxScale = 0;

		[Header("Symmetry")]
		public SymmetryConfig[] SymmetryConfigs;

		[Header("Entities")]
		public EntityTypeConfig[] EntityTypeConfigs;

		[Header("Constraints")]
		public EntityConstraintConfig[] EntityConstraintConfigs;

		public int MaxEntityRemovalTryCount = 0;

		public int MaxGenerationTryCount = 0;

		[Header("Fallback seeds")]
		public List<TeamSizeFallbackConfig> TeamSizeFallbackSeeds;

		public bool RecordFallbackSeeds;
	}
}
