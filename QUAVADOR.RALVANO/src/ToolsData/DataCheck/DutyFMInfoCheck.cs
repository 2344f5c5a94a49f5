/*
 * Checks that each piece of equipment in a building agrees with its linked FM record. Each
 * equipment's FMID is matched to an FM record, and the equipment's cloud JSON is compared with the
 * FM JSON field by field. Each compared pair becomes a DutyFMInfoCheckResult that lists the fields
 * whose values differ. Check passes only when every result is right. Export writes the failing
 * results into the sheet named after the check. The file also holds the result type and a WPF
 * converter that hides an element when its first bound value is an MFloor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using ArxOne.MrAdvice;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace QUAVADOR.RALVANO.ToolsData.DataCheck
{ 
    /// <summary>
    /// 检查资产与设备信息值是否一致
    /// </summary>
    class DutyFMInfoCheck : DataCheckBase
    {
        /// <summary>
        /// JSON keys that are never compared between the two records.
        /// </summary>
        List<string> m_IgnoreList = new List<string>() { "EquipID", "EquipName" };

        public DutyFMInfoCheck()
        {
            Name = "资产与设备信息不一致";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // The outcome is stored in IsRight as well as returned.
            IsRight = GetCheckResult();
            return IsRight;
        }

        public override void Correct()
        {
        }

        private List<MRevitEquipBase> CacheBuildingDutys()
        {
            return CommonConvert.CacheEqEc(Context.BuildingId);
        }

        private List<MEquipFM> CacheBuildingFMs()
        {
            return MatchFMConvert.GetAllEquipFmFromScanBuilding(Context.BuildingId);
        }

        /// <summary>
        /// With no building id the check fails with no results. Equipment that has no FMID, or
        /// whose FMID matches no FM record, adds no result and so cannot fail the check. Because
        /// All is true on an empty list, a building with no matched pairs passes.
        /// </summary>
        private bool GetCheckResult()
        {
            bool checkResult = true;
            var buildingId = Context.BuildingId;
            if (buildingId.IsNullOrEmptyExt())
            {
                checkResult = false;
                return checkResult;
            }

            var cacheEqEcs = CacheBuildingDutys();
            List<MEquipFM> fms = CacheBuildingFMs();

            foreach (var eqec in cacheEqEcs)
            {
                var id = eqec.FMID;
                if (id.IsNullOrEmptyExt())
                {
                    continue;
                }
                // Linear search over all FM records for each piece of equipment.
                var fm = fms.FirstOrDefault(t => t.Id == id);
                if (fm == null)
                {
                    continue;

                }

                var result = GetCheckResult(eqec, fm);
                // A null result, from an exception while comparing, is dropped.
                if (result == null) continue;

                Results.Add(result);
            }

            return Results.All(t => t.IsRight);
        }

        /// <summary>
        /// Only keys present in the equipment JSON are compared, and a field counts as different
        /// only when both values are non-empty and not equal as strings. An empty or missing value
        /// on either side is not reported, and "5" against "5.0" is a mismatch. If an exception is
        /// thrown, the result is returned as it stands: null if the failure came before the result
        /// was created, otherwise partly filled.
        /// </summary>
        private DutyFMInfoCheckResult GetCheckResult(MRevitEquipBase duty, MEquipFM fm)
        {
            DutyFMInfoCheckResult result = null;
            try
            {
                JObject dutyJson = duty.CloundJObject;
                var fmJsonStr = fm.FMJson;
                JObject fmJson = JObject.Parse(fmJsonStr);

                var propertyDefine = PEPCodeConvert.GetPropertyDefineTb(duty.EquipClassCode);
                StringBuilder message = new StringBuilder();
                foreach (var item in dutyJson)
                {
                    var key = item.Key;
                    if (m_IgnoreList.Contains(key))
                    {
                        continue;
                    }
                    var dutyValue = item.Value.ToString();
                    var fmValue = fmJson.GetValueEx(key);
                    if (dutyValue.IsNotNullEmptyExt() && fmValue.IsNotNullEmptyExt() && !dutyValue.Equals(fmValue))
                    {
                        var prop = propertyDefine.PropertyDefineItems.FirstOrDefault(t => t.CodeName == key);
                        // The field is named by its display name from the class's property
                        // definitions, or by its raw key if none matches. Each name is followed by
                        // the separator, so the message ends with one.
                        message.Append($"{prop?.Name ?? key}、");

                    }
                }

                result = new DutyFMInfoCheckResult();
                result.FloorName = DalProjectTree.GetFloorNameByFloorId(duty.FloorId);
                result.DutyId = duty.Id;
                result.DutyName = duty.ToString();
                result.BIMID = duty.BimID.GetBIMID().ToString();
                result.FMId = fm.Id;
                result.FMName = fm.ToString();
                result.IsRight = message.Length == 0;
                result.RMessage = result.IsRight ? "" : $"值不一致的信息点有：{message}";

            }
            catch (Exception)
            {
                return result;
            }
            return result;
        }

        /// <summary>
        /// The workbook must already hold a sheet named after this check; any failure, including a
        /// missing sheet, is shown to the user.
        /// </summary>
        public override void Export()
        {
            try
            {
                var book = DCRExport.GetWorkbook();
                var sheet = book.GetSheet(Name);
                // The title goes at row index 2. The counter is incremented before each row is
                // created, so data starts at index 4 and index 3 is left unwritten.
                int rowIndex = 3;
                IRow r = sheet.CreateRow(rowIndex - 1);
                // The total counts every result, passing ones included, while only failing rows
                // are listed below.
                r.AddCell(0, $"总检查{Results.Count}条数据，未通过检查的如下", DataCheckNPOIStyle.Title);
                // The cast assumes every entry in Results is a DutyFMInfoCheckResult.
                foreach (DutyFMInfoCheckResult item in Results)
                {
                    if (item.IsRight)
                        continue;

                    rowIndex++;
                    IRow row = sheet.CreateRow(rowIndex);

                    var style = item.IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.Error;
                    int cellIndex = 0;
                    // The column order is floor, FM id, FM name, equipment id, equipment name, BIM
                    // id, pass text and message.
                    row.AddCell(cellIndex++, item.FloorName, style);
                    row.AddCell(cellIndex++, item.FMId, style);
                    row.AddCell(cellIndex++, item.FMName, style);
                    row.AddCell(cellIndex++, item.DutyId, style);
                    row.AddCell(cellIndex++, item.DutyName, style);
                    row.AddCell(cellIndex++, item.BIMID, style);
                    var passText = item.IsRight ? "通过" : "不通过";
                    row.AddCell(cellIndex++, passText, style);
                    row.AddCell(cellIndex++, item.RMessage, style);

                }
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }

    }

    /// <summary>
    /// One compared equipment/FM pair; IsRight and RMessage come from the base class.
    /// </summary>
    class DutyFMInfoCheckResult : DataCheckResultBase
    {
        public string FloorName { get; set; }
        public string DutyId { get; set; }
        public string DutyName { get; set; }
        public string FMId { get; set; }
        public string FMName { get; set; }
        public string BIMID { get; set; }
    }


    /// <summary>
    /// One-way converter: the element is collapsed when the first bound value is an MFloor and
    /// visible otherwise; ConvertBack returns null.
    /// </summary>
    public class FloorRadioButtonVisibleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values[0] is MFloor ? Visibility.Collapsed : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

   
}
