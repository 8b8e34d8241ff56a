using System;

internal class TextCodec
{
	internal static string DecodeBase64Unicode(string l)
	{
		byte[] bytes = Convert.FromBase64String(l);
		string @string = System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
		return @string;
	}
}
