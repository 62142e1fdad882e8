/*
 * Reads and writes objects as JSON text passed through one shared AES instance, so Load expects
 * files that Save wrote.
 */
using UnityEngine;
using System;
using System.IO;

public class LocalFile
{
    const string AES_CRYPTO_KEY = "PLACEHOLDER_AES_KEY_000000000000";
    const string AES_CRYPTO_IV = "PLACEHOLDER_IV_0";
    static AES aes = new AES(AES_CRYPTO_KEY, AES_CRYPTO_IV);

    /// <summary>
    /// Returns default(T) instead of throwing on any failure, including a missing file, an empty
    /// decryption result or JSON that does not map to T.
    /// </summary>
    public static T Load<T>(string filename)
    {
        try
        {
            var text = File.ReadAllText(filename);
            var decrypt = aes.Decrypt(text);

            if (decrypt == string.Empty)
                return default(T);

            return JsonMapper.ToObject<T>(decrypt);
        }
        catch (Exception e)
        {
            return default(T);
        }
    }

    /// <summary>
    /// Returns true only when serializing, encrypting and writing have all completed.
    /// </summary>
    public static bool Save<T>(string filename, T data)
    {
        try
        {
            var json = JsonMapper.ToJson(data);
            var crypt = aes.Encrypt(json);
            File.WriteAllText(filename, crypt);
        }
        catch (Exception e)
        {
            return false;
        }
        return true;
    }

    public static void CreateDirectory(string directory)
    {
        if (File.Exists(directory) == false)
        {
            Directory.CreateDirectory(directory);
        }
    }
}
