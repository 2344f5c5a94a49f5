using System;
using System.IO;
using System.Net;
using System.Text;

namespace QUAVADOR.DotNetUtils.Http
{
    public enum HttpVerb
    {
        GET,
        POST
    }

    /// <summary>
    /// One JSON request to a service.
    /// </summary>
    public class RestClient
    {
        readonly string m_Url;
        readonly HttpVerb m_Method;
        readonly string m_Body;

        public RestClient(string url, HttpVerb method) : this(url, method, null)
        {
        }

        public RestClient(string url, HttpVerb method, string body)
        {
            m_Url = url;
            m_Method = method;
            m_Body = body;
        }

        /// <summary>
        /// Sends the request (the body only when there is one and the verb is not GET) and returns the
        /// body of the answer. A failure throws an error whose message names the address.
        /// </summary>
        public string PostRequest()
        {
            var body = m_Method != HttpVerb.GET && !string.IsNullOrEmpty(m_Body) ? Encoding.UTF8.GetBytes(m_Body) : null;
            return Encoding.UTF8.GetString(Send(m_Url, m_Method.ToString(), "application/json; charset=utf-8", body));
        }

        /// <summary>
        /// Sends the bytes (if any) and returns the bytes of the answer; a failure throws an error
        /// whose message names the address.
        /// </summary>
        internal static byte[] Send(string url, string method, string contentType, byte[] body)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                if (body != null)
                {
                    request.ContentType = contentType;
                    request.ContentLength = body.Length;
                    using (var stream = request.GetRequestStream())
                        stream.Write(body, 0, body.Length);
                }
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
            catch (Exception ex) when (ex is WebException || ex is UriFormatException || ex is NotSupportedException)
            {
                throw new WebException($"{ex.Message} ({method} {url})", ex);
            }
        }
    }
}
