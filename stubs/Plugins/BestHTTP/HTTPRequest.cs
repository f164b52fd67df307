// Stand-in for BestHTTP: an HTTPRequest sends real HTTP through .NET's HttpClient and calls back on the frame loop
// with the response, or, when the request fails (connection refused, timeout), with a null response, its State an
// error state and its Exception set. A frame waits, up to a short limit, for the requests in flight (simulated time
// runs ahead of the real round trip, which a device's real frames would take), so a reply reaches the game first.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get }
    public enum HTTPRequestStates { Initial, Processing, Finished, Error, TimedOut }
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, byte[] data) { StatusCode = statusCode; DataAsText = Encoding.UTF8.GetString(data); }
        public int StatusCode { get; }
        public string DataAsText { get; }
    }

    public class HTTPRequest
    {
        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) }) { Timeout = TimeSpan.FromSeconds(60) };
        const int WaitLimitMs = 3000;   // the longest a frame waits for a reply, from the request's send
        static readonly List<(HTTPRequest request, Task<HTTPResponse> fetch, DateTime sent)> s_InFlight = new List<(HTTPRequest, Task<HTTPResponse>, DateTime)>();
        static HTTPRequest()
        {
            EngineLoop.ResetHooks += () => { lock (s_InFlight) s_InFlight.Clear(); };   // requests sent before a reset don't call back
            EngineLoop.OnUpdate += Deliver;
        }

        readonly Uri m_Uri;
        readonly HTTPMethods m_Method;
        readonly OnRequestFinishedDelegate m_Callback;
        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) { m_Uri = uri; m_Method = methodType; m_Callback = callback; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }

        public void SetHeader(string name, string value) { m_Headers.RemoveAll(h => h.Key == name); m_Headers.Add(new KeyValuePair<string, string>(name, value)); }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            var message = new HttpRequestMessage(new HttpMethod(m_Method.ToString().ToUpperInvariant()), m_Uri);
            foreach (var h in m_Headers)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                message.Content ??= new ByteArrayContent(new byte[0]);
                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            lock (s_InFlight) s_InFlight.Add((this, Task.Run(() => Fetch(message)), DateTime.UtcNow));
            return this;
        }

        // On the frame loop: waits for the replies in flight, up to the limit, then calls back for those that came.
        static void Deliver()
        {
            List<(HTTPRequest request, Task<HTTPResponse> fetch, DateTime sent)> done;
            lock (s_InFlight)
            {
                foreach (var r in s_InFlight)
                {
                    int left = WaitLimitMs - (int)(DateTime.UtcNow - r.sent).TotalMilliseconds;
                    if (left > 0) ((IAsyncResult)r.fetch).AsyncWaitHandle.WaitOne(left);
                }
                done = s_InFlight.FindAll(r => r.fetch.IsCompleted);
                foreach (var r in done) s_InFlight.Remove(r);
            }
            foreach (var r in done) r.request.Finish(r.fetch);
        }

        static async Task<HTTPResponse> Fetch(HttpRequestMessage message)
        {
            using (message)
            using (var response = await s_Client.SendAsync(message).ConfigureAwait(false))
                return new HTTPResponse((int)response.StatusCode, await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
        }

        void Finish(Task<HTTPResponse> task)
        {
            HTTPResponse response = null;
            if (task.IsCompletedSuccessfully) { response = task.Result; State = HTTPRequestStates.Finished; }
            else
            {
                Exception = task.Exception?.InnerException ?? new TaskCanceledException();
                State = Exception is TaskCanceledException || Exception.InnerException is TimeoutException ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
            }
            try { m_Callback?.Invoke(this, response); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
