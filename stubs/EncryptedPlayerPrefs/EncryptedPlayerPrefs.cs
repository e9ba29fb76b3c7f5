// Stand-in for the EncryptedPlayerPrefs plug-in: values are really encrypted, then kept in PlayerPrefs.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs that a player cannot read or edit by hand: the key is stored as its MD5 hash and
/// the value as AES-encrypted text (a fresh IV per write, then the cipher text, in base64) under a
/// key fixed in this stand-in. A value that does not decrypt, or does not parse as the asked type,
/// reads as the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
	static readonly byte[] cipherKey = SHA256.HashData(Encoding.UTF8.GetBytes("EncryptedPlayerPrefs stand-in key"));

	/// <summary>MD5 of the UTF-8 text, as 32 lowercase hex digits.</summary>
	public static string Md5(string strToEncrypt)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt ?? string.Empty));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(Md5(key));
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(Md5(key));
	}

	public static void SetInt(string key, int value)
	{
		Store(key, value.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>0 when the key is missing or its value is not a whole number.</summary>
	public static int GetInt(string key)
	{
		string text = Load(key);
		int value;
		return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	public static void SetFloat(string key, float value)
	{
		Store(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	/// <summary>0 when the key is missing or its value is not a number.</summary>
	public static float GetFloat(string key)
	{
		string text = Load(key);
		float value;
		return text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
	}

	public static void SetString(string key, string value)
	{
		Store(key, value ?? string.Empty);
	}

	/// <summary>Empty when the key is missing or its value unreadable.</summary>
	public static string GetString(string key)
	{
		return Load(key) ?? string.Empty;
	}

	static void Store(string key, string value)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = cipherKey;
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
			byte[] stored = new byte[aes.IV.Length + cipher.Length];
			Buffer.BlockCopy(aes.IV, 0, stored, 0, aes.IV.Length);
			Buffer.BlockCopy(cipher, 0, stored, aes.IV.Length, cipher.Length);
			PlayerPrefs.SetString(Md5(key), Convert.ToBase64String(stored));
		}
	}

	/// <summary>The decrypted value, or null when the key is missing or its value does not decrypt.</summary>
	static string Load(string key)
	{
		string hashedKey = Md5(key);
		if (!PlayerPrefs.HasKey(hashedKey))
		{
			return null;
		}
		try
		{
			byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(hashedKey));
			using (Aes aes = Aes.Create())
			{
				aes.Key = cipherKey;
				int ivLength = aes.BlockSize / 8;
				if (stored.Length <= ivLength)
				{
					return null;
				}
				byte[] iv = new byte[ivLength];
				Buffer.BlockCopy(stored, 0, iv, 0, ivLength);
				byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(stored, ivLength, stored.Length - ivLength), iv);
				return Encoding.UTF8.GetString(plain);
			}
		}
		catch (FormatException)
		{
			return null;
		}
		catch (CryptographicException)
		{
			return null;
		}
	}
}
