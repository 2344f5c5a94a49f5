/*
 * Manages space points on a floor through data-platform-3 ispace paths: single create and delete,
 * batch create and delete, a listing of a floor's points and a lookup of business space types.
 * Writes need RALVANOControl.ProjectCur, whose Password and Id go into the URL query; the two
 * reads do not touch it. Every method returns the response text unparsed, leaving success checks
 * to the caller.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.RequestData
{
    public class SpaceRequest
    {
        /// <summary>
        /// 添加空间点位
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="infos"></param>
        /// <returns></returns>
        public static string AddSpace(string floorId, JObject infos)
        {
            string replacesrc = string.Format("data-platform-3/ispace/create?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            string url = RALVANOConst.DataPlatformLocalHost + replacesrc;

            // A point is tied only to its floor here; unlike EquipmentRequest.AddEquipment, no
            // building id is looked up or sent.
            var requestBody = new JObject();
            requestBody.Add("floor_id", floorId);
            requestBody.Add("infos", infos);

            string param = requestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }

        public static string DelSpace(string spaceId)
        {
            string url = RALVANOConst.DataPlatformLocalHost + string.Format("data-platform-3/ispace/delete?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            var rawRequestBody = new JObject();
            // The space id is wrapped as criteria.id, giving {"criteria":{"id":"S1"}} for "S1".
            rawRequestBody.Add("id", spaceId);

            var requestBody = new JObject();
            requestBody.Add("criteria", rawRequestBody);

            string param = requestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }

        //获取楼层下的点位信息
        public static string GetFloorSpaceInfos(string floorId)
        {
            // floorId is the first argument to SubsetQuery, with a one-element type array and
            // false, the same call pattern ModeFileRequest uses for buildings and floors.
            string resstr = CommonRequest.SubsetQuery(floorId, new JArray("Si"), false);
            return resstr;
        }

        public static string GetBusinessSpaceTypes()
        {
            // This GET has no secret or projectId in its query, so it needs no current project.
            string url = RALVANOConst.DataPlatformLocalHost + "data-platform-3/infocode/business_space_type/query";
            RestClient client = new RestClient(url, HttpVerb.GET);

            var resstr = client.PostRequest();

            return resstr;
        }

        /// <summary>
        /// 批量添加空间点位
        /// </summary>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static string BatchAdd(JArray criterias)
        {
            string url = RALVANOConst.DataPlatformLocalHost + string.Format("data-platform-3/ispace/batch/create?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            var rawRequestBody = new JObject();
            // The batch body is {"criterias": [...]} with the caller's array inside; BatchDel
            // below posts the same shape to the delete path.
            rawRequestBody.Add("criterias", criterias);

            string param = rawRequestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }

        public static string BatchDel(JArray criterias)
        {
            string url = RALVANOConst.DataPlatformLocalHost + string.Format("data-platform-3/ispace/batch/delete?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            var rawRequestBody = new JObject();
            rawRequestBody.Add("criterias", criterias);

            string param = rawRequestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }
    }
}
