/*
 * Colors a set of UI graphics with one color that the accessibility service looks up under the
 * palette string joined to the category. Apply runs on enable and after every setter. SetPalette
 * and SetType change the palette, as SetCategory(string) does. When no graphics are assigned,
 * Apply takes the Graphic components on its own object.
 */
using ColorPalette;
using UnityEngine;
using UnityEngine.UI;

// Colors graphics from the accessibility palette: the color named "<palette><category>"
public class ColorCategorySetter : MonoBehaviour
{
	[SerializeField]
	private string palette;

	[SerializeField]
	private ColorCategoriesConfig.ColorCategory category;

	[SerializeField]
	private Graphic[] graphics;

	void OnEnable()
	{
		Apply();
	}

	public void SetCategory(string palette)
	{
		this.palette = palette;
		Apply();
	}

	public void SetPalette(string palette)
	{
		SetCategory(palette);
	}

	public void SetType(string palette)
	{
		SetCategory(palette);
	}

	public void SetCategory(ColorCategoriesConfig.ColorCategory category)
	{
		this.category = category;
		Apply();
	}

	public void SetColorCategory(ColorCategoriesConfig.ColorCategory category)
	{
		SetCategory(category);
	}

	void Apply()
	{
		// The lookup repeats on each Apply for as long as the array stays empty. An object with no
		// Graphic then returns at the next check without doing anything.
		if (graphics == null || graphics.Length == 0)
		{
			graphics = GetComponents<Graphic>();
		}
		AccessibilityService colors = AccessibilityService.GetInstance();
		if (colors == null || graphics.Length == 0 || graphics[0] == null)
		{
			return;
		}
		// a palette without that color leaves the graphics as they are
		Color color = graphics[0].color;
		// The enum joins as its member name. For example, palette "Ui" with a category member
		// named Warn looks up "UiWarn".
		colors.TryGetColor(palette + category, ref color, true);
		for (int i = 0; i < graphics.Length; i++)
		{
			if (graphics[i] != null)
			{
				graphics[i].color = color;
			}
		}
	}
}
