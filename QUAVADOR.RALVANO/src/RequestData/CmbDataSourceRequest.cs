/*
 * Fetches five dictionary lists from the data platform and returns each response as unparsed text
 * for callers to interpret. Each one is a GET to a fixed path under
 * RALVANOConst.DataPlatformLocalHost, with no query parameters or body.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.RequestData
{
    public class CmbDataSourceRequest
    {
        /// <summary>
        /// Every method here follows the same three steps: join the host with a dict/query path,
        /// build a RestClient with HttpVerb.GET and no body, and hand back whatever string
        /// PostRequest returns.
        /// </summary>
        public  static string GeographyDic()
        {
            string url = RALVANOConst.DataPlatformLocalHost + "data-platform-3/dict/query/geography";
            RestClient client = new RestClient(url, HttpVerb.GET);

            var resstr = client.PostRequest();
            return resstr;
        }

        public static string ClimateDic()
        {
            string url = RALVANOConst.DataPlatformLocalHost + "data-platform-3/dict/query/climate";
            RestClient client = new RestClient(url, HttpVerb.GET);

            var resstr = client.PostRequest();
            return resstr;
        }

        public static string BuildFuncTypeDic()
        {
            string url = RALVANOConst.DataPlatformLocalHost + "data-platform-3/dict/query/building";
            RestClient client = new RestClient(url, HttpVerb.GET);

            var resstr = client.PostRequest();
            return resstr;
        }

        public static string EquipmentFamilyDic()
        {
            string url = RALVANOConst.DataPlatformLocalHost + "data-platform-3/dict/query/equipment_family";
            RestClient client = new RestClient(url, HttpVerb.GET);

            var resstr = client.PostRequest();
            return resstr;
        }

        /// <summary>
        /// Uses the equipment_all path, while EquipmentFamilyDic above uses equipment_family; the
        /// two methods differ only in that path segment.
        /// </summary>
        public static string EquipmentAll()
        {
            string url = RALVANOConst.DataPlatformLocalHost + "data-platform-3/dict/query/equipment_all";
            RestClient client = new RestClient(url, HttpVerb.GET);

            var resstr = client.PostRequest();
            return resstr;
        }
    }
}
