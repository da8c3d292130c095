/*
 * Shows a player slot's rank and colours it through a colour-category setter. Each public method
 * takes a slot index, an isOwn flag and a rank, then picks a palette named from the index, sets a
 * category chosen by isOwn, and writes the rank text. The palette and label are cached against the
 * last index and rank, so repeated values skip those updates, while the category is set on every
 * call. The methods differ only in which two categories they choose between.
 */
using UnityEngine;
using UnityEngine.UI;
using ColorPalette;

public class PlayerSlotView: ActivatableBehaviour
{
	[SerializeField]
	private TextLabel label;
	
	[SerializeField]
	private ColorCategorySetter colorSetter;
	
	/// <summary>
	/// Composite format string: string.Format replaces {0} with the slot index, so a pattern like
	/// "Slot{0}" with index 3 names palette "Slot3". Without a placeholder every index maps to the
	/// same palette, and a {1} makes string.Format throw FormatException.
	/// </summary>
	[SerializeField]
	private string playerSlotColorCategory;
	
	/// <summary>
	/// Last slot index whose palette was applied, with -1 meaning none yet, so a first call with
	/// index -1 skips SetPalette.
	/// </summary>
	private int cachedPlayerSlotIndex = -1;
	
	/// <summary>
	/// Last rank written to the label, with -1 as the unset mark; a first call with rank -1 leaves
	/// the label text untouched.
	/// </summary>
	private int cachedRank = -1;

	/// <summary>
	/// isOwn selects Default either way, so the category never depends on it here.
	/// </summary>
	public void SetSlotNeutral(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			// Only a changed index re-applies the palette, and the cache is written after the
			// call, so if SetPalette throws the next call tries again.
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		// Set unconditionally, since switching between these methods changes the category without
		// changing the index or rank.
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Default : ColorCategoriesConfig.ColorCategory.Default);
		
		if (rank != cachedRank)
		{
			// Rank 2 displays as "2"; calling again with 2 skips SetText even if the label text
			// was changed elsewhere.
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Default for the own slot, Warning for other slots.
	/// </summary>
	public void SetSlotWarning(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Default : ColorCategoriesConfig.ColorCategory.Warning);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Own category for the own slot, Muted for others.
	/// </summary>
	public void SetSlotAlert(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Own : ColorCategoriesConfig.ColorCategory.Muted);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Default when own, Muted otherwise, the same result as SetSlotMutedAlt.
	/// </summary>
	public void SetSlotMuted(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Default : ColorCategoriesConfig.ColorCategory.Muted);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Own when own, Warning otherwise, the same result as SetSlotHighlightedAlt.
	/// </summary>
	public void SetSlotHighlighted(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Own : ColorCategoriesConfig.ColorCategory.Warning);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Same steps as SetSlotMuted: Default when own, Muted otherwise.
	/// </summary>
	public void SetSlotMutedAlt(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Default : ColorCategoriesConfig.ColorCategory.Muted);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Same steps as SetSlotHighlighted: Own when own, Warning otherwise.
	/// </summary>
	public void SetSlotHighlightedAlt(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Own : ColorCategoriesConfig.ColorCategory.Warning);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// The own slot gets Default and other slots get the Own category, the same as
	/// SetSlotDisabledAlt.
	/// </summary>
	public void SetSlotDisabled(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Default : ColorCategoriesConfig.ColorCategory.Own);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Default when own, Warning otherwise, matching SetSlotWarning.
	/// </summary>
	public void SetSlotWarningAlt(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Default : ColorCategoriesConfig.ColorCategory.Warning);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Own when own, Selected otherwise; SetSlotSelectedAlt does the same.
	/// </summary>
	public void SetSlotSelected(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Own : ColorCategoriesConfig.ColorCategory.Selected);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Default for both values of isOwn, like SetSlotNeutral.
	/// </summary>
	public void SetSlotNeutralAlt(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Default : ColorCategoriesConfig.ColorCategory.Default);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Same mapping as SetSlotSelected: Own or Selected.
	/// </summary>
	public void SetSlotSelectedAlt(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Own : ColorCategoriesConfig.ColorCategory.Selected);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Own for the own slot, Active for others.
	/// </summary>
	public void SetSlotActive(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Own : ColorCategoriesConfig.ColorCategory.Active);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Own for the own slot, Ready for others.
	/// </summary>
	public void SetSlotReady(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Own : ColorCategoriesConfig.ColorCategory.Ready);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Own for the own slot, Locked for others.
	/// </summary>
	public void SetSlotLocked(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Own : ColorCategoriesConfig.ColorCategory.Locked);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Same mapping as SetSlotDisabled: Default when own, Own otherwise.
	/// </summary>
	public void SetSlotDisabledAlt(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Default : ColorCategoriesConfig.ColorCategory.Own);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}

	/// <summary>
	/// Own for both values of isOwn, so the flag has no effect on the category.
	/// </summary>
	public void SetSlotBusy(int playerSlotIndex, bool isOwn, int rank)
	{
		if (playerSlotIndex != cachedPlayerSlotIndex)
		{
			colorSetter.SetPalette   (string.Format(playerSlotColorCategory, playerSlotIndex));
			cachedPlayerSlotIndex = playerSlotIndex;
		}
		
		colorSetter.SetCategory   (isOwn ? ColorCategoriesConfig.ColorCategory.Own : ColorCategoriesConfig.ColorCategory.Own);
		
		if (rank != cachedRank)
		{
			label.SetText   (rank.ToString());
			cachedRank = rank;
		}
	}
}
