/*
 * Holds a JSON-mapped user record and a static Rijndael string cipher in CBC mode with PKCS7
 * padding that gives and takes Base64. The cipher uses a 256-bit key and a 256-bit block. The
 * parameterless encrypt and decrypt use one key and IV shared by every caller, and setPrmKey
 * replaces both for all of them.
 */
using UnityEngine;

using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using LitJson;

/// <summary>
/// Mapped from decrypted JSON by LitJson; UserManager reads only userId and userName from it.
/// </summary>
public class OldLocalData {
    public int userId = 0;
    public string userName = string.Empty;
    public int status = 0;
    public int userType = 0;
    public int orderMax = 2;
    public int mainOrderNumber = 1;
    public int clearedStage = 0;
    public string profileImg = string.Empty;
    public int megaphone = 0;
    public int noAd = 0;
    public int tutorialState = 1;
};

public class OldEncrypt
{
    private const string PRM_KEY = "PLACEHOLDER_KEY_32_BYTES_LONG___";
    private const string PRM_INIT_VECTOR = "PLACEHOLDER_IV_32_BYTES_LONG____";

    private static string prmKey        = PRM_KEY;
    private static string prmInitVector = PRM_INIT_VECTOR;

    /// <summary>
    /// This is an instance method, yet it writes the static fields, so the change reaches every
    /// later encrypt and decrypt call in the process.
    /// </summary>
    public void setPrmKey(string key, string iv) {
        prmKey        = key;
        prmInitVector = iv;
    }
    public static string encrypt(string toEncrypt)
    {
        return EncryptAes256(prmKey, prmInitVector, toEncrypt);
    }

    public static string decrypt(string toDecrypt)
    {
        return DecryptAes256(prmKey, prmInitVector, toDecrypt);
    }

    // 暗号化
    public static string EncryptAes256(string prmKey, string prmInitVector, string toEncrypt)
    {
        // 暗号化サービスプロバイダ
        RijndaelManaged rijndaelManaged = new RijndaelManaged();

        rijndaelManaged.Padding = PaddingMode.PKCS7;
        rijndaelManaged.Mode = CipherMode.CBC;
        rijndaelManaged.KeySize = 256;
        // A 256-bit block is a Rijndael size outside AES, so this cipher's output does not match
        // the AES class. The IV must be 32 bytes in UTF-8, one block, and the key must be 32
        // bytes.
        rijndaelManaged.BlockSize = 256;

        // 暗号化対象を配列化
        byte[] bytesKey = new byte[0];
        byte[] bytesIV = new byte[0];
        bytesKey = Encoding.UTF8.GetBytes(prmKey);
        bytesIV = Encoding.UTF8.GetBytes(prmInitVector);

        ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(bytesKey, bytesIV);

        // 暗号化する
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
        byte[] bytesEncrypted = Encoding.UTF8.GetBytes(toEncrypt);
        cryptoStream.Write(bytesEncrypted, 0, bytesEncrypted.Length);
        // The padding makes the output a multiple of 32 bytes: 10 UTF-8 bytes become 32, and 32
        // become 64.
        cryptoStream.FlushFinalBlock();

        byte[] bytesDataToEncrypted = memoryStream.ToArray();

        // 暗号化した文字列を返却
        return System.Convert.ToBase64String(bytesDataToEncrypted);
    }

    // 復号化
    public static string DecryptAes256(string prmKey, string prmInitVector, string toDecrypt)
    {
        // 暗号化サービスプロバイダ
        RijndaelManaged rijndaelManaged = new RijndaelManaged();

        rijndaelManaged.Padding = PaddingMode.PKCS7;

        rijndaelManaged.Mode = CipherMode.CBC;
        rijndaelManaged.KeySize = 256;
        rijndaelManaged.BlockSize = 256;

        // 復号化対象をByte配列に
        byte[] bytesKey = new byte[0];
        byte[] bytesIV = new byte[0];
        bytesKey = Encoding.UTF8.GetBytes(prmKey);
        bytesIV = Encoding.UTF8.GetBytes(prmInitVector);

        // 暗号化されているデータ
        byte[] bytesConvert = System.Convert.FromBase64String(toDecrypt);

        // 復号化先の配列
        byte[] bytesDataToDecrypt = new byte[bytesConvert.Length];

        ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor(bytesKey, bytesIV);

        // 復号化する
        MemoryStream memoryStream = new MemoryStream(bytesConvert);
        CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read);
        // The buffer is as long as the ciphertext, so there is room for at least one padding byte
        // beyond the text; the unfilled tail stays zero.
        cryptoStream.Read(bytesDataToDecrypt, 0, bytesDataToDecrypt.Length);

        // 復号化文字列はそのまま長すぎのため
        string decryptedText = Encoding.UTF8.GetString(bytesDataToDecrypt);
        // GetString turns those zero bytes into NUL characters and TrimEnd drops them. A NUL
        // inside the text is kept, whereas AES.Decrypt stops at the first zero.
        return decryptedText.TrimEnd((char)0);
    }
}
