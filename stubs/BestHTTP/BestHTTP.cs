// Stand-in for the BestHTTP library: a GET with the fields as query parameters, or a POST with
// them as a form body, through System.Net.Http.HttpClient. The request runs when its State is
// first read after Send, so that the Timeout set after Send counts, and the frame loop never races
// the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public class HTTPResponse
    {
        public byte[] Data { get; internal set; }
    }

    public sealed class HTTPRequest
    {
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        HTTPRequestStates state = HTTPRequestStates.Initial;

        public HTTPRequest(Uri uri, HTTPMethods method) { this.uri = uri; this.method = method; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public HTTPResponse Response { get; private set; }

        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));

        public HTTPRequest Send() { state = HTTPRequestStates.Queued; return this; }

        /// <summary>
        /// Unlike BestHTTP, which processes a sent request in the background, this stub performs
        /// the whole round trip on the calling thread, blocking it, the first time State is read
        /// after Send. A request that is never sent stays Initial, and no callback is ever invoked.
        /// </summary>
        public HTTPRequestStates State
        {
            get
            {
                if (state == HTTPRequestStates.Queued) Run();
                return state;
            }
        }

        void Run()
        {
            state = HTTPRequestStates.Processing;
            string query = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")));
            var target = new UriBuilder(uri);
            if (query.Length > 0 && method == HTTPMethods.Get) target.Query = (target.Query.TrimStart('?') + (target.Query.Length > 1 ? "&" : "") + query);
            try
            {
                using var client = new HttpClient { Timeout = Timeout };
                var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), target.Uri);
                if (method == HTTPMethods.Post) message.Content = new FormUrlEncodedContent(fields);
                using var resp = client.Send(message);
                using var ms = new MemoryStream();
                resp.Content.ReadAsStream().CopyTo(ms);
                Response = new HTTPResponse { Data = ms.ToArray() };
                state = HTTPRequestStates.Finished;
            }
            catch (TaskCanceledException) { state = HTTPRequestStates.TimedOut; }
            catch (Exception) { state = HTTPRequestStates.Error; }
        }
    }
}

namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionMode { Decompress }

    /// <summary>Hands on to System.IO.Compression.GZipStream.</summary>
    public class GZipStream : Stream
    {
        readonly System.IO.Compression.GZipStream inner;
        public GZipStream(Stream stream, CompressionMode mode)
        {
            inner = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress);
        }
        public override bool CanRead => inner.CanRead;
        public override bool CanSeek => false;
        public override bool CanWrite => inner.CanWrite;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() => inner.Flush();
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
    }
}
