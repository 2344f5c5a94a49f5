/*
 * Turns the QR code query response for a list of cloud component ids into MQRCode objects, one per
 * element of the response's Content array.
 */
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.RequestData
{
    public class QRCodeConvert
    {
        /// <summary>
        /// 根据云构件ID，获取其二维码信息
        /// </summary>
        /// <param name="fmids">云构件id列表</param>
        /// <returns>二维码信息</returns>
        public static List<MQRCode> QueryQRCodeList(List<string> fmids)
        {
            List<MQRCode> qrCodes = new List<MQRCode>();
            var response = QRCodeRequest.QueryQRCodeList(fmids);

            // A response without items yields an empty list, not null; only a response with items
            // is parsed.
            if (response.IsRequestHasItem())
            {
                var responseJO = Newtonsoft.Json.Linq.JObject.Parse(response);
                foreach (Newtonsoft.Json.Linq.JObject jobject in responseJO["Content"])
                {
                    MQRCode qrCode = new MQRCode();
                    qrCode.QRKey = jobject.GetValueEx("key");
                    qrCode.FmId = jobject.GetValueEx("fmId");
                    qrCode.ObjectId = jobject.GetValueEx("objId");
                    qrCode.ProjectId = jobject.GetValueEx("proId");
                    qrCodes.Add(qrCode);
                }
            }

            return qrCodes;
        }

    }
}
