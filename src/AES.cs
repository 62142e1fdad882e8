/*
 * Encrypts strings to Base64 text and back with AES in CBC mode and PKCS7 padding. The key and IV
 * are kept as strings and turned into UTF-8 bytes on every call, so a SetKey between calls takes
 * effect at the next Encrypt or Decrypt. The UTF-8 key must be 16, 24 or 32 bytes and the IV 16
 * bytes, one 128-bit block.
 */
using UnityEngine;

using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public class AES {

    private string key;
    private string iv;

    /// <summary>
    /// Both default to empty strings, so SetKey must supply a real pair before the first Encrypt or
    /// Decrypt.
    /// </summary>
    public AES(string key = "", string iv = "")
    {
        SetKey(key, iv);
    }

    public void SetKey(string key, string iv)
    {
        this.key = key;
        this.iv = iv;
    }

    // 暗号化
    public string Encrypt(string toEncrypt)
    {
        // AES暗号化サービスプロバイダ
        AesManaged aes = new AesManaged();

        // 各種パラメータ設定
        aes.Padding = PaddingMode.PKCS7;
        aes.Mode = CipherMode.CBC;
        aes.KeySize = 256;
        aes.BlockSize = 128;

        // 暗号化オブジェクトを作成
        ICryptoTransform cryptor = aes.CreateEncryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv));

        // メモリストリームを作成
        MemoryStream mStream = new MemoryStream();
        // 書き込み用CryptoStreamを作成
        CryptoStream ctStream = new CryptoStream(mStream, cryptor, CryptoStreamMode.Write);
        // 暗号化テキストを暗号化ストリームに書き込み
        byte[] buff = Encoding.UTF8.GetBytes(toEncrypt);
        ctStream.Write(buff, 0, buff.Length);
        // FlushFinalBlock adds the PKCS7 padding, so the output is the input rounded up to the
        // next 16 bytes: 5 UTF-8 bytes give 16, and exactly 16 give 32.
        ctStream.FlushFinalBlock();

        // メモリストリームを配列化
        byte[] outBuff = mStream.ToArray();

        // Base64で文字列化した後、返却
        return Convert.ToBase64String(outBuff);
    }

    // 復号化
    public string Decrypt(string toDecrypt)
    {
        // AES暗号化サービスプロバイダ
        AesManaged aes = new AesManaged();

        // 各種パラメータ設定
        aes.Padding = PaddingMode.PKCS7;
        aes.Mode = CipherMode.CBC;
        aes.KeySize = 256;
        aes.BlockSize = 128;

        // 暗号化された文字列をBase64⇒byte[]に変換
        byte[] encBuff = Convert.FromBase64String(toDecrypt);
        // 復号用の配列
        byte[] toBuff = new byte[encBuff.Length];

        // 復号オブジェクトを作成
        ICryptoTransform cryptor = aes.CreateDecryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv));

        // メモリストリームを作成
        MemoryStream mStream = new MemoryStream(encBuff);

        // 読み込み用暗号ストリームを作る
        CryptoStream ctStream = new CryptoStream(mStream, cryptor, CryptoStreamMode.Read);
        // 暗号ストリームから、復号用の配列に流し込む。
        ctStream.Read(toBuff, 0, toBuff.Length);

        // NULL文字があるとこまでを抽出
        int i = 0;
        // The buffer is as long as the ciphertext, which is never shorter than the text, and bytes
        // that Read leaves unfilled stay zero. The scan stops at the first zero byte, so a text
        // holding a NUL character is cut there.
        for (i = 0; i < toBuff.Length; i++)
        {
            if (toBuff[i] == 0x00)
            {
                break;
            }
        }
        // 復号された文字列を生成
        string decrypted = Encoding.UTF8.GetString(toBuff, 0, i);

        // 末尾のNULL文字を削除して返却
        return decrypted.TrimEnd((char)0);
    }
}
