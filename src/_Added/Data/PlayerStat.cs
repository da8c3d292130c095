namespace ColorPalette
{
	// A named player statistic kept by ReportingBase; the value is kept as text.
	public class PlayerStat : StorableKeyValue
	{
		public PlayerStat()
		{
		}

		public PlayerStat(string name, string value) : base(name, value)
		{
		}
	}
}
