// Stand-in for the web services the suite calls over HTTP: core of the loopback server
// (listener, route table, request parsing). Routes live in the other partial files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace WebServices
{
    /// <summary>One request: method, unescaped path segments, lenient query, body.</summary>
    public class Call
    {
        public string Method;
        public string[] Segments;
        public NameValueCollection Query = new NameValueCollection();
        public NameValueCollection Form = new NameValueCollection();
        public string Body = string.Empty;

        /// <summary>Path text between the segment named key and the segment named next (or the end); null if key is absent.</summary>
        public string Between(string key, string next)
        {
            int start = Array.LastIndexOf(Segments, key);
            if (start < 0)
                return null;
            int end = next == null ? -1 : Array.IndexOf(Segments, next, start + 1);
            if (end < 0)
                end = Segments.Length;
            return string.Join("/", Segments, start + 1, end - start - 1);
        }

        /// <summary>A value from the query, then the form body.</summary>
        public string Param(string key)
        {
            return Query[key] ?? Form[key];
        }
    }

    public class Reply
    {
        public int Status = 200;
        public string ContentType = "text/xml; charset=utf-8";
        public byte[] Body;

        public static Reply Xml(XElement xml)
        {
            return new Reply { Body = Encoding.UTF8.GetBytes(xml.ToString(SaveOptions.DisableFormatting)) };
        }
    }

    public partial class Server
    {
        public const int DefaultPort = 8085;

        private readonly HttpListener listener = new HttpListener();
        private readonly List<KeyValuePair<string, KeyValuePair<Regex, Func<Call, Reply>>>> routes = new List<KeyValuePair<string, KeyValuePair<Regex, Func<Call, Reply>>>>();
        private readonly object sync = new object();

        public string BaseUrl { get; private set; }

        public Server(int port, string dataFile)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            LoadData(dataFile);
            AddJalveZoRoutes();
            AddUpdateRoutes(dataFile);
            AddLicenceRoutes();
            AddOcrBatchRoutes();
            AddLanratoSyncRoutes();
        }

        partial void AddOcrBatchRoutes();
        partial void AddUpdateRoutes(string dataFile);
        partial void AddLanratoSyncRoutes();

        /// <summary>Adds a route: method ("*" for any) and a regex matched against the whole path without the leading slash.</summary>
        public void Map(string method, string pathPattern, Func<Call, Reply> handler)
        {
            routes.Add(new KeyValuePair<string, KeyValuePair<Regex, Func<Call, Reply>>>(method,
                new KeyValuePair<Regex, Func<Call, Reply>>(new Regex("^" + pathPattern + "$", RegexOptions.IgnoreCase), handler)));
        }

        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Serve(context); });
            }
        }

        private void Serve(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                Call call = Parse(context.Request);
                string path = string.Join("/", call.Segments);
                reply = null;
                foreach (var route in routes)
                {
                    if ((route.Key == "*" || route.Key == call.Method) && route.Value.Key.IsMatch(path))
                    {
                        lock (sync)
                            reply = route.Value.Value(call);
                        break;
                    }
                }
                if (reply == null)
                    reply = new Reply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("No route: " + call.Method + " " + path) };
            }
            catch (Exception ex)
            {
                reply = new Reply { Status = 500, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(ex.ToString()) };
            }
            try
            {
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
            }
            catch
            {
            }
        }

        private static Call Parse(HttpListenerRequest request)
        {
            Call call = new Call { Method = request.HttpMethod };
            string raw = request.RawUrl;
            int q = raw.IndexOf('?');
            string path = q < 0 ? raw : raw.Substring(0, q);
            call.Segments = Array.ConvertAll(path.Trim('/').Split('/'), s => Uri.UnescapeDataString(s));
            if (q >= 0)
                Fill(call.Query, raw.Substring(q + 1));
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                call.Body = reader.ReadToEnd();
            if ((request.ContentType ?? string.Empty).StartsWith("application/x-www-form-urlencoded"))
                Fill(call.Form, call.Body);
            return call;
        }

        /// <summary>Pairs split on '&amp;' and on stray '?', as the clients write them.</summary>
        private static void Fill(NameValueCollection target, string text)
        {
            foreach (string pair in text.Split('&', '?'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                target[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
        }
    }
}
