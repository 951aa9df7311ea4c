// Stand-in for the secure PlayerPrefs plugin: keys and values kept in PlayerPrefs, AES-encrypted with a key
// derived from the password and salt given to Initialize.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SPlayerPrefs
{
    static Aes aes;

    public static void Initialize(string password, string salt)
    {
        byte[] derived = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 48);
        aes = Aes.Create();
        aes.Key = derived[..32];
        aes.IV = derived[32..];
    }

    static string Encrypt(string s) { return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(s), aes.IV)); }
    static string Decrypt(string s) { return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(s), aes.IV)); }

    public static bool HasKey(string key) { return PlayerPrefs.HasKey(Encrypt(key)); }
    public static void SetString(string key, string value) { PlayerPrefs.SetString(Encrypt(key), Encrypt(value)); }
    public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Decrypt(PlayerPrefs.GetString(Encrypt(key))) : defaultValue; }
    public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
    public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(GetString(key)) : defaultValue; }
}
