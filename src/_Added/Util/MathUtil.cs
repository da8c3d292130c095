/*
 * Small conversions between Unity vectors: replacing one coordinate, lifting a 2D vector to 3D at
 * z = 0, rounding both coordinates to the integer grid, and multiplying component-wise.
 */
using ColorPalette;
using UnityEngine;

public static class MathUtil
{

	public static Vector2 WithX(Vector2 v, float x) { return new Vector2(x, v.y); }
	public static Vector2 WithY(Vector2 v, float y) { return new Vector2(v.x, y); }

	public static Vector3 ToVector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

	// Rounded to the integer grid
	public static Vector2I RoundToVector2I(Vector2 v) { return new Vector2I(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y)); }

	// Component-wise product, as a shader vector
	public static Vector4 ScaleVector(Vector2 a, Vector2 b) { return new Vector4(a.x * b.x, a.y * b.y, 0f, 0f); }
}
