/*
 * Keeps a stack of cleared builders for reuse, and GetSharedStringBuilder is the same as GetTemp,
 * so each call hands out its own builder.
 */
using System.Collections.Generic;
using System.Text;

// Reusable string builders: take one, build, then StringUtil.ToStringAndRelease gives it back.
public static class StringBuilderPool
{
	static readonly Stack<StringBuilder> free = new Stack<StringBuilder>();

	public static StringBuilder GetTemp()
	{
		StringBuilder builder = free.Count > 0 ? free.Pop() : new StringBuilder();
		builder.Length = 0;
		return builder;
	}

	public static StringBuilder GetSharedStringBuilder() { return GetTemp(); }

	public static void Release(StringBuilder builder)
	{
		// A builder that is already in the stack is not pushed twice, so two takers never get the
		// same one.
		if (builder != null && !free.Contains(builder))
		{
			free.Push(builder);
		}
	}
}
