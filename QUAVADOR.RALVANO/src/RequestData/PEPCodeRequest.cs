/*
 * Looks up info-code definitions for a system or equipment type code and returns each raw response
 * string. The first two methods put the code in a data-platform query string. One asks for
 * platform defaults; the other adds the current project's Id and combine=false to get
 * project-defined codes. InfoCodeQuery instead posts a JSON body to the scan-building host.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.RequestData
{
    public class PEPCodeRequest
    {
        /// <summary>
        /// 查询系统或构件的系统默认编码
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string DataPlatFormSysOrEqInfos(string code)
        {
            var url = RALVANOConst.DataPlatformLocalHost +
                      string.Format("data-platform-3/infocode/query_property?type={0}", code);
            var client = new RestClient(url, HttpVerb.GET);
            var endpointresponse = client.PostRequest();

            return endpointresponse;
        }

        /// <summary>
        /// 查询系统或构件的自定义编码
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string UserDefineSysOrEqInfos(string code)
        {
            // Reads RALVANOControl.ProjectCur, so a current project must be set before this call.
            var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                          "data-platform-3/infocode/complex_query?projectId={0}&type={1}&combine=false",
                          RALVANOControl.ProjectCur.Id, code);
            var client = new RestClient(url, HttpVerb.GET);
            var endpointresponse = client.PostRequest();
            return endpointresponse;
        }

        /// <summary>
        /// pep查询编码
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string InfoCodeQuery(string code)
        {
            var url = RALVANOConst.ScanBuildingLocalHost + "service/dict/infocode_query";

            var jsonObj = new JObject();
            // The code travels in the JSON body here rather than in the URL, with AppType marking
            // the caller as revit.
            jsonObj.Add("ProjId", RALVANOControl.ProjectCur.Id);
            jsonObj.Add("Code", code);
            jsonObj.Add("AppType", "revit");

            var json = jsonObj.ToString();

            var client = new RestClient(url, HttpVerb.POST, json);
            var endpointresponse = client.PostRequest();
            return endpointresponse;
        }
    }
}
