using System;
using UnityEngine;

namespace ColorPalette
{

	// Integer 2D position of a node in the AI editor grid (pixels)
	[Serializable]
	public struct Vector2I
	{
		public int x;
		public int y;

		public static readonly Vector2I zero = new Vector2I(0, 0);
		public static readonly Vector2I up = new Vector2I(0, 1);

		public Vector2I(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public Vector2 ToVector2(float scale)
		{
			// Divides both axes by scale: (100, 50) with scale 2 gives (50, 25).
			return new Vector2(x / scale, y / scale);
		}

		public Vector3 ToVector3()
		{
			return new Vector3(x, y, 0f);
		}

		public static Vector2I Add(Vector2I a, Vector2I b)
		{
			return new Vector2I(a.x + b.x, a.y + b.y);
		}

		// Adds a float offset, rounded to the grid
		public static Vector2I Add(Vector2I a, Vector2 b)
		{
			// Mathf.RoundToInt rounds halves to even, so an offset of 2.5 adds 2 and 3.5 adds 4.
			return new Vector2I(a.x + Mathf.RoundToInt(b.x), a.y + Mathf.RoundToInt(b.y));
		}

		public static Vector2I Subtract(Vector2I a, Vector2I b)
		{
			return new Vector2I(a.x - b.x, a.y - b.y);
		}

		public static Vector2I Scale(int factor, Vector2I v)
		{
			return new Vector2I(factor * v.x, factor * v.y);
		}

		// Sign tells the distance between a and b against range: < 0 closer, 0 at, > 0 farther
		public static long CompareDistance(Vector2I a, Vector2I b, int range)
		{
			// Squares are taken in long because a difference of 50000 squares to 2.5e9, past
			// int.MaxValue. With a = (3, 4), b = (0, 0) and range 5, the result is 25 - 25 = 0.
			long dx = a.x - b.x;
			long dy = a.y - b.y;
			return dx * dx + dy * dy - (long)range * range;
		}

		public static bool AreDifferent(Vector2I a, Vector2I b)
		{
			return a.x != b.x || a.y != b.y;
		}
	}
}
