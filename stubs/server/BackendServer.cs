// Stands in for the data-platform backend (data platform, godhand, scan-building, image service,
// phone-code sign-in and the vendor library): one HttpListener on 127.0.0.1 that keeps what the
// client posts in memory and answers queries from it. This file holds the host, the routing and
// the seed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RALVANO.Server
{
    public partial class BackendServer
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly Dictionary<string, Func<Req, object>> m_Routes;
        readonly object m_Gate = new object();

        /// <summary>
        /// Listens on http://127.0.0.1:port/ once started; a seed file, when given, is loaded at once.
        /// </summary>
        public BackendServer(int port, string seedPath = null)
        {
            Port = port;
            m_Listener.Prefixes.Add(BaseUrl);
            m_Routes = ObjectRoutes().Concat(ScanBuildingRoutes()).Concat(ServiceRoutes()).Concat(VenderRoutes())
                .ToDictionary(t => t.Key, t => t.Value);
            m_Routes["stub/seed"] = r => { Seed(r.Body); return Ok(); };
            m_Routes["stub/code"] = r => CodeFor(r.Q("phone")) is string c ? Ok("phone", r.Q("phone"), "code", c) : Fail("no code sent to " + r.Q("phone"));
            if (!string.IsNullOrEmpty(seedPath)) Seed(File.ReadAllText(seedPath));
        }

        public int Port { get; }
        public string BaseUrl => $"http://127.0.0.1:{Port}/";

        /// <summary>A loopback port that is free now, for a test to start the server on.</summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Start()
        {
            m_Listener.Start();
            m_Listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            if (m_Listener.IsListening) m_Listener.Stop();
            m_Listener.Close();
        }

        /// <summary>Loads seed data (same JSON as the seed file); later seeds add to or replace earlier ones.</summary>
        public void Seed(string json) => Seed(JObject.Parse(json));

        public void Seed(JObject seed)
        {
            lock (m_Gate)
            {
                foreach (JObject p in Items(seed["projects"])) m_Projects[(string)p["id"]] = p;
                foreach (JObject o in Items(seed["objects"])) SeedObject(o);
                foreach (JObject p in Items(seed["persons"])) m_Persons[(string)p["phone"]] = p;
                foreach (JObject p in Items(seed["points"]))
                {
                    if (p["BuildId"] == null && m_Objects.TryGetValue((string)p["FloorId"] ?? "", out var f)) p["BuildId"] = f.Building;
                    m_Points.RemoveAll(x => (string)x["PointId"] == (string)p["PointId"]);
                    m_Points.Add(p);
                }
                foreach (JObject fm in Items(seed["fms"])) { m_Fms[(string)fm["FmId"]] = fm; Link((string)fm["FmId"], (string)fm["EquipmentId"]); }
                foreach (JObject q in Items(seed["qrcodes"])) m_QRCodes.Add(q);
                foreach (var d in Props(seed["dicts"])) m_Dicts[d.Name] = d.Value;
                foreach (var d in Props(seed["infocodes"])) m_InfoCodes[d.Name] = d.Value;
                SeedVenders(seed["venders"]);
            }
        }

        /// <summary>The sign-in code last sent to this phone and not yet used, or null.</summary>
        public string CodeFor(string phone)
        {
            lock (m_Gate) return phone != null && m_Codes.TryGetValue(phone, out var c) ? c : null;
        }

        void OnContext(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = m_Listener.EndGetContext(ar);
                m_Listener.BeginGetContext(OnContext, null);
            }
            catch (Exception) { return; } // stopped
            Serve(ctx);
        }

        void Serve(HttpListenerContext ctx)
        {
            var status = 200;
            byte[] body;
            var type = "application/json; charset=utf-8";
            try
            {
                var req = new Req(ctx.Request);
                object reply = null;
                lock (m_Gate)
                {
                    if (m_Routes.TryGetValue(req.Route, out var handler)) reply = Secret(req) ?? handler(req);
                }
                if (reply is byte[] bytes) { body = bytes; type = "application/octet-stream"; }
                else if (reply is JObject jo) body = Utf8(jo);
                else { status = 404; body = Utf8(Fail("not found: " + req.Path)); }
            }
            catch (Exception e)
            {
                body = Utf8(Fail(e.Message));
            }
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { } // client went away
        }

        /// <summary>Project calls carry the project password as the secret; a seeded password must match.</summary>
        JObject Secret(Req r)
        {
            var id = r.Q("projectId");
            var secret = r.Q("secret");
            if (id == null || secret == null || r.Route == "mng/project/query") return null;
            var pwd = m_Projects.TryGetValue(id, out var p) ? (string)p["password"] : null;
            return string.IsNullOrEmpty(pwd) || pwd == secret ? null : Fail("secret does not match project " + id);
        }

        static byte[] Utf8(JObject o) => Encoding.UTF8.GetBytes(o.ToString(Formatting.None));

        internal static JObject Ok(params object[] pairs)
        {
            var o = new JObject { ["Result"] = "success", ["ResultMsg"] = "" };
            for (var i = 0; i + 1 < pairs.Length; i += 2) o[(string)pairs[i]] = pairs[i + 1] == null ? JValue.CreateNull() : JToken.FromObject(pairs[i + 1]);
            return o;
        }

        internal static JObject Fail(string msg) => new JObject { ["Result"] = "failure", ["ResultMsg"] = msg };

        /// <summary>A list reply: Count always equals the length of the list.</summary>
        internal static JObject List(IEnumerable<JToken> items, string key = "Content")
        {
            var a = new JArray(items);
            var o = Ok();
            o["Count"] = a.Count;
            o[key] = a;
            return o;
        }

        static IEnumerable<JToken> Items(JToken t) => t is JArray a ? (IEnumerable<JToken>)a : t == null ? new JToken[0] : new[] { t };
        static IEnumerable<JProperty> Props(JToken t) => (t as JObject)?.Properties() ?? Enumerable.Empty<JProperty>();

        /// <summary>Null for a missing, null or empty value; a single value counts as a one-item list.</summary>
        static string S(JToken t) => t == null || t.Type == JTokenType.Null || (string)t == "" ? null : (string)t;
        static string[] Strs(JToken t) => t == null || t.Type == JTokenType.Null ? null : Items(t).Select(x => (string)x).ToArray();

        /// <summary>One request: the route is the path less the service prefix, e.g. "object/query_by_info".</summary>
        internal class Req
        {
            static readonly string[] ServicePrefixes = { "data-platform-3", "godhand", "ScanBuilding" };
            JObject m_Body;

            public Req(HttpListenerRequest r)
            {
                var raw = r.RawUrl;
                var q = raw.IndexOf('?');
                Path = Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q));
                if (q >= 0)
                    foreach (var kv in raw.Substring(q + 1).Split('&').Where(s => s.Length > 0))
                    {
                        var i = kv.IndexOf('=');
                        Query[Uri.UnescapeDataString(i < 0 ? kv : kv.Substring(0, i))] = i < 0 ? "" : Uri.UnescapeDataString(kv.Substring(i + 1));
                    }
                var parts = Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (parts.Count > 0 && ServicePrefixes.Contains(parts[0])) parts.RemoveAt(0);
                Route = string.Join("/", parts);
                // The key of file_get and the name of dict/query are part of the path.
                foreach (var head in new[] { "image-service/common/file_get", "dict/query" })
                    if (Route.StartsWith(head + "/")) { Tail = Path.Substring(Path.IndexOf(head + "/") + head.Length + 1); Route = head; }
                using (var m = new MemoryStream()) { r.InputStream.CopyTo(m); Bytes = m.ToArray(); }
            }

            public string Path { get; }
            public string Route { get; }
            public string Tail { get; }
            public byte[] Bytes { get; }
            public Dictionary<string, string> Query { get; } = new Dictionary<string, string>();
            public string Q(string key) => Query.TryGetValue(key, out var v) ? v : null;
            public JObject Body => m_Body ?? (m_Body = Bytes.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(Bytes)));
            /// <summary>Data-platform calls name the project in the query, scan-building calls in the body.</summary>
            public string Project => Q("projectId") ?? (string)Body["ProjId"];
        }
    }
}
