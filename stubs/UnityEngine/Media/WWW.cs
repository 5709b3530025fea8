// Stand-in for the Unity engine: WWW, a real HTTP request (GET, or POST with data) run on a background task.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {

    // A coroutine yielding it waits until the request is done; error then holds the failure, or null.
    public class WWW : CustomYieldInstruction, IDisposable {
        /// <summary>
        /// Each request starts a background task in its constructor and sends through one shared
        /// HttpClient. The volatile done flag is set last, in a finally block, so a coroutine
        /// polling keepWaiting sees the bytes, headers and error only after they are written.
        /// </summary>
        private static readonly HttpClient s_Http = new HttpClient();

        private readonly string m_Url;
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private volatile bool m_Done;
        private byte[] m_Bytes;
        private string m_Error;
        private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
            m_Url = url;
            Task.Run(() => Run(postData, headers));
        }

        public override bool keepWaiting { get { return !m_Done; } }

        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// Progress stays at 0 until the request completes and then jumps to 1, unlike Unity, which
        /// reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public string url { get { return m_Url; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get { return m_Done ? m_ResponseHeaders : new Dictionary<string, string>(); } }

        public void Dispose() {
            if (!m_Done) m_Cancel.Cancel();
        }

        private async Task Run(byte[] postData, Dictionary<string, string> headers) {
            try {
                using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url)) {
                    if (postData != null) {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    if (headers != null) {
                        foreach (var pair in headers) {
                            if (request.Headers.TryAddWithoutValidation(pair.Key, pair.Value)) continue;
                            if (request.Content != null) {
                                request.Content.Headers.Remove(pair.Key);
                                request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                            }
                        }
                    }
                    using (var response = await s_Http.SendAsync(request, m_Cancel.Token).ConfigureAwait(false)) {
                        m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        foreach (var h in response.Headers) received[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in response.Content.Headers) received[h.Key] = string.Join(", ", h.Value);
                        m_ResponseHeaders = received;
                        if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            } catch (Exception e) {
                m_Error = e is OperationCanceledException ? "Request aborted" : e.Message;
            } finally {
                m_Done = true;
            }
        }
    }
}
