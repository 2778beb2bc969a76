// Stand-in for the ZPlayerPrefs secure-prefs script: a small working replacement. Each key and value is
// kept in PlayerPrefs, AES-encrypted with a key made from the password and the salt, so a store written
// under another salt (device id) reads as empty.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
	static Aes aes;

	public static void Initialize(string password, string salt)
	{
		aes = Aes.Create();
		aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 10000, HashAlgorithmName.SHA256, 32);
	}

	static string seal(string text) => Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), new byte[16]));

	public static int GetInt(string key, int defaultValue = 0)
	{
		string value = PlayerPrefs.GetString(seal(key), null);
		return value == null ? defaultValue : int.Parse(Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(value), new byte[16])));
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetString(seal(key), seal(value.ToString()));
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
}
