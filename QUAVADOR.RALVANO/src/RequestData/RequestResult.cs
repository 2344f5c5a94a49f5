/*
 * Decides whether a service response succeeded. RequestResult reads the status and message under
 * either a lower- or upper-case first letter. IsSuccess is true only for the exact status string
 * "success". RequestResultUtil parses a response string, builds a RequestResult from it and
 * invokes the success or fail callback to match.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.RequestData
{
    #region util类  处理result 是否成功
    public class RequestResultUtil
    {
        public static bool HandlerResult(string responseResult, Action<JObject> success, Action<JObject> fail)
        {
            // Parsing throws if responseResult is not a JSON object. Null callbacks are skipped,
            // and the return value still reports the outcome.
            JObject resultJObj = JObject.Parse(responseResult);
            RequestResult result = RequestResult.CreatePostResult(resultJObj);
            if (result.IsSuccess)
            {
                success?.Invoke(resultJObj);
                return true;
            }
            else
            {
                fail?.Invoke(resultJObj);
                return false;
            }
        }

        public static bool HandlerResult(string responseResult, Action<JObject> success)
        {
            return HandlerResult(responseResult, success, null);
        }

        public static bool HandlerResult(string responseResult)
        {
            return HandlerResult(responseResult, null, null);
        }
    }
    /// <summary>
    /// 解析result和result msg
    /// </summary>
    public class RequestResult
    {
        static readonly Dictionary<string, List<string>> m_KeysCollection;

        static RequestResult()
        {
            m_KeysCollection = new Dictionary<string, List<string>>();
            // Each logical field lists the key spellings to try, so a body with "Result":
            // "success" sets Result just as "result" would.
            m_KeysCollection.Add("result", new List<string>() { "result", "Result" });
            m_KeysCollection.Add("resultMsg", new List<string>() { "resultMsg", "ResultMsg" });
        }

        public RequestResult()
        {
            
        }

        public RequestResult(JObject jObject)
        {
            foreach (var item in m_KeysCollection)
            {
                foreach (var item2 in item.Value)
                {
                    JToken value = null;
                    // The continue does not leave the inner loop. If both spellings are present,
                    // both are read, and the later one in the list ("Result", "ResultMsg") is the
                    // value kept.
                    if (jObject.TryGetValue(item2, out value))
                    {
                        SetValue(item.Key, value.ToString());
                        continue;
                    }
                }
            }
        }

        [JsonProperty("result")]
        public string Result { get; set; }

        [JsonProperty("resultMsg")]
        public string ResultMessage { get; set; }

        public bool IsSuccess { get { return Result == "success"; } }

        private void SetValue(string propertyName, object value)
        {
            // The comparison ignores case. Any other field name is treated as the message.
            if (propertyName.ToUpper() == "Result".ToUpper())
            {
                Result = value.ToString();
            }
            else
            {
                ResultMessage = value.ToString();
            }
        }

        public static RequestResult CreatePostResult(string str)
        {
            // Json.NET deserialization maps fields by the JsonProperty attributes, not by the
            // spelling list used by the JObject constructor.
            RequestResult result = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestResult>(str);
            return result;
        }

        public static RequestResult CreatePostResult(JObject jObject)
        {
            RequestResult result = new RequestResult(jObject);
            return result;
        }
    }
    #endregion
}
