/*
 * Wraps the floor version endpoints. Update sends a RevitFileVision's file name, its version
 * number as text and its MD5 code. Query fills a new RevitFileVision from the reply's "version"
 * and "md5" fields, and Delete removes the record by floor id. Update and Delete report only
 * whether the request succeeded.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
//修改图纸版本参数
namespace QUAVADOR.RALVANO.JsonConvert
{
    public class FloorVisionConvert
    {
        /// <summary>
        /// 更新版本信息
        /// </summary>
        public static bool Update(RevitFileVision vision)
        {
            var responseJson = FloorVisionRequest.Update(vision.FileName, vision.Vision.ToString(), vision.MD5Code);
            return responseJson.IsSuccessRequest();
        }

        /// <summary>
        /// 查询版本信息
        /// </summary>
        public static RevitFileVision Query(string floorId)
        {
            // The object is built before the request, so a failed query still returns a
            // RevitFileVision for floorId, with Vision and MD5Code left at whatever its
            // constructor sets.
            var vision = new RevitFileVision(floorId);
            var responseJson = FloorVisionRequest.Query(floorId);
            if (responseJson.IsSuccessRequest())
            {
                var jsonConvert = JObject.Parse(responseJson);
                vision.Vision = jsonConvert.GetValueEx("version").ToInt();
                vision.MD5Code = jsonConvert.GetValueEx("md5");
            }
            return vision;
        }

        /// <summary>
        /// 删除版本信息
        /// </summary>
        public static bool Delete(string floorId)
        {
            var responseJson = FloorVisionRequest.Delete(floorId);
            return responseJson.IsSuccessRequest();
        }
    }
}
