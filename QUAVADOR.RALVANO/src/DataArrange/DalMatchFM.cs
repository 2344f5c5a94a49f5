/*
 * Finds the equipment on one floor that has no FMID yet. DalCommon downloads the floor's cloud
 * data for the two category codes given, and each item whose FMID is null or empty is wrapped in
 * an MMissFMEquip.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using System;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.DataArrange
{
    /// <summary>
    /// 未匹配厂商构件
    /// </summary>
    public class DalMatchFM
    {
        /// <summary>
        /// 获取未补充厂商构件
        /// </summary>
        /// <param name="floorId">楼层Id</param>
        /// <returns></returns>
        public static List<MMissFMEquip> GetMissFmEquips(string floorId)
        {
            var missFMEquips = new List<MMissFMEquip>();
            try
            {
                List<MRevitEquipBase> equips = DalCommon.DownLoadCouldData(floorId, new string[] { "Eq", "Ec" });
                foreach (MRevitEquipBase item in equips)
                {
                    if (item.FMID.IsNullOrEmpty())
                    {
                        missFMEquips.Add(new MMissFMEquip(item));
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user instead of thrown, and whatever was collected
                // before the failure, possibly nothing, is returned.
                MessageShowBase.Show(ex);
            }
            return missFMEquips;
        }
    }
}
