using System;
using System.Globalization;

// Enum (or other convertible) values as int, int text or name.
public static class EnumConverter
{

	/// <summary>
	/// The invariant culture keeps the number independent of the device locale.
	/// </summary>
	public static int ToInt<T>(T value) where T : IConvertible { return value.ToInt32(CultureInfo.InvariantCulture); }
	public static int IntValue<T>(T value) where T : IConvertible { return ToInt(value); }
	// The name of the value (text keys are made of it)
	public static string Convert<T>(T value) where T : IConvertible { return value.ToString(); }

	/// <summary>
	/// This gives the number, not the name. For example, a member with value 3 gives "3".
	/// </summary>
	public static string ToIntString<T>(T value) where T : IConvertible { return ToInt(value).ToString(CultureInfo.InvariantCulture); }

	public static string GetName<T>(T value) where T : struct, Enum { return value.ToString(); }
	public static string ToName<T>(T value) where T : struct, Enum { return value.ToString(); }

	/// <summary>
	/// The match is case-sensitive, and an unknown or null name throws.
	/// </summary>
	public static T Parse<T>(string name) where T : struct, Enum { return (T)Enum.Parse(typeof(T), name); }
}
