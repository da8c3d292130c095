/// <summary>
/// Builds storage keys for per-mode feature values and reads and writes those values as integers,
/// keeping the most recently constructed manager in the static Instance. Getting and setting derive
/// the key the same way. Both go through Instance rather than the object they are called on.
/// </summary>
public class FeatureConfigManager : FeatureSettingsStore
{
	public const string MultiplayerMatchesPrefix = "MMQMD";

	public const string PartyPrefix = "PPD";

	public const string PartySearchPrefix = "PPS";

	public const string UnrankedPlayerPrefix = "UPPD";

	public const string MlsbFormat = "{0}MLSBV";

	public const string FeatureKeyFormat = "{0}_{1}_LPMI";

	public const string SaiiPrefix = "SAII";

	public const string MatchConfigFormat = "M{0}P{1}CFG";

	public const string EnableFastAIEdition = "EnableFastAIEdition";

	public const string EnableMPMatchResultReveal = "EnableMPMatchResultReveal";

	public static FeatureConfigManager Instance { get; private set; }

	public FeatureConfigManager()
	{
		Instance = this;
	}

	public int GetFeatureValueA(MatchController2.GameMode2 mode, Match.GameMode gameMode)
	{
		string key = BuildFeatureKey(mode, gameMode);
		return ((ConfigStore)Instance).GetInt(key, 0);
	}

	public void SetFeatureValueA(MatchController2.GameMode2 mode, Match.GameMode gameMode, int value)
	{
		string key = BuildFeatureKey(mode, gameMode);
		((ConfigStore)Instance).SetInt(key, value, true);
	}

	private string BuildFeatureKey(MatchController2.GameMode2 mode, Match.GameMode gameMode)
	{
		// Any mode other than the zero value collapses the game mode to All, so those modes share
		// one key across game modes; only the zero mode keeps a key per game mode.
		if (mode != 0)
		{
			gameMode = Match.GameMode.All;
		}
		return string.Format(FeatureKeyFormat, EnumConverter.Convert(mode), EnumConverter.Convert(gameMode));
	}

	public string BuildMlsbKey(MatchController2.GameMode2 mode)
	{
		// Uses the numeric value of the mode, so a mode whose value is 2 gives "2MLSBV".
		return string.Format(MlsbFormat, (int)mode);
	}
}
