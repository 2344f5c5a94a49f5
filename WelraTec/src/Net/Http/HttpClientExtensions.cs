using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelraTec.Net.Http
{
    /// <summary>
    /// HttpClient扩展方法
    /// </summary>
    public static class HttpClientExtensions
    {
        #region 使用Json数据来post数据
        /// <summary>
        /// 使用Json数据来post数据
        /// </summary>
        /// <param name="httpClient"></param>
        /// <param name="requeUri"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static Task<HttpResponseMessage> PostJosnAsync(this HttpClient httpClient, Uri requeUri, JsonHttpContent content)
        {
            return httpClient.PostAsync(requeUri, content);
        }

        /// <summary>
        /// 使用Json数据来post数据
        /// </summary>
        /// <param name="httpClient"></param>
        /// <param name="requeUri"></param>
        /// <param name="jobject"></param>
        /// <returns></returns>
        public static Task<HttpResponseMessage> PostJosnAsync(this HttpClient httpClient, Uri requeUri, JObject jobject)
        {
            // JObject.ToString() writes indented JSON; only whitespace differs from compact
            // output.
            return httpClient.PostAsync(requeUri, new JsonHttpContent(jobject.ToString()));
        }

        /// <summary>
        /// 使用Json数据来post数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="httpClient"></param>
        /// <param name="requeUri"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Task<HttpResponseMessage> PostJosnAsync<T>(this HttpClient httpClient, Uri requeUri, T obj)
        {
            // Serialization uses the JsonConvert default settings.
            return httpClient.PostAsync(requeUri, new JsonHttpContent(JsonConvert.SerializeObject(obj)));
        }

        #endregion

    }

    /// <summary>
    /// http请求返回结果
    /// {"status":"success","msg":"操作成功"}
    /// {"status":"failed","msg":"操作失败"}
    /// </summary>
    public class HttpResult
    {
        /// <summary>
        /// 请求结果
        /// </summary>
        [JsonProperty("status")]
        public string Result { get; set; }

        /// <summary>
        /// 请求结果描述
        /// </summary>
        [JsonProperty("msg")]
        public string ResultMsg { get; set; }

        /// <summary>
        /// 请求结果是否成功返回
        /// </summary>
        /// <returns></returns>
        public bool IsOk()
        {
            if (Result == null) return false;
            // ToLower uses the current culture, so the match can differ under some cultures.
            return Result.ToLower() == "success";
        }
    }
}
