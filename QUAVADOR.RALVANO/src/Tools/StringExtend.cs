/*
 * Parses colon-separated composite ids and JSON service responses. Ids have the form
 * "floor:number". For example, "F1:1234" gives floor id "F1" and BIM id 1234, and any id without
 * exactly two parts counts as having no model id. IsSuccessRequest reads "Result" and "ResultMsg",
 * while IsSuccessRequest2 reads lowercase "result" and "message". IsRequestHasItem runs
 * IsSuccessRequest first and then checks Count or the Content array.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.Tools
{
    public static class StringExtend
    {
        /// <summary>
        /// 获取08格式BIMID OR -1
        /// </summary>
        /// <param name="cbimId"></param>
        /// <returns></returns>
        public static int GetBIMID(this string cbimId)
        {
            // Returns -1 when there is no colon, or when splitting or conversion throws.
            int result = -1;
            try
            {
                var strArry = cbimId.Split(':');
                // Always the second part, even with extra colons: "a:5:x" gives 5.
                if (strArry.Length > 1) result = strArry[1].ToInt();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return result;
        }

        /// <summary>
        /// 是否只保留唯一编码无模型BIMID
        /// </summary>
        /// <param name="cbimId"></param>
        /// <returns></returns>
        public static bool IsOnlyDutyNoModelBIMID(this string cbimId)
        {
            // A null id is treated as having no model id.
            if (cbimId == null) return true;
            var strArry = cbimId.Split(':');
            // "ABC" gives true, "F1:12" gives false, and "a:b:c" gives true.
            return strArry.Length != 2;
        }

        /// <summary>
        /// 获取楼层id
        /// </summary>
        /// <returns></returns>
        public static string GetFloorId(this string cbimId)
        {
            // Null is returned as null, and an id without a colon gives "".
            if (cbimId == null) return cbimId;
            string result = "";
            var strArry = cbimId.Split(':');
            if (strArry.Length > 1) result = strArry[0];
            return result;
        }
        /// <summary>
        ///  获取附件集合
        /// </summary>
        /// <param name="json"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static ObservableCollection<MServiceAttachment> GetAttachmentsItems(this string json,string key)
        {
            var items = new ObservableCollection<MServiceAttachment>();
            // JObject.Parse throws on invalid JSON, and this method does not catch it.
            var res = JObject.Parse(json);
            if (res.IsContainKeyEx(key))
            {
                // Each array entry becomes an attachment built from its "key", "name" and "type"
                // fields.
                foreach (JObject pics in res[key])
                {
                    items.Add(new MServiceAttachment(pics.GetValueEx("key"), pics.GetValueEx("name"), pics.GetValueEx("type").ConvertToServiceImageType()));
                }
            }
            return items;
        }
        public static ServiceImageType ConvertToServiceImageType(this string value)
        {
            ServiceImageType type;
            // The TryParse result is ignored, so an unrecognised or null value yields the enum's
            // default value.
            Enum.TryParse(value, out type);
            return type;
        }


        /// <summary>
        /// 请求是否成功
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static bool IsSuccessRequest(this string request,ref string msg)
        {
            bool result = false;
            // A null or empty response is a failure, and msg is left unchanged.
            if (request.IsNullOrEmpty()) return result;

            try
            {
                var res = JObject.Parse(request);
                // The comparison with "success" is exact and case-sensitive. A missing key or
                // unparsable text lands in the catch, which sets msg to the exception's stack
                // trace.
                result = res["Result"].ToString() == "success";
                    msg= res["ResultMsg"].ToString();
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.StackTrace;

            }
            return result;
        }

        public static bool IsSuccessRequest(this string request)
        {
            bool result = false;
            if (request.IsNullOrEmpty()) return result;

            try
            {
                var res = JObject.Parse(request);
                // Same check as above, but no message is returned.
                result = res["Result"].ToString() == "success";
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 请求是否成功(老API调用)
        /// </summary>
        /// <param name="request"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool IsSuccessRequest2(this string request, ref string msg)
        {
            bool result = false;
            if (request.IsNullOrEmpty()) return result;

            try
            {
                var res = JObject.Parse(request);
                // Lowercase key names, as used by the older API.
                result = res["result"].ToString() == "success";
                msg = res["message"].ToString();
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 判断请求数据能反序列化 且有项
        /// </summary>
        /// <returns></returns>
        public static bool IsRequestHasItem(this string request)
        {
            bool result = false;
            if (request.IsSuccessRequest())
            {
                try
                {
                    var jsonObj = JObject.Parse(request);

                    // Count takes precedence when present, and any nonzero value means items
                    // exist; for example, {"Result":"success","Count":0} gives false.
                    if (jsonObj.IsContainKeyEx("Count"))
                    {
                        result = jsonObj.GetValueEx("Count").ToInt() != 0;
                    }
                    else
                    {
                        if (jsonObj.IsContainKeyEx("Content"))
                            result = ((JArray)jsonObj["Content"]).Count != 0;
                    }

                }
                catch (Exception)
                {
                    result = false;
                }

            }
            return result;
        }
    }
}
