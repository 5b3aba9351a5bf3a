// Stand-in for the Unity engine: WWW and WWWForm doing real HTTP through HttpClient in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields) sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW
    {
        static HttpClient client;
        internal static int inFlight;
        /// <summary>
        /// A request that takes longer than 30 seconds ends with the exception's message as its
        /// error, while Unity's WWW has no time limit.
        /// </summary>
        static HttpClient Client { get { return client ?? (client = new HttpClient(new HttpClientHandler()) { Timeout = TimeSpan.FromSeconds(30) }); } }
        volatile bool done;
        byte[] _bytes = new byte[0];
        string _error;
        public string url { get; private set; }

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form.data) { }
        // GET, or a form POST when given data; runs in the background while frames go on.
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Interlocked.Increment(ref inFlight);
            Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    using (var resp = await Client.SendAsync(req))
                    {
                        _bytes = await resp.Content.ReadAsByteArrayAsync();
                        if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e) { _error = e.GetBaseException().Message; }
                finally { done = true; Interlocked.Decrement(ref inFlight); }
            });
        }
        public bool isDone { get { return done; } }
        public string error { get { return done ? _error : null; } }
        public string text { get { return done ? Encoding.UTF8.GetString(_bytes) : ""; } }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }
}
