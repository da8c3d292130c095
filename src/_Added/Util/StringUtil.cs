using System.Collections.Generic;
using System.Text;

public static class StringUtil
{

	public static bool IsNullOrEmpty(this string text) { return string.IsNullOrEmpty(text); }
	public static bool IsStringNullOrEmpty(string text) { return string.IsNullOrEmpty(text); }
	public static bool IsEmpty(string text) { return string.IsNullOrEmpty(text); }

	/// <summary>
	/// null items give "" instead of throwing.
	/// </summary>
	public static string Join(string[] items, string separator) { return items == null ? string.Empty : string.Join(separator, items); }
	public static string NFBDBGKHLKK(IEnumerable<string> items, string separator) { return items == null ? string.Empty : string.Join(separator, items); }

	// Fills the "{name}" placeholder of a URL (or any template) with value
	public static string ReplaceParameter(string text, string name, string value)
	{
		if (text == null)
		{
			return null;
		}
		// Every occurrence is replaced, and a null value removes the placeholder. For example,
		// "a/{id}" with id = 7 gives "a/7".
		return text.Replace("{" + name + "}", value ?? string.Empty);
	}

	// Returns the text of a pooled builder and gives the builder back to the pool
	public static string ToStringAndRelease(StringBuilder builder)
	{
		// The text is taken before the builder goes back to the pool; the caller must not use
		// builder afterwards.
		string text = builder.ToString();
		StringBuilderPool.Release(builder);
		return text;
	}

	public static string ToStringAndFree(StringBuilder builder) { return ToStringAndRelease(builder); }
}
