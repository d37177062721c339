// Stand-in for UnityEngine.WWW and UnityEngine.WWWForm (Unity's web requests); not the real engine.
// A form is POSTed over HTTP as a background Task; isDone, error and text are set when it ends.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }
    }

    public class WWW
    {
        // Reads http_proxy (or HTTP_PROXY) on every request, so a proxy set after the first request
        // (e.g. a new game-log server on another port) is still honoured.
        class EnvironmentProxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }

            static string ProxyText()
            {
                string p = Environment.GetEnvironmentVariable("http_proxy");
                if (string.IsNullOrEmpty(p)) p = Environment.GetEnvironmentVariable("HTTP_PROXY");
                return p;
            }

            public Uri GetProxy(Uri destination)
            {
                string p = ProxyText();
                if (string.IsNullOrEmpty(p)) return null;
                return new Uri(p.Contains("://") ? p : "http://" + p);
            }

            public bool IsBypassed(Uri host) => string.IsNullOrEmpty(ProxyText());
        }

        static readonly HttpClient client = new HttpClient(
            new HttpClientHandler { UseProxy = true, Proxy = new EnvironmentProxy() })
        {
            Timeout = TimeSpan.FromSeconds(5)
        };

        static int inFlight;
        /// <summary>How many requests have not ended yet (the host waits for them).</summary>
        public static int InFlight => inFlight;

        volatile bool done;
        string errorText;
        string body = "";

        public string url { get; }
        public bool isDone => done;
        /// <summary>Null while running and on success; a message on failure (including non-2xx).</summary>
        public string error => done ? errorText : null;
        public string text => done ? body : "";

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            var content = new FormUrlEncodedContent(form != null ? form.fields : new List<KeyValuePair<string, string>>());
            System.Threading.Interlocked.Increment(ref inFlight);
            Task.Run(() => Send(content));
        }

        async Task Send(HttpContent content)
        {
            try
            {
                using (HttpResponseMessage response = await client.PostAsync(url, content))
                {
                    body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                errorText = ex is TaskCanceledException ? "Request timed out" : ex.Message;
            }
            done = true;
            System.Threading.Interlocked.Decrement(ref inFlight);
        }
    }
}
