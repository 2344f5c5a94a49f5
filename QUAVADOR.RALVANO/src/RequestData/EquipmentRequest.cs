/*
 * Creates and deletes equipment records for the current project, one at a time or in batches, by
 * posting JSON bodies built with Newtonsoft JObject. Every URL puts the Password and Id of
 * RALVANOControl.ProjectCur into the secret and projectId query values, so a current project must
 * be set before any call. Responses come back as raw strings for the caller to check.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.RequestData
{
    public class EquipmentRequest
    {
        public static string AddEquipment(string floorId, string category, JObject infos)
        {
            // AddEquipment posts to an equipment/create path under GoodHandLocalHost, unlike the
            // other three methods, which use data-platform-3 paths under DataPlatformLocalHost.
            string replacesrc = string.Format("equipment/create?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            string url = RALVANOConst.GoodHandLocalHost + replacesrc;
            // The building id is looked up from the floor, so the body carries both floor_id and
            // building_id while callers pass only the floor.
            var buildingId = DalProjectTree.GetBuildingIdByFloor(floorId);

            var requestBody = new JObject();
            requestBody.Add("floor_id", floorId);
            requestBody.Add("building_id", buildingId);
            requestBody.Add("equipment_category", category);
            requestBody.Add("infos", infos);

            string param = requestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }

        public static string DelEquipment(string floorId)
        {
            string url = RALVANOConst.DataPlatformLocalHost + string.Format("data-platform-3/equipment/delete?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            var rawRequestBody = new JObject();
            // The argument is sent as criteria.id, so an argument of "A1" gives the body
            // {"criteria":{"id":"A1"}}.
            rawRequestBody.Add("id", floorId);

            var requestBody = new JObject();
            requestBody.Add("criteria", rawRequestBody);

            string param = requestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }

        public static string BatchAdd(JArray criterias)
        {
            string url = RALVANOConst.DataPlatformLocalHost + string.Format("data-platform-3/equipment/batch/create?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            var rawRequestBody = new JObject();
            // The caller's array is placed under criterias without changes; BatchAdd and BatchDel
            // differ only in the create or delete path.
            rawRequestBody.Add("criterias", criterias);

            string param = rawRequestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }

        public static string BatchDel(JArray criterias)
        {
            string url = RALVANOConst.DataPlatformLocalHost + string.Format("data-platform-3/equipment/batch/delete?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);
            var rawRequestBody = new JObject();
            rawRequestBody.Add("criterias", criterias);

            string param = rawRequestBody.ToString();
            RestClient client = new RestClient(url, HttpVerb.POST, param);

            var resstr = client.PostRequest();
            return resstr;
        }
    }
}
