/*
 * Builds the list of checks for model checking or data checking and runs them. Execute checks each
 * item, writes each item's results and a summary sheet into one workbook, saves the workbook to
 * the context's save path, and then closes all open documents. In the model-check list the sign
 * check is placed first, and every other model check is given it as its base check.
 */
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using System.Collections.Generic;
using System.Linq;
using QUAVADOR.RALVANO.ToolsData.DataCheck;
using QUAVADOR.DotNetUtils.Others;

namespace QUAVADOR.RALVANO.ToolsData.CheckBase
{
    /// <summary>
    /// 检查项顶层逻辑亲
    /// </summary>
    public class CheckOperation
    {
        /// <summary>
        /// Any check type other than ModeCheck or DataCheck returns an empty list.
        /// </summary>
        public static List<ICheckBase> GetCheckItems(CheckType type)
        {
            List<ICheckBase> checkItems = new List<ICheckBase>();
            switch (type)
            {
                case CheckType.ModeCheck:
                    checkItems = GetModeCheckItems();
                    break;
                case CheckType.DataCheck:
                    checkItems = GetDataCheckItems();
                    break;
            }
            return checkItems;
        }

        public static List<ICheckBase> GetModeCheckItems()
        {
            List<ModeCheckBase> checkBases = new List<ModeCheckBase>();
            // This one check instance is shared as the base of every model check below.
            QuavadorSignCheck signBase = new QuavadorSignCheck(500);
            checkBases.Add(new FloorMiss());
            checkBases.Add(new FloorSequenceCheck());
            checkBases.Add(new UnitCheck());
            checkBases.Add(new GridCheck());
            checkBases.Add(new FamilyNameCheck());
            checkBases.Add(new EquipmentPartRefEqCheck());
            checkBases.Add(new ColumnCheck());
            checkBases.Add(new ElementRangeCheck());
            checkBases.Add(new QuavadorPositionCheck());
            checkBases.Add(new ConnectorCheck());
            checkBases.Add(new SystemCheck());
            checkBases.Add(new EquipmentInSpaceCheck());
            checkBases.Add(new EquipReferSystemCheck());
            checkBases.Add(new ParameterIntegrityCheck());

            // Links each model check to the shared sign check and ticks it; the sign check itself
            // is not set by this loop.
            checkBases.ForEach(t =>
            {
                t.SetBaseCheck(signBase);
                t.RIsChecked = true;
            });
            // The sign check is inserted at index 0 only after the loop, so it heads the list
            // without being linked to itself.
            checkBases.Insert(0, signBase);
            return checkBases.ToList<ICheckBase>();
        }

        public static List<ICheckBase> GetDataCheckItems()
        {
            List<DataCheckBase> checkBases = new List<DataCheckBase>();

            checkBases.Add(new DutyFMInfoCheck());
            checkBases.Add(new QRCodeContextCheck());
            checkBases.Add(new SpaceEquipFloorCheck());
            checkBases.Add(new MissDutyOrMode());
            checkBases.Add(new BIMDuplicationCheck());
            checkBases.Add(new DutyModeCodeDiff());
            // Data checks have no base check; each one is only ticked.
            checkBases.ForEach(t => { t.RIsChecked = true; });
            return checkBases.ToList<ICheckBase>();
        }

        private static void ExportResultSummary(List<ICheckBase> list)
        {
            // The selected building is read and converted to text before the try block, so a
            // failure here is not caught by it.
            var building = RALVANO.DataArrange.DalProjectTree.GetSelectedBuilding();
            var buildingName = building.ToString();
            var floors = RALVANO.DataArrange.DalProjectTree.GetSelectedFloors(false);
            try
            {
                var wb = DCRExport.GetWorkbook(false);
                // Writes into the summary sheet of the workbook that the item exports have already
                // filled.
                var sheet = wb.GetSheet("检查结果汇总");
                var buildingRow = sheet.GetRow(0);
                buildingRow.AddCell(1, buildingName, DataCheckNPOIStyle.Content);
                var floorRow = sheet.GetRow(1);
                // All selected floors share one cell, joined with "、".
                floorRow.AddCell(1, string.Join("、", floors.Select(t => t.ToString())), DataCheckNPOIStyle.Content);
                // Rows 0 and 1 hold the building and floors. Because rowIndex is incremented
                // before use, the first item goes to row 4 and the second to row 5.
                int rowIndex = 3;
                foreach (var item in list)
                {
                    ++rowIndex;
                    var cRow = sheet.CreateRow(rowIndex);
                    // Style value 1 when the item passed and 2 when it did not.
                    var cStyle = (DataCheckNPOIStyle)(item.IsRight ? 1 : 2);
                    int colIndex = 0;
                    // The check name cell links to that check's result sheet.
                    cRow.AddCell(colIndex++, item.Name, DataCheckNPOIStyle.HyperLink, true);
                    var c = cRow.GetCell(colIndex - 1);
                    c.Hyperlink = DCRExport.CreateLink(item.Name);
                    cRow.AddCell(colIndex++, item.RIsChecked ? "是" : "否", cStyle);
                    // The problem note appears only for a ticked check that found problems.
                    var comment = !item.IsRight && item.RIsChecked ? "包含问题数据" : "";
                    cRow.AddCell(colIndex++, comment, cStyle);
                }
            }
            catch (System.Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }

        public static void Execute(List<ICheckBase> list, CheckContext context)
        {
            // The progress total counts only ticked checks, but Check2 is called on every item in
            // the list.
            CheckProgressBarClient.Start("正在进行数据检查", list.Count(t => t.RIsChecked), false);
            list.ForEach(t => t.Check2(context));
            CheckProgressBarClient.UpdateBigTip("正在进行数据保存");
            // Clears the shared workbook before the exports, so results from an earlier run are
            // not carried into this one.
            DCRExport.ClearWorkbook();
            list.ForEach(t => t.Export2());
            // The summary comes after all exports and reads each item's IsRight and RIsChecked.
            ExportResultSummary(list);
            // The shared workbook is saved to the context's SavePath only after every sheet has
            // been written.
            DCRExport.Save(context.SavePath, DCRExport.GetWorkbook(false));
            DocumentQueue.CloseAll();
            CheckProgressBarClient.UpdateBigTip("结束");
        }

        /// <summary>
        /// Gives the template path for a check type, or null for any other type.
        /// </summary>
        public static string GetSaveTemplatePath(CheckType type)
        {
            string path = null;
            switch (type)
            {
                case CheckType.DataCheck:
                    path = DCRExport.DCRPath;
                    break;
                case CheckType.ModeCheck:
                    path = DCRExport.MCRPath;
                    break;
            }
            return path;
        }

    }

    /// <summary>
    /// Holds the settings of one check run: what to check, the template file, the building model Id
    /// and the output file.
    /// </summary>
    public class CheckContext
    {
        /// <summary>
        /// 检查内容
        /// </summary>
        public CheckType CheckType { get; set; }

        /// <summary>
        /// 模板文件
        /// </summary>
        public string TemplatePath { get; set; }

        /// <summary>
        /// 模型Id
        /// </summary>
        public string BuildingId { get; set; }

        /// <summary>
        /// 输出文件
        /// </summary>
        public string SavePath { get; set; }
    }
}
