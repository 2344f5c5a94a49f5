/*
 * Posts to an HttpListener on a loopback port with PostJosnAsync and checks the content type,
 * query string and body of each request, then checks HttpResult.IsOk and QueryParameters
 * formatting. Serve is started before the posts and awaited after them, so it is already waiting
 * for the three requests the client sends. It returns one record per request, in arrival order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelraTec.Net.Http;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    public class HttpTests
    {
        /// <summary>Answers each request with the status it is told and records what came in.</summary>
        static async Task<List<string>> Serve(HttpListener listener, int count, string status)
        {
            var seen = new List<string>();
            for (int i = 0; i < count; i++)
            {
                var ctx = await listener.GetContextAsync();
                // The charset comes from splitting the content type at '=', so 'application/json;
                // charset=utf-8' gives 'utf-8'; every request here must carry a charset parameter.
                using (var r = new StreamReader(ctx.Request.InputStream, Encoding.GetEncoding(ctx.Request.ContentType.Split('=')[1])))
                    seen.Add(ctx.Request.ContentType + "|" + ctx.Request.QueryString["a"] + ctx.Request.QueryString["b"] + "|" + r.ReadToEnd());
                var body = Encoding.UTF8.GetBytes("{\"status\":\"" + status + "\",\"msg\":\"m\"}");
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            return seen;
        }

        [Fact]
        public async Task PostsJsonToALocalListener()
        {
            // Binding port 0 lets the system choose a free port; the probe is stopped so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            try
            {
                var served = Serve(listener, 3, "SUCCESS");
                var query = new QueryParameters(new Dictionary<string, string> { { "a", "1" }, { "b", "x" } });
                var uri = new Uri($"http://127.0.0.1:{port}/post" + query);
                using (var client = new HttpClient())
                {
                    var res = await client.PostJosnAsync(uri, new { Name = "n", Count = 2 });
                    // Serve answers with status SUCCESS, which is what makes IsOk true here.
                    Assert.True(JsonConvert.DeserializeObject<HttpResult>(await res.Content.ReadAsStringAsync()).IsOk());
                    await client.PostJosnAsync(uri, new JObject { ["k"] = "v" });
                    // Passing Encoding.Unicode makes the request declare charset utf-16, as the
                    // third record shows.
                    await client.PostJosnAsync(uri, new JsonHttpContent("[1]", Encoding.Unicode));
                }
                var seen = await served;
                Assert.Equal("application/json; charset=utf-8|1x|{\"Name\":\"n\",\"Count\":2}", seen[0]);
                // The anonymous object and the JObject both end up as JSON bodies; the body is the
                // third '|' field.
                Assert.Equal("v", JObject.Parse(seen[1].Split('|')[2])["k"]);
                Assert.Equal("application/json; charset=utf-16|1x|[1]", seen[2]);
            }
            finally
            {
                listener.Close();
            }
            // These run after the listener is closed: IsOk is false for a 'failed' result and for
            // an unset one, and QueryParameters starts with '?', puts '&' before each pair and
            // percent-encodes keys and values.
            Assert.False(new HttpResult { Result = "failed" }.IsOk());
            Assert.False(new HttpResult().IsOk());
            Assert.Equal("?", new QueryParameters().ToString());
            Assert.Equal("?&a%26b=x%3Dy%20z", new QueryParameters { { "a&b", "x=y z" } }.ToString());
        }
    }
}
