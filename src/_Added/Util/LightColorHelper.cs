/*
 * Sets a light's colour, doing nothing when the light is null.
 */
using UnityEngine;

public static class LightColorHelper
{

	public static void SetColor(Light light, Color color)
	{
		if (light != null)
		{
			light.color = color;
		}
	}
}
