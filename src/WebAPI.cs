/*
 * Sends every server call through one encrypted channel. The first request opens a session: a
 * fresh random AES key is sent under the server's RSA public key. The answer, read with that key,
 * supplies the session key and value that later requests carry and encrypt with. Request lets one
 * call be in flight at a time, and the last answer's text stays in result for GetResult and the
 * GetObject readers until the next call.
 */
using UnityEngine;
using System.Collections;
using System.Text;

using LitJson;

public class WebAPI {
    // RSAの鍵 サーバー側から指定
    private const string RSA_PUBLICKEY_XML = "<RSAKeyValue><Modulus>s/OCupg/gEdWKvVeKo4MG3+AGJrd0bDWsW/apUkT1Bo2NdRHY0RIrA9aUZXgtB3GRocpNJjg/5LcXq4fT52CJt9QjuhE7xf/P8xYhGwPURaYB2cS+hNyl2NNlCsUnzNvQZFSotuMoBP3hIeQ15EozCfQ8nVRpPtLX+lywTtkp5shQQcbWb0ED62camOhhooQqjkRqdAaf/1VuELAqFFOie8Z/LwU4KeY6CiD1Yej6TNbI5PB35Nh1o93m82+hIImu3HciIKpDMGXthDZfA8yrefmzJUzYxhSxm5C2UMK0VEYC9KE4+sjOAyAfevwNnDF2H5r5OUI0WB/yULPn6S04w==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    // AESの鍵 iv
    private const string AES_IV = "tWyAq&dF7m|8DG/B";

    private static WebAPI instance = new WebAPI();

    /// <summary>
    /// Sent as the opening request and read back from its answer; a secure_key of 0 means there is
    /// no session.
    /// </summary>
    public class SecureCommunicationData
    {
        public int secure_key;
        public string secure_value;
        public string crypto_key;
    }

    private static AES aes = new AES();
    // The server's key and address come from the settings GAME_SERVER_RSA_KEY and GAME_SERVER_URL
    // when they are set.
    private static RSA rsa = new RSA(System.Environment.GetEnvironmentVariable("GAME_SERVER_RSA_KEY") ?? RSA_PUBLICKEY_XML);
    private static SecureCommunicationData secureCommunicationData = new SecureCommunicationData();

    public static WebAPI Instance
    {
        get
        {
            return instance;
        }
    }

    private const string DEFAULT_URL = "http://game-server.example:3001/";
    private static readonly string URL = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? DEFAULT_URL;

    protected WWW www = null;
    protected int count = 0;
    protected string result = string.Empty;

    public string GetUrl()
    {
        return URL;
    }

    public IEnumerator RequestApi(string action, JsonData data = null, bool binFlg = false)
    {
        // A zero secure_key means either no session yet or a failed opening, so every request
        // checks it first.
        if (secureCommunicationData.secure_key == 0)
        {
            yield return BeginSecureCommunication();
        }

        // For the action getUser, this posts to URL followed by api?action=getUser.
        string url = URL + "api?action=" + action;
        string json = string.Empty;
        if (data != null)
        {
            json = data.ToJson();
        }
        yield return GameManager.Instance.StartCoroutine(Request(url, json, true, binFlg));
    }

    // セキュア通信開始処理
    public IEnumerator BeginSecureCommunication()
    {
        secureCommunicationData.secure_key = PlayerPrefs.GetInt("secure_key", 0);
        secureCommunicationData.secure_value = PlayerPrefs.GetString("secure_value", string.Empty);
        // A GUID gives 32 hex characters, which as UTF-8 are 32 bytes, an AES-256 key. The
        // server's answer to this request is decrypted with it.
        secureCommunicationData.crypto_key = System.Guid.NewGuid().ToString("N").Substring(0, 32);
        aes.SetKey(secureCommunicationData.crypto_key, AES_IV);

        string url = URL + "secure";
        // Runs on GameManager like the API requests, so a caller stopped mid-request leaves no lock.
        yield return GameManager.Instance.StartCoroutine(Request(url, JsonMapper.ToJson(secureCommunicationData), false)); // リクエストはRSAで暗号化
        // A failed or empty answer opens no session: the key stays 0, so the next request tries again.
        SecureCommunicationData opened = string.IsNullOrEmpty(www.error) ? this.GetObject<SecureCommunicationData>() : null;
        if (opened == null)
        {
            secureCommunicationData.secure_key = 0;
            yield break;
        }
        secureCommunicationData = opened;

        // Kept in PlayerPrefs so the next opening, even in a later run, sends this secure_key and
        // secure_value.
        PlayerPrefs.SetInt("secure_key", secureCommunicationData.secure_key);
        PlayerPrefs.SetString("secure_value", secureCommunicationData.secure_value);
        // From here on, requests and answers use secure_value as the key, so its UTF-8 form must
        // be a valid AES key length.
        aes.SetKey(secureCommunicationData.secure_value, AES_IV);
    }

    public string GetResult()
    {
        return result;
    }

    public JsonData GetObject()
    {
        string res = instance.GetResult();
        // The server's literal null or false answers map to no object; any other text goes to the
        // JSON parser.
        if (res == "null" || res == "false")
        {
            return null;
        }
        return JsonMapper.ToObject(res);
    }

    public T GetObject<T>()
    {
        string res = instance.GetResult();
        if (res == "null" || res == "false")
        {
            return default(T);
        }
        return JsonMapper.ToObject<T>(res);
    }

    public WWW getWWW()
    {
        return www;
    }

    public IEnumerator Request(string url, string json, bool isAES, bool isBinary = false)
    {
        // Coroutines run on one thread and nothing yields between this check and the increment, so
        // only one waiting request proceeds when count drops to zero.
        while (0 < count) //ダメだったら排他ロック
        {
            yield return null;
        }
        count++; // 同時リクエスト数保存

        // 暗号化
        string param = string.Empty;
        // An empty json sends an empty params field. Only the secure opening uses RSA; every other
        // call uses AES.
        if (json != string.Empty)
        {
            if (isAES)
            {
                param = aes.Encrypt(json);
            }
            else
            {
                param = rsa.Encrypt(json);
            }
        }

        // Cleared before sending, so during a request getWWW returns null and GetResult returns an
        // empty string.
        result = string.Empty;
        www    = null;
        var form = new WWWForm();
        form.AddField("secure_key", secureCommunicationData.secure_key);
        form.AddField("params", param);
        WWW res = new WWW(url, form);
        yield return res;

        www = res;
        // The answer is in: the next request may go, even when decoding this one fails.
        count--;
        // Answers are always read with AES, even the answer to the RSA opening. On an error,
        // result holds the error text. Binary answers leave result empty, and their bytes stay
        // reachable through getWWW.
        if (!string.IsNullOrEmpty(res.error))
        {
            result = res.error;
        }
        else if (isBinary)
        {
        }
        else
        {
            result = aes.Decrypt(res.text);
        }
    }
}
