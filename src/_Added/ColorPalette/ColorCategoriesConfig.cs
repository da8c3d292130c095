namespace ColorPalette
{

	// The colour categories a UI element can take (each palette maps them to colours)
	public class ColorCategoriesConfig
	{
		public enum ColorCategory
		{
			Default,
			Alternate,
			Common,
			Highlight,
			Highlighted,
			Selected,
			Active,
			Inactive,
			Muted,
			Own,
			Ready,
			Locked,
			Neutral,
			Success,
			Failure,
			Warning
		}
	}
}
