// Stand-in for the report service and the app service that the two programs call. It listens on
// the loopback address and port given on its command line, keeps what it is sent in memory and
// answers as the programs expect. Nothing is kept after it stops.
using System.Net;
using System.Text;

namespace StubService
{
    public class Report
    {
        public string Body;
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    public partial class Service : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<Report> Reports = new List<Report>();
        public string BaseUrl { get; }
        /// <summary>
        /// The update file served at .../updateJson.txt, when one is given.
        /// </summary>
        public string UpdateFile { get; set; }

        public Service(string host, int port)
        {
            BaseUrl = $"http://{host}:{port}/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(Loop);
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception ex) { Answer(ctx, 500, ex.Message); }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string path = ctx.Request.Url.AbsolutePath;
            if (ctx.Request.HttpMethod == "POST" && path.EndsWith("/report/commonreport"))
            {
                var report = new Report { Body = body };
                foreach (string name in new[] { "X-Dalsara-Timestamp", "X-Dalsara-AppVersion", "X-Dalsara-Authorization" })
                    report.Headers[name] = ctx.Request.Headers[name];
                lock (Reports) Reports.Add(report);
                Console.WriteLine($"report {body} timestamp={report.Headers["X-Dalsara-Timestamp"]} appversion={report.Headers["X-Dalsara-AppVersion"]} authorization={report.Headers["X-Dalsara-Authorization"]}");
                Answer(ctx, 200, "OK");
                return;
            }
            if (path.EndsWith("/updateJson.txt"))
            {
                if (UpdateFile == null) Answer(ctx, 404, "not found");
                else Answer(ctx, 200, File.ReadAllText(UpdateFile));
                return;
            }
            string answer;
            lock (users)
                answer = ctx.Request.QueryString["sign"] != null
                    ? HandleForm(path, ctx.Request.Url.Query)
                    : HandleJson(path, body, ctx.Request.Headers["X-Dalsara-Authorization"]);
            if (answer == null) Answer(ctx, 404, "not found");
            else Answer(ctx, 200, answer);
        }

        static void Answer(HttpListenerContext ctx, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public void Dispose() => listener.Close();
    }

    public static class Program
    {
        // Service HOST PORT [UPDATE-FILE], e.g. Service 127.0.0.1 8080
        public static void Main(string[] args)
        {
            using var service = new Service(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : 8080);
            if (args.Length > 2) service.UpdateFile = args[2];
            Console.WriteLine("listening on " + service.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
