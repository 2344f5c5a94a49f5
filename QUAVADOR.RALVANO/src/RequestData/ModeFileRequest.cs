/*
 * Reads project, building and floor data and adds or deletes floors on the data platform.
 * GetProjectInfo signs its query with the fixed RALVANOConst.ProjectManageSecret and the given id,
 * so it does not depend on RALVANOControl.ProjectCur. AddFloor and DelFloor do depend on it,
 * putting the current project's Password and Id in the URL. The building and floor reads go
 * through CommonRequest.SubsetQuery, and all methods return response text unparsed.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.RequestData
{
    public class ModeFileRequest
    {
        /// <summary>
        /// 获取项目信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetProjectInfo(string id)
        {
            string url = RALVANOConst.DataPlatformLocalHost + string.Format("data-platform-3/mng/project/query?secret={0}&projectId={1}", RALVANOConst.ProjectManageSecret, id);
            RestClient client = new RestClient(url, HttpVerb.GET);

            var resstr = client.PostRequest();
            return resstr;
        }

        /// <summary>
        /// 获取楼栋几何信息
        /// </summary>
        /// <param name="id">项目Id</param>
        /// <returns></returns>
        public static string GetProjectBuildings(string id)
        {
            // The id is passed with a one-element type array and false; GetFloorInfos below makes
            // the same call with a different array element.
            string resstr = CommonRequest.SubsetQuery(id, new JArray("Bd"), false);

            return resstr;
        }

        /// <summary>
        /// 获取楼层信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetFloorInfos(string id)
        {
            string resstr = CommonRequest.SubsetQuery(id, new JArray("Fl"), false);

            return resstr;
        }

        public static string AddFloor(string buildingId,JObject infos)
        {
            string replacesrc = string.Format("data-platform-3/floor/create?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            string url = RALVANOConst.DataPlatformLocalHost + replacesrc;

            var requestBody = new JObject();
            // The body pairs building_id with the caller's infos object, for example
            // {"building_id":"B1","infos":{...}}.
            requestBody.Add("building_id", buildingId);
            requestBody.Add("infos", infos);

            string param = requestBody.ToString();
            RestClient client = new RestClient(url,HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }

        public static string DelFloor(string floorId)
        {
            string url = RALVANOConst.DataPlatformLocalHost + string.Format("data-platform-3/floor/delete?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            var rawRequestBody = new JObject();
            // As in the delete methods of the other request classes, the floor id is wrapped as
            // criteria.id.
            rawRequestBody.Add("id", floorId);

            var requestBody = new JObject();
            requestBody.Add("criteria", rawRequestBody);

            string param = requestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }
    }
}
