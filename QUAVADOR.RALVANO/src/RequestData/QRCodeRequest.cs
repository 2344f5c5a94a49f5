/*
 * Looks up QR codes for a list of FM ids in one POST to the SaaS QR code service and returns the
 * raw response string.
 */
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace QUAVADOR.RALVANO.RequestData
{

    public class QRCodeRequest
    {
        /// <summary>
        /// 批量查询二维码
        /// </summary>
        /// <returns></returns>
        public static string QueryQRCodeList(List<string> fmids)
        {
            string RestUrl = string.Format("{0}qrcode/restQRCodeService/queryQRCodeByFmIds", RALVANOConst.SaasLocalHost);

            JObject jo = new JObject();
            // The current user's Person_Id is read from RALVANOControl.ManageInfo, which must be
            // set before this is called.
            jo.Add("user_id", RALVANOControl.ManageInfo.Person_Id);
            // The id list becomes a JSON array; an empty list sends an empty array.
            jo.Add("fmIds", new JArray(fmids.ToArray()));
            jo.Add("valid", "1");//只查询有效的信息

            string jsonStr = jo.ToString();

            RestClient rest = new RestClient(RestUrl, HttpVerb.POST, (jsonStr));
            string responseResult = rest.PostRequest();
            
            return responseResult;
        }

    }
}
