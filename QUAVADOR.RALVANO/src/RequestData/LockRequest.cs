/*
 * Reads, sets and clears the lock state of a floor through the GoodHand lock endpoints. Each
 * method POSTs a JSON body and returns the raw response string. Lock and unlock build their bodies
 * the same way and differ only in the endpoint.
 */
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;
using Newtonsoft.Json.Linq;

namespace QUAVADOR.RALVANO.RequestData
{
    public class LockRequest
    {
        /// <summary>
        /// 查询楼层锁定状态
        /// </summary>
        /// <returns></returns>
        public static string QueryFloorLockState(string floorid)
        {
            string RestUrl = RALVANOConst.GoodHandLocalHost + @"lock/get";

            // Querying needs only the floor id; no user is sent.
            JObject jo = new JObject();
            jo.Add("floorId", floorid);
            string jsonStr = jo.ToString();
            RestClient rest = new RestClient(RestUrl, HttpVerb.POST, (jsonStr));
            string responseResult = rest.PostRequest();

            return responseResult;
        }

        /// <summary>
        ///  锁定楼层
        /// </summary>
        /// <returns></returns>
        public static string LockFloor(string floorid, string userPhone, JObject jObject)
        {
            string RestUrl = RALVANOConst.GoodHandLocalHost + @"lock/lock";
            // floorId and phoneNum are added into the caller's own JObject, so that object is
            // changed in place. JObject.Add throws if either key is already present, so the same
            // object cannot be reused for a second call without removing them first.
            jObject.Add("floorId", floorid);
            jObject.Add("phoneNum", userPhone);

            string jsonStr = jObject.ToString();
            RestClient rest = new RestClient(RestUrl, HttpVerb.POST, (jsonStr));
            string responseResult = rest.PostRequest();

            return responseResult;
        }

        /// <summary>
        /// 解锁楼层
        /// </summary>
        /// <returns></returns>
        public static string UnLockFloor(string floorid, string userPhone, JObject jObject)
        {
            string RestUrl = RALVANOConst.GoodHandLocalHost + @"lock/unlock";
            // Same body-building as LockFloor, including the in-place additions to the caller's
            // object.
            jObject.Add("floorId", floorid);
            jObject.Add("phoneNum", userPhone);

            string jsonStr = jObject.ToString();
            RestClient rest = new RestClient(RestUrl, HttpVerb.POST, (jsonStr));
            string responseResult = rest.PostRequest();

            return responseResult;
        }
    }
}
