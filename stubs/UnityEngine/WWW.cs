// Stand-in for the Unity engine: WWW (GET and form POST) over HttpClient, running on its own task so isDone turns true while callers wait.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };
        private volatile bool m_Done;
        private byte[] m_Bytes = new byte[0];
        private readonly System.Threading.CancellationTokenSource m_Cancel = new System.Threading.CancellationTokenSource();

        public WWW(string url) { Start(() => new HttpRequestMessage(HttpMethod.Get, url)); }
        public WWW(string url, byte[] postData)
        {
            Start(() =>
            {
                var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData ?? new byte[0]) };
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                return req;
            });
        }

        public bool isDone { get { return m_Done; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

        private void Start(Func<HttpRequestMessage> make)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpRequestMessage req = make())
                    using (HttpResponseMessage resp = await s_Client.SendAsync(req, m_Cancel.Token).ConfigureAwait(false))
                    {
                        // Both a failed status and a thrown request leave bytes empty. This stub
                        // keeps no error text, unlike Unity's WWW, which reports a failure through
                        // its error property.
                        if (resp.IsSuccessStatusCode) m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    }
                }
                catch (Exception)
                {
                    m_Bytes = new byte[0];
                }
                finally { m_Done = true; }
            });
        }

        public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }

        /// <summary>Form-url-encoding (spaces as '+').</summary>
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
