/// <summary>
/// Describes a linked target purely through fixed values. Every override returns a constant number
/// or string, so these settings are the same for every instance and no state is kept.
/// </summary>
public class CoverSpot : LinkedTargetBase
{
	public override string DisplayName
	{
		get
		{
			return "CoverSpot";
		}
	}

	public override int GetCategoryIndex()
	{
		return 1;
	}

	public override int GetSlotCount()
	{
		return 6;
	}

	public override int GetSpawnWeight()
	{
		return 6;
	}

	public override int GetPriority()
	{
		return 5;
	}

	public override int Tier
	{
		get
		{
			return 3;
		}
	}

	public override int GetRangeBand()
	{
		return 3;
	}

	public override string GetModelCode()
	{
		return "LR";
	}

	public override string GetNameFormat()
	{
		// As a composite format string with one placeholder, an argument X yields "X Mk II".
		return "{0} Mk II";
	}

	public override int GetSizeClass()
	{
		return 2;
	}

	public override string GetChassisCode()
	{
		return "UGV";
	}

	public override string GetWeaponName()
	{
		return "Kuratas (MG)";
	}

	public override string GetRarityName()
	{
		return "Common";
	}

	public override string GetAssetPathFormat()
	{
		// Takes three positional arguments, {0}, {1} and {2}, with a literal # before the third.
		return "MD_{0}_{1}_#{2}";
	}

	public override int GetUpgradeLimit()
	{
		return 6;
	}

	public override int GetTeamSize()
	{
		return 3;
	}

	public override int GetStartingLevel()
	{
		return 0;
	}

	public override int GetPoolSize()
	{
		return 6;
	}

	public override string GetTutorialKey()
	{
		return "TutorialChapter1Complete";
	}

	public override string GetColorKey()
	{
		return "_Color3";
	}
}
