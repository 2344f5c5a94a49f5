using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace QUAVADOR.DotNetUtils.Http
{
    /// <summary>
    /// Requests to the file service.
    /// </summary>
    public static class RequestClient
    {
        /// <summary>
        /// Posts the bytes of the stream and returns the answer (JSON with Result and ResultMsg).
        /// </summary>
        public static string UploadFile(string url, MemoryStream stream)
        {
            return Encoding.UTF8.GetString(RestClient.Send(url, "POST", "application/octet-stream", stream.ToArray()));
        }

        /// <summary>
        /// The bytes at the address; null when they can't be had.
        /// </summary>
        public static byte[] DownloadFile(string url)
        {
            try
            {
                return RestClient.Send(url, "GET", null, null);
            }
            catch (WebException)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the JSON and returns the answer.
        /// </summary>
        public static string Post(string url, JObject json)
        {
            return new RestClient(url, HttpVerb.POST, json.ToString()).PostRequest();
        }
    }
}
