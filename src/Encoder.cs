using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encodings the game uses towards its server: a Dictionary as a Hashtable for the request tables,
/// and the AES (256-bit CBC, PKCS7, Base64 text) that wraps the "datas" field and the answers of
/// the hand-written posts. The server uses this same class, so both ends share the key.
/// </summary>
public static class Encoder
{
	private static readonly byte[] _key = Encoding.UTF8.GetBytes("4f1c8e2a9b7d3605e1a2c4b6d8f0a3c5");
	private static readonly byte[] _iv = Encoding.UTF8.GetBytes("7c3e9a1f5b2d8e40");

	public static Hashtable DictionaryToHashtable(Dictionary<int, int> dictionary)
	{
		Hashtable table = new Hashtable();
		if (dictionary == null)
			return table;

		foreach (KeyValuePair<int, int> pair in dictionary)
			table.Add(pair.Key, pair.Value);
		return table;
	}

	public static string AES_encrypt(string input)
	{
		using (Aes aes = CreateAes())
		{
			byte[] plain = Encoding.UTF8.GetBytes(input ?? string.Empty);
			return Convert.ToBase64String(aes.EncryptCbc(plain, _iv));
		}
	}

	/// <summary>
	/// The plain text, or an empty string when the input is not text this class encrypted
	/// (an empty answer when the server could not be reached, for instance).
	/// </summary>
	public static string AES_decrypt(string input)
	{
		if (string.IsNullOrEmpty(input))
			return string.Empty;

		try
		{
			using (Aes aes = CreateAes())
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(input.Trim()), _iv));
		}
		catch (FormatException)
		{
			NL.Log("AES_decrypt: not encrypted text");
		}
		catch (CryptographicException)
		{
			NL.Log("AES_decrypt: not encrypted text");
		}
		return string.Empty;
	}

	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Key = _key;
		return aes;
	}
}
