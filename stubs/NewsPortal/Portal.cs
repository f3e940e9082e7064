// Small working replacement of the news portal www.news-portal.example, answering the two URLs
// the app requests from articles.json. The app's URLs reach it through a proxy setting.
// Usage: dotnet run --project stubs/NewsPortal -- PORT
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NewsPortal
{
    public static class Portal
    {
        public static readonly JArray Articles =
            JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "articles.json")));

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("News portal replacement on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens under http://+:PORT/, so proxied requests (absolute URLs) are answered too.</summary>
        public static void Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                    Answer(listener.GetContext());
            });
        }

        private static void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath, body = null;
            if (path == "/dalsi-novinky")
            {
                int page = int.Parse(context.Request.QueryString["page"]);
                int pageSize = int.Parse(context.Request.QueryString["pageSize"]);
                var rows = Articles.Skip((page - 1) * pageSize).Take(pageSize).Select(a => new JObject
                {
                    ["id_text"] = a["id"], ["nazev"] = a["title"], ["perex"] = a["perex"], ["url"] = a["url"]
                });
                // The app drops exactly the 10 characters before the array and the 1 after it.
                body = "{\"clanky\":" + new JArray(rows).ToString(Formatting.None) + "}";
            }
            else if (path.StartsWith("/clanek/"))
                body = Articles.FirstOrDefault(a => (string)a["id"] == path.Substring(8))?.ToString(Formatting.None);

            if (body == null)
                context.Response.StatusCode = 404;
            else
            {
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
            }
            context.Response.Close();
        }
    }
}
