using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FirmHttpDao
{
    /// <summary>
    /// JSON over HTTP to the vendor routes. A collection route answers
    /// GET {route}/query?Field=value&amp;... with the records whose fields equal every value given
    /// (names match in any case; secret is no field but the project's password), and
    /// POST {route}/save with the stored record. Every reply is
    /// {"Result","ResultMsg","Count","Content"}; a Result other than "success" throws with
    /// ResultMsg, and a failed request throws with the URL in its message.
    /// </summary>
    public class HttpDao
    {
        private readonly string m_Host;

        public HttpDao(HttpSetting setting)
        {
            m_Host = setting.Host;
        }

        /// <summary>
        /// filters are pairs of field name and value; a null value is sent as "".
        /// </summary>
        public List<T> Query<T>(string route, params string[] filters)
        {
            var query = string.Join("&", Enumerable.Range(0, filters.Length / 2).Select(i =>
                Uri.EscapeDataString(filters[2 * i]) + "=" + Uri.EscapeDataString(filters[2 * i + 1] ?? string.Empty)));
            var url = $"{m_Host}{route}/query" + (query.Length > 0 ? "?" + query : string.Empty);
            return Send(url, null)?.ToObject<List<T>>() ?? new List<T>();
        }

        public T Save<T>(string route, T record)
        {
            var content = Post($"{route}/save", record);
            return content == null ? default(T) : content.ToObject<T>();
        }

        public JToken Post(string path, object body)
        {
            return Send(m_Host + path, JsonConvert.SerializeObject(body));
        }

        private static JToken Send(string url, string body)
        {
            string text;
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    if (body == null)
                    {
                        text = client.DownloadString(url);
                    }
                    else
                    {
                        client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                        text = client.UploadString(url, body);
                    }
                }
            }
            catch (WebException ex)
            {
                throw new WebException($"{url}: {ex.Message}", ex);
            }

            var reply = JObject.Parse(text);
            if ((string)reply["Result"] != "success")
                throw new InvalidOperationException($"{url}: {(string)reply["ResultMsg"]}");
            var content = reply["Content"];
            return content == null || content.Type == JTokenType.Null ? null : content;
        }
    }
}
