/*
 * Checks that all floor documents listed by the parent result RBase use the same set of grids.
 * IsOnTheSameSetGrid groups the documents with a comparer that calls the pairwise overload. That
 * overload gathers the Grid elements of both documents, groups them by name and hands each
 * same-name group to CheckDocumentData.IsSameSetGrid. The check passes only when all documents
 * land in one group. Each document then gets a GridCheckResult carrying its 1-based group number,
 * and Check copies the overall outcome onto all of them. Export writes one row per document and
 * the status once, beside the first row.
 */
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RevitUtils.Extends;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using Autodesk.Revit.DB;
using NPOI.SS.UserModel;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Tools;
using ArxOne.MrAdvice.Advice;
using QUAVADOR.RevitUtils.MEP;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class GridCheck : ModeCheckBase
    {
        public GridCheck()
        {
            Name = "轴网检查";
            RIsNeedTwoMoreFloors = true;
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the parent check failed, its failure is copied and no grid is read.
            if (!RBase.IsRight)
            {
                IsRight = RBase.IsRight;
                return IsRight;
            }

            IsRight = IsOnTheSameSetGrid();

            // Every document's result takes the overall outcome, not its own group's.
            Results.ForEach(t =>
            {
                t.IsRight = IsRight;
            });
            RMessage = IsRight ? "" : "多个楼层文件所用轴网非同一套轴网，请检查";

            return IsRight;
        }

        public override void Correct()
        {
        }

        /// <summary>
        /// 当前项目中是否为同一套轴网
        /// </summary>
        /// <returns></returns>
        private bool IsOnTheSameSetGrid()
        {
            // With zero or one document the check passes and no GridCheckResult is created, so
            // Export then writes no rows.
            var result = true;

            //集合的数量大于1 则进行比较是否是同一套轴网
            if (RBase.Results.Count > 1)
            {
                //按项目中的轴网直线是否是同一条进行归类
                var gs = RBase.Results.GroupBy(t => t, new CommonEqualComparer<ModeCheckResultBase>((item0, item1) =>
                  {
                      // Two documents fall into the same group when the pairwise comparison below
                      // returns true for them.
                      return IsOnTheSameSetGrid(item0,item1);
                  }));

                var gIndex = 0;
                // Worked example: floors A and B match each other and C differs. That gives two
                // groups, so the check fails, with A and B numbered 1 and C numbered 2.
                result = gs.Count() == 1;
                foreach (var g in gs)
                {
                    // The group number is incremented before use, so numbering starts at 1.
                    gIndex++;
                    foreach (var item in g)
                    {
                        Results.Add(new GridCheckResult()
                        {
                            RBase = item,
                            GroupIndex = gIndex
                        });
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// 比较两个模型中的轴网是否一致
        /// </summary>
        /// <param name="b0"></param>
        /// <param name="b1"></param>
        /// <returns></returns>
        private bool IsOnTheSameSetGrid(ModeCheckResultBase b0, ModeCheckResultBase b1)
        {
            var sb0 = b0 as QuavadorSignCheckResult;
            var sb1 = b1 as QuavadorSignCheckResult;

            //从两个模型中获取轴网 组合 比较两个文件中的轴网是否一致
            var result = true;

            // The grids of both documents are pooled into one list, so that same-named grids from
            // the two files end up in the same group.
            var ds = new List<QuavadorSignCheckResult>() { sb0, sb1 };
            var gridAys = new List<Grid>();
            // Collection is repeated from scratch and ends only when every gathered Grid reports
            // IsValidObject, so the grouping below works on valid grid objects.
            do
            {
                gridAys.Clear();
                foreach (var item in ds)
                {
                    var document = item.RDocument;

                    //获取当前文档中的轴网
                    var gridAy = document.GetElements<Grid>();
                    gridAys.AddRange(gridAy);
                }
            } while (!gridAys.All(t => t.IsValidObject));

            // Grouping is by Name only. A name found in just one document gives a group holding
            // that document's grids alone, and its outcome is whatever IsSameSetGrid returns for
            // it.
            var gs = gridAys.GroupBy(t => t.Name);
            foreach (var g in gs)
            {
                //同名轴网 轴线不一致 则异常
                var r = CheckDocumentData.IsSameSetGrid(g.ToList());

                // Every name group is checked without stopping early; a single mismatching name
                // makes the pair unequal.
                if (!r)
                {
                    result = false;
                }
            }

            return result;
        }

        public override void Export()
        {
            var book = DCRExport.GetWorkbook(false);
            try
            {
                var sheet = book.GetSheet(this.Name);
                var startRowIndex = 3;
                IRow firstRow = null;
                // A single style is used for all rows, chosen from the overall outcome.
                var style = IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.Abnormal;
                foreach (GridCheckResult item in this.Results)
                {
                    startRowIndex += 1;
                    var row = sheet.CreateRow(startRowIndex);
                    if (firstRow == null)
                        firstRow = row;

                    var itemBase = item.RBase as QuavadorSignCheckResult;

                    if (itemBase == null)
                        continue;

                    row.AddCell(0, itemBase.RFloorName, style);
                    row.AddCell(1, itemBase.RFileName, style);
                    row.AddCell(2, itemBase.RPath, style);
                    // The group number shows which documents share a grid set.
                    row.AddCell(3, item.GroupIndex.ToString(), style);
                }

                if (firstRow != null)
                {
                    var firstIndex = firstRow.RowNum;
                    // Columns 4 and 5 are handled over the written rows, and the status and
                    // message go only in the first row.
                    sheet.MarginCellAndBorder(firstIndex, startRowIndex, 4, 4);
                    sheet.MarginCellAndBorder(firstIndex, startRowIndex, 5, 5);

                    var rightStyle = IsRight ? "通过" : "不通过";
                    firstRow.AddCell(4, rightStyle, style, true);
                    firstRow.AddCell(5, RMessage, style, true);


                }
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }
    }

    class GridCheckResult : ModeCheckResultBase
    {
        public int GroupIndex { get; set; }
    }
}
