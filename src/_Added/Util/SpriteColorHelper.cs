/*
 * Sets a sprite renderer's colour, doing nothing when the renderer is missing and, if asked,
 * keeping its current alpha; SetupProceduralAnim only forwards to SetColor.
 */
using UnityEngine;

public static class SpriteColorHelper
{

	// keepAlpha keeps the sprite's own transparency
	public static void SetColor(SpriteRenderer renderer, Color color, bool keepAlpha = false)
	{
		if (renderer == null)
		{
			return;
		}
		if (keepAlpha)
		{
			color.a = renderer.color.a;
		}
		renderer.color = color;
	}

	public static void SetupProceduralAnim(SpriteRenderer renderer, Color color, bool keepAlpha = false) { SetColor(renderer, color, keepAlpha); }
}
