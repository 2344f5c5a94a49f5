/*
 * Finds equipment that a space relation places inside a business space on the selected floor but
 * that is missing from the equipment records downloaded for that floor, and reports each such item
 * with the space it belongs to. Check runs under the progress aspect. It loads the business space
 * types once, then for each floor and each type downloads the spaces, queries equipment related to
 * them, and removes by Id the equipment the floor already holds. Failures become failed result
 * rows instead of exceptions. Export writes only failed rows.
 */
using ArxOne.MrAdvice.Advice;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.MEP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAVADOR.RALVANO.ToolsData.DataCheck
{
    class SpaceEquipFloorCheck : DataCheckBase
    {
        /// <summary>
        /// This is filled by the parameterless GetCheckResult before the per-floor calls. The
        /// per-floor overload loops over it, so that call order must be kept.
        /// </summary>
        private List<GraphRelationType> m_BusinessSpaceTypes;

        public SpaceEquipFloorCheck()
        {
            Name = "与业务空间有所在关系的设备的实际位置和业务空间位置不一致检查";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            /*对选择范围内的每个楼层做检查*/

            IsRight = GetCheckResult();
            return IsRight;
        }

        public override void Correct()
        {
        }

        /*将每个设备的检查结果合并成一个List*/
        private bool GetCheckResult()
        {
            bool result = true;

            //查询所有业务空间类型
            m_BusinessSpaceTypes = DalSpace.GetBusinessSpaceTypes();


            //得到选中节点的专业、楼层信息
            var floors = DalProjectTree.GetSelectedFloors();
            // Floors are not skipped for missing files, because this check opens no model and
            // relies only on downloads and queries.
            foreach (var mFloor in floors)
            {
                /*将每个设备的检查结果(DataCheckResultBase对象)添加到Results*/
                Results.AddRange(GetCheckResult(mFloor));
            }
            result = Results.All(t => t.IsRight);
            return result;
        }

        private List<SpaceEquipFloorCheckResult> GetCheckResult(MFloor mFloor)
        {
            var results = new List<SpaceEquipFloorCheckResult>();
            try
            {
                // The floor's equipment is downloaded once and reused for every business space
                // type.
                var equips = DalCommon.DownLoadCouldData(mFloor.Id, new string[] { "Eq", "Ec" });

                foreach (GraphRelationType businessSpaceType in m_BusinessSpaceTypes)
                {
                    results.AddRange(GetCheckResult(equips, businessSpaceType, mFloor));
                }
            }
            catch (Exception ex)
            {
                results.Add(new SpaceEquipFloorCheckResult
                {
                    SpaceFloorName = mFloor.ToString(),
                    IsRight = false,
                    RMessage = "检查过程出错：" + ex.Message
                });
            }
            return results;
        }

        private List<SpaceEquipFloorCheckResult> GetCheckResult(List<MRevitEquipBase> equipsA, GraphRelationType businessSpaceType, MFloor mFloor)
        {
            var results = new List<SpaceEquipFloorCheckResult>();
            try
            {
                /*下载项目中所属楼层为当前楼层的业务空间*/
                var spacesA = DalCommon.DownLoadCouldData(mFloor.Id, new string[] { businessSpaceType.Code });
                // With no spaces of this type on the floor, no relation query is sent and the type
                // adds nothing.
                if (!spacesA.Any())
                    return results;

                /*按【设备在业务空间内@1454980744060404050】的关系添加条件查询全装修设备
                 * 在条件字符串中加入【设备在业务空间内@1454980744060404050】的关系的三元组（图类型、关系类型、内外节点）*/
                var cond = new JObject();
                var include = new JArray();
                string graph = "EquipinSpace";
                // The relation type is looked up by graph name and the space type's code. It
                // returns null when no definition matches, and that null value is put into every
                // triple.
                var relType = GetEquipInSpaceGraphType(graph, businessSpaceType.Code);
                foreach (var spaceA in spacesA)
                {
                    JObject triple = new JObject();
                    triple.Add("graphType", graph);
                    triple.Add("relType", relType);
                    triple.Add("side", "fromId");
                    triple.Add("toId", spaceA.Id);
                    include.Add(triple);
                }
                cond.Add("include", include);
                // Queries equipment objects ("Eq") on this floor that satisfy the space relations
                // built above.
                var subEquips = CommonConvert.FloorQuery_SubSet(mFloor.Id, cond, new string[] { "Eq" });

                /*将符合条件但不在按【设备归属业务空间@1484746298576237127】查询结果内的全装修设备以输出结果的形式添加到触发修正规则2.1的list*/
                var results2_1 = subEquips.Except(equipsA,
                    new CommonEqualComparer<MRevitEquipBase>((a, b) => a.Id == b.Id));
                foreach (var item2_1 in results2_1)
                {
                    #region 2.1的list

                    var result = new SpaceEquipFloorCheckResult();
                    result.SpaceType = businessSpaceType.Name;
                    //根据设备Id取得实际归属的业务空间
                    var space = QuerySpaceByEquipId(businessSpaceType, item2_1.Id, mFloor.Id);
                    result.SpaceName = space?.ToString();
                    result.SpaceId = space?.Id;
                    result.SpaceFloorName = mFloor.ToString();
                    result.EquipName = item2_1.ToString();
                    result.EquipId = item2_1.Id;
                    // The equipment's own floor comes from its FloorId, which sets it beside
                    // SpaceFloorName in the report.
                    result.EquipFloorName = DalProjectTree.GetFloorNameByFloorId(item2_1.FloorId);
                    result.IsRight = false;
                    result.RMessage = "业务空间所在楼层与该空间内设备的所在楼层信息不一致。";

                    results.Add(result);
                    #endregion
                }

            }
            catch (Exception ex)
            {
                results.Add(new SpaceEquipFloorCheckResult
                {
                    SpaceType = businessSpaceType.Name,
                    SpaceFloorName = mFloor.ToString(),
                    IsRight = false,
                    RMessage = "检查过程出错：" + ex.Message
                });
                return results;
            }

            return results;
        }

        /// <summary>
        /// 根据设备Id取得实际归属的业务空间
        /// </summary>
        /// <param name="businessSpaceType">业务空间类型</param>
        /// <param name="equipId">设备Id</param> 
        /// <returns></returns>
        private MRevitEquipBase QuerySpaceByEquipId(GraphRelationType businessSpaceType, string equipId, string floorId)
        {
            /*按【设备归属业务空间@1484746298576237127】的关系添加条件查询业务空间
                 * 在条件字符串中加入【设备归属业务空间@1484746298576237127】的关系的三元组（图类型、关系类型、内外节点）*/
            var cond = new JObject();
            var include = new JArray();

            JObject triple = new JObject();
            triple.Add("graphType", businessSpaceType.Code);
            triple.Add("relType", businessSpaceType.Rel_Type);
            triple.Add("side", "fromId");
            triple.Add("fromId", equipId);
            include.Add(triple);

            cond.Add("include", include);

            var spaces = CommonConvert.FloorQuery_SubSet(floorId, cond, new string[] { businessSpaceType.Code });
            return spaces.FirstOrDefault();
        }

        /// <summary>
        /// 获取业务空间中设备的关系类型
        /// </summary>
        /// <returns></returns>
        private string GetEquipInSpaceGraphType(string graph, string description)
        {
            // The null-conditional operator yields null instead of throwing when no type
            // definition is found.
            return Global_Relation_Defination.Instance.FindTypeDefination(graph, description)?.Rel_Type;
        }

        public override void Export()
        {
            try
            {
                var wb = DCRExport.GetWorkbook();
                var sheet = wb.GetSheet(Name);
                var row0 = 3;
                var row3 = sheet.CreateRow(row0 - 1);
                row3.AddCell(0, $"总检查{Results.Count}条数据，未通过检查的如下", DataCheckNPOIStyle.Title);
                foreach (SpaceEquipFloorCheckResult item in Results)
                {
                    // Passing rows are skipped, so the style below always resolves to Error. Every
                    // row this check creates is a failure, so each one is written.
                    if (item.IsRight) continue;

                    row0++;
                    IRow row = sheet.CreateRow(row0);
                    var style = item.IsRight ? DataCheckNPOIStyle.Content : DataCheckNPOIStyle.Error;
                    int col = 0;
                    // The column order is space type, space name, space id, space floor, equipment
                    // name, equipment id, equipment floor, pass text and message.
                    row.AddCell(col++, item.SpaceType, style);
                    row.AddCell(col++, item.SpaceName, style);
                    row.AddCell(col++, item.SpaceId, style);
                    row.AddCell(col++, item.SpaceFloorName, style);
                    row.AddCell(col++, item.EquipName, style);
                    row.AddCell(col++, item.EquipId, style);
                    row.AddCell(col++, item.EquipFloorName, style);
                    var isRight = item.IsRight ? "通过" : "不通过";
                    row.AddCell(col++, isRight, style);
                    row.AddCell(col++, item.RMessage, style);
                }
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }
    }

    /// <summary>
    /// One failed row. SpaceName, SpaceId and the equipment fields are null in rows produced from
    /// errors, and the space fields are also null when no owning space was found.
    /// </summary>
    class SpaceEquipFloorCheckResult : DataCheckResultBase
    {
        /// <summary>
        /// 业务空间类型
        /// </summary>
        public string SpaceType { get; set; }
        /// <summary>
        /// 业务空间名称
        /// </summary>
        public string SpaceName { get; set; }
        /// <summary>
        /// 业务空间id
        /// </summary>
        public string SpaceId { get; set; }

        /// <summary>
        /// The floor whose spaces were queried. It is also filled in on error rows.
        /// </summary>
        public string SpaceFloorName { get; set; }
        /// <summary>
        /// 设备id
        /// </summary>
        public string EquipId { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName { get; set; }

        /// <summary>
        /// The floor name resolved from the equipment's own FloorId.
        /// </summary>
        public string EquipFloorName { get; set; }
    }
}
