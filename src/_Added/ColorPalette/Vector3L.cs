using System;
using UnityEngine;

namespace ColorPalette
{

	// Fixed-point 3D vector of the deterministic match simulation (1000 = one unit of length).
	[Serializable]
	public struct Vector3L : IEquatable<Vector3L>
	{
		public long x;
		public long y;
		public long z;

		public static readonly Vector3L zero = new Vector3L(0L, 0L, 0L);
		public static readonly Vector3L right = new Vector3L(1L, 0L, 0L);
		public static readonly Vector3L left = new Vector3L(-1L, 0L, 0L);
		public static readonly Vector3L forward = new Vector3L(0L, 0L, 1L);
		// Marks "no position" (e.g. no forced destination)
		public static readonly Vector3L impossible = new Vector3L(long.MinValue, long.MinValue, long.MinValue);

		public Vector3L(long x, long y, long z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		// From a Unity vector, scaled (e.g. 1000 for millimetres)
		public Vector3L(Vector3 v, float scale)
		{
			// Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
			x = (long)Math.Round((double)v.x * scale);
			y = (long)Math.Round((double)v.y * scale);
			z = (long)Math.Round((double)v.z * scale);
		}

		public Vector3 ToVector3(long scale)
		{
			return new Vector3((float)x / scale, (float)y / scale, (float)z / scale);
		}

		public Vector3L DivideBy(long divisor)
		{
			return Divide(this, divisor);
		}

		public long SqrMagnitude()
		{
			return x * x + y * y + z * z;
		}

		public long Magnitude()
		{
			return NumberFormatter.Sqrt(SqrMagnitude());
		}

		// Drops the height: (x, z)
		public Vector2L Flatten()
		{
			return new Vector2L(x, z);
		}

		// Moves towards destination at speed (units per second) for duration (ms), stopping at range from it
		public Vector3L MoveTowards(Vector3L destination, long speed, long duration, long range)
		{
			Vector3L result = this;
			MoveTowards(ref result, destination, speed, duration, range);
			return result;
		}

		// Returns true when position ends within range of destination
		public static bool MoveTowards(ref Vector3L position, Vector3L destination, long speed, long duration, long range)
		{
			Vector3L offset = Subtract(destination, position);
			long distance = offset.Magnitude();
			// Zero distance with a range of zero or more returns here, so past this check distance
			// is positive and the divisions below never divide by zero.
			if (distance <= range)
			{
				return true;
			}
			// Distance covered this call: speed is per second and duration in ms, so a speed of
			// 2000 over 500 ms gives a step of 1000.
			long step = speed * duration / 1000L;
			if (distance - range <= step)
			{
				// Stops exactly range short of destination, along the offset; offset (0, 0, 5000)
				// with range 1000 gives destination minus (0, 0, 1000).
				position = Subtract(destination, Divide(Multiply(offset, range), distance));
				return true;
			}
			position = Add(position, Divide(Multiply(offset, step), distance));
			return false;
		}

		public static Vector3L Add(Vector3L a, Vector3L b)
		{
			return new Vector3L(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3L Subtract(Vector3L a, Vector3L b)
		{
			return new Vector3L(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3L Negate(Vector3L v)
		{
			return new Vector3L(-v.x, -v.y, -v.z);
		}

		public static Vector3L Multiply(Vector3L v, long factor)
		{
			return new Vector3L(v.x * factor, v.y * factor, v.z * factor);
		}

		public static Vector3L Multiply(long factor, Vector3L v)
		{
			return Multiply(v, factor);
		}

		public static Vector3L Scale(long factor, Vector3L v)
		{
			return Multiply(v, factor);
		}

		public static Vector3L Scale(Vector3L v, long factor)
		{
			return Multiply(v, factor);
		}

		public static Vector3L Divide(Vector3L v, long divisor)
		{
			// Integer division truncates towards zero on each axis: (-7, 7, 1) divided by 2 is
			// (-3, 3, 0).
			return new Vector3L(v.x / divisor, v.y / divisor, v.z / divisor);
		}

		// Sign tells the distance between a and b against range: < 0 closer, 0 at, > 0 farther
		public static long CompareDistance(Vector3L a, Vector3L b, long range)
		{
			// Squared lengths avoid a square root; a = (3000, 4000, 0), b = zero and range 5000
			// give 0.
			return Subtract(a, b).SqrMagnitude() - range * range;
		}

		public static bool AreEqual(Vector3L a, Vector3L b)
		{
			return a.x == b.x && a.y == b.y && a.z == b.z;
		}

		public static bool NotEqual(Vector3L a, Vector3L b)
		{
			return !AreEqual(a, b);
		}

		public static bool AreNotEqual(Vector3L a, Vector3L b)
		{
			return !AreEqual(a, b);
		}

		// Equal within one fixed-point step on each axis (float conversions round)
		public static bool Approximately(Vector3L a, Vector3L b)
		{
			return Math.Abs(a.x - b.x) <= 1L && Math.Abs(a.y - b.y) <= 1L && Math.Abs(a.z - b.z) <= 1L;
		}

		public bool Equals(Vector3L other)
		{
			return AreEqual(this, other);
		}

		public override bool Equals(object obj)
		{
			return obj is Vector3L && AreEqual(this, (Vector3L)obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z);
		}

		public override string ToString()
		{
			return string.Format("({0}, {1}, {2})", x, y, z);
		}
	}
}
