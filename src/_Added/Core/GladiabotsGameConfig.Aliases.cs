using System.Collections.Generic;
using UnityEngine;
using static AINode;
using static TargetSelection;

namespace Gladiabots
{
	// The other names the callers use for the config lookups
	public partial class GladiabotsGameConfig
	{
		/// <summary>
		/// Every member here forwards its arguments unchanged; changing a target method changes all
		/// of its aliases at once.
		/// </summary>
		public ActionConfig FindActionConfig(ActionKind action) { return GetActionConfig(action); }
		public ActionConfig GetActionInfo(ActionKind action) { return GetActionConfig(action); }
		public ActionCategoryConfig GetActionCategoryConfig(ActionKind action) { return FindActionCategoryForAction(action); }
		public ActionCategoryConfig GetCategoryConfig(ActionKind action) { return FindActionCategoryForAction(action); }
		public ActionCategoryConfig FindCategoryConfig(ActionKind action) { return FindActionCategoryForAction(action); }
		/// <summary>
		/// The overload is picked by the argument's enum type: an ActionKind goes through the
		/// lookup of the action's category, an ActionCategory through RequireActionCategoryConfig.
		/// </summary>
		public ActionCategoryConfig GetActionCategoryConfig(ActionCategory category) { return RequireActionCategoryConfig(category); }
		public ActionCategoryConfig GetActionCategoryConfigAlt(ActionCategory category) { return RequireActionCategoryConfig(category); }
		public ActionCategoryConfig FindActionCategoryConfig(ActionCategory category) { return RequireActionCategoryConfig(category); }
		public ActionCategoryConfig LookupCategoryConfig(ActionCategory category) { return RequireActionCategoryConfig(category); }
		public TargetSelection.TypeCategoryConfig LookupCategoryConfig(TypeCategory category) { return RequireTargetTypeCategoryConfig(category); }
		public ActionCategoryConfig GetCategoryConfig(ActionCategory category) { return RequireActionCategoryConfig(category); }
		public ActionCategoryConfig FindCategoryConfig(ActionCategory category) { return RequireActionCategoryConfig(category); }
		public ConditionCategoryConfig GetCategoryConfig(ConditionGroup category) { return GetConditionCategoryConfig(category); }
		public TargetSelection.TypeCategoryConfig GetCategoryConfig(TypeCategory category) { return RequireTargetTypeCategoryConfig(category); }
		public TargetSelection.TypeCategoryConfig GetCategoryConfigAlt(TypeCategory category) { return RequireTargetTypeCategoryConfig(category); }
		public TargetSelection.TypeCategoryConfig FindCategoryConfig(TypeCategory category) { return RequireTargetTypeCategoryConfig(category); }
		public TargetSelection.SelectorCategoryConfig GetCategoryConfig(SelectorCategory category) { return GetTargetSelectorCategoryConfig(category); }
		public TargetSelection.FilterCategoryConfig GetCategoryConfig(FilterCategory category) { return GetTargetFilterCategoryConfig(category); }
		public TargetSelection.FilterCategoryConfig GetCategoryInfo(FilterCategory category) { return GetTargetFilterCategoryConfig(category); }
		public TargetSelection.FilterCategoryConfig GetFilterCategoryConfig(FilterCategory category) { return GetTargetFilterCategoryConfig(category); }
		/// <summary>
		/// Takes a filter kind and returns the category it belongs to, unlike the FilterCategory
		/// overloads above.
		/// </summary>
		public TargetSelection.FilterCategoryConfig GetFilterCategoryConfig(FilterKind filter) { return GetFilterCategoryForFilter(filter); }
		public TargetSelection.FilterConfig GetFilterConfig(FilterKind filter) { return GetTargetFilterConfig(filter); }
		public TargetSelection.SelectorConfig GetKindConfig(SelectorKind selector) { return GetTargetSelectorConfig(selector); }
		public TargetSelection.SelectorConfig FindKindConfig(SelectorKind selector) { return GetTargetSelectorConfig(selector); }
		public TargetSelection.SelectorConfig GetSelectorConfig(SelectorKind selector) { return GetTargetSelectorConfig(selector); }
		public TargetSelection.TypeConfig GetTargetConfig(TargetKind targetType) { return RequireTargetTypeConfig(targetType); }
		public TargetSelection.TypeConfig GetTargetConfigAlt(TargetKind targetType) { return RequireTargetTypeConfig(targetType); }
		public TargetSelection.TypeConfig GetTargetKindConfig(TargetKind targetType) { return RequireTargetTypeConfig(targetType); }
		public TargetSelection.TypeConfig FindTargetConfig(TargetKind targetType) { return RequireTargetTypeConfig(targetType); }
		public TargetSelection.TypeConfig GetTargetInfo(TargetKind targetType) { return RequireTargetTypeConfig(targetType); }
		public TargetSelection.TypeConfig GetTargetTypeConfig(TargetKind targetType) { return RequireTargetTypeConfig(targetType); }
		public TargetSelection.TypeConfig GetTargetTypeInfo(TargetKind targetType) { return RequireTargetTypeConfig(targetType); }
		public TargetSelection.TypeConfig GetTargetTypeInfoAlt(TargetKind targetType) { return RequireTargetTypeConfig(targetType); }
		public TargetSelection.TypeConfig GetTypeConfig(TargetKind targetType) { return RequireTargetTypeConfig(targetType); }
		/// <summary>
		/// Takes a node and returns AINode.TypeConfig, not the target-selection TypeConfig returned
		/// by the TargetKind overloads.
		/// </summary>
		public AINode.TypeConfig GetTypeConfig(AINode node) { return GetNodeTypeConfig(node); }

		/// <summary>
		/// These fill a list the caller passes by ref instead of returning a new one.
		/// </summary>
		public void CollectCategories(List<TargetKind> targetTypes, ref List<TypeCategory> categories) { CollectActiveTargetTypeCategories(targetTypes, ref categories); }
		public void CollectCategoriesAlt(List<TargetKind> targetTypes, ref List<TypeCategory> categories) { CollectActiveTargetTypeCategories(targetTypes, ref categories); }
		public void CollectConditionGroups(List<ConditionKind> conditions, ref List<ConditionGroup> categories) { CollectMatchingConditionCategories(conditions, ref categories); }
		public void GetCategoriesFor(List<SelectorKind> selectors, ref List<SelectorCategory> categories) { CollectEnabledSelectorCategories(selectors, ref categories); }
		public void GetCategoriesForKinds(List<FilterKind> filters, ref List<FilterCategory> categories) { CollectActiveFilterCategories(filters, ref categories); }
		/// <summary>
		/// The out list is set to null before the collector gets it by ref, so callers receive only
		/// what CollectEnabledActionCategories leaves there.
		/// </summary>
		public void GetCategoriesForActions(List<ActionKind> actions, out List<ActionCategory> categories) { categories = null; CollectEnabledActionCategories(actions, ref categories); }
		public void GetCategoriesForActionsAlt(List<ActionKind> actions, out List<ActionCategory> categories) { GetCategoriesForActions(actions, out categories); }
		public void GetCategoriesForActionsOrdered(List<ActionKind> actions, out List<ActionCategory> categories) { GetCategoriesForActions(actions, out categories); }

		/// <summary>
		/// The body prefab is the locomotion prefab of that name.
		/// </summary>
		public GameObject GetBodyPrefab(string prefabName) { return GetLocomotionPrefab(prefabName); }
		public GameObject FindWeaponPrefab(string prefabName) { return GetWeaponPrefab(prefabName); }

		public MatchModeConfig GetModeConfig(Match.GameMode mode) { return RequireMatchModeConfig(mode); }

		/// <summary>
		/// All six names below return the campaign Elo base of chapter and level, whatever the name
		/// says.
		/// </summary>
		public int GetCampaignLevelNumber(int chapter, int level) { return CalculateCampaignEloBase(chapter, level); }
		public int GetChapterLevelNumber(int chapter, int level) { return CalculateCampaignEloBase(chapter, level); }
		public int GetChapterLevelIndex(int chapter, int level) { return CalculateCampaignEloBase(chapter, level); }
		public int GetLevelElo(int chapter, int level) { return CalculateCampaignEloBase(chapter, level); }
		public int GetLevelRequirement(int chapter, int level) { return CalculateCampaignEloBase(chapter, level); }
		public int GetLevelReward(int chapter, int level) { return CalculateCampaignEloBase(chapter, level); }
	}
}
