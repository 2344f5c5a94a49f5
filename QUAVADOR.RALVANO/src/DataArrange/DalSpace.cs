/*
 * Turns a Revit space element into an MISpace model and keeps the business system's space records
 * in sync. GetSpace builds the model from the document's file name, the space's cloud BIM id, a
 * display name, a preview image and the element's Revit parameters. GetSpaceQueryId then adds a
 * query of stored space info. GetMSpace goes the other way, from an equipment id through its space
 * relation to a stored object. BatchUpdate groups pending changes by operator into bulk requests.
 */
using System.Collections.Generic;
using System.IO;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.DotNetUtils.Extend;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Newtonsoft.Json.Linq;
using System.Drawing;

namespace QUAVADOR.RALVANO.DataArrange
{
    /// <summary>
    /// MI Space 业务处理类
    /// </summary>
    public class DalSpace
    {
        /// <summary>
        /// 获取空间对象，如果需要查询属性，进行属性的查询工作
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static MISpace GetSpaceQueryId(Autodesk.Revit.DB.Element elem)
        {
            // Returns null for elements that fail the space check, and again if building the model
            // fails, so QuerySpaceInfo only receives a built model.
            if (!elem.IsSpace(true)) return null;
            var result = GetSpace(elem);
            if (result == null) return null;
            SpaceConvert.QuerySpaceInfo(result);

            return result;
        }

        /// <summary>
        /// 获取空间对象
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static MISpace GetSpace(Autodesk.Revit.DB.Element elem)
        {
            if (!elem.IsSpace(true)) return null;

            Space space = elem as Space;
            string model = elem.Document.PathName.GetFileName();
            string bimId = space.GetCloudBIMId();
            MISpace result = new MISpace(model, bimId);

            result.LocalName = GetSpaceDefaultName(space);
            // A new Bitmap is loaded from the image folder on every call, so each returned model
            // holds its own image instance.
            result.PreviewImage = new Bitmap(Path.Combine(RALVANOConst.RALVANOImagePath, "ispace.png"));

            result.ReadRevitParamter(elem, false);
            return result;
        }

        /// <summary>
        /// 获取空间名称默认采用Revit族名称，但是像会议名称不显示的情况下，去掉空间名称
        /// </summary>
        /// <param name="space"></param>
        /// <returns></returns>
        public static string GetSpaceDefaultName(Space space)
        {
            string eleName = space.Name;
            string parName = space.GetParameterString(BuiltInParameter.ROOM_NAME);
            // Falls back to the element name when ROOM_NAME is empty or still the literal "空间";
            // otherwise the parameter wins, e.g. a ROOM_NAME of "B101" is returned as is.
            if (parName == "空间" || parName.IsNullOrEmptyExt()) return eleName;

            eleName = parName;
            return eleName;
        }

        /// <summary>
        /// 获取对象空间对象
        /// </summary>
        /// <param name="equipId"></param>
        /// <returns></returns>
        public static MISpace GetMSpace(string equipId)
        {
            MISpace mSpace = null;

            var spaceId = RelationConvert.GetSpaceByRelationElementInSpace(equipId);
            // The as cast yields null when the stored object for that id is not an MISpace.
            mSpace = DalCommon.QueryObjectById(spaceId) as MISpace;
            return mSpace;
        }

        /// <summary>
        /// 查询业务系统中空间类型
        /// </summary>
        /// <returns></returns>
        public static List<GraphRelationType> GetBusinessSpaceTypes()
        {
            List<GraphRelationType> result = new List<GraphRelationType>();
            var content = SpaceRequest.GetBusinessSpaceTypes();
            // A response without items yields an empty list rather than null.
            if (!content.IsRequestHasItem()) return result;
            var joContent = JObject.Parse(content);
            // Each entry of the Content array maps its name, code and rel_type onto one
            // GraphRelationType, in response order.
            foreach (JObject item in joContent["Content"])
            {
                GraphRelationType ty = new GraphRelationType();
                ty.Name = item.GetValueEx("name");
                ty.Code = item.GetValueEx("code");
                ty.Rel_Type = item.GetValueEx("rel_type");
                result.Add(ty);
            }

            return result;
        }

        /// <summary>
        /// 批量更新
        /// 业务系统
        /// </summary>
        /// <param name="datas"></param>
        public static void BatchUpdate(IEnumerable<MRevitEquipBase> datas)
        {
            // Three buckets collect the changes, so each kind is sent in one request after the
            // loop rather than one request per item.
            JArray jaAdd = new JArray();
            JArray jaDel = new JArray();
            JArray jaUpdate = new JArray();

            foreach (var item in datas)
            {
                switch (item.Operator)
                {
                    case QUAVADOR.DotNetUtils.Logger.DocumentChangedOperator.Add:
                        JObject joAdd = new JObject();
                        // Added spaces carry their floor id, the building id resolved from that
                        // floor and their info fields; deletions need only the id.
                        joAdd.Add("floor_id", item.FloorId);
                        joAdd.Add("building_id", DalProjectTree.GetBuildingIdByFloor(item.FloorId));
                        joAdd.Add("infos", item.GetInfosJObject());

                        jaAdd.Add(joAdd);
                        break;
                    case QUAVADOR.DotNetUtils.Logger.DocumentChangedOperator.Delete:
                        JObject joDel = new JObject();
                        joDel.Add("id", item.Id);
                        jaDel.Add(joDel);
                        break;
                    case QUAVADOR.DotNetUtils.Logger.DocumentChangedOperator.Update:
                        var joUpdate = CommonConvert.GetUpdateInfosJObject(item.Id, item.GetInfosJObject());
                        jaUpdate.Add(joUpdate);
                        break;
                    default:
                        // Items with any other operator are saved one by one right here, so they
                        // reach the server before the batched requests below.
                        item.AddorUpdateObject();
                        break;
                }
            }


            // Batches go out in the order add, delete, update, and an empty bucket sends no
            // request.
            if (jaAdd.Count > 0) SpaceRequest.BatchAdd(jaAdd);
            if (jaDel.Count > 0) SpaceRequest.BatchDel(jaDel);
            if (jaUpdate.Count > 0) CommonRequest.BatchUpdate(jaUpdate);
        }
    }
}
