/*
 * Holds one element's connector-system check outcome: its family name, its Revit element id, and
 * the 、-joined system type names that did and did not match the rule. Export defers entirely to
 * the base class.
 */
using Autodesk.Revit.DB;
using NPOI.SS.UserModel;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    /// <summary>
    /// 设备构件参考系统检查出来的不合格数据
    /// </summary>
    internal class EquipReferSystemCheckResult : ModeCheckResultBase
    {

        public string FamilyName { get; set; }
        /// <summary>
        /// 问题构件Id
        /// </summary>
        public string Id { get; set; }
        public string PassConnectorsName { get; set; }
        public string UnPassConnectorsName { get; set; }

        public override void Export()
        {
            base.Export();

        }
    }
}
