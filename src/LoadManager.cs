/*
 * Saves objects to disk either as readable JSON files or as encrypted strings stored with
 * BinaryFormatter. Save and Load use path+name+".json" with JsonUtility. SaveBinary and LoadBinary
 * use path+name, encrypting the JSON before serializing it and decrypting it after reading it
 * back. The load methods fill the passed object in place and return it unchanged when the file is
 * missing or reading fails. Every method except Encrypt and Decrypt logs exceptions instead of
 * throwing them.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;

internal static class LoadManager
{
    /// <summary>
    /// Encrypt and Decrypt both derive their key from this string, so changing it leaves existing
    /// binary files unreadable; LoadBinary would then log and return its input unchanged.
    /// </summary>
    private static readonly string hash = "RagWars";

    #region Saving & Loading Objects

    /// <summary>
    /// path is joined without a separator, so it must end with one: path "saves/" and name "hero"
    /// give "saves/hero.json". The same object is returned whether or not the write worked.
    /// </summary>
    internal static T Save<T>(T data, string name, string path)
    {
        try
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            File.WriteAllText(path + name + ".json", JsonUtility.ToJson(data, true));
        }
        catch (Exception e)
        {
            MonoDebug.LogError("Method <Save>: Exception - " + e, true);
        }

        return data;
    }

    /// <summary>
    /// FromJsonOverwrite fills the existing object, so any field absent from the file keeps its
    /// current value.
    /// </summary>
    internal static T Load<T>(T data, string name, string path)
    {
        try
        {
            string filePath = path + name + ".json";

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            if (!File.Exists(filePath))
                return data;

            JsonUtility.FromJsonOverwrite(File.ReadAllText(filePath), data);
        }
        catch (Exception e)
        {
            MonoDebug.LogError("Method <Load>: Exception - " + e, true);
        }

        return data;
    }

    #endregion

    #region Saving & Loading Special Objects

    /// <summary>
    /// Copies only characterType, the four flags and adsShowed into a new instance, so any other
    /// fields of the argument are not saved. The file and asset names come from characterType. The
    /// caller gets back the new hidden instance, not the object it passed in.
    /// </summary>
    internal static CharacterObject SaveCharacterData(CharacterObject data)
    {
        string path = PathManager.GetCharacterPath();
        HeroType type = data.characterType;
        bool isUnlocked = data.isUnlocked;
        bool isSelected = data.isSelected;
        bool isGirl = data.isGirl;
        bool isSpecial = data.isSpecial;
        int adsShowed = data.adsShowed;

        data = ScriptableObject.CreateInstance<CharacterObject>();

        data.name = type.ToString();
        data.characterType = type;
        data.isSelected = isSelected;
        data.isUnlocked = isUnlocked;
        data.isGirl = isGirl;
        data.isSpecial = isSpecial;
        data.adsShowed = adsShowed;

        data = Save(data, type.ToString(), path);
        data.hideFlags = HideFlags.HideAndDontSave;

        return data;
    }

    /// <summary>
    /// Only characterType is read from the argument. If no file exists, the new instance keeps
    /// CharacterObject defaults except for its name.
    /// </summary>
    internal static CharacterObject LoadCharacterData(CharacterObject data)
    {
        string path = PathManager.GetCharacterPath();
        HeroType type = data.characterType;

        data = ScriptableObject.CreateInstance<CharacterObject>();

        data.name = type.ToString();

        data = Load(data, type.ToString(), path);
        data.hideFlags = HideFlags.HideAndDontSave;

        return data;
    }

    #endregion

    #region Saving & Loading Binary files

    /// <summary>
    /// The file name has no extension. The stored content is one serialized string holding the
    /// Base64 cipher text.
    /// </summary>
    internal static void SaveBinary<T>(T data, string name, string path)
    {
        try
        {
            string filePath = path + name;

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            var bFormatter = new BinaryFormatter();
            var file = File.Create(filePath);
            string json = Encrypt(JsonUtility.ToJson(data, true));

            bFormatter.Serialize(file, json);
            file.Close();
        }
        catch (Exception e)
        {
            MonoDebug.LogError("Method <SaveBinary>: Exception - " + e, true);
        }
    }

    /// <summary>
    /// The binder accepts only System.String, matching what SaveBinary writes. Any other type in
    /// the file throws SerializationException, which is logged, and data is returned unchanged.
    /// </summary>
    internal static T LoadBinary<T>(T data, string name, string path)
    {
        try
        {
            string filePath = path + name;

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            if (!File.Exists(filePath))
                return data;

            var bFormatter = new BinaryFormatter { Binder = new StringOnlyBinder() };
            using (var file = File.Open(filePath, FileMode.Open))
            {
                string json = Decrypt((string)bFormatter.Deserialize(file));

                JsonUtility.FromJsonOverwrite(json, data);
            }
        }
        catch (Exception e)
        {
            MonoDebug.LogError("Method <LoadBinary>: Exception - " + e, true);
        }

        return data;
    }

    /// <summary>
    /// The key is the 16-byte MD5 of hash, used as a two-key Triple DES key in ECB mode with PKCS7
    /// padding to 8-byte blocks. For example, 10 bytes of UTF-8 become 16 encrypted bytes, which
    /// make 24 Base64 characters.
    /// </summary>
    internal static string Encrypt(string json)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(json);
        using (MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider())
        {
            byte[] keyMD5 = md5CSP.ComputeHash(Encoding.UTF8.GetBytes(hash));
            TripleDESCryptoServiceProvider desCSP = new TripleDESCryptoServiceProvider
            {
                Key = keyMD5,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            using (desCSP)
            {
                byte[] encrypted = desCSP.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
                return Convert.ToBase64String(encrypted, 0, encrypted.Length);
            }
        }
    }

    /// <summary>
    /// Must use the same key, mode and padding as Encrypt. Bad Base64 or a wrong key throws here,
    /// and LoadBinary catches it.
    /// </summary>
    internal static string Decrypt(string encrypted)
    {
        byte[] bytes = Convert.FromBase64String(encrypted);
        using (MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider())
        {
            byte[] keyMD5 = md5CSP.ComputeHash(Encoding.UTF8.GetBytes(hash));
            TripleDESCryptoServiceProvider desCSP = new TripleDESCryptoServiceProvider
            {
                Key = keyMD5,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            using (desCSP)
            {
                byte[] decrypted = desCSP.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length);
                return Encoding.UTF8.GetString(decrypted);
            }
        }
    }

    private sealed class StringOnlyBinder : SerializationBinder
    {
        /// <summary>
        /// Only the full type name is compared; assemblyName is ignored.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(string).FullName)
                return typeof(string);

            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    #endregion
}
