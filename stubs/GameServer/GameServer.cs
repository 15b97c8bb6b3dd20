// Stand-in for the game's server on this machine: answers data.php (fields zip, device,
// userversion, dv, locale) with the game data JSON read from the file that ships with the game,
// gzipped when zip=1; the fields come as a POST form body or as GET query parameters.
// Usage: GameServer [URL-prefix] [data.json]
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    public sealed class DataServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataFile;
        /// <summary>The last request, as printed.</summary>
        public string LastRequest { get; private set; }

        public DataServer(string prefix, string dataFile)
        {
            this.dataFile = dataFile;
            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                var q = ctx.Request.QueryString;
                if (ctx.Request.HttpMethod == "POST")
                    q = System.Web.HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                LastRequest = ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " zip=" + q["zip"] + " device=" + q["device"] +
                              " userversion=" + q["userversion"] + " dv=" + q["dv"] + " locale=" + q["locale"];
                Console.WriteLine(LastRequest);
                byte[] body = Array.Empty<byte>();
                if (ctx.Request.Url.AbsolutePath.EndsWith("/data.php"))
                {
                    body = File.ReadAllBytes(dataFile);
                    if (q["zip"] == "1")
                    {
                        using var ms = new MemoryStream();
                        using (var gz = new GZipStream(ms, CompressionLevel.Optimal, true)) gz.Write(body, 0, body.Length);
                        body = ms.ToArray();
                    }
                }
                else ctx.Response.StatusCode = 404;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose() => listener.Close();

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "gameinfo.json");
            using var server = new DataServer(prefix, data);
            Console.WriteLine("Game server on " + prefix + " serving " + data);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
