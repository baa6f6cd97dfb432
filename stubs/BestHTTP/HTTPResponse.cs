// Stand-in for BestHTTP's HTTPResponse: the status, headers and whole body of an answer that System.Net.Http received.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        readonly Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        internal HTTPResponse(HttpResponseMessage answer, byte[] data)
        {
            StatusCode = (int)answer.StatusCode;
            Message = answer.ReasonPhrase;
            Data = data;
            foreach (var h in answer.Headers.Concat(answer.Content.Headers))
            {
                if (!headers.TryGetValue(h.Key, out var values)) headers[h.Key] = values = new List<string>();
                values.AddRange(h.Value);
            }
        }

        public int StatusCode { get; }
        public string Message { get; }
        public byte[] Data { get; }
        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);
        public bool IsSuccess => (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304;
        /// <summary>
        /// Always false in this stub, which has no cache; BestHTTP's own response reports true when
        /// the answer was served from its local cache.
        /// </summary>
        public bool IsFromCache => false;

        public bool HasHeader(string name) => headers.ContainsKey(name);

        public bool HasHeaderWithValue(string name, string value) =>
            headers.TryGetValue(name, out var values) && values.Exists(v => string.Equals(v, value, StringComparison.OrdinalIgnoreCase));
    }
}
