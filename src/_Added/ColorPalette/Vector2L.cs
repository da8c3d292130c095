using System;

namespace ColorPalette
{

	// Fixed-point 2D vector (a Vector3L seen from above: x, z)
	[Serializable]
	public struct Vector2L
	{
		public long x;
		public long y;

		public Vector2L(long x, long y)
		{
			this.x = x;
			this.y = y;
		}

		public static bool AreEqual(Vector2L a, Vector2L b)
		{
			return a.x == b.x && a.y == b.y;
		}
	}
}
