/*
 * Fills a two-level selector: a list of categories, each holding a nested tertiary list of
 * selector kinds. Each refresh asks a game configuration which categories cover the given kinds
 * and sets them as this panel's items. It then walks the resulting item views in step with those
 * categories, cutting each category's configured selectors down to the requested kinds. The
 * variants differ only in which configuration accessor supplies the categories and the
 * per-category config, and in the boolean passed to each SetItems call. Both fields are reusable
 * buffers shared by every variant, so each refresh overwrites what the previous one left there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SelectorTargetPanel : CategorizedList<TargetSelection.SelectorCategory, TargetSelection.SelectorKind>
{
	/// <summary>
	/// Scratch list reused by every refresh. It is reset before each category and then handed to
	/// that category's tertiary list.
	/// </summary>
	private List<TargetSelection.SelectorKind> filteredKinds;

	/// <summary>
	/// Filled in place by GetCategoriesFor through ref. Entry i must line up with ItemViews[i]
	/// after base.SetItems has run.
	/// </summary>
	private List<TargetSelection.SelectorCategory> categories;

	public void RefreshAltConfigFromOne(List<TargetSelection.SelectorKind> kinds)
	{
		// Categories come from the Alt config through GetInstance, while the per-category config
		// below is read through GetSingleton.
		SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoriesFor(kinds, ref this.categories);
		base.SetItems(this.categories, null, false);
		// Assumes SetItems built one view per category in the same order, because categories[i] is
		// read by the view index.
		for (int i = 0; i < this.ItemViews.Count; i++)
		{
			CategorySelectorPanel panel = this.ItemViews[i] as CategorySelectorPanel;
			TargetSelection.SelectorCategory category = this.categories[i];
			TargetSelection.SelectorCategoryConfig selectorCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetCategoryConfig(category);
			// Reset for each category so that selectors of the previous category do not carry over
			// into this one.
			ListUtility.ResetList(ref this.filteredKinds, null);
			// Keeps the config's selector order, not the order of kinds. For example,
			// TargetSelectors [A, B, C] with kinds [C, A] gives [A, C]. A selector listed twice in
			// the config is added twice.
			for (int i2 = 0; i2 < selectorCategoryConfig.TargetSelectors.Length; i2++)
			{
				TargetSelection.SelectorKind item = selectorCategoryConfig.TargetSelectors[i2];
				// Contains is a linear scan of kinds for every configured selector. A category
				// with none of the requested kinds gets an empty tertiary list.
				if (kinds.Contains(item))
				{
					this.filteredKinds.Add(item);
				}
			}
			ListViewBase<TargetSelection.SelectorKind> selectorList = panel.GetTertiarySelectorList();
			selectorList.SetItems(this.filteredKinds, null, false);
		}
	}

	/// <summary>
	/// Uses the same filtering as RefreshAltConfigFromOne, but passes false for the category list
	/// and true for the tertiary lists.
	/// </summary>
	public void RefreshPrimaryAltFirstPass(List<TargetSelection.SelectorKind> kinds)
	{
		SharedConfigManager.GetSingleton().GetGameConfigAlt().GetCategoriesFor(kinds, ref this.categories);
		base.SetItems(this.categories, null, false);
		for (int i = 0; i < this.ItemViews.Count; i++)
		{
			CategorySelectorPanel panel = this.ItemViews[i] as CategorySelectorPanel;
			TargetSelection.SelectorCategory category = this.categories[i];
			// Unlike the category lookup above, which uses the Alt config, the per-category config
			// here comes from GetGameConfig.
			TargetSelection.SelectorCategoryConfig selectorCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfig().GetCategoryConfig(category);
			ListUtility.ResetList(ref this.filteredKinds, null);
			for (int i2 = 0; i2 < selectorCategoryConfig.TargetSelectors.Length; i2++)
			{
				TargetSelection.SelectorKind item = selectorCategoryConfig.TargetSelectors[i2];
				if (kinds.Contains(item))
				{
					this.filteredKinds.Add(item);
				}
			}
			ListViewBase<TargetSelection.SelectorKind> selectorList = panel.GetTertiarySelectorList();
			selectorList.SetItems(this.filteredKinds, null, true);
		}
	}

	/// <summary>
	/// Uses Instance.GameConfig for both lookups and passes true to both SetItems calls.
	/// </summary>
	public void RefreshRootFromZeroTrue(List<TargetSelection.SelectorKind> kinds)
	{
		SharedConfigManager.Instance.GameConfig.GetCategoriesFor(kinds, ref this.categories);
		base.SetItems(this.categories, null, true);
		for (int i = 0; i < this.ItemViews.Count; i++)
		{
			CategorySelectorPanel panel = this.ItemViews[i] as CategorySelectorPanel;
			TargetSelection.SelectorCategory category = this.categories[i];
			TargetSelection.SelectorCategoryConfig selectorCategoryConfig = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(category);
			ListUtility.ResetList(ref this.filteredKinds, null);
			for (int i2 = 0; i2 < selectorCategoryConfig.TargetSelectors.Length; i2++)
			{
				TargetSelection.SelectorKind item = selectorCategoryConfig.TargetSelectors[i2];
				if (kinds.Contains(item))
				{
					this.filteredKinds.Add(item);
				}
			}
			ListViewBase<TargetSelection.SelectorKind> selectorList = panel.GetTertiarySelectorList();
			selectorList.SetItems(this.filteredKinds, null, true);
		}
	}

	/// <summary>
	/// Categories come from the Alt config and the per-category config from Instance.GameConfig.
	/// Passes true for the category list and false for the tertiary lists.
	/// </summary>
	public void RefreshPrimaryFromOneTrue(List<TargetSelection.SelectorKind> kinds)
	{
		SharedConfigManager.GetSingleton().GetGameConfigAlt().GetCategoriesFor(kinds, ref this.categories);
		base.SetItems(this.categories, null, true);
		for (int i = 0; i < this.ItemViews.Count; i++)
		{
			CategorySelectorPanel panel = this.ItemViews[i] as CategorySelectorPanel;
			TargetSelection.SelectorCategory category = this.categories[i];
			TargetSelection.SelectorCategoryConfig selectorCategoryConfig = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(category);
			ListUtility.ResetList(ref this.filteredKinds, null);
			for (int i2 = 0; i2 < selectorCategoryConfig.TargetSelectors.Length; i2++)
			{
				TargetSelection.SelectorKind item = selectorCategoryConfig.TargetSelectors[i2];
				if (kinds.Contains(item))
				{
					this.filteredKinds.Add(item);
				}
			}
			ListViewBase<TargetSelection.SelectorKind> selectorList = panel.GetTertiarySelectorList();
			selectorList.SetItems(this.filteredKinds, null, false);
		}
	}

	/// <summary>
	/// Reads the plain game config for both lookups, once through the GameConfig property and once
	/// through GetGameConfig(). Passes false to both SetItems calls.
	/// </summary>
	public void RefreshRootPrimaryFromZero(List<TargetSelection.SelectorKind> kinds)
	{
		SharedConfigManager.Instance.GameConfig.GetCategoriesFor(kinds, ref this.categories);
		base.SetItems(this.categories, null, false);
		for (int i = 0; i < this.ItemViews.Count; i++)
		{
			CategorySelectorPanel panel = this.ItemViews[i] as CategorySelectorPanel;
			TargetSelection.SelectorCategory category = this.categories[i];
			TargetSelection.SelectorCategoryConfig selectorCategoryConfig = SharedConfigManager.Instance.GetGameConfig().GetCategoryConfig(category);
			ListUtility.ResetList(ref this.filteredKinds, null);
			for (int i2 = 0; i2 < selectorCategoryConfig.TargetSelectors.Length; i2++)
			{
				TargetSelection.SelectorKind item = selectorCategoryConfig.TargetSelectors[i2];
				if (kinds.Contains(item))
				{
					this.filteredKinds.Add(item);
				}
			}
			ListViewBase<TargetSelection.SelectorKind> selectorList = panel.GetTertiarySelectorList();
			selectorList.SetItems(this.filteredKinds, null, false);
		}
	}

	/// <summary>
	/// Uses the Alt config for both lookups. Passes false for the category list and true for the
	/// tertiary lists.
	/// </summary>
	public void RefreshAltFromOneTrue(List<TargetSelection.SelectorKind> kinds)
	{
		SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoriesFor(kinds, ref this.categories);
		base.SetItems(this.categories, null, false);
		for (int i = 0; i < this.ItemViews.Count; i++)
		{
			CategorySelectorPanel panel = this.ItemViews[i] as CategorySelectorPanel;
			TargetSelection.SelectorCategory category = this.categories[i];
			TargetSelection.SelectorCategoryConfig selectorCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetCategoryConfig(category);
			ListUtility.ResetList(ref this.filteredKinds, null);
			for (int i2 = 0; i2 < selectorCategoryConfig.TargetSelectors.Length; i2++)
			{
				TargetSelection.SelectorKind item = selectorCategoryConfig.TargetSelectors[i2];
				if (kinds.Contains(item))
				{
					this.filteredKinds.Add(item);
				}
			}
			ListViewBase<TargetSelection.SelectorKind> selectorList = panel.GetTertiarySelectorList();
			selectorList.SetItems(this.filteredKinds, null, true);
		}
	}

	/// <summary>
	/// Uses the Alt config for both lookups and passes true to both SetItems calls.
	/// </summary>
	public void RefreshAltFromZeroFlagged(List<TargetSelection.SelectorKind> kinds)
	{
		SharedConfigManager.GetInstance().GetGameConfigAlt().GetCategoriesFor(kinds, ref this.categories);
		base.SetItems(this.categories, null, true);
		for (int i = 0; i < this.ItemViews.Count; i++)
		{
			CategorySelectorPanel panel = this.ItemViews[i] as CategorySelectorPanel;
			TargetSelection.SelectorCategory category = this.categories[i];
			TargetSelection.SelectorCategoryConfig selectorCategoryConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetCategoryConfig(category);
			ListUtility.ResetList(ref this.filteredKinds, null);
			for (int i2 = 0; i2 < selectorCategoryConfig.TargetSelectors.Length; i2++)
			{
				TargetSelection.SelectorKind item = selectorCategoryConfig.TargetSelectors[i2];
				if (kinds.Contains(item))
				{
					this.filteredKinds.Add(item);
				}
			}
			ListViewBase<TargetSelection.SelectorKind> selectorList = panel.GetTertiarySelectorList();
			selectorList.SetItems(this.filteredKinds, null, true);
		}
	}

	/// <summary>
	/// Delegates wholly to RefreshRootFromZeroTrue, so categories and selectors come from
	/// Instance.GameConfig rather than the Alt config, with true passed to both SetItems calls.
	/// </summary>
	public void RefreshAltFromZeroTrue(List<TargetSelection.SelectorKind> kinds)
	{
		RefreshRootFromZeroTrue(kinds);
	}
}
