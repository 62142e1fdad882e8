// Stand-in for the game engine (Unity): WWW and WWWForm. A request is real HTTP, made when the WWW
// is created, so it is done when the script yields it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        internal byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }

    public sealed class WWW
    {
        public WWW(string url, WWWForm form) : this(url, form.data, new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }) { }

        // Without post data the request is a GET.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            responseHeaders = new Dictionary<string, string>();
            bytes = new byte[0];
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = postData == null ? "GET" : "POST";
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    if (header.Key == "Content-Type")
                    {
                        request.ContentType = header.Value;
                    }
                    else if (header.Key == "If-Modified-Since")
                    {
                        request.IfModifiedSince = DateTime.Parse(header.Value);
                    }
                    else
                    {
                        request.Headers[header.Key] = header.Value;
                    }
                }
                if (postData != null)
                {
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(postData, 0, postData.Length);
                    }
                }
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    response = e.Response as HttpWebResponse;
                    if (response == null)
                    {
                        throw;
                    }
                    error = (int)response.StatusCode + " " + response.StatusDescription;
                }
                using (response)
                {
                    foreach (var key in response.Headers.AllKeys)
                    {
                        responseHeaders[key.ToUpperInvariant()] = response.Headers[key];
                    }
                    var body = new MemoryStream();
                    response.GetResponseStream().CopyTo(body);
                    bytes = body.ToArray();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>
        /// The constructor blocks until the whole reply is read, so this is always true, while in
        /// Unity it stays false until the download ends.
        /// </summary>
        public bool isDone { get { return true; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D();
                texture.LoadImage(bytes);
                return texture;
            }
        }
    }
}

namespace UnityEngine.Networking
{
    // The scripts name this namespace but use nothing in it.
    internal static class NamespaceHolder
    {
    }
}
