// Stand-in for BestHTTP (the HTTP client library), not available here: real HTTP through one shared
// System.Net.Http.HttpClient; a sent request is an IEnumerator that a coroutine can yield on until its response is
// handed over on UnityEngine.Engine.FrameUpdate (Response stays null when the connection failed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Only Get and Post exist in this stub; BestHTTP also has Head, Put, Delete and Patch.
    /// </summary>
    public enum HTTPMethods { Get, Post }

    /// <summary>
    /// A timeout or failed connection ends in Error here, while BestHTTP also has Queued, Aborted,
    /// ConnectionTimedOut and TimedOut.
    /// </summary>
    public enum HTTPRequestStates { Initial, Processing, Finished, Error }

    public class HTTPRequest : IEnumerator
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private static readonly List<HTTPRequest> Pending = new List<HTTPRequest>();

        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Task<HTTPResponse> _task;

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public byte[] RawData { get; set; }
        public HTTPResponse Response { get; private set; }
        public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;
        public bool IsDone => State == HTTPRequestStates.Finished || State == HTTPRequestStates.Error;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType)
        {
            Uri = uri;
            MethodType = methodType;
        }

        public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));

        /// <summary>Sets a header; a second call with the same name replaces the value.</summary>
        public void AddHeader(string name, string value) => _headers[name] = value;

        public HTTPRequest Send()
        {
            Response = null;
            State = HTTPRequestStates.Processing;
            _task = SendAsync(BuildMessage());
            lock (Pending) Pending.Add(this);
            Engine.FrameUpdate -= DeliverFinished;
            Engine.FrameUpdate += DeliverFinished;
            return this;
        }

        private HttpRequestMessage BuildMessage()
        {
            var msg = new HttpRequestMessage(MethodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
            HttpContent content = null;
            if (RawData != null) content = new ByteArrayContent(RawData);
            else if (_fields.Count > 0) content = new FormUrlEncodedContent(_fields);
            foreach (var h in _headers)
            {
                if (h.Key.Equals("content-type", StringComparison.OrdinalIgnoreCase))
                {
                    if (content != null && MediaTypeHeaderValue.TryParse(h.Value, out var ct)) content.Headers.ContentType = ct;
                }
                else if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value))
                {
                    content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            msg.Content = content;
            return msg;
        }

        private async Task<HTTPResponse> SendAsync(HttpRequestMessage msg)
        {
            using (msg)
            using (var resp = await Client.SendAsync(msg).ConfigureAwait(false))
            {
                byte[] data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                return new HTTPResponse((int)resp.StatusCode, data);
            }
        }

        /// <summary>Runs once per frame: hands finished responses over on the game's thread.</summary>
        private static void DeliverFinished()
        {
            HTTPRequest[] pending;
            lock (Pending) pending = Pending.ToArray();
            foreach (var req in pending)
            {
                if (!req._task.IsCompleted) continue;
                lock (Pending) Pending.Remove(req);
                if (req._task.IsCompletedSuccessfully)
                {
                    req.Response = req._task.Result;
                    req.State = HTTPRequestStates.Finished;
                }
                else
                {
                    var e = req._task.Exception?.GetBaseException();
                    Debug.LogWarning("BestHTTP stand-in: " + req.MethodType + " " + req.Uri + " failed: " +
                                     (e != null ? e.Message : "cancelled"));
                    req.State = HTTPRequestStates.Error;
                }
            }
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data ?? Array.Empty<byte>();
        }

        public int StatusCode { get; }
        public byte[] Data { get; }
        public string DataAsText => System.Text.Encoding.UTF8.GetString(Data);

        /// <summary>Images are not decoded here: a blank texture.</summary>
        public Texture2D DataAsTexture2D => new Texture2D(1, 1);
    }
}

namespace BestHTTP.Extensions
{
    public static class StringExtensions
    {
        public static int ToInt32(this string str, int defaultValue = 0) =>
            int.TryParse(str, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int v)
                ? v : defaultValue;
    }
}
