/*
 * Creates and deletes component instances linked to equipment. Creation posts floor, equipment,
 * category and element info to the GoodHand host. Deletion posts an id criterion to the data
 * platform. Both read the project password and id from RALVANOControl.ProjectCur and return the
 * raw response text.
 */
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.Models;

namespace QUAVADOR.RALVANO.RequestData
{
    /// <summary>
    /// 设备部件操作接口
    /// </summary>
    public class EquipmentPartRequest
    {
        /// <summary>
        /// 实例化构件
        /// </summary>
        /// <param name="floorid">楼层ID</param>
        /// <param name="equipId">设备唯一ID</param>
        /// <param name="category">构件类别</param>
        /// <param name="infos">构件图元信息(BIM_ID、FAMILY_NAME、FAMILY、TYPE、TYPE_NAME、WIDTH、DEPTH、HEIGHT、THICKNESS、DIAMETER、LENGTH、AREA、VOLUME、LEVEL、MARK)</param>
        public static string AddEquipmentPart(string floorid, string equipId, string category,JObject infos)
        {
            // Creation goes to the GoodHand host, not the data platform used for deletion below,
            // so the two calls depend on different configured hosts.
            string serviceName = RALVANOConst.GoodHandLocalHost + string.Format("component/create?secret={0}&projectId={1}",
         RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

            var jObject = new JObject();
            jObject.Add("floor_id", floorid);
            jObject.Add("equip_id", equipId);
            jObject.Add("component_category", category);
            // The infos object is embedded as given, and no element fields are checked here.
            jObject.Add("infos", infos);

            var xmlFilterInfo = jObject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();

            return str;
        }


        /// <summary>
        /// 删除实例化构件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string DelEquipmentPart(string id)
        {
            // Deletion identifies the component only by id inside a "criteria" wrapper. No floor
            // or equipment is needed.
            string serviceName = RALVANOConst.DataPlatformLocalHost + string.Format("data-platform-3/component/delete?secret={0}&projectId={1}",
            RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

            var head = new JObject();
            head.Add("id", id);

            var jObject = new JObject();
            jObject.Add("criteria", head);

            var xmlFilterInfo = jObject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();

            return str;
        }
    }
}
