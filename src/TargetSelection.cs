/*
 * Describes a target as a target kind, an ordered list of filters, per-category overrides of how
 * filters combine, and free text for custom kinds. The lists of choices for an editor start from
 * the game config's filter, selector and type tables. Disabled or locked entries are dropped, then
 * entries that don't fit the current kind are removed. Runs of consecutive filters in the same
 * category form groups. Within a group, the category's OR/AND mode decides how filters are joined
 * in the description text, how separator icons are shown, and how Equals compares. That mode comes
 * from CategoryToggles, or else from the config default. Many methods read
 * SharedConfigManager.Instance or LanguageManager.Instance, so both must be ready before use.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using Newtonsoft.Json;
[Serializable]
public struct TargetSelection : IComparable<TargetSelection>, IEquatable<TargetSelection> {
		/// <summary>
		/// Scratch list shared by every instance for PruneUnusedCategories. It is cleared at the
		/// start of each call, so its contents only mean anything during that call.
		/// </summary>
		private static List<FilterCategory> s_usedCategories;
		/// <summary>
		/// JSON keys are the short strings in these attributes. Changing one stops existing saved
		/// data from filling that field; renaming the field itself does not.
		/// </summary>
		[JsonProperty("T")]
		public TargetKind TargetType2;
		[JsonProperty("F")]
		public List<TargetFilter> Filters2;
		/// <summary>
		/// Per-category overrides of the config's DefaultOrCombination, where true means the
		/// category's adjacent filters combine with OR. The list may be null; the setters create
		/// it, and IsCategoryEnabled uses the first entry found for a category.
		/// </summary>
		[JsonProperty("C")]
		public List<CategoryToggle> CategoryToggles;
		/// <summary>
		/// Returned as the whole description for Custom, Manual and Literal kinds; Equals and
		/// CompareTo don't compare it.
		/// </summary>
		[JsonProperty("V")]
		public string CustomValue;

	public override string ToString() {
		return BuildTargetDescription();
	}
	/// <summary>
	/// Upserts one toggle and creates the list when null. The first entry for the category is read,
	/// changed and written back, because CategoryToggle is a struct and the indexer returns a copy.
	/// If no entry matches, a new one is appended.
	/// </summary>
	public void SetCategoryToggle(TargetSelection.FilterCategory category, bool enabled) {
		ListUtility.EnsureCreated(ref CategoryToggles);
		for (int index = 0; index < CategoryToggles.Count; index++) {
			CategoryToggle toggle = CategoryToggles[index];
			if (toggle.Category == category) {
				toggle.Enabled = enabled;
				CategoryToggles[index] = toggle;
				return;
			}
		}
		CategoryToggles.Add(new CategoryToggle() {
			Category = category, Enabled = enabled 
		});
	}
	/// <summary>
	/// Gives the new value its own lists, so later adds or removes on either side don't affect the
	/// other. Elements are added as they are. Null source lists become empty lists, and an empty
	/// CustomValue becomes null.
	/// </summary>
	public TargetSelection(TargetSelection other) {
		TargetType2 = other.TargetType2;
		CustomValue = (StringUtil.IsNullOrEmpty(other.CustomValue) ? null : string.Copy(other.CustomValue));
		Filters2 = new List<TargetFilter>();
		if (other.Filters2 != null) {
			Filters2.AddRange(other.Filters2);
		}
		CategoryToggles = new List<CategoryToggle>();
		if (other.CategoryToggles != null) {
			CategoryToggles.AddRange(other.CategoryToggles);
		}
	}
	/// <summary>
	/// Returns a 1-based slot for Spell through Boss, from their enum numbers. Spell (12) gives 12
	/// - 12 + 1 = 1 and Boss (16) gives 5. Every other kind gives 0, so the result depends on the
	/// declared order of TargetKind.
	/// </summary>
	public static int GetFirstGroupSlot(TargetSelection.TargetKind kind) {
		switch (kind) {
		default:
			return 0;
		case TargetKind.Spell:
		case TargetKind.Item:
		case TargetKind.Ward:
		case TargetKind.Creep:
		case TargetKind.Boss:
			return ((int) kind) - 12 + 1;
		}
	}
	/// <summary>
	/// Same upsert as SetCategoryToggle: the first matching entry is rewritten, else one is
	/// appended.
	/// </summary>
	public void SetCategoryOverride(TargetSelection.FilterCategory category, bool enabled) {
		ListUtility.EnsureCreated(ref CategoryToggles);
		for (int index = 0; index < CategoryToggles.Count; index++) {
			CategoryToggle toggle = CategoryToggles[index];
			if (toggle.Category == category) {
				toggle.Enabled = enabled;
				CategoryToggles[index] = toggle;
				return;
			}
		}
		CategoryToggles.Add(new CategoryToggle() {
			Category = category, Enabled = enabled 
		});
	}
	/// <summary>
	/// Like GetFirstGroupSlot for Summon (17) through Mount (21). Summon gives 17 - 17 + 1 = 1 and
	/// Pet (20) gives 4; all others give 0.
	/// </summary>
	public static int GetSecondGroupSlot(TargetSelection.TargetKind kind) {
		switch (kind) {
		default:
			return 0;
		case TargetKind.Summon:
		case TargetKind.Clone:
		case TargetKind.Totem:
		case TargetKind.Pet:
		case TargetKind.Mount:
			return ((int) kind) - 17 + 1;
		}
	}
	/// <summary>
	/// Fills filters with the filter kinds an editor may offer for TargetType2. The list is cleared
	/// or created first, so kinds that return early end with it empty. For other kinds it starts
	/// from every non-disabled TargetFilterConfigs entry in config order. Three removal passes
	/// keyed on the kind then run.
	/// </summary>
	public void CollectAvailableFilters(ref List<TargetSelection.FilterKind> filters) {
		ListUtility.ClearOrCreate(ref filters);
		int index;
		// Tower through Object get no filters. Player, Ally, Enemy, Building through Minion, Zone,
		// Area, Any, Other and None go to the default branch.
		switch (TargetType2) {
		case TargetKind.Tower:
		case TargetKind.Wall:
		case TargetKind.Turret:
		case TargetKind.Camp:
		case TargetKind.Shrine:
		case TargetKind.Spell:
		case TargetKind.Item:
		case TargetKind.Ward:
		case TargetKind.Creep:
		case TargetKind.Boss:
		case TargetKind.Summon:
		case TargetKind.Clone:
		case TargetKind.Totem:
		case TargetKind.Pet:
		case TargetKind.Mount:
		case TargetKind.Custom:
		case TargetKind.Manual:
		case TargetKind.Literal:
		case TargetKind.Unit:
		case TargetKind.Structure:
		case TargetKind.Object: {
			return;
		}
		default:
			// Entries keep config order; at this stage only the Disabled flag excludes one.
			for (index = 0; index < SharedConfigManager.Instance.GameConfig.TargetFilterConfigs.Length; index++) {
				TargetSelection.FilterConfig filterConfig = SharedConfigManager.Instance.GameConfig.TargetFilterConfigs[index];
				if (filterConfig.Disabled) {
					continue;
				}
				filters.Add(filterConfig.TargetFilter);
			}
			// List.Remove drops only the first occurrence and ignores kinds that aren't present,
			// so a kind listed twice in the config keeps one copy. Any passes through this switch
			// unchanged.
			switch (TargetType2) {
			case TargetKind.Player:
				filters.Remove(FilterKind.Melee);
				filters.Remove(FilterKind.Ranged);
				filters.Remove(FilterKind.Magic);
				filters.Remove(FilterKind.Freeze);
				filters.Remove(FilterKind.Judge);
				filters.Remove(FilterKind.Pardon);
				filters.Remove(FilterKind.Amnesty);
				filters.Remove(FilterKind.Exchange);
				filters.Remove(FilterKind.Harvest);
				filters.Remove(FilterKind.Sacrifice);
				filters.Remove(FilterKind.Gamble);
				filters.Remove(FilterKind.Loot);
				filters.Remove(FilterKind.Buy);
				filters.Remove(FilterKind.Ambush);
				filters.Remove(FilterKind.Stealth);
				filters.Remove(FilterKind.Reveal);
				filters.Remove(FilterKind.Chain);
				filters.Remove(FilterKind.Reflect);
				filters.Remove(FilterKind.Pierce);
				filters.Remove(FilterKind.Block);
				filters.Remove(FilterKind.Orb);
				filters.Remove(FilterKind.Sell);
				filters.Remove(FilterKind.Mark);
				filters.Remove(FilterKind.Upgrade);
				break;
			case TargetKind.Ally:
				filters.Remove(FilterKind.Chain);
				filters.Remove(FilterKind.Pierce);
				filters.Remove(FilterKind.Reflect);
				filters.Remove(FilterKind.Block);
				break;
			case TargetKind.Enemy:
				filters.Remove(FilterKind.Craft);
				filters.Remove(FilterKind.Lunge);
				break;
			case TargetKind.Building:
			case TargetKind.Vehicle:
			case TargetKind.Hero:
			case TargetKind.Minion:
			case TargetKind.Zone:
			case TargetKind.Area:
			case TargetKind.Other:
				filters.Remove(FilterKind.Physical);
				filters.Remove(FilterKind.Dance);
				filters.Remove(FilterKind.Heal);
				filters.Remove(FilterKind.Shield);
				filters.Remove(FilterKind.Stun);
				filters.Remove(FilterKind.Slow);
				filters.Remove(FilterKind.Brew);
				filters.Remove(FilterKind.Silence);
				filters.Remove(FilterKind.Fear);
				filters.Remove(FilterKind.Charm);
				filters.Remove(FilterKind.Sleep);
				filters.Remove(FilterKind.Cook);
				filters.Remove(FilterKind.Bake);
				filters.Remove(FilterKind.Exchange);
				filters.Remove(FilterKind.Harvest);
				filters.Remove(FilterKind.Sacrifice);
				filters.Remove(FilterKind.Gamble);
				filters.Remove(FilterKind.Loot);
				filters.Remove(FilterKind.Buy);
				filters.Remove(FilterKind.Ambush);
				filters.Remove(FilterKind.Stealth);
				filters.Remove(FilterKind.Reveal);
				filters.Remove(FilterKind.Shock);
				filters.Remove(FilterKind.Bleed);
				filters.Remove(FilterKind.Curse);
				filters.Remove(FilterKind.Bless);
				filters.Remove(FilterKind.Chain);
				filters.Remove(FilterKind.Pierce);
				filters.Remove(FilterKind.Craft);
				filters.Remove(FilterKind.Reflect);
				filters.Remove(FilterKind.Block);
				filters.Remove(FilterKind.Lunge);
				filters.Remove(FilterKind.Flank);
				filters.Remove(FilterKind.Orb);
				filters.Remove(FilterKind.Pulse);
				filters.Remove(FilterKind.Repair);
				filters.Remove(FilterKind.Nova);
				filters.Remove(FilterKind.Paint);
				filters.Remove(FilterKind.Trap);
				filters.Remove(FilterKind.Link);
				filters.Remove(FilterKind.Trade);
				filters.Remove(FilterKind.Bank);
				filters.Remove(FilterKind.Mark);
				filters.Remove(FilterKind.Totem);
				filters.Remove(FilterKind.Trample);
				filters.Remove(FilterKind.Recycle);
				filters.Remove(FilterKind.Sing);
				filters.Remove(FilterKind.Salvage);
				filters.Remove(FilterKind.Gather);
				filters.Remove(FilterKind.Barter);
				filters.Remove(FilterKind.Vault);
				break;
			case TargetKind.Any:
				break;
			}
			// Chant, Bribe, Tax and Spy remain only for Minion.
			switch (TargetType2) {
			case TargetKind.Minion:
				break;
			default: {
				filters.Remove(FilterKind.Chant);
				filters.Remove(FilterKind.Bribe);
				filters.Remove(FilterKind.Tax);
				filters.Remove(FilterKind.Spy);
				break;
			}
			}
			// Elect, Sabotage, Frame and Vote are removed for every kind with two exceptions.
			// Other keeps Sabotage, Frame and Vote. Any keeps Elect, Sabotage and Frame.
			switch (TargetType2) {
			case TargetKind.Other: {
				filters.Remove(FilterKind.Elect);
				break;
			}
			case TargetKind.Any: {
				filters.Remove(FilterKind.Vote);
				break;
			}
			default: {
				filters.Remove(FilterKind.Elect);
				filters.Remove(FilterKind.Sabotage);
				filters.Remove(FilterKind.Frame);
				filters.Remove(FilterKind.Vote);
				break;
			}
			}
			break;
		}
	}
	/// <summary>
	/// True for the three kinds described by the free text in CustomValue instead of localized type
	/// and filter text.
	/// </summary>
	public bool IsCustomTargetType() {
		switch (TargetType2) {
		default:
			return false;
		case TargetKind.Custom:
		case TargetKind.Manual:
		case TargetKind.Literal:
			return true;
		}
	}
	/// <summary>
	/// Builds selector choices for TargetType2, clearing or creating the list first. Unlike
	/// CollectAvailableFilters, Player also ends with an empty list here.
	/// </summary>
	public void CollectAvailableSelectors(ref List<TargetSelection.SelectorKind> selectors) {
		ListUtility.ClearOrCreate(ref selectors);
		switch (TargetType2) {
		case TargetKind.Player:
		case TargetKind.Tower:
		case TargetKind.Wall:
		case TargetKind.Turret:
		case TargetKind.Camp:
		case TargetKind.Shrine:
		case TargetKind.Spell:
		case TargetKind.Item:
		case TargetKind.Ward:
		case TargetKind.Creep:
		case TargetKind.Boss:
		case TargetKind.Summon:
		case TargetKind.Clone:
		case TargetKind.Totem:
		case TargetKind.Pet:
		case TargetKind.Mount:
		case TargetKind.Custom:
		case TargetKind.Manual:
		case TargetKind.Literal:
		case TargetKind.Unit:
		case TargetKind.Structure:
		case TargetKind.Object: {
			return;
		}
		default: {
			break;
		}
		}
		// An entry is skipped when it is disabled, when it is SelectorKind.None, or when a
		// FeatureUnlockManager exists and reports its feature locked. With no manager, lock state
		// isn't checked.
		for (int index = 0; index < SharedConfigManager.Instance.GameConfig.TargetSelectorConfigs.Length; index++) {
			TargetSelection.SelectorConfig selectorConfig = SharedConfigManager.Instance.GameConfig.TargetSelectorConfigs[index];
			if (selectorConfig.Disabled) {
				continue;
			}
			if (selectorConfig.TargetSelector == TargetSelection.SelectorKind.None) {
				continue;
			}
			if (FeatureUnlockManager.Instance != null && !FeatureUnlockManager.Instance.IsFeatureUnlocked(selectorConfig.LockFeature)) {
				continue;
			}
			selectors.Add(selectorConfig.TargetSelector);
		}
		// Building through Minion, Zone, Area and Other lose the ten listed selectors. Any, and
		// kinds not listed here, keep everything collected.
		switch (TargetType2) {
		case TargetKind.Building:
		case TargetKind.Vehicle:
		case TargetKind.Hero:
		case TargetKind.Minion:
		case TargetKind.Zone:
		case TargetKind.Area:
		case TargetKind.Other:
			selectors.Remove(SelectorKind.Strongest);
			selectors.Remove(SelectorKind.Weakest);
			selectors.Remove(SelectorKind.Random);
			selectors.Remove(SelectorKind.LowestHealth);
			selectors.Remove(SelectorKind.LowestArmor);
			selectors.Remove(SelectorKind.HighestArmor);
			selectors.Remove(SelectorKind.Marked);
			selectors.Remove(SelectorKind.Attacking);
			selectors.Remove(SelectorKind.Attacked);
			selectors.Remove(SelectorKind.Casting);
			break;
		case TargetKind.Any:
			break;
		}
	}
	/// <summary>
	/// Says whether filters of this category combine with OR. The first toggle for the category
	/// decides; with none, the config's DefaultOrCombination is returned.
	/// </summary>
	public bool IsCategoryEnabled(TargetSelection.FilterCategory category) {
		TargetSelection.FilterCategoryConfig categoryConfig = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(category);
		if (!CollectionUtil.IsNullOrEmpty(CategoryToggles)) {
			for (int index = 0; index < CategoryToggles.Count; index++) {
				CategoryToggle toggle = CategoryToggles[index];
				if (toggle.Category == category) {
					return toggle.Enabled;
				}
			}
		}
		return categoryConfig.DefaultOrCombination;
	}
	/// <summary>
	/// Custom kinds return CustomValue as is, which may be null. Otherwise the localized type name
	/// (empty for None) goes through the TypeFiltersCombination template together with the filter
	/// text. With no filter text, only the type name is returned.
	/// </summary>
	public string BuildTargetDescription() {
		if (IsCustomTargetType()) {
			return CustomValue;
		}
		string typeText = string.Empty;
		if (TargetType2 != TargetKind.None) {
			typeText = LanguageManager.Instance.GetEnumText("AI/AINodeTargetType", TargetType2);
		}
		string filterText = BuildCombinedFilterText();
		if (!StringUtil.IsNullOrEmpty(filterText)) {
			return LanguageManager.Instance.GetText("AI/AINodeTarget", "TypeFiltersCombination", typeText, filterText);
		}
		return typeText;
	}
	/// <summary>
	/// Same upsert as SetCategoryToggle: the first matching entry is rewritten, else one is
	/// appended.
	/// </summary>
	public void SetCategoryState(TargetSelection.FilterCategory category, bool enabled) {
		ListUtility.EnsureCreated(ref CategoryToggles);
		for (int index = 0; index < CategoryToggles.Count; index++) {
			CategoryToggle toggle = CategoryToggles[index];
			if (toggle.Category == category) {
				toggle.Enabled = enabled;
				CategoryToggles[index] = toggle;
				return;
			}
		}
		CategoryToggles.Add(new CategoryToggle() {
			Category = category, Enabled = enabled 
		});
	}
	/// <summary>
	/// Counts filters whose category, looked up in the config by filter kind, equals the given one.
	/// Returns zero for a null or empty list.
	/// </summary>
	public int CountFiltersInCategory(TargetSelection.FilterCategory category) {
		if (CollectionUtil.IsNullOrEmpty(Filters2)) {
			return 0;
		}
		int count = 0;
		for (int index = 0; index < Filters2.Count; index++) {
			TargetFilter filter = Filters2[index];
			if (SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(filter.FilterKind).Category == category) {
				count += 1;
			}
		}
		return count;
	}
	public int CountFiltersRaw() {
		if (CollectionUtil.IsNullOrEmpty(Filters2)) {
			return 0;
		}
		return Filters2.Count;
	}
	/// <summary>
	/// Null-tolerant filter count used by the description, comparison and view code.
	/// CountFiltersRaw and CountFiltersChecked return the same value.
	/// </summary>
	public int CountFilters() {
		if (CollectionUtil.IsNullOrEmpty(Filters2)) {
			return 0;
		}
		return Filters2.Count;
	}
	public int CountFiltersChecked() {
		if (CollectionUtil.IsNullOrEmpty(Filters2)) {
			return 0;
		}
		return Filters2.Count;
	}
	/// <summary>
	/// Fills types with the target kinds to offer, in config order, after clearing or creating the
	/// list. Disabled types are skipped, and so are types a TutorialManager, when one exists,
	/// hasn't enabled.
	/// </summary>
	public static void CollectAvailableTypesLegacy(ref List<TargetSelection.TargetKind> types) {
		ListUtility.ClearOrCreate(ref types);
		for (int index = 0; index < SharedConfigManager.Instance.GameConfig.TargetTypeConfigs.Length; index++) {
			TargetSelection.TypeConfig typeConfig = SharedConfigManager.Instance.GameConfig.TargetTypeConfigs[index];
			if (typeConfig.Disabled) {
				continue;
			}
			if (TutorialManager.Instance != null && !TutorialManager.Instance.IsTargetTypeEnabled(typeConfig.TargetType)) {
				continue;
			}
			types.Add(typeConfig.TargetType);
		}
	}
	public string GetDescription() {
		return BuildTargetDescription();
	}
	/// <summary>
	/// Builds localized filter text from runs of consecutive filters that share a category. Inside
	/// a run, each next filter is joined with OrCombination or AndCombination according to
	/// IsCategoryEnabled. A run ends when the category changes; it is then wrapped with
	/// CategoryWrap and appended with CategoriesCombination. Example: [A Offensive, B Offensive, C
	/// Defensive] with Offensive in OR mode gives CategoriesCombination(Wrap(Or(A, B)), Wrap(C)).
	/// Filters of one category that aren't adjacent form separate groups. Returns empty when there
	/// are no filters.
	/// </summary>
	public string BuildCombinedFilterText() {
		string result = string.Empty;
		int filterCount = CountFilters();
		if (filterCount > 0) {
			string groupText = string.Empty;
			// This starting value never matters, because filterIndex 0 always starts a new group.
			TargetSelection.FilterCategory previousCategory = TargetSelection.FilterCategory.General;
			for (int filterIndex = 0; filterIndex < filterCount; filterIndex++) {
				TargetFilter filter = Filters2[filterIndex];
				TargetSelection.FilterCategoryConfig categoryConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(filter.FilterKind);
				TargetSelection.FilterCategory category = categoryConfig.Category;
				bool startsNewGroup = filterIndex == 0 || category != previousCategory;
				string filterText = filter.DescribeTargetFilter();
				if (startsNewGroup) {
					// A run whose text is empty is dropped instead of wrapped.
					if (!StringUtil.IsNullOrEmpty(groupText)) {
						groupText = LanguageManager.Instance.GetText("AI/AINodeTargetFilter", "CategoryWrap", groupText);
						if (!StringUtil.IsNullOrEmpty(result)) {
							result = LanguageManager.Instance.GetText("AI/AINodeTargetFilter", "CategoriesCombination", result, groupText);
						} else {
							result = groupText;
						}
					}
					groupText = filterText;
				}
				else {
					bool isOrCombination = IsCategoryEnabled(category);
					groupText = LanguageManager.Instance.GetText("AI/AINodeTargetFilter", isOrCombination ? "OrCombination" : "AndCombination", groupText, filterText);
				}
				previousCategory = category;
			}
			// Flushes the last run, which the loop leaves pending because only a category change
			// closes a run.
			if (!StringUtil.IsNullOrEmpty(groupText)) {
				groupText = LanguageManager.Instance.GetText("AI/AINodeTargetFilter", "CategoryWrap", groupText);
				if (!StringUtil.IsNullOrEmpty(result)) {
					result = LanguageManager.Instance.GetText("AI/AINodeTargetFilter", "CategoriesCombination", result, groupText);
				} else {
					result = groupText;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Equal when kinds match, filter counts match, and filters match position by position. Each
	/// position's category must also resolve to the same OR/AND mode on both sides. CustomValue
	/// isn't compared, and neither are toggles for categories no filter uses. Equal values always
	/// share TargetType2, which keeps the type-only hash in TargetSelectionComparer consistent.
	/// </summary>
	public bool Equals(TargetSelection other) {
		if (TargetType2 != other.TargetType2) {
			return false;
		}
		int ownCount = CountFilters();
		int otherCount = other.CountFilters();
		if (otherCount != ownCount) {
			return false;
		}
		// A count above zero means both Filters2 lists are non-null, since CountFilters returns 0
		// for null.
		for (int index = 0; index < ownCount; index++) {
			TargetFilter ownFilter = Filters2[index];
			TargetFilter otherFilter = other.Filters2[index];
			if (!ownFilter.Equals(otherFilter)) {
				return false;
			}
			TargetSelection.FilterCategory ownCategory;
			TargetSelection.FilterCategoryConfig categoryConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(ownFilter.FilterKind);
			ownCategory = categoryConfig.Category;
			TargetSelection.FilterCategory otherCategory = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(otherFilter.FilterKind).Category;
			if (IsCategoryEnabled(ownCategory) != other.IsCategoryEnabled(otherCategory)) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Orders by TargetType2's enum number, then by filter count (fewer first), then by the first
	/// differing filter's own CompareTo. Category modes and CustomValue are ignored, so two values
	/// can compare as 0 while Equals returns false.
	/// </summary>
	public int CompareTo(TargetSelection other) {
		int typeComparison = TargetType2.CompareTo(other.TargetType2);
		if (typeComparison != 0) {
			return typeComparison;
		}
		int ownCount = CountFilters();
		int otherCount = other.CountFilters();
		if (otherCount != ownCount) {
			return ownCount.CompareTo(otherCount);
		}
		for (int index = 0; index < ownCount; index++) {
			TargetFilter ownFilter = Filters2[index];
			TargetFilter otherFilter = other.Filters2[index];
			if (!ownFilter.Equals(otherFilter)) {
				return ownFilter.CompareTo(otherFilter);
			}
		}
		return 0;
	}
	/// <summary>
	/// Removes toggles for categories that no current filter belongs to. It first gathers the
	/// distinct categories of Filters2 into the shared scratch list. Both lists are created when
	/// null, even when nothing is pruned.
	/// </summary>
	public void PruneUnusedCategories() {
		ListUtility.ClearOrCreate(ref s_usedCategories);
		ListUtility.EnsureCreated(ref Filters2);
		for (int index = 0; index < Filters2.Count; index++) {
			TargetFilter filter = Filters2[index];
			TargetSelection.FilterCategoryConfig categoryConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(filter.FilterKind);
			CollectionUtil.AddUnique(s_usedCategories, categoryConfig.Category);
		}
		ListUtility.EnsureCreated(ref CategoryToggles);
		for (int index = 0; index < CategoryToggles.Count; index++) {
			CategoryToggle toggle = CategoryToggles[index];
			if (!s_usedCategories.Contains(toggle.Category)) {
				// The post-decrement makes the loop look again at the element that slid into the
				// removed slot.
				CategoryToggles.RemoveAt(index--);
			}
		}
	}
	public string GetDisplayText() {
		return BuildTargetDescription();
	}
	/// <summary>
	/// Updates an editor widget: a type icon for normal kinds, a text label for custom kinds, one
	/// icon per filter slot with an inverted marker and OR separator, and an overflow marker. With
	/// visible false, the icon and label are hidden, but filter icons are still updated.
	/// </summary>
	public void UpdateTargetViewLegacy(bool visible, Image typeIcon, TextLabel customLabel, RectTransform container, Image[] filterIcons, RectTransform[] invertedMarks, RectTransform[] separators = null, RectTransform overflowMarker = null) {
		bool isCustom = IsCustomTargetType();
		bool showIcon = visible && !isCustom;
		bool showLabel = visible && isCustom;
		if (typeIcon != null) {
			Sprite iconSprite = null;
			if (showIcon) {
				TypeConfig typeConfig = SharedConfigManager.Instance.GameConfig.GetTypeConfig(TargetType2);
				iconSprite = typeConfig.Sprite;
				// The type icon stays hidden when the type config has no sprite.
				showIcon = (iconSprite != null);
			}
			UiVisibility.SetVisible(typeIcon.rectTransform, showIcon, false, VisibilityMode.Collapse);
			if (showIcon) {
				typeIcon.sprite = iconSprite;
			}
		}
		if (customLabel != null) {
			((ActivatableBehaviour)customLabel).SetVisible(showLabel);
			if (showLabel) {
				customLabel.SetText(CustomValue);
			}
		}
		int filterCount = CountFilters();
		if (filterIcons != null) {
			// Slots past the filter count are deactivated. invertedMarks and separators are
			// indexed like filterIcons, so each needs an entry for every slot that shows a filter.
			for (int index = 0; index < filterIcons.Length; index++) {
				bool hasFilter = index < filterCount;
				filterIcons[index].gameObject.SetActive(hasFilter);
				if (hasFilter) {
					TargetFilter filter = Filters2[index];
					filterIcons[index].sprite = SharedConfigManager.Instance.GameConfig.GetFilterConfig(filter.FilterKind).Sprite;
					UiVisibility.SetVisible(invertedMarks[index], filter.Inverted, false, VisibilityMode.Collapse);
					if (separators != null) {
						bool showSeparator = false;
						TargetSelection.FilterCategoryConfig categoryConfig = SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(filter.FilterKind);
						bool isOrCombination = IsCategoryEnabled(categoryConfig.Category);
						// A separator after slot i shows only in OR mode, and only when the next
						// filter is also shown (i + 1 below both the icon count and the filter
						// count) and shares the category. Example: two adjacent OR filters with
						// three icons get a separator at slot 0 only.
						if (isOrCombination && index + 1 < filterIcons.Length && index + 1 < filterCount) {
							TargetFilter nextFilter = Filters2[index + 1];
							showSeparator = (SharedConfigManager.Instance.GameConfig.GetFilterCategoryConfig(nextFilter.FilterKind).Category == categoryConfig.Category);
						}
						UiVisibility.SetVisible(separators[index], showSeparator, false, VisibilityMode.Collapse);
					}
				}
			}
		}
		// Shown when filters outnumber icon slots, for example 5 filters with 4 icons; hidden when
		// filterIcons is null.
		UiVisibility.SetVisible(overflowMarker, filterIcons != null && filterCount > filterIcons.Length, false, VisibilityMode.Collapse);
	}
	/// <summary>
	/// Equality comparer for hashed collections that hashes on TargetType2 alone. Selections of one
	/// kind share a hash, and Equals tells them apart. The extra HashTargetType and IsExactMatch
	/// methods return the same results as GetHashCode and Equals.
	/// </summary>
	public class TargetSelectionComparer : IEqualityComparer<TargetSelection> {
		public readonly static TargetSelection.TargetSelectionComparer Instance = new TargetSelection.TargetSelectionComparer();
		public int GetHashCode(TargetSelection selection) {
			return selection.TargetType2.GetHashCode();
		}
		public int HashTargetTypeA(TargetSelection selection) {
			return selection.TargetType2.GetHashCode();
		}
		public bool IsExactMatchA(TargetSelection first, TargetSelection second) {
			return first.Equals(second);
		}
		public int HashTargetTypeB(TargetSelection selection) {
			return selection.TargetType2.GetHashCode();
		}
		public bool IsExactMatchB(TargetSelection first, TargetSelection second) {
			return first.Equals(second);
		}
		public int HashTargetTypeC(TargetSelection selection) {
			return selection.TargetType2.GetHashCode();
		}
		public bool Equals(TargetSelection first, TargetSelection second) {
			return first.Equals(second);
		}
		public bool IsExactMatchC(TargetSelection first, TargetSelection second) {
			return first.Equals(second);
		}
	}
	/// <summary>
	/// Numeric values matter: the group-slot methods subtract 12 and 17, and CompareTo orders by
	/// these numbers. Inserting or reordering entries changes those results.
	/// </summary>
	public enum TargetKind {
		None = -1,
		Player,
		Ally,
		Enemy,
		Building,
		Vehicle,
		Hero,
		Minion,
		Tower,
		Wall,
		Turret,
		Camp,
		Shrine,
		Spell,
		Item,
		Ward,
		Creep,
		Boss,
		Summon,
		Clone,
		Totem,
		Pet,
		Mount,
		Custom,
		Manual,
		Literal,
		Unit,
		Structure,
		Object,
		Zone,
		Area,
		Any,
		Other
	}
	/// <summary>
	/// Per-category config. DefaultOrCombination is the OR/AND fallback that IsCategoryEnabled
	/// returns when no toggle exists.
	/// </summary>
	[Serializable]
	public struct FilterCategoryConfig {
		public TargetSelection.FilterCategory Category;
		public TargetSelection.FilterSection Section;
		public Sprite Sprite;
		public TargetSelection.FilterKind[] Filters;
		public bool AllowMultipleFilters;
		public bool DefaultOrCombination;
		public bool ExclusiveFilters;
		public int FilterListColumnCount;
	}
	/// <summary>
	/// Per-filter config. Disabled removes the kind from CollectAvailableFilters, and Sprite is the
	/// filter icon shown in the view.
	/// </summary>
	[Serializable]
	public struct FilterConfig {
		public TargetSelection.FilterKind TargetFilter;
		public Sprite Sprite;
		public AINode.ConditionKind LinkedCondition;
		public bool Invertable;
		public bool Disabled;
		public FeatureUnlockManager.FeatureId LockFeature;
	}
	public enum FilterKind {
		Melee = 0,
		Ranged,
		Magic,
		Physical,
		Heal,
		Shield,
		Stun,
		Slow,
		Root,
		Silence,
		Fear,
		Charm,
		Sleep,
		Poison,
		Burn,
		Freeze,
		Shock,
		Bleed,
		Curse,
		Bless,
		Haste,
		Rage,
		Focus,
		Regen,
		Invisible,
		Taunt,
		Knockback,
		Pull,
		Dash,
		Teleport,
		Summon,
		Clone,
		Revive,
		Dispel,
		Cleanse,
		Steal,
		Drain,
		Leech,
		Crit,
		Dodge,
		Block,
		Parry,
		Reflect,
		Absorb,
		Pierce,
		Splash,
		Chain,
		Bounce,
		Pulse,
		Beam,
		Orb,
		Bolt,
		Nova,
		Wall,
		Trap,
		Mine,
		Totem,
		Aura,
		Mark,
		Brand,
		Link,
		Swap,
		Exchange,
		Harvest,
		Sacrifice,
		Gamble,
		Loot,
		Buy,
		Sell,
		Upgrade,
		Repair,
		Craft,
		Recycle,
		Salvage,
		Gather,
		Trample,
		Cleave,
		Sweep,
		Lunge,
		Charge,
		Retreat,
		Flank,
		Ambush,
		Stealth,
		Reveal,
		Detect,
		Track,
		Scout,
		Guard,
		Defend,
		Assist,
		Rally,
		Inspire,
		Command,
		Obey,
		Follow,
		Lead,
		Pack,
		Swarm,
		Horde,
		Legion,
		Siege,
		Raid,
		Patrol,
		Hunt,
		Chase,
		Flee,
		Hide,
		Forage,
		Farm,
		Fish,
		Chop,
		Dig,
		Smelt,
		Forge,
		Brew,
		Cook,
		Bake,
		Weave,
		Sew,
		Tan,
		Carve,
		Paint,
		Sing,
		Dance,
		Chant,
		Pray,
		Preach,
		Teach,
		Study,
		Read,
		Write,
		Scribe,
		Copy,
		Trade,
		Barter,
		Bank,
		Vault,
		Tax,
		Bribe,
		Spy,
		Sabotage,
		Frame,
		Vote,
		Elect,
		Judge,
		Pardon,
		Amnesty
	}
	public enum FilterSection {
		Basic,
		Advanced,
		Expert
	}
	/// <summary>
	/// General, value 0, is the starting previousCategory in BuildCombinedFilterText.
	/// </summary>
	public enum FilterCategory {
		General = 0,
		Offensive,
		Defensive,
		Support,
		Movement,
		Passive,
		Utility,
		Healing,
		Control,
		Buff,
		Debuff,
		Summoning,
		Stealth,
		Ranged,
		Melee,
		Magic,
		Physical,
		Elemental,
		Ice,
		Fire,
		Lightning,
		Poison,
		Holy,
		Dark,
		Wind,
		Earth,
		Water,
		Light,
		Shadow,
		Nature,
		Arcane,
		Blood,
		Steel,
		Sound,
		Time,
		Space,
		Mind,
		Soul,
		Aura,
		Chain,
		Pierce,
		Splash,
		Beam,
		Burst,
		Orb,
		Bolt,
		Shield,
		Blade,
		Bow,
		Staff,
		Axe,
		Spear,
		Dagger,
		Hammer,
		Wave,
		Pulse
	}
	public enum SelectorCategory {
		Close = 0,
		Mid,
		Far,
		Ranged,
		Flanking,
		Rear,
		Top,
		Bottom,
		Left,
		Right,
		Front,
		Center,
		Edge,
		Corner,
		Outer
	}
	/// <summary>
	/// Config entries set to None are skipped when selectors are collected.
	/// </summary>
	public enum SelectorKind {
		None = -1,
		Self,
		Nearest,
		Farthest,
		Strongest,
		Weakest,
		Random,
		LowestHealth,
		HighestHealth,
		LowestArmor,
		HighestArmor,
		Marked,
		Attacking,
		Attacked,
		Casting,
		Idle,
		Moving,
		Dead,
		Alive,
		Allied,
		Hostile,
		Neutral,
		Boss,
		Elite,
		Minion,
		Flying,
		Grounded,
		Armored,
		Unarmored,
		Magical,
		Mechanical,
		Organic,
		Summoned,
		Spawned,
		Hidden,
		Visible,
		Injured,
		Healthy,
		Marked2,
		Chosen,
		Forced,
		Unlimited = 1000
	}
	public enum TypeCategory {
		None = -1,
		Humanoid,
		Beast,
		Flying,
		Aquatic,
		Undead,
		Elementalkind,
		Mechanical,
		Spirit,
		Plant,
		Demon
	}
	[Serializable]
	public struct SelectorCategoryConfig {
		public TargetSelection.SelectorCategory Category;
		public Sprite Sprite;
		public TargetSelection.SelectorKind[] TargetSelectors;
		public int FilterListColumnCount;
		public bool Disabled;
	}
	/// <summary>
	/// LockFeature is checked against FeatureUnlockManager in CollectAvailableSelectors.
	/// </summary>
	[Serializable]
	public struct SelectorConfig {
		public TargetSelection.SelectorKind TargetSelector;
		public Sprite Sprite;
		public bool Disabled;
		public FeatureUnlockManager.FeatureId LockFeature;
	}
	[Serializable]
	public struct TypeCategoryConfig {
		public TargetSelection.TypeCategory Category;
		public Sprite Sprite;
		public TargetSelection.TargetKind[] Types;
		public int FilterListColumnCount;
		public bool Disabled;
	}
	/// <summary>
	/// Sprite is the type icon in the view; Disabled drops the kind from
	/// CollectAvailableTypesLegacy.
	/// </summary>
	[Serializable]
	public struct TypeConfig {
		public TargetSelection.TargetKind TargetType;
		public Sprite Sprite;
		public string NodeColorName;
		public bool Disabled;
	}
	public bool IsCategoryEnabledAlt(TargetSelection.FilterCategory category) {
		return IsCategoryEnabled(category);
	}
	public void CollectAvailableFiltersAlt(ref List<TargetSelection.FilterKind> filters) {
		CollectAvailableFilters(ref filters);
	}
	/// <summary>
	/// Each UpdateTargetView variant forwards its arguments unchanged to UpdateTargetViewLegacy.
	/// </summary>
	public void UpdateTargetView(bool visible, Image typeIcon, TextLabel customLabel, RectTransform container, Image[] filterIcons, RectTransform[] invertedMarks, RectTransform[] separators = null, RectTransform overflowMarker = null) {
		UpdateTargetViewLegacy(visible, typeIcon, customLabel, container, filterIcons, invertedMarks, separators, overflowMarker);
	}
	public void UpdateTargetViewAlt(bool visible, Image typeIcon, TextLabel customLabel, RectTransform container, Image[] filterIcons, RectTransform[] invertedMarks, RectTransform[] separators = null, RectTransform overflowMarker = null) {
		UpdateTargetViewLegacy(visible, typeIcon, customLabel, container, filterIcons, invertedMarks, separators, overflowMarker);
	}
	public void UpdateTargetViewCompact(bool visible, Image typeIcon, TextLabel customLabel, RectTransform container, Image[] filterIcons, RectTransform[] invertedMarks, RectTransform[] separators = null, RectTransform overflowMarker = null) {
		UpdateTargetViewLegacy(visible, typeIcon, customLabel, container, filterIcons, invertedMarks, separators, overflowMarker);
	}
}
