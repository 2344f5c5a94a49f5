/*
 * Replaces the stored control relations of one info point with those named in a
 * semicolon-separated list of local ids. Each local id is turned into a cloud id through
 * CommonConvert, using the current Revit document's file name as the project. Relations are
 * written only when every id resolves; otherwise the user is told which ids failed and the stored
 * relations stay as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.Calc
{
    /// <summary>
    /// 信息点属性计算
    /// </summary>
    public class ControlRelationCalc
    {
        /// <summary>
        /// 将指定的信息点与关系信息入库
        /// </summary>
        /// <param name="id">信息点id</param>
        /// <param name="refstrs">关系用;隔开</param>
        /// <returns></returns>
        public static bool Clac(string id, string refstrs)
        {
            if (string.IsNullOrEmpty(refstrs))//没有关系ref信息，删除已有的控制关系数据
            {
                var rEquipPartType = new RltControlRelation(id, null);
                rEquipPartType.DelObject();
                return true;
            }
            // For example "12;;34;" splits into "12", "", "34", ""; the empty pieces are skipped
            // just below.
            var ids = refstrs.Split(';');
            var wrongIds = new List<string>();
            var rsts = new List<RltControlRelation>();

            var prjName = ExternalDataWrapper.Current.Doc.PathName.GetFileName();
            foreach (var referenceId in ids) {
                if (string.IsNullOrEmpty(referenceId))
                {
                    continue;
                }
                var referenceCloudId = CommonConvert.QueryObjectIdByLocalId(prjName, referenceId);
                if (referenceCloudId.IsNullOrEmptyExt()) {
                    wrongIds.Add(referenceId);
                }
                else {
                    var rlt = new RltControlRelation(id, referenceCloudId);
                    rsts.Add(rlt);
                }
            }
            // All or nothing: for "12;34" where 34 has no cloud id, the message lists 34, nothing
            // is deleted or added, and false is returned.
            if (wrongIds.Count > 0)
                MessageShowBase.Infomation($"{ string.Join("; ", wrongIds) }无对应的云平台id,信息点值不保存");
            else {
                // Deleting first means the stored set afterwards is exactly the listed ids; the
                // results of DelObject and AddorUpdateObject are not checked.
                var rEquipPartType = new RltControlRelation(id, null);
                rEquipPartType.DelObject();

                foreach (var rlt in rsts) {
                    rlt.AddorUpdateObject();
                }
            }

            return wrongIds.Count == 0;
        }
    }
}
