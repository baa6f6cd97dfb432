// Stand-in for BestHTTP's HTTPRequest, HTTPMethods, HTTPRequestStates and OnRequestFinishedDelegate, on one shared
// System.Net.Http.HttpClient. Send() works in the background; the outcome and the callback arrive on the main thread
// in the next frame (StandIn.MainThread), as the library's HTTP manager delivers them. Requests to hosts other than the
// game server go to the game server (StandIn.Http.ServerUrl).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Authentication;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post, Put }

    public enum HTTPRequestStates { Initial, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) })
            { Timeout = TimeSpan.FromSeconds(60) };

        readonly Uri uri;
        readonly HTTPMethods method;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        bool aborted;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback = null)
        {
            this.uri = uri;
            method = methodType;
            Callback = callback;
        }

        public OnRequestFinishedDelegate Callback { get; set; }
        public object Tag { get; set; }
        public Credentials Credentials { get; set; }
        public byte[] RawData { get; set; }
        public Stream UploadStream { get; set; }
        public long UploadLength { get; set; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }

        public void AddHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

        public void Send()
        {
            State = HTTPRequestStates.Processing;
            var message = BuildMessage();
            var run = StandIn.MainThread.Run;
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                Exception error = null;
                try
                {
                    using var answer = await client.SendAsync(message, cancel.Token);
                    response = new HTTPResponse(answer, await answer.Content.ReadAsByteArrayAsync(cancel.Token));
                }
                catch (Exception e) { error = e; }
                finally { message.Dispose(); }
                StandIn.MainThread.Post(run, () => Finish(response, error));
            });
        }

        public void Abort()
        {
            if (State != HTTPRequestStates.Processing) return;
            aborted = true;
            cancel.Cancel();
        }

        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), StandIn.Http.Local(uri));
            if (UploadStream != null) message.Content = new StreamContent(UploadStream);
            else if (RawData != null) message.Content = new ByteArrayContent(RawData);
            // Content-Type and the other content headers belong to the body; without a body they are left out.
            foreach (var h in headers)
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            if (Credentials != null && Credentials.Type == AuthenticationTypes.Basic)
                message.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(Credentials.UserName + ":" + Credentials.Password)));
            return message;
        }

        void Finish(HTTPResponse response, Exception error)
        {
            if (aborted) { State = HTTPRequestStates.Aborted; response = null; }
            else if (error == null) State = HTTPRequestStates.Finished;
            else
            {
                Exception = error;
                State = error is OperationCanceledException ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
            }
            Callback?.Invoke(this, response);
        }
    }
}

namespace StandIn
{
    public static class Http
    {
        /// <summary>The game server ("http://host:port/"), set by the Player: a request to any other host goes to it, with
        /// its path and query, so that no request leaves this machine.</summary>
        public static string ServerUrl;

        public static Uri Local(Uri uri) =>
            ServerUrl == null || uri.Authority == new Uri(ServerUrl).Authority ? uri : new Uri(new Uri(ServerUrl), uri.PathAndQuery);
    }
}

// src/ names this namespace in a using directive and uses nothing from it; a namespace exists for another assembly only
// when a type is in it.
namespace BestHTTP.Examples { internal static class Placeholder { } }
