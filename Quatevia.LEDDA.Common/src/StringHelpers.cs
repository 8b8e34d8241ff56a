/*
 * Decodes Base64 text into a string from UTF-16 little-endian bytes.
 */
using System;
using System.Text;


internal class StringHelpers
{
  internal static string DecodeBase64Unicode(string encoded)
  {
    byte[] bytes = Convert.FromBase64String(encoded);
    return Encoding.Unicode.GetString(bytes, 0, bytes.Length);
  }
}
