/*
 * Checks that the plan names of all documents from the base check's results form a gap-free,
 * duplicate-free stack of floors. FloorMiss sorts the documents with SSCSComparerByFloorName, then
 * walks adjacent pairs. Any repeated plan name, or any pair that IsContinuous rejects, makes the
 * whole check fail. That single verdict is then copied onto every per-document result. Export
 * writes one row per document and puts the shared verdict and message once, in cells spanning all
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANOAssistData;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.MEP;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.UserModel;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    /// <summary>
    /// Orders documents by plan name, first by which pattern in m_RuleFloorNames the name matches
    /// and then by the numeric value from GetFloorNameIndex.
    /// </summary>
    class SSCSComparerByFloorName : IComparer<QuavadorSignCheckResult>
    {
        public int Compare(QuavadorSignCheckResult x, QuavadorSignCheckResult y)
        {
            //通过然后进行排序
            //排序规则1 RF ，RFM排在最后
            //排序规则2 F 数字大小 数字相同的时候 1>1M>B1
            string floorName0 = x.RPlanName;
            string floorName1 = y.RPlanName;
            int ret = 0;

            if (floorName0 == floorName1)
            {
                ret = 0;
            }
            else
            {
                //使用正则匹配来比较
                var index0 = m_RuleFloorNames.FindIndex(t => Regex.IsMatch(floorName0, t));
                var index1 = m_RuleFloorNames.FindIndex(t => Regex.IsMatch(floorName1, t));

                if (index0 == index1)
                {
                    var r0 = GetFloorNameIndex(floorName0);
                    var r1 = GetFloorNameIndex(floorName1);
                    ret = r0.CompareTo(r1);
                }
                else
                {
                    // After the final negation, the order runs by ascending pattern index:
                    // unmatched names (-1), then RF, RFM, F and B groups. Within a group, names
                    // are ordered by descending numeric value, giving F3, F2, F1, then B1, B2 from
                    // the top down.
                    ret = index1.CompareTo(index0);
                }
            }
            //为了逆序添加 负号
            return ret * -1;
        }

        /// <summary>
        /// 根据楼层名称获取临时的index
        /// 不同的规则排序方式不一样
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        static double GetFloorNameIndex(string name)
        {
            // Each 'M' becomes '.', and then every character outside digits, '|' and '.' is
            // stripped; "F3" leaves "3", and "F1M" leaves "1.".
            var itmp = Regex.Replace(name.Replace('M', '.'), @"[^0-9|.]+", "");
            double ret = itmp.ToDouble();
            //如果满足 1m后面跟数字 认为是夹层
            if (Regex.IsMatch(name, @"^([BF][1-9]\d*M\d?|RFM\d?)$")) ret += 0.001;
            // Basement values are negated, so "B2" becomes -2 and sits below "B1" at -1.
            if (IsUnderground(name)) ret *= -1;
            return ret.Round(3);
        }
        static bool IsRFoRFM(string name)
        {
            return Regex.IsMatch(name, string.Format(@"{0}", @"^RF(-quavador)?$")) || Regex.IsMatch(name, string.Format(@"{0}", @"^RFM\d*$"));
        }
        static bool IsUpground(string name)
        {
            return Regex.IsMatch(name, string.Format(@"{0}", @"^F\s*"));
        }
        static bool IsUnderground(string name)
        {
            return Regex.IsMatch(name, string.Format(@"{0}", @"^B\s*"));
        }

        /// <summary>
        /// Takes two neighbours from the sorted list, upper floor first. The result is true when
        /// the lower floor is judged to follow the upper one without a gap.
        /// </summary>
        public static bool IsContinuous(QuavadorSignCheckResult x, QuavadorSignCheckResult y)
        {
            bool bRet = false;
            string floorName0 = x.RPlanName;
            string floorName1 = y.RPlanName;

            var f0 = GetFloorNameIndex(floorName0);
            var f1 = GetFloorNameIndex(floorName1);
            //如果其中有一个满足是RF或者RFM的情况下，暂时认为对方不存在缺失的情况
            //其他情况下，如果计算结果为负，则认为排序出错
            //如果计算结果大于1需要判断两个情况
            //如果F与B分开的情况下认为正确
            //如果不是F与B分开的情况小于2则认为正确
            //如果计算得到的差值大于2则认为错误

            if (IsRFoRFM(floorName0) || IsRFoRFM(floorName1))
            {
                bRet = true;
            }
            else
            {
                // The value is positive when the upper floor is higher, for example F3 over F2
                // gives 3 - 2 = 1.
                var tmp = f0 - f1;

                // A difference that IsBetween(0, 2) rejects leaves the result false. If IsThan(1,
                // 0) also holds, the pair passes only as an F floor over a B floor. That case is
                // for F1 (1) over B1 (-1), a difference of 2.
                if (tmp.IsBetween(0, 2))
                {
                    if (tmp.IsThan(1, 0))
                        bRet = IsUpground(floorName0) && IsUnderground(floorName1);
                    else
                        bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// The pattern order sets the group order used by Compare, so reordering these entries
        /// changes the sort.
        /// </summary>
        static List<string> m_RuleFloorNames = new List<string>() { @"^RF(-quavador)?$", @"^RFM\d*$", @"^F\s*", @"^B\s*" };
    }

    class FloorMiss : ModeCheckBase
    {
        public FloorMiss() : base()
        {
            Name = "楼层缺失检查";
            RIsNeedTwoMoreFloors = true;
        }


        [DataCheckProcessAspect]
        public override bool Check()
        {
            if (!RBase.IsRight)
            {
                IsRight = RBase.IsRight;
                return IsRight;
            }
            IsRight = GetCheckResult();
            // Every per-document result takes the single overall verdict, because a missing floor
            // cannot be blamed on one document.
            Results.ForEach(t => t.IsRight = IsRight);
            RMessage = IsRight ? "" : "楼层平面图名称错误或缺失楼层，请检查";
            return IsRight;
        }

        public override void Correct()
        {
        }

        bool GetCheckResult()
        {
            bool bRet = true;
            // With zero or one document there are no pairs to compare, and the check passes.
            if (RBase.Results.Count > 1)
            {
                var count = RBase.Results.Count;
                var list = RBase.Results.Select(t => t as QuavadorSignCheckResult).ToList();
                //对图纸按照楼层名称进行排序
                list.Sort(new SSCSComparerByFloorName());
                //相邻两项对比，如果差值相差2以上或者相差重复提示

                for (int i = 0; i < count - 1; i++)
                {
                    var pre = list[i];
                    var next = list[i + 1];
                    // Equal names compare as 0 and end up next to each other after the sort, so
                    // this catches duplicates; the loop stops at the first failure.
                    if (next.RPlanName == pre.RPlanName)
                    {
                        bRet = false;
                        break;
                    }
                    else if (!SSCSComparerByFloorName.IsContinuous(pre, next))
                    {
                        bRet = false;
                        break;
                    }
                }
            }
            // A result is added for every document, whatever the verdict, so Export lists all
            // documents.
            RBase.Results.ForEach(t => Results.Add(new FloorMissCheckResult() { RBase = t }));
            return bRet;
        }

        public override void Export()
        {
            var wk = DCRExport.GetWorkbook(false);
            try
            {
                var sheet = wk.GetSheet(Name);
                var row = 3;
                IRow tRow = null;
                // A single style taken from the overall verdict is used for every row.
                var style = IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.Error;
                //获得所有的结果信息
                foreach (var result in Results)
                {
                    row++;
                    var rRow = sheet.CreateRow(row);
                    // tRow keeps the first data row, at index 4, which later receives the shared
                    // verdict and message.
                    if (tRow == null) tRow = rRow;
                    var r = result.RBase as QuavadorSignCheckResult;
                    if (r == null) continue;
                    rRow.AddCell(0, r.RPlanName, style);
                    rRow.AddCell(1, r.RFileName, style);
                    rRow.AddCell(2, r.RPath, style);
                    rRow.AddCell(3, r.RPlanName, style);
                }

                if (tRow != null)
                {
                    var fi = tRow.RowNum;
                    // Columns 4 and 5 are spanned from the first data row to the last through
                    // MarginCellAndBorder, and the verdict and message are written once into the
                    // first row.
                    sheet.MarginCellAndBorder(fi, row, 4, 4);
                    sheet.MarginCellAndBorder(fi, row, 5, 5);
                    //规则检查通过情况
                    var rightString = IsRight ? "通过" : "不通过";
                    tRow.AddCell(4, rightString, style, true);
                    tRow.AddCell(5, RMessage, style, true);
                }
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }
    }

    /// <summary>
    /// Carries only the link to its document through RBase; its verdict is set by FloorMiss.Check.
    /// </summary>
    class FloorMissCheckResult : ModeCheckResultBase
    {
        public override void Export()
        {
            base.Export();
        }
    }
}
