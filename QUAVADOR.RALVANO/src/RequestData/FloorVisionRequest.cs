/*
 * Wraps the three floor-version calls on the GoodHand service: update, get and delete. Each builds
 * a small JSON body keyed by floorId, sends it with a RestClient POST and returns the raw response
 * string unparsed. Checking whether the call succeeded is left to the caller.
 */
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;
using Newtonsoft.Json.Linq;

namespace QUAVADOR.RALVANO.RequestData
{
    public class FloorVisionRequest
    {
        /// <summary>
        /// 更新楼层版本
        /// </summary>
        public static string Update(string floorid, string vision, string md5)
        {
            // The body carries floorId, version and md5; the vision parameter is sent under the
            // key "version".
            string RestUrl = RALVANOConst.GoodHandLocalHost + @"version/update";

            JObject jo = new JObject();
            jo.Add("floorId", floorid);
            jo.Add("version", vision);
            jo.Add("md5", md5);

            string jsonStr = jo.ToString();
            RestClient rest = new RestClient(RestUrl, HttpVerb.POST, (jsonStr));
            string responseResult = rest.PostRequest();

            return responseResult;
        }

        /// <summary>
        /// 查询楼层版本。
        /// </summary>
        public static string Query(string floorId)
        {
            // Only the floor id is sent, and the stored version comes back in the raw response.
            string RestUrl = RALVANOConst.GoodHandLocalHost + @"version/get";

            JObject jo = new JObject();
            jo.Add("floorId", floorId);

            string jsonStr = jo.ToString();
            RestClient rest = new RestClient(RestUrl, HttpVerb.POST, (jsonStr));
            string responseResult = rest.PostRequest();

            return responseResult;
        }

        /// <summary>
        /// 删除楼层版本
        /// </summary>
        /// <param name="floorId"></param>
        /// <returns></returns>
        public static string Delete(string floorId)
        {
            // The body is the same floorId-only shape as Query, but it is posted to the delete
            // endpoint.
            string RestUrl = RALVANOConst.GoodHandLocalHost + @"version/delete";
            JObject jo = new JObject();
            jo.Add("floorId", floorId);

            string jsonStr = jo.ToString();
            RestClient rest = new RestClient(RestUrl, HttpVerb.POST, (jsonStr));
            string responseResult = rest.PostRequest();

            return responseResult;
        }
    }
}
