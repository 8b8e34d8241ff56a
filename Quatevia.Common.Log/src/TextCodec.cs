/*
 * Decodes Base64 text whose bytes hold UTF-16 little-endian characters.
 */
using System;

internal class TextCodec
{
	internal static string DecodeBase64Unicode(string encoded)
	{
		byte[] bytes = Convert.FromBase64String(encoded);
		return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
	}
}
