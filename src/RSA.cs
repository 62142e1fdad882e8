/*
 * Encrypts a string with an RSA public key given as XML, using OAEP padding, and returns Base64.
 * The provider refuses input longer than the key's byte length minus 42.
 */
using UnityEngine;

using System;
using System.Text;
using System.Security.Cryptography;

public class RSA {

    private string publicKeyXml;

    public RSA(string publicKeyXml = "")
    {
        setPublicKeyXml(publicKeyXml);
    }

    public void setPublicKeyXml(string publicKeyXml)
    {
        this.publicKeyXml = publicKeyXml;
    }

    // 暗号化
    public string Encrypt(string toEncrypt)
    {
        // RSA暗号化サービスプロバイダ
        var rsa = new RSACryptoServiceProvider();

        // 公開鍵設定
        rsa.FromXmlString(publicKeyXml);

        // 暗号化対象を配列化
        byte[] data = Encoding.UTF8.GetBytes(toEncrypt);

        // 暗号化処理
        byte[] encData = rsa.Encrypt(data, true);

        // 暗号化した文字列を返却
        return Convert.ToBase64String(encData);
    }

}
