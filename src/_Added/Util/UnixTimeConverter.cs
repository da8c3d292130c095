/*
 * Converts between DateTime and whole seconds since the Unix epoch in UTC; the fractional seconds
 * of the current time are truncated.
 */
using System;

// Unix time in seconds
public static class UnixTimeConverter
{
	static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long GetUTCCurrentTime()
	{
		return (long)(DateTime.UtcNow - epoch).TotalSeconds;
	}

	public static DateTime Timestamp2Datetime(long timestamp)
	{
		return epoch.AddSeconds(timestamp);
	}

}
