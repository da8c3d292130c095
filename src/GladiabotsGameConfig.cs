/*
 * A Unity ScriptableObject asset holding game tuning values (playback, campaign, distances,
 * ranges, match modes) and the config arrays behind the AI editor's nodes, actions, conditions and
 * target selection. Most lookup methods build a dictionary on their first call, keyed by the int
 * value of an enum taken from one of the serialized arrays, then answer with TryGetValue; a miss
 * logs an error and returns the default value. The Collect methods reset a caller-owned list and
 * fill it with every category whose member array shares at least one entry with the given list,
 * and most of them skip categories that TutorialManager reports as unavailable. Once an index is
 * built it is reused on later calls, so edits to its source array after the first lookup do not
 * reach it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static AINode;
using static TargetSelection;

namespace Gladiabots
{
    [Serializable]
    [CreateAssetMenu]
    public partial class GladiabotsGameConfig : ScriptableObject
    {
        public int ResolutionEngineVersion;
        public string ServerVersion;

        [Header("Playback")]
        public float SlowMotionSpeed;
        public float FastForwardSpeed;
        public float PlayingBackwardTimeShift;
        public float PausedBackwardTimeShift;
        public float BackwardTimeShift1;
        public float BackwardTimeShift2;
        public float BackwardTimeShift3;
        public float FastForwardBackwardTimeShift;

        /// <summary>
        /// InitElo, ChapterEloDelta, MissionEloDelta, BossEloDelta and CampaignChapterLevelCount
        /// are the inputs of CalculateCampaignEloBase, which reads them through
        /// SharedConfigManager's GameConfig rather than from this instance.
        /// </summary>
        [Header("Campaign")]
        public long DefaultMissionTimeout;
        public int CampaignChapterLevelCount;
        public int InitElo;
        public int ChapterEloDelta;
        public int MissionEloDelta;
        public int BossEloDelta;
        public int SearchEloAmplitude;
        public int MinGhostMatchCount;
        public int RandomRange;

        /// <summary>
        /// FindModulePrefab searches both arrays by GameObject name and falls back to element 0 on
        /// a miss, so each array needs at least one entry.
        /// </summary>
        [Header("Bot prefabs")]
        public GameObject[] LocomotionModulePrefabs;
        public GameObject[] WeaponModulePrefabs;

        [Header("AI")]
        public Vector2 InputPositionOffset;
        public Vector2 OutputPositionOffset;
        public Vector2 InstantActionSizeOffset;
        public Vector2 ConditionParamMinSizeOffset;
        /// <summary>
        /// These arrays are the sources for the lazily built indexes below; within an array each
        /// enum key may appear only once, because Dictionary.Add throws on a repeated key while the
        /// index is being filled.
        /// </summary>
        public AINode.TypeConfig[] NodeTypeConfigs;
        public TargetSelection.TypeConfig[] TargetTypeConfigs;
        public TargetSelection.TypeCategoryConfig[] TargetTypeCategoryConfigs;
        public ActionConfig[] ActionConfigs;
        public ActionCategoryConfig[] ActionCategoryConfigs;
        public ConditionConfig[] ConditionConfigs;
        public ConditionCategoryConfig[] ConditionCategoryConfigs;
        public TargetSelection.SelectorConfig[] TargetSelectorConfigs;
        public TargetSelection.SelectorCategoryConfig[] TargetSelectorCategoryConfigs;
        public TargetSelection.FilterConfig[] TargetFilterConfigs;
        public TargetSelection.FilterCategoryConfig[] TargetFilterCategoryConfigs;
        public bool EnableTargetEntitiesCache;
        public bool EnableConditionChecksCache;
        public int ShotHitCalculationPoolSize;

        [Header("Distances")]
        public long DefaultApproachDistance;
        public long BaseScoringDistance;
        public long ResourceCatchDistance;
        public long ItemCatchDistance;
        public long ResourceDropToCatchCooldown;
        public long BaseCaptureDistance;
        public long HotspotCaptureDistance;

        [Header("Ranges")]
        public long ShortRange;
        public long MediumRange;
        public long LongRange;

        [Header("Speeds")]
        public long BulletsMoveSpeed;

        [Header("Hotspots")]
        public long CoverSpotDamagesMultiplier;
        public long CoverSpotBotShieldMultiplier;
        public long CoverSpotBotShieldBonus;

        [Header("Bots repulsion")]
        public int BotsRepulsionMaxIterations;
        public float BotsRepulsionForceMultiplier;

        [SerializeField]
        [Header("Audio")]
        public long TimeLeftStressThreshold;

        [Header("Match modes")]
        public bool HideMatchModes;
        public Match.GameMode[] OfficialMatchModes;
        /// <summary>
        /// RequireMatchModeConfig scans this array in order and returns the first entry whose Mode
        /// matches, so a later entry with the same Mode is never reached.
        /// </summary>
        public MatchModeConfig[] MatchModeConfigs;

        /// <summary>
        /// Per-mode settings; as a struct it is returned by value, so changing a returned copy does
        /// not change the asset's array.
        /// </summary>
        [Serializable]
        public struct MatchModeConfig
        {
            public Match.GameMode Mode;
            public Sprite Icon;
            public int TeamSize;
            public int MaxTeamSizeOverride;

            [Header("Respawn")]
            public long RespawnDelay;

            [Header("Base capture")]
            public long BaseCaptureZoneSize;
            public long BaseCapturingDuration;
            public long BaseCapturingSpeedBonusPerAdditionalBot;
            public long BaseScoringDuration;
            public long BaseScoringSpeedBonusPerBot;

            public MapGenerationConfig[] MapGenerationConfigs;

            /// <summary>
            /// Returns the first entry, in array order, whose MaxResolutionEngineVersion is zero or
            /// negative (no cap) or is at least the given version, so entries should be ordered by
            /// rising cap. Example: caps [3, 7, 0] with version 5 skip 3 (5 &lt;= 3 fails) and
            /// return the 7 entry; version 9 reaches the 0 entry. With caps [3, 7] and version 9
            /// nothing matches and the last entry is returned; an empty array gives null, and a
            /// null array throws on Length.
            /// </summary>
            public MapGenerationConfig GetMapGenerationConfig(int resolutionEngineVersion)
            {
                for (int index = 0; index < MapGenerationConfigs.Length; index++)
                {
                    MapGenerationConfig config = MapGenerationConfigs[index];

                    if (config.MaxResolutionEngineVersion <= 0 || resolutionEngineVersion <= config.MaxResolutionEngineVersion)
                    {
                        return config;
                    }
                }

                return CollectionUtil.LastOrDefault<MapGenerationConfig>(MapGenerationConfigs, null);
            }
        }

        /// <summary>
        /// Lazily filled lookup indexes, each built by the first call of its own lookup method and
        /// keyed by the enum's int value.
        /// </summary>
        private Dictionary<int, ActionConfig> indexedActionConfigs;
        private Dictionary<int, ActionCategoryConfig> indexedActionCategoryConfigs;
        /// <summary>
        /// Reverse index from an action to the category listing it, separate from
        /// indexedActionCategoryConfigs which is keyed by category.
        /// </summary>
        private Dictionary<int, ActionCategoryConfig> indexedActionCategoryConfigsByAction;
        private Dictionary<int, ConditionConfig> indexedConditionConfigs;
        private Dictionary<int, ConditionCategoryConfig> indexedConditionCategoryConfigs;
        private Dictionary<int, TargetSelection.TypeConfig> indexedTargetTypeConfigs;
        private Dictionary<int, TargetSelection.TypeCategoryConfig> indexedTargetTypeCategoryConfigs;
        private Dictionary<int, TargetSelection.FilterConfig> indexedTargetFilterConfigs;
        private Dictionary<int, TargetSelection.FilterCategoryConfig> indexedTargetFilterCategoryConfigs;
        /// <summary>
        /// Reverse index from a filter to the category listing it; a filter listed in two
        /// categories makes the fill throw on Add.
        /// </summary>
        private Dictionary<int, TargetSelection.FilterCategoryConfig> indexedTargetFilterCategoryConfigsByFilter;
        /// <summary>
        /// Reverse index from a condition to its category, filled by
        /// GetConditionCategoryForCondition.
        /// </summary>
        private Dictionary<int, ConditionCategoryConfig> indexedConditionCategoryConfigsByCondition;
        private Dictionary<int, TargetSelection.SelectorConfig> indexedTargetSelectorConfigs;
        private Dictionary<int, TargetSelection.SelectorCategoryConfig> indexedTargetSelectorCategoryConfigs;

        /// <summary>
        /// The list is reset first so earlier results don't carry over; then categories are added
        /// in ConditionCategoryConfigs order, each at most once thanks to the break. Example: A
        /// lists [x, y], B lists [z]; conditions [y, z] give [A, B], and [x, y] give only [A]. A
        /// null conditions list yields an empty result. Unlike the selector, filter, type and
        /// action variants, no tutorial check is applied here.
        /// </summary>
        public void CollectMatchingConditionCategories(List<ConditionKind> conditions, ref List<ConditionGroup> categories)
        {
            ListUtility.Reset(ref categories, null);

            foreach (ConditionCategoryConfig categoryConfig in ConditionCategoryConfigs)
            {
                for (int index = 0; index < categoryConfig.Conditions.Length; index++)
                {
                    ConditionKind condition = categoryConfig.Conditions[index];

                    if (conditions != null && conditions.Contains(condition))
                    {
                        categories.Add(categoryConfig.Category);

                        break;
                    }
                }
            }
        }

        public GameObject GetWeaponPrefab(string prefabName)
        {
            return FindModulePrefab(prefabName, WeaponModulePrefabs);
        }

        /// <summary>
        /// On a miss the error is logged and result still holds the default TypeConfig that
        /// TryGetValue wrote, which is what the caller receives.
        /// </summary>
        public TargetSelection.TypeConfig RequireTargetTypeConfig(TargetKind targetType)
        {
            TargetSelection.TypeConfig result;

            // The fill runs only when EnsureExists returns false, the first-call case this pattern
            // relies on; later calls go straight to the lookup.
            if (!ListUtility.EnsureExists(ref indexedTargetTypeConfigs, null))
            {
                for (int index = 0; index < TargetTypeConfigs.Length; index++)
                {
                    TargetSelection.TypeConfig config = TargetTypeConfigs[index];

                    indexedTargetTypeConfigs.Add((int)config.TargetType, config);
                }
            }

            if (!indexedTargetTypeConfigs.TryGetValue((int)targetType, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} target type config!", targetType);
            }

            return result;
        }

        /// <summary>
        /// Only categories TutorialManager reports as available are considered, and
        /// TutorialManager.Instance is dereferenced without a null check, so it must be set before
        /// this is called. Each category is added once at most and in TargetSelectorCategoryConfigs
        /// order.
        /// </summary>
        public void CollectEnabledSelectorCategories(List<SelectorKind> selectors, ref List<SelectorCategory> categories)
        {
            ListUtility.Reset(ref categories, null);

            foreach (TargetSelection.SelectorCategoryConfig categoryConfig in TargetSelectorCategoryConfigs)
            {
                if (!TutorialManager.Instance.IsSelectorCategoryAvailable(categoryConfig.Category))
                {
                    continue;
                }

                for (int index = 0; index < categoryConfig.TargetSelectors.Length; index++)
                {
                    SelectorKind selector = categoryConfig.TargetSelectors[index];

                    if (selectors != null && selectors.Contains(selector))
                    {
                        categories.Add(categoryConfig.Category);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Keyed by each FilterConfig's TargetFilter; a missing filter logs an error and returns
        /// the default FilterConfig.
        /// </summary>
        public TargetSelection.FilterConfig GetTargetFilterConfig(FilterKind filter)
        {
            TargetSelection.FilterConfig result;

            if (!ListUtility.EnsureExists(ref indexedTargetFilterConfigs, null))
            {
                for (int index = 0; index < TargetFilterConfigs.Length; index++)
                {
                    TargetSelection.FilterConfig config = TargetFilterConfigs[index];

                    indexedTargetFilterConfigs.Add((int)config.TargetFilter, config);
                }
            }

            if (!indexedTargetFilterConfigs.TryGetValue((int)filter, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} target filter config!", filter);
            }

            return result;
        }

        public GameObject GetLocomotionPrefab(string prefabName)
        {
            return FindModulePrefab(prefabName, LocomotionModulePrefabs);
        }

        /// <summary>
        /// Keyed by each SelectorConfig's TargetSelector; on a miss the default SelectorConfig is
        /// returned after the error is logged.
        /// </summary>
        public TargetSelection.SelectorConfig GetTargetSelectorConfig(SelectorKind selector)
        {
            TargetSelection.SelectorConfig result;

            if (!ListUtility.EnsureExists(ref indexedTargetSelectorConfigs, null))
            {
                for (int index = 0; index < TargetSelectorConfigs.Length; index++)
                {
                    TargetSelection.SelectorConfig config = TargetSelectorConfigs[index];

                    indexedTargetSelectorConfigs.Add((int)config.TargetSelector, config);
                }
            }

            if (!indexedTargetSelectorConfigs.TryGetValue((int)selector, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} target selector config!", selector);
            }

            return result;
        }

        /// <summary>
        /// For a Paused node, the config chosen must also have InstantAction equal to the
        /// ExecuteOnCheck flag of the node's Action2 config, so one node type can map to two
        /// configs. Example: a Paused node whose action has ExecuteOnCheck true skips a Paused
        /// config with InstantAction false and returns the one with true. For other types the first
        /// config with a matching Type wins and InstantAction is ignored. No match returns the
        /// default TypeConfig.
        /// </summary>
        public AINode.TypeConfig GetNodeTypeConfig(AINode node)
        {
            bool instantAction = false;

            // Only Paused nodes query the action config; for other types instantAction stays false
            // and is not used.
            if (node.Type2 == NodeType.Paused)
            {
                instantAction = GetActionConfig(node.Action2).ExecuteOnCheck;
            }

            for (int index = 0; index < NodeTypeConfigs.Length; index++)
            {
                AINode.TypeConfig config = NodeTypeConfigs[index];

                if (config.Type != node.Type2)
                {
                    continue;
                }

                if (node.Type2 == NodeType.Paused && config.InstantAction != instantAction)
                {
                    continue;
                }

                return config;
            }

            return default(AINode.TypeConfig);
        }

        /// <summary>
        /// Keyed by ConditionConfig.Condition; a miss logs an error and returns the default
        /// ConditionConfig.
        /// </summary>
        public ConditionConfig GetConditionConfig(ConditionKind condition)
        {
            ConditionConfig result;

            if (!ListUtility.EnsureExists(ref indexedConditionConfigs, null))
            {
                for (int index = 0; index < ConditionConfigs.Length; index++)
                {
                    ConditionConfig config = ConditionConfigs[index];

                    indexedConditionConfigs.Add((int)config.Condition, config);
                }
            }

            if (!indexedConditionConfigs.TryGetValue((int)condition, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} condition config!", condition);
            }

            return result;
        }

        /// <summary>
        /// Keyed by TypeCategoryConfig.Category; a miss logs an error and returns the default
        /// value.
        /// </summary>
        public TargetSelection.TypeCategoryConfig RequireTargetTypeCategoryConfig(TypeCategory category)
        {
            TargetSelection.TypeCategoryConfig result;

            if (!ListUtility.EnsureExists(ref indexedTargetTypeCategoryConfigs, null))
            {
                for (int index = 0; index < TargetTypeCategoryConfigs.Length; index++)
                {
                    TargetSelection.TypeCategoryConfig config = TargetTypeCategoryConfigs[index];

                    indexedTargetTypeCategoryConfigs.Add((int)config.Category, config);
                }
            }

            if (!indexedTargetTypeCategoryConfigs.TryGetValue((int)category, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} target type category config!", category);
            }

            return result;
        }

        /// <summary>
        /// The level equal to CampaignChapterLevelCount is the boss level and adds BossEloDelta as
        /// a whole; other levels add (level - 1) * MissionEloDelta, and each chapter after the
        /// first adds ChapterEloDelta. Example: InitElo 1000, ChapterEloDelta 200, MissionEloDelta
        /// 20, BossEloDelta 150, 5 levels per chapter: chapter 2 level 3 gives 1000 + 200 + 40 =
        /// 1240, chapter 2 level 5 gives 1000 + 200 + 150 = 1350, and chapter 1 level 1 gives 1000.
        /// Values come from SharedConfigManager's GameConfig, not from this instance.
        /// </summary>
        public int CalculateCampaignEloBase(int chapter, int level)
        {
            bool isBoss = level == SharedConfigManager.Instance.GameConfig.CampaignChapterLevelCount;
            int levelElo = !isBoss ? (level - 1) * SharedConfigManager.Instance.GameConfig.MissionEloDelta :
                    SharedConfigManager.Instance.GameConfig.BossEloDelta;

            return SharedConfigManager.Instance.GameConfig.InitElo +
                   (chapter - 1) * SharedConfigManager.Instance.GameConfig.ChapterEloDelta +
                   levelElo;
        }

        public ActionConfig GetActionConfig(ActionKind action)
        {
            ActionConfig result;

            if (!ListUtility.EnsureExists(ref indexedActionConfigs, null))
            {
                for (int index = 0; index < ActionConfigs.Length; index++)
                {
                    ActionConfig config = ActionConfigs[index];

                    indexedActionConfigs.Add((int)config.Action, config);
                }
            }

            // A miss for FEJKNCKICAF returns the default ActionConfig without logging; any other
            // missing action logs an error and returns the default too. GetNodeTypeConfig reads
            // ExecuteOnCheck from this result.
            if (!indexedActionConfigs.TryGetValue((int)action, out result) && action != ActionKind.FEJKNCKICAF)
            {
                Debug.LogErrorFormat("Unable to find {0} action config!", action);
            }

            return result;
        }

        /// <summary>
        /// Works like the selector variant, but gated on IsFilterCategoryUnlocked;
        /// TutorialManager.Instance must be set, and each unlocked category whose Filters overlap
        /// the given list is added once, in array order.
        /// </summary>
        public void CollectActiveFilterCategories(List<FilterKind> filters, ref List<FilterCategory> categories)
        {
            ListUtility.Reset(ref categories, null);

            foreach (TargetSelection.FilterCategoryConfig categoryConfig in TargetFilterCategoryConfigs)
            {
                if (!TutorialManager.Instance.IsFilterCategoryUnlocked(categoryConfig.Category))
                {
                    continue;
                }

                for (int index = 0; index < categoryConfig.Filters.Length; index++)
                {
                    FilterKind filter = categoryConfig.Filters[index];

                    if (filters != null && filters.Contains(filter))
                    {
                        categories.Add(categoryConfig.Category);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the category that lists a filter, through an index built by walking every
        /// category's Filters array; a miss logs an error and returns the default
        /// FilterCategoryConfig.
        /// </summary>
        public TargetSelection.FilterCategoryConfig GetFilterCategoryForFilter(FilterKind filter)
        {
            TargetSelection.FilterCategoryConfig result;

            if (!ListUtility.EnsureExists(ref indexedTargetFilterCategoryConfigsByFilter, null))
            {
                for (int index = 0; index < TargetFilterCategoryConfigs.Length; index++)
                {
                    TargetSelection.FilterCategoryConfig config = TargetFilterCategoryConfigs[index];

                    for (int filterIndex = 0; filterIndex < config.Filters.Length; filterIndex++)
                    {
                        FilterKind categoryFilter = config.Filters[filterIndex];

                        indexedTargetFilterCategoryConfigsByFilter.Add((int)categoryFilter, config);
                    }
                }
            }

            if (!indexedTargetFilterCategoryConfigsByFilter.TryGetValue((int)filter, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} target filter category config!", filter);
            }

            return result;
        }

        /// <summary>
        /// Keyed by ConditionCategoryConfig.Category; a separate index from the one keyed by
        /// condition, so both lookups can be used side by side.
        /// </summary>
        public ConditionCategoryConfig GetConditionCategoryConfig(ConditionGroup category)
        {
            ConditionCategoryConfig result;

            if (!ListUtility.EnsureExists(ref indexedConditionCategoryConfigs, null))
            {
                for (int index = 0; index < ConditionCategoryConfigs.Length; index++)
                {
                    ConditionCategoryConfig config = ConditionCategoryConfigs[index];

                    indexedConditionCategoryConfigs.Add((int)config.Category, config);
                }
            }

            if (!indexedConditionCategoryConfigs.TryGetValue((int)category, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} condition category config!", category);
            }

            return result;
        }

        /// <summary>
        /// Gated on IsTargetTypeCategoryAvailable with no null check on TutorialManager.Instance;
        /// each available category whose Types overlap targetTypes is added once, in array order.
        /// </summary>
        public void CollectActiveTargetTypeCategories(List<TargetKind> targetTypes, ref List<TypeCategory> categories)
        {
            ListUtility.Reset(ref categories, null);

            foreach (TargetSelection.TypeCategoryConfig categoryConfig in TargetTypeCategoryConfigs)
            {
                if (!TutorialManager.Instance.IsTargetTypeCategoryAvailable(categoryConfig.Category))
                {
                    continue;
                }

                for (int index = 0; index < categoryConfig.Types.Length; index++)
                {
                    TargetKind targetType = categoryConfig.Types[index];

                    if (targetTypes != null && targetTypes.Contains(targetType))
                    {
                        categories.Add(categoryConfig.Category);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The only Collect method that tolerates a missing TutorialManager: when Instance is null
        /// the availability check is skipped and every category is considered. Each category is
        /// added once at most, in ActionCategoryConfigs order; a null actions list gives an empty
        /// result.
        /// </summary>
        public void CollectEnabledActionCategories(List<ActionKind> actions, ref List<ActionCategory> categories)
        {
            ListUtility.Reset(ref categories, null);

            for (int index = 0; index < ActionCategoryConfigs.Length; index++)
            {
                ActionCategoryConfig categoryConfig = ActionCategoryConfigs[index];

                if (TutorialManager.Instance != null && !TutorialManager.Instance.IsActionCategoryAvailable(categoryConfig.Category))
                {
                    continue;
                }

                for (int actionIndex = 0; actionIndex < categoryConfig.Actions.Length; actionIndex++)
                {
                    ActionKind action = categoryConfig.Actions[actionIndex];

                    if (actions != null && actions.Contains(action))
                    {
                        categories.Add(categoryConfig.Category);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Matches GameObject.name exactly; when nothing matches it logs an error and returns the
        /// first prefab, so an empty array throws IndexOutOfRangeException instead.
        /// </summary>
        private GameObject FindModulePrefab(string prefabName, GameObject[] prefabs)
        {
            for (int index = 0; index < prefabs.Length; index++)
            {
                GameObject prefab = prefabs[index];

                if (prefab.name == prefabName)
                {
                    return prefab;
                }
            }

            Debug.LogErrorFormat("Unable to find {0} module prefab!", prefabName);

            return prefabs[0];
        }

        /// <summary>
        /// Keyed by FilterCategoryConfig.Category, unlike GetFilterCategoryForFilter which is keyed
        /// by filter; a miss logs and returns the default.
        /// </summary>
        public TargetSelection.FilterCategoryConfig GetTargetFilterCategoryConfig(FilterCategory category)
        {
            TargetSelection.FilterCategoryConfig result;

            if (!ListUtility.EnsureExists(ref indexedTargetFilterCategoryConfigs, null))
            {
                for (int index = 0; index < TargetFilterCategoryConfigs.Length; index++)
                {
                    TargetSelection.FilterCategoryConfig config = TargetFilterCategoryConfigs[index];

                    indexedTargetFilterCategoryConfigs.Add((int)config.Category, config);
                }
            }

            if (!indexedTargetFilterCategoryConfigs.TryGetValue((int)category, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} target filter category config!", category);
            }

            return result;
        }

        /// <summary>
        /// Linear scan rather than a cached index; the first entry with a matching Mode wins. On a
        /// miss a zeroed MatchModeConfig is returned whose MapGenerationConfigs is null, so
        /// GetMapGenerationConfig must not be called on that result.
        /// </summary>
        public MatchModeConfig RequireMatchModeConfig(Match.GameMode mode)
        {
            for (int index = 0; index < MatchModeConfigs.Length; index++)
            {
                MatchModeConfig config = MatchModeConfigs[index];

                if (config.Mode == mode)
                {
                    return config;
                }
            }

            Debug.LogErrorFormat("No multiplayer match mode config found for {0} mode!", mode.ToString());

            return new MatchModeConfig();
        }

        /// <summary>
        /// Built from every category's Actions array; an action listed by two categories makes the
        /// fill throw on Add. A miss logs an error and returns the default ActionCategoryConfig.
        /// </summary>
        public ActionCategoryConfig FindActionCategoryForAction(ActionKind action)
        {
            ActionCategoryConfig result;

            if (!ListUtility.EnsureExists(ref indexedActionCategoryConfigsByAction, null))
            {
                for (int index = 0; index < ActionCategoryConfigs.Length; index++)
                {
                    ActionCategoryConfig config = ActionCategoryConfigs[index];

                    for (int actionIndex = 0; actionIndex < config.Actions.Length; actionIndex++)
                    {
                        ActionKind categoryAction = config.Actions[actionIndex];

                        indexedActionCategoryConfigsByAction.Add((int)categoryAction, config);
                    }
                }
            }

            if (!indexedActionCategoryConfigsByAction.TryGetValue((int)action, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} target action category config!", action);
            }

            return result;
        }

        /// <summary>
        /// Keyed by SelectorCategoryConfig.Category; a miss logs an error and returns the default
        /// value.
        /// </summary>
        public TargetSelection.SelectorCategoryConfig GetTargetSelectorCategoryConfig(SelectorCategory category)
        {
            TargetSelection.SelectorCategoryConfig result;

            if (!ListUtility.EnsureExists(ref indexedTargetSelectorCategoryConfigs, null))
            {
                for (int index = 0; index < TargetSelectorCategoryConfigs.Length; index++)
                {
                    TargetSelection.SelectorCategoryConfig config = TargetSelectorCategoryConfigs[index];

                    indexedTargetSelectorCategoryConfigs.Add((int)config.Category, config);
                }
            }

            if (!indexedTargetSelectorCategoryConfigs.TryGetValue((int)category, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} target selector category config!", category);
            }

            return result;
        }

        /// <summary>
        /// Converts the victory condition to a game mode through MatchController2.ToMatchMode, then
        /// uses the same first-match scan and zeroed fallback as RequireMatchModeConfig.
        /// </summary>
        public MatchModeConfig GetMatchModeConfigByKey(MatchController2.VictoryCondition victoryCondition)
        {
            Match.GameMode mode = MatchController2.ToMatchMode(victoryCondition);

            return RequireMatchModeConfig(mode);
        }

        /// <summary>
        /// Reverse lookup from a condition to the category listing it; a condition listed by two
        /// categories makes the first fill throw on Add, and a miss logs and returns the default.
        /// </summary>
        public ConditionCategoryConfig GetConditionCategoryForCondition(ConditionKind condition)
        {
            ConditionCategoryConfig result;

            if (!ListUtility.EnsureExists(ref indexedConditionCategoryConfigsByCondition, null))
            {
                for (int index = 0; index < ConditionCategoryConfigs.Length; index++)
                {
                    ConditionCategoryConfig config = ConditionCategoryConfigs[index];

                    for (int conditionIndex = 0; conditionIndex < config.Conditions.Length; conditionIndex++)
                    {
                        ConditionKind categoryCondition = config.Conditions[conditionIndex];

                        indexedConditionCategoryConfigsByCondition.Add((int)categoryCondition, config);
                    }
                }
            }

            if (!indexedConditionCategoryConfigsByCondition.TryGetValue((int)condition, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} condition category config!", condition);
            }

            return result;
        }

        /// <summary>
        /// Keyed by category in indexedActionCategoryConfigs, kept separate from the by-action
        /// index that FindActionCategoryForAction fills; a miss logs an error and returns the
        /// default ActionCategoryConfig.
        /// </summary>
        public ActionCategoryConfig RequireActionCategoryConfig(ActionCategory category)
        {
            ActionCategoryConfig result;

            if (!ListUtility.EnsureExists(ref indexedActionCategoryConfigs, null))
            {
                for (int index = 0; index < ActionCategoryConfigs.Length; index++)
                {
                    ActionCategoryConfig config = ActionCategoryConfigs[index];

                    indexedActionCategoryConfigs.Add((int)config.Category, config);
                }
            }

            if (!indexedActionCategoryConfigs.TryGetValue((int)category, out result))
            {
                Debug.LogErrorFormat("Unable to find {0} action category config!", category);
            }

            return result;
        }

    }
}
