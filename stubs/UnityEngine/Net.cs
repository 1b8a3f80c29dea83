// Stand-in for the game engine's WWW (UnityEngine.WWW): a real HTTP GET through .NET, finished before the
// constructor returns (3 s timeout), through the proxy named by http_proxy / HTTP_PROXY when set. As in the
// engine, isDone turns true on a later frame, never in the frame that made the request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            startFrame = Time.frameCount;
            responseHeaders = new Dictionary<string, string>();
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (string.IsNullOrEmpty(proxy)) { proxy = Environment.GetEnvironmentVariable("HTTP_PROXY"); }
            HttpClientHandler handler = new HttpClientHandler();
            handler.UseProxy = !string.IsNullOrEmpty(proxy);
            if (handler.UseProxy) { handler.Proxy = new WebProxy(proxy.Contains("://") ? proxy : "http://" + proxy); }
            try
            {
                using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(3) })
                using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                {
                    responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers.NonValidated.Concat(response.Content.Headers.NonValidated))
                    {
                        responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; }
                }
            }
            catch (Exception e)
            {
                error = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
            }
            finally { handler.Dispose(); }
        }

        public string url { get; }
        readonly int startFrame;
        public bool isDone { get { return Time.frameCount > startFrame; } }
        public string text { get; } = "";
        public string error { get; }

        /// <summary>Header names upper-cased, as the engine gives them.</summary>
        public Dictionary<string, string> responseHeaders { get; }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public void Dispose() { }
    }
}
