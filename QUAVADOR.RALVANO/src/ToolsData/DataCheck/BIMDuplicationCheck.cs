/*
 * Runs three data checks on the selected building or floors and writes their results to Excel.
 * Each check fills the base class's Results list with rows and reduces it to one pass/fail flag.
 * BIMDuplicationCheck flags every duty that shares a BimID with another duty. MissDutyOrMode turns
 * each object that CorrectLossDuty reports for a floor into a failing row. QRCodeContextCheck
 * compares each ledger FM's equipment id with the object id stored on its QR code. Check must run
 * before Export, because Export only reads Results and writes them to the sheet whose name equals
 * the check's Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAVADOR.DotNetUtils.Extend;
using static WelraTec.SystemExtensions.EnumExtensions;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using NPOI.SS.UserModel;
using QUAVADOR.DotNetUtils.Others;
using ArxOne.MrAdvice.Advice;

namespace QUAVADOR.RALVANO.ToolsData.DataCheck
{
    /// <summary>
    /// Common shape of every result row: the Check methods reduce Results to a single flag by
    /// testing IsRight on each row, and Export colours a row by the same flag.
    /// </summary>
    [Serializable]
    class DataCheckResultBase
    {
        /// <summary>
        /// 作为标识，比对是否正确，规则在每个检查中的Check中查看，true:通过，false:不通过
        /// </summary>
        public bool IsRight { get; set; }

        /// <summary>
        /// 附加的提示信息，如果true为空，如果false为改该对象为什么false给出解释
        /// </summary>
        public string RMessage { get; set; }
    }

    #region 1、多个岗位共用一个bimID检查

    /// <summary>
    /// Finds duties of the selected building that share one BimID; every duty in such a group
    /// becomes a failing row.
    /// </summary>
    class BIMDuplicationCheck : DataCheckBase
    {
        public BIMDuplicationCheck()
        {
            // Name is also the lookup key for the worksheet in Export, so it must match a sheet in
            // the workbook returned by DCRExport.
            Name = "多个岗位共用一个bimID检查";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // RMessage stays empty on success and carries the summary message only when at least
            // one row failed.
            IsRight = GetCheckResult();
            RMessage = IsRight ? "" : "多个岗位对应一个BIMID，请检查。";
            return IsRight;
        }

        public override void Correct()
        {
           
        }

        /// <summary>
        /// 当前的台账
        /// </summary>
        /// <returns></returns>
        private bool GetCheckResult()
        {
            bool result = true;
            //数据获取
            var building = DalProjectTree.GetSelectedBuilding();
            // All duties of the building are loaded at once and grouped by BimID, and only groups
            // with two or more members whose key is not flagged by IsOnlyDutyNoModelBIMID are
            // kept.
            List<MRevitEquipBase> mRevitEquipBases = DalCommon.GetAllDutys(building.Id);
            //GroupBy岗位编码
            var duties = mRevitEquipBases.GroupBy(t => t.BimID);
            //过滤存在两条岗位编码，且非默认
            var query = duties.Where(t => t.Count() >= 2 && !t.Key.IsOnlyDutyNoModelBIMID());

            // Every row produced is failing, so the result is true only when Results holds no rows
            // at all; for duties with BimIDs "X", "X", "Y", group "X" yields two failing rows and
            // the check returns false.
            Results.AddRange(GetCheckResult(query));
            //在基类中已经声明一个基类集合Results,
            return Results.All(t => t.IsRight);
        }

        /// <summary>
        /// 进行当前检查
        /// </summary>
        /// <param name="groups"></param>
        /// <returns></returns>
        private List<BIMDuplicationCheckResult> GetCheckResult(IEnumerable<IGrouping<string, MRevitEquipBase>> groups)
        {
            // An exception from any group stops the loop silently, and the rows collected before
            // it are still returned.
            List<BIMDuplicationCheckResult> results = new List<BIMDuplicationCheckResult>();
            try
            {
                foreach (var item in groups)
                {
                    results.AddRange(GetCheckResult(item));
                }
            }
            catch (Exception )
            {
            }
            return results;
        }

        /// <summary>
        /// Builds one failing row per duty in a group, provided the key yields a BIM id and a floor
        /// id.
        /// </summary>
        private List<BIMDuplicationCheckResult> GetCheckResult(IGrouping<string, MRevitEquipBase> group)
        {
            List<BIMDuplicationCheckResult> results = new List<BIMDuplicationCheckResult>();
            try
            {

                //检查规则：21_2_缀版层拆分_002
                string bimid = group.Key;
                // A key that GetBIMID turns into -1 produces no rows, so that group counts as
                // passing.
                int b = bimid.GetBIMID();
                if (b == -1) return results;
                string fid = bimid.GetFloorId();
                bool isempty = fid.IsNullOrEmpty();
                // A key without a floor id is likewise skipped and adds nothing to Results.
                if (isempty) return results;
                // The floor name is looked up once per group and shared by all of its rows.
                string fname = DalProjectTree.GetFloorNameByFloorId(fid);
                foreach (var duty in group)
                {
                    var item = new BIMDuplicationCheckResult();
                    item.FloorName = fname;
                    item.DutyId = duty.Id;
                    item.DutyName = duty.ToString();
                    // BIMID holds the parsed number as text, not the raw group key.
                    item.BIMID = b.ToString();
                    item.IsRight = false;
                    results.Add(item);
                }
            }
            catch (Exception ex)
            {
                // The error is shown to the user, and rows added before the failure are kept.
                ex.Show();
            }
            finally
            {

            }
            return results;
        }

        public override void Export()
        {
            try
            {
                // The title goes on row index 2, and data starts at index 4 because i is
                // incremented before each CreateRow, so row index 3 stays empty.
                IWorkbook workbook = DCRExport.GetWorkbook(false);
                var sheet = workbook.GetSheet(Name);
                int i = 3;
                IRow row = sheet.CreateRow(i - 1);
                row.AddCell(0, $"总检查{Results.Count}条数据，未通过检查的如下", DataCheckNPOIStyle.Title);
                //字段定义
                foreach (BIMDuplicationCheckResult item in Results)
                {
                    i++;
                    IRow r = sheet.CreateRow(i);
                    // Failing rows use the yellow style; in this check every row is failing.
                    var st = item.IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.YellowNormal;
                    int j = 0;
                    r.AddCell(j++, item.FloorName,st);
                    r.AddCell(j++, item.DutyId,st);
                    r.AddCell(j++, item.DutyName, st);
                    r.AddCell(j++, item.BIMID, st);
                    string rs = item.IsRight ? "通过" : "不通过";
                    r.AddCell(j++, rs, st);
                    r.AddCell(j++, item.RMessage, st);
                }
            }
            catch (Exception ex)
            {
                ex.Show();
            }
        }
    }

    /// <summary>
    /// One row per duty in a shared-BimID group, as written to the export sheet.
    /// </summary>
    class BIMDuplicationCheckResult : DataCheckResultBase
    {
        public string FloorName { get; set; }
        public string DutyId { get; set; }
        public string DutyName { get; set; }
        public string BIMID { get; set; }
    }

    #endregion 
    #region 2、缺失基层设备检查

    /// <summary>
    /// For each selected floor, lists model objects that have no duty and duties whose bimID has no
    /// model object.
    /// </summary>
    class MissDutyOrMode : DataCheckBase
    {
        public MissDutyOrMode()
        {
            Name = "物理世界对象与模型一致性检查";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // Unlike BIMDuplicationCheck, this check does not set RMessage; each row carries its
            // own message instead.
            IsRight = GetCheckResult();
            return IsRight;
        }

        public override void Correct()
        {
        }

        /// <summary>
        /// 当前的台账
        /// </summary>
        /// <returns></returns>
        private bool GetCheckResult()
        {
            bool result = true;
            //数据获取
            List<MFloor> mFloors = DalProjectTree.GetSelectedFloors(true);
            // GetSelectedFloors(true) supplies the floors, and each floor adds its own rows to the
            // shared Results list.
            foreach (var mFloor in mFloors)
            {
                Results.AddRange(GetCheckResult(mFloor));
            }
            // Every row built for this check has IsRight false, so the check passes only when no
            // floor produced a row.
            bool r = Results.All(t => t.IsRight);
            return r;
        }

        /// <summary>
        /// 进行当前检查
        /// </summary>
        /// <param name="mFloor"></param>
        /// <returns></returns>
        private List<MissDutyOrModeCheckResult> GetCheckResult(MFloor mFloor)
        {
            List<MissDutyOrModeCheckResult> results = new List<MissDutyOrModeCheckResult>();
            // A failure for this floor is reported as a failed row for it; the other floors are
            // still checked.
            try
            {
                // The tuple's Item1 is processed as objects present in the model but without a
                // duty, and Item2 as duties whose bimID has no model object, matching the messages
                // set in the overload below.
                var list = CorrectLossDuty.GetCheckResult(mFloor);
                results.AddRange(GetCheckResult(list.Item1,true));
                results.AddRange(GetCheckResult(list.Item2,false));
            }
            catch (Exception ex)
            {
                // A floor whose lookup throws still appears in the export as one failing row that
                // carries the exception message.
                results.Add(new MissDutyOrModeCheckResult
                {
                    FloorName = mFloor.ToString(),
                    IsRight = false,
                    RMessage = "检查过程出错：" + ex.Message
                });
            }
            return results;
        }

        /// <summary>
        /// Turns one calc context into failing rows; isadd chooses which message to use and whether
        /// duty fields are filled.
        /// </summary>
        private List<MissDutyOrModeCheckResult> GetCheckResult(QUAVADOR.RALVANO.Calc.CalcContext calcContext,bool isadd)
        {
            List<MissDutyOrModeCheckResult> results = new List<MissDutyOrModeCheckResult>();
            try
            {
                var logslst = DalLogOperate.GetLogs(calcContext.MFloor.Id);
                // Logs are grouped by their Id, and below they are matched against the parsed
                // BIMID text of each row.
                var logsGroupByBimId = logslst.GroupBy(t => t.Id);
                // The lambda captures calcContext, isadd and the log groups, so all four object
                // collections share the same row-building rule.
                Action<List<MRevitEquipBase>,List<MissDutyOrModeCheckResult>, DCElementType> action = (dutys,t, type) =>
                {
                    foreach (var duty in dutys)
                    {
                        var item = new MissDutyOrModeCheckResult();
                        item.FloorName = calcContext.MFloor.ToString();
                        item.IsRight = false;
                        item.Type = type;
                        // GetBIMID can return -1, in which case the row's BIMID is "-1".
                        item.BIMID = duty.BimID.GetBIMID().ToString();
                        if (isadd)
                        {
                            item.RMessage = "模型中有可识别构件，但物理世界未找到对应岗位";
                        }
                        else
                        {
                            // Duty id and name are filled only for the duty side; model-only rows
                            // leave them null, and the export shows them as empty cells.
                            item.DutyId = duty.Id;
                            item.DutyName = duty.ToString();
                            item.RMessage = "岗位bimID有值，但在模型中未找到的对应构件";
                        }
                        var log = logsGroupByBimId?.FirstOrDefault(m => m.Key == item.BIMID);
                        if (log != null)
                        {
                            // When the matching logs combine into a non-null record, the message
                            // becomes "未上传模型" for both sides, replacing the one set above.
                            var dlm = DalLogOperate.CombineLogs(log.ToList());
                            if (dlm != null)
                                item.RMessage = "未上传模型";
                        }
                        t.Add(item);
                    }
                };
                // The collections are processed in the order equipment, equipment part, beacon,
                // space, and rows appear in that order in the export.
                action(calcContext.MEquipments.ToList<MRevitEquipBase>(), results, DCElementType.Equipment);
                action(calcContext.MEquipmentParts.ToList<MRevitEquipBase>(), results, DCElementType.EuipmentPart);
                action(calcContext.MBeacons.ToList<MRevitEquipBase>(),        results, DCElementType.Beacon);
                action(calcContext.MSpaces.ToList<MRevitEquipBase>(),         results, DCElementType.Space);
            }
            catch (Exception ex)
            {
                // An exception is written to the console, and the rows built so far for this
                // context are returned without the remaining collections.
                Console.WriteLine(ex);
            }
            finally
            {

            }
            return results;
        }

        /// <summary>
        /// Uses the same layout as the first check's export, plus a column holding the display text
        /// of the element type.
        /// </summary>
        public override void Export()
        {
            try
            {
                IWorkbook workbook =  DCRExport.GetWorkbook(false);
                var sheet = workbook.GetSheet(Name);
                int i = 3;
                IRow row = sheet.CreateRow(i - 1);
                row.AddCell(0, $"总检查{Results.Count}条数据，未通过检查的如下", DataCheckNPOIStyle.Title);
                //字段定义
                foreach (MissDutyOrModeCheckResult item in Results)
                {
                    i++;
                    IRow r = sheet.CreateRow(i);
                    var st = item.IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.YellowNormal;
                    int j = 0;
                    r.AddCell(j++, item.FloorName, st);
                    r.AddCell(j++, item.DutyId, st);
                    r.AddCell(j++, item.DutyName, st);
                    r.AddCell(j++, item.Type.GetDisplay(), st);
                    r.AddCell(j++, item.BIMID, st);
                    string rs = item.IsRight ? "通过" : "不通过";
                    r.AddCell(j++, rs, st);
                    r.AddCell(j++, item.RMessage, st);
                }
            }
            catch (Exception ex)
            {
                ex.Show();
            }
        }
    }

    /// <summary>
    /// Result row for the model-versus-duty check; Type records which of the four collections the
    /// object came from.
    /// </summary>
    class MissDutyOrModeCheckResult : DataCheckResultBase
    {
        /// <summary>
        /// 楼层名称
        /// </summary>
        public string FloorName { get; set; }
        /// <summary>
        /// 部件id
        /// </summary>
        public string DutyId { get; set; }
        /// <summary>
        /// 部件名称
        /// </summary>
        public string DutyName { get; set; }
        /// <summary>
        /// 部件的bimid
        /// </summary>
        public string BIMID { get; set; }
        /// <summary>
        /// 部件分类
        /// </summary>
        public string FamilyName { get; set; }
        /// <summary>
        /// 岗位类型
        /// </summary>
        public DCElementType Type { get; set; }
    }

    #endregion 

    #region 3、物理世界中资产岗位关系与二维码中存的关系一致性检查


    /// <summary>
    /// Checks that the duty linked to each ledger FM in the building matches the object id stored
    /// on that FM's QR code.
    /// </summary>
    class QRCodeContextCheck : DataCheckBase
    {
        public QRCodeContextCheck()
        {
            Name = "物理世界中资产岗位关系与二维码中存的关系一致性检查";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            IsRight = GetCheckResult();
            return IsRight;
        }

        public override void Correct()
        {
        }

        /// <summary>
        /// 构建的所有台账设备FM
        /// </summary>
        /// <returns></returns>
        private List<MEquipFM> CacheBuildingFMs()
        {
            // The FMs come from the building scan keyed by Context.BuildingId.
            var result=QUAVADOR.RALVANO.JsonConvert. MatchFMConvert
                .GetAllEquipFmFromScanBuilding(Context.BuildingId);
            return result;
        }

        private bool GetCheckResult()
        {
            bool result = true;
            //数据获取
            string buildingId = Context.BuildingId;
            // An empty building id fails the check without adding any rows.
            if (buildingId.IsNullOrEmptyExt())
            {
                result = false;
                return result;
            }
            List<MEquipFM> mEquipFms = CacheBuildingFMs();
            // QR codes for all FM ids are fetched in one query and then matched by FmId in memory.
            var codes = QRCodeConvert.QueryQRCodeList(mEquipFms.Select(t => t.Id).ToList());
            foreach (var fm in mEquipFms)
            {
                //台账中不存的就不检查了
                if (fm.EquipmentId.IsNullOrEmptyExt()) continue;
                //台账中存的就必须在二维码中存
                var mQrCodeObject = codes.FirstOrDefault(t => t.FmId == fm.Id);
                // An FM with no QR code is skipped, so it counts neither as passing nor as
                // failing.
                if (mQrCodeObject == null) continue;
                
                var r = GetCheckResult(fm, mQrCodeObject);
                if (r == null) continue;
                Results.Add(r);
            }

            result = Results.All(t => t.IsRight);
            return result;
        }

        /// <summary>
        /// 进行当前检查
        /// </summary>
        /// <returns></returns>
        private QRCodeContextCheckResult GetCheckResult(MEquipFM fm,MQRCode qrcode)
        {

            QRCodeContextCheckResult result = null;
            try
            {
                var dutyId = fm?.EquipmentId;
                if (dutyId == null) return result;
                //台账中如果不存的就不管
                if (qrcode==null) return result;
               
                result = new QRCodeContextCheckResult();
                result.QRKey = qrcode.QRKey;
                result.FMId = qrcode.FmId;
                result.DutyId = dutyId ;
                result.ReferDutyId = qrcode.ObjectId;
                // The comparison is an exact string equality; "D1" against "d1" fails.
                result.IsRight =result.DutyId == result.ReferDutyId;
                result.RMessage = result.IsRight ? "" : "物理世界中资产与设备关系与资产二维码内容不一致，请更新";
            }
            catch (Exception )
            {
                // If an exception is thrown after the object is created, the partly filled row is
                // returned and added to Results.
                return result;
            }
            return result;
        }

        public override void Export()
        {
            try
            {
                IWorkbook workbook = DCRExport.GetWorkbook(false);
                var sheet = workbook.GetSheet(Name);
                int i = 3;
                IRow row = sheet.CreateRow(i - 1);
                row.AddCell(0, $"总检查{Results.Count}条数据，未通过检查的如下", DataCheckNPOIStyle.Title);
                //字段定义
                foreach (QRCodeContextCheckResult item in Results)
                {
                    // Only failing rows are written, but the title count still includes every row
                    // in Results.
                    if(item.IsRight)continue;
                    i++;
                    IRow r = sheet.CreateRow(i);
                    var st = item.IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.YellowNormal;
                    int j = 0;
                    r.AddCell(j++, item.QRKey, st);
                    r.AddCell(j++, item.FMId, st);
                    r.AddCell(j++, item.DutyId, st);
                    r.AddCell(j++, item.ReferDutyId, st);
                    string rs = item.IsRight ? "通过" : "不通过";
                    r.AddCell(j++, rs, st);
                    r.AddCell(j++, item.RMessage, st);
                }
            }
            catch (Exception ex)
            {
                ex.Show();
            }
        }
    }

    /// <summary>
    /// One comparison between an FM's linked duty and the duty stored on its QR code.
    /// </summary>
    class QRCodeContextCheckResult : DataCheckResultBase
    {
        /// <summary>
        /// 二维码上存储的信息的Key
        /// </summary>
        public string QRKey { get; set; }
        /// <summary>
        /// 台账设备Id（FMId）
        /// </summary>
        public string FMId { get; set; }
        /// <summary>
        /// 当前的设备关联的岗位Id
        /// </summary>
        public string DutyId { get; set; }
        /// <summary>
        /// 二维码上存储的准确的岗位Id
        /// </summary>
        public string ReferDutyId { get; set; }
    }
    #endregion 

}
