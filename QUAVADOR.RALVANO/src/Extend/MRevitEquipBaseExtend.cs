/*
 * Links equipment objects to dispatch (duty) records through a local assist database. Each
 * database helper builds a DutyBIMRelation query object, calls RALVANOAssistHelper.SetDBPath and
 * only then uses the shared singleton BLL, so the database path is set before every access.
 * QueryEquipByBIMRelation builds on GetDutyBIMRelationByBIM to replace an equipment known only by
 * its BIM id with the server object its stored relation points to.
 */
using QUAVADOR.DotNetUtils;
using WelraTec.Data;

using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANOAssistData.Model;

namespace QUAVADOR.RALVANO.Extend
{
    public static class MRevitEquipBaseExtend
    {
        /// <summary>
        /// 当前实例是否为空类或默认类
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static bool IsNullOrDefaultEquip(this MRevitEquipBase mode)
        {
            return mode == null || mode is MRevitEquipBaseNull;
        }
        /// <summary>
        /// 根据Duty_BIM 关系查询派单设备
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static MRevitEquipBase QueryEquipByBIMRelation(this MRevitEquipBase mode)
        {
            if (mode?.Id != null)
            {
                mode.HasUpload = true;
                return mode;
            }
            // The relation lookup can return null, so the duty id is read through ?. and checked
            // before the server is queried.
            var dutyId = mode.GetDutyBIMRelationByBIM()?.DutyId;
            if (dutyId.IsNotNullEmpty())
            {
                var res=  CommonConvert.QueryObjectById(dutyId);
                if (!res.IsNullOrDefaultEquip())
                {
                    res.HasUpload = true;
                    res.BimID =  mode?.BimID;
                    return res;
                }  
            }
            return mode;
        }

        /// <summary>
        /// 通过BIMID 获取派单BIM 关系
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static DutyBIMRelation GetDutyBIMRelationByBIM(this MRevitEquipBase mode)
        {
            DutyBIMRelation duty = new DutyBIMRelation();
            duty.BIMId = mode.BimID.GetBIMID().ToString();
            duty.FloorId = mode.FloorId;
            RALVANOAssistHelper.SetDBPath();
            var relation = SingleInstance<QUAVADOR.RALVANOAssistData.BLL.DutyBIMRelation>.Instance.GetModel(duty);
            return relation;
        }

        /// <summary>
        /// 通过派单GUID 获取派单BIM 关系
        /// </summary>
        /// <returns></returns>
        public static DutyBIMRelation GetDutyBIMRelationByDuty(this MRevitEquipBase mode)
        {
            DutyBIMRelation duty = new DutyBIMRelation();
            duty.DutyId = mode.Id;
            RALVANOAssistHelper.SetDBPath();
            var relation = SingleInstance<QUAVADOR.RALVANOAssistData.BLL.DutyBIMRelation>.Instance.GetModel(duty);
            return relation;
        }

        /// <summary>
        /// 保存关系到数据库
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="floorId"></param>
        /// <param name="bimid"></param>
        /// <returns></returns>
        public static bool SaveDutyBIMRelation(this MRevitEquipBase mode, string floorId, string bimid)
        {
            DutyBIMRelation duty = new DutyBIMRelation();
            duty.DutyId = mode.Id;
            duty.FloorId = floorId;
            duty.BIMId = bimid;
            RALVANOAssistHelper.SetDBPath();
            var relation = SingleInstance<QUAVADOR.RALVANOAssistData.BLL.DutyBIMRelation>.Instance.Add(duty);
            return relation;
        }

        /// <summary>
        /// 通过BIMID从数据库移除关系
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="bimid"></param>
        /// <returns></returns>
        public static bool DeleteDutyBIMRelation(this MRevitEquipBase mode, string bimid)
        {
            DutyBIMRelation dutyBIM = new DutyBIMRelation();
            dutyBIM.FloorId = mode.FloorId;
            dutyBIM.BIMId = bimid;
            RALVANOAssistHelper.SetDBPath();
            var relation = SingleInstance<QUAVADOR.RALVANOAssistData.BLL.DutyBIMRelation>.Instance.Delete(dutyBIM);
            return relation;
        }

    }
}
