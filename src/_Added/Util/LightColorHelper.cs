using UnityEngine;

public static class LightColorHelper
{

	public static void JMIOLBNENFN(Light light, Color color)
	{
		if (light != null)
		{
			light.color = color;
		}
	}
}
