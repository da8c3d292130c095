/*
 * Hashes text with MD5 into a 32-character lowercase hex string.
 */
using System.Security.Cryptography;
using System.Text;

public static class HashUtil
{

	// MD5 of the UTF-8 text, as lowercase hex
	public static string ComputeHash(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			// A null text hashes the same as an empty string.
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
			StringBuilder builder = new StringBuilder(hash.Length * 2);
			for (int i = 0; i < hash.Length; i++)
			{
				builder.Append(hash[i].ToString("x2"));
			}
			return builder.ToString();
		}
	}
}
