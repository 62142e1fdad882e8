// Part of the stand-in game server (a stand-in for the game's real server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// HTTP side of the server: the key exchange (POST secure), the encrypted actions
    /// (POST api?action=NAME) and the placeholder images (GET img/NAME). Requests are handled one
    /// at a time, each under a lock on State.
    /// </summary>
    public partial class Server
    {
        // The IV that the client (WebAPI.AES_IV) uses for every AES message.
        private const string AesIv = "tWyAq&dF7m|8DG/B";

        // A blank 1x1 white PNG, answered for every image.
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        private static string publicKeyXml;

        private readonly string statePath;
        private readonly string privateKeyXml;
        private readonly Master master;
        private readonly Dictionary<string, Func<JsonData, object>> actions;
        private readonly Random random = new Random();
        private readonly DateTime imageDate = DateTime.UtcNow.AddSeconds(-1);
        // Each action served, as "NAME {params}", for tests to read.
        public readonly List<string> Requests = new List<string>();
        private HttpListener listener;
        private Thread thread;
        private string savedJson;

        public Server(string dataDir)
        {
            Directory.CreateDirectory(dataDir);
            statePath = Path.Combine(dataDir, "state.json");
            privateKeyXml = File.ReadAllText(Path.Combine(BaseDir, "server_key.xml"));
            master = new Master(Path.Combine(BaseDir, "master.json"));
            State = File.Exists(statePath) ? JsonMapper.ToObject<State>(File.ReadAllText(statePath)) : new State();
            savedJson = ToStateJson();
            actions = new Dictionary<string, Func<JsonData, object>>
            {
                { "GetMaintenance", GetMaintenance },
                { "GetVersion", GetVersion },
                { "syncMaster", SyncMaster },
                { "entryUser", EntryUser },
                { "getUser", GetUser },
                { "getUserStatus", GetUserStatus },
                { "updateTutorialState", UpdateTutorialState },
                { "getUserQuests", GetUserQuests },
                { "syncUser", SyncUser },
                { "ChangeName", ChangeName },
                { "SetModelChangePassword", SetModelChangePassword },
                { "ModelChange", ModelChange },
                { "createInitialMember", CreateInitialMember },
                { "spendUserLife", SpendUserLife },
                { "RecoverConditions", RecoverConditions },
                { "clearStage", ClearStage },
                { "StageClearConditions", StageClearConditions },
                { "ResumeBatting", ResumeBatting },
                { "Levelup", Levelup },
                { "ScoutListup", ScoutListup },
                { "Scout", Scout },
                { "EnumQuestPresent", EnumQuestPresent },
                { "GetQuestPresent", GetQuestPresent },
                { "setTeamOrder", SetTeamOrder },
                { "Kakusei", Kakusei },
                { "AcquireSkill", AcquireSkill },
                { "ReceivePresent", ReceivePresent },
                { "ReceiveAllPresents", ReceiveAllPresents },
                { "RecoverStamina", RecoverStamina },
                { "RecoverTicket", RecoverTicket },
                { "BuyMegaphone", BuyMegaphone },
                { "AdFinishedPlaying", AdFinishedPlaying },
                { "AdGetPresent", AdGetPresent },
                { "GetRankBattle", GetRankBattle },
                { "SetRankBattlePlayers", SetRankBattlePlayers },
                { "spendTicket", SpendTicket },
                { "SetRankBattleResult", SetRankBattleResult },
                { "GetRankBattleRanking", GetRankBattleRanking },
            };
        }

        /// <summary>
        /// The live user state. Lock on it while changing it from outside a request.
        /// </summary>
        public State State { get; private set; }

        /// <summary>
        /// The server's RSA public key, the XML that the client's key setting takes.
        /// </summary>
        public static string PublicKeyXml
        {
            get
            {
                if (publicKeyXml == null)
                {
                    publicKeyXml = File.ReadAllText(Path.Combine(BaseDir, "server_public_key.xml"));
                }
                return publicKeyXml;
            }
        }

        /// <summary>
        /// Listens on 127.0.0.1 (port 0 picks a free port) and returns the base URL, ending with "/".
        /// </summary>
        public string Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            HttpListener current = listener;
            thread = new Thread(() => Loop(current));
            thread.IsBackground = true;
            thread.Start();
            return url;
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            listener.Close();
            thread.Join(5000);
            listener = null;
            thread = null;
        }

        private void Loop(HttpListener current)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    Send(context, 500, "");
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            // The client asks for "//img/NAME", so leading slashes are dropped.
            string path = request.RawUrl;
            int query = path.IndexOf('?');
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            path = path.TrimStart('/');

            if (request.HttpMethod == "GET" && path.StartsWith("img/"))
            {
                SendImage(context);
                return;
            }
            if (request.HttpMethod != "POST" || (path != "secure" && path != "api"))
            {
                Send(context, 404, "");
                return;
            }

            Dictionary<string, string> form = ReadForm(request);
            int status = 200;
            string body;
            lock (State)
            {
                body = path == "secure" ? OpenSession(form, out status) : CallAction(request.QueryString["action"], form, out status);
                string json = ToStateJson();
                if (json != savedJson)
                {
                    File.WriteAllText(statePath, json);
                    savedJson = json;
                }
            }
            Send(context, status, body);
        }

        /// <summary>
        /// The key exchange: params holds RSA-OAEP(JSON {secure_key, secure_value, crypto_key}). A new
        /// session (number and secret) is answered, encrypted with the client's crypto_key.
        /// </summary>
        private string OpenSession(Dictionary<string, string> form, out int status)
        {
            status = 400;
            JsonData p;
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(privateKeyXml);
                    byte[] plain = rsa.Decrypt(Convert.FromBase64String(FormValue(form, "params")), true);
                    p = JsonMapper.ToObject(Encoding.UTF8.GetString(plain));
                }
            }
            catch (Exception)
            {
                return "";
            }
            string cryptoKey = Str(p, "crypto_key");
            if (cryptoKey.Length != 32)
            {
                return "";
            }

            int key = ++State.last_session_id;
            var session = new SessionRow();
            session.secret = NewKey();
            session.created = Now();
            State.sessions[key.ToString()] = session;

            var answer = new JsonData();
            answer["secure_key"] = key;
            answer["secure_value"] = session.secret;
            answer["crypto_key"] = cryptoKey;
            status = 200;
            return new AES(cryptoKey, AesIv).Encrypt(answer.ToJson());
        }

        /// <summary>
        /// One action: params is AES(JSON) with the session's secret, and so is the answer.
        /// </summary>
        private string CallAction(string action, Dictionary<string, string> form, out int status)
        {
            status = 403;
            SessionRow session;
            if (!State.sessions.TryGetValue(FormValue(form, "secure_key"), out session))
            {
                return "";
            }
            var aes = new AES(session.secret, AesIv);
            JsonData p;
            try
            {
                string text = FormValue(form, "params");
                p = JsonMapper.ToObject(text.Length == 0 ? "{}" : aes.Decrypt(text));
            }
            catch (Exception)
            {
                return "";
            }

            Requests.Add(action + " " + p.ToJson());
            object result = false;
            Func<JsonData, object> handler;
            if (action != null && actions.TryGetValue(action, out handler))
            {
                result = handler(p);
            }
            else
            {
                Console.WriteLine("Unknown action: " + action);
            }
            status = 200;
            return aes.Encrypt(ToJson(result));
        }

        private void SendImage(HttpListenerContext context)
        {
            DateTime since;
            string header = context.Request.Headers["If-Modified-Since"];
            if (header != null && DateTime.TryParse(header, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out since) && since >= imageDate.AddSeconds(-1))
            {
                context.Response.StatusCode = 304;
                context.Response.Close();
                return;
            }
            context.Response.ContentType = "image/png";
            context.Response.Headers["Last-Modified"] = imageDate.ToString("R");
            context.Response.ContentLength64 = BlankPng.Length;
            context.Response.OutputStream.Write(BlankPng, 0, BlankPng.Length);
            context.Response.Close();
        }

        private static void Send(HttpListenerContext context, int status, string body)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, string>();
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            return form;
        }

        private static string FormValue(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : "";
        }

        private string ToStateJson()
        {
            var writer = new JsonWriter();
            writer.PrettyPrint = true;
            JsonMapper.ToJson(State, writer);
            return writer.ToString();
        }

        private static string ToJson(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is bool)
            {
                // LitJson writes no bare scalar at the top.
                return (bool)value ? "true" : "false";
            }
            var data = value as JsonData;
            return data != null ? data.ToJson() : JsonMapper.ToJson(value);
        }

        // ---- small helpers shared by the actions ----

        /// <summary>
        /// A new random key of 32 hex characters (an AES-256 key, an access key).
        /// </summary>
        internal static string NewKey()
        {
            var bytes = new byte[16];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }

        internal static string Now()
        {
            return Format(DateTime.Now);
        }

        internal static string Format(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        internal static DateTime ParseTime(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        internal static JsonData Get(JsonData data, string key)
        {
            return data != null && data.IsObject && data.ContainsKey(key) ? data[key] : null;
        }

        /// <summary>
        /// An int value; some callers send ints as strings, so both are read. Missing gives 0.
        /// </summary>
        internal static int Int(JsonData data, string key)
        {
            return (int)Num(data, key);
        }

        internal static double Num(JsonData data, string key)
        {
            JsonData v = Get(data, key);
            if (v == null || v.IsDouble)
            {
                return v == null ? 0 : (double)v;
            }
            double n;
            double.TryParse(v.IsString ? (string)v : v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out n);
            return n;
        }

        internal static string Str(JsonData data, string key)
        {
            JsonData v = Get(data, key);
            if (v == null)
            {
                return "";
            }
            return v.IsString ? (string)v : v.ToString();
        }
    }
}
