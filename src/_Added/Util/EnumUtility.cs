/*
 * Lists every value of an enum type as a typed array.
 */
using System;

public static class EnumUtility
{

	public static T[] GetValues<T>() where T : struct, Enum { return (T[])Enum.GetValues(typeof(T)); }
}
