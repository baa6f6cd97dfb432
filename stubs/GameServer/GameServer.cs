// Stand-in for the game's server: an HttpListener on 127.0.0.1 that answers every request from the files of a data
// folder and prints each request on standard output. It keeps no state and makes up no answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class GameServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dir;

        GameServer(string dataDir, int port)
        {
            dir = Path.GetFullPath(dataDir);
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Starts serving dataDir on a free 127.0.0.1 port.</summary>
        public static GameServer Start(string dataDir)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new GameServer(dataDir, port);
        }

        /// <summary>The server's address, "http://127.0.0.1:PORT/".</summary>
        public string Url { get; }

        /// <summary>The lines printed so far, one per request. Lock on the list to read it while requests arrive.</summary>
        public List<string> Requests { get; } = new List<string>();

        public void Stop()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        public void Dispose() => Stop();

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            string file = Page(Find(request.HttpMethod, path), request.QueryString["pageNumber"]);
            // A file named NAME.NNN.json is answered with the status NNN (e.g. TransactionConfirm.403.json).
            int status = file == null ? 404 : file.EndsWith(".json") && int.TryParse(Path.GetExtension(file[..^5]).TrimStart('.'), out var code) && code >= 100 ? code : 200;

            var bodyBytes = new MemoryStream();
            request.InputStream.CopyTo(bodyBytes);
            string type = request.ContentType ?? "";
            string body = type.StartsWith("image/") ? $"[{bodyBytes.Length} bytes {type}]"
                : Encoding.UTF8.GetString(bodyBytes.ToArray()).Replace("\r", "").Replace("\n", " ");
            string line = $"{request.HttpMethod} {path} {request.Url.Query} Authorization={request.Headers["Authorization"]}"
                + $" Version={request.Headers["Version"]} X-Api-Version={request.Headers["X-Api-Version"]} Body={body}"
                + $" => {status}";
            lock (Requests) Requests.Add(line);
            Console.Out.WriteLine(line);

            response.StatusCode = status;
            if (file != null)
            {
                byte[] bytes = File.ReadAllBytes(file);
                response.ContentType = Path.GetExtension(file).ToLowerInvariant() switch
                {
                    ".json" => "application/json",
                    ".png" => "image/png",
                    ".jpg" or ".jpeg" => "image/jpeg",
                    _ => "application/octet-stream",
                };
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            response.Close();
        }

        // Page N of a list (query pageNumber=N) is the file of the highest page K <= N that the data holds: NAME.pageK.json (or
        // NAME.pageK.NNN.json, answered with the status NNN) beside NAME.json, the file found for the path, which is page 0.
        static string Page(string file, string pageNumber)
        {
            if (file == null || !int.TryParse(pageNumber, out int page)) return file;
            for (; page > 0; page--)
            {
                string paged = Json(file[..^5] + ".page" + page);
                if (paged != null) return paged;
            }
            return file;
        }

        // CANDIDATE.json, else CANDIDATE.NNN.json (answered with the status NNN), else null.
        static string Json(string candidate)
        {
            if (File.Exists(candidate + ".json")) return candidate + ".json";
            string parent = Path.GetDirectoryName(candidate), coded = null;
            if (Directory.Exists(parent)) foreach (string f in Directory.GetFiles(parent, Path.GetFileName(candidate) + ".???.json")) coded = f;
            return coded;
        }

        // A file as named (images and other files with their extension), for a path ending in / its METHOD/a/b/index.json or
        // a/b/index.json, else the nearest METHOD/a/b/c.json or a/b/c.json, going one level up at a time.
        string Find(string method, string path)
        {
            string relative = path.Trim('/');
            if (relative.Length == 0) return null;
            if (path.EndsWith('/'))
                foreach (string index in new[] { Path.Combine(dir, method, relative, "index.json"), Path.Combine(dir, relative, "index.json") })
                    if (File.Exists(index)) return index;
            string asIs = Path.Combine(dir, relative);
            if (File.Exists(asIs)) return asIs;
            for (; relative.Length > 0; relative = relative.Contains('/') ? relative.Substring(0, relative.LastIndexOf('/')) : "")
                foreach (string candidate in new[] { Path.Combine(dir, method, relative), Path.Combine(dir, relative) })
                {
                    string found = Json(candidate);
                    if (found != null) return found;
                }
            return null;
        }
    }
}
