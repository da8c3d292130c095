/*
 * Component-wise Vector3 helpers: replace one axis, drop z, multiply or divide per axis, round
 * each axis, or take the ceiling of x and y as a Vector2I.
 */
using ColorPalette;
using UnityEngine;

public static class GridMath
{

	public static Vector3 SetX(Vector3 v, float x) { return new Vector3(x, v.y, v.z); }
	public static Vector3 SetY(Vector3 v, float y) { return new Vector3(v.x, y, v.z); }

	public static Vector2 BEABGOHLJAN(Vector3 v) { return new Vector2(v.x, v.y); }

	public static Vector3 Multiply(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	public static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

	/// <summary>
	/// Mathf.Round sends halves to the even number: 2.5 becomes 2, and 3.5 becomes 4.
	/// </summary>
	public static Vector3 RoundToInt(Vector3 v) { return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)); }

	public static Vector2I CeilToVector2I(Vector3 v) { return new Vector2I(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y)); }

	// Snaps a map position to the whole-unit grid the map generator uses
	public static Vector3 Snap(Vector3 v) { return RoundToInt(v); }
}
