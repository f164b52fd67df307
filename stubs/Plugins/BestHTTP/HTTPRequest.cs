// Stand-in for BestHTTP: an HTTPRequest sends real HTTP through .NET's HttpClient and calls back on the frame loop
// with the response, or, when the request fails (connection refused, timeout), with a null response, its State an
// error state and its Exception set.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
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
        static int s_Generation;   // requests sent before an engine reset don't call back
        static HTTPRequest() { EngineLoop.ResetHooks += () => Interlocked.Increment(ref s_Generation); }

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
            int generation = s_Generation;
            State = HTTPRequestStates.Processing;
            var message = new HttpRequestMessage(new HttpMethod(m_Method.ToString().ToUpperInvariant()), m_Uri);
            foreach (var h in m_Headers)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                message.Content ??= new ByteArrayContent(new byte[0]);
                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            Task.Run(() => Fetch(message)).ContinueWith(t => { if (generation == s_Generation) Finish(t); },
                CancellationToken.None, TaskContinuationOptions.None, EngineLoop.Scheduler);
            return this;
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
