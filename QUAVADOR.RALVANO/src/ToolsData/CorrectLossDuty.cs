/*
 * Reconciles a floor's cloud data with the data calculated from its model. GetCheckResult
 * downloads the floor's cloud data, recalculates the model data, and compares the two into an add
 * context and a delete context. It then drops items whose BimID passes IsOnlyDutyNoModelBIMID from
 * the delete context. Operate hands both contexts to RebuildCloudData, which uploads the deletions
 * before the additions; OperateAll repeats this for each floor from
 * DalUploadFloor.GetHasFileFloors, and OperateCurFloor does it for the active document's floor.
 * Upload and Del act on a single context and return false after showing any error.
 */
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAVADOR.RALVANO.ToolsData
{
    class CorrectLossDuty
    {
        public static void OperateAll()
        {
            // Only floors returned here are reconciled; a floor is processed through its MFloor.
            var floors = DalUploadFloor.GetHasFileFloors();
            foreach (var floor in floors)
            {
                Operate(floor.MFloor);
            }
        }
        public static void OperateCurFloor()
        {
            var floor = ExternalDataWrapper.Current.Doc.GetCurMFloor();
            // When the active document has no matching floor, nothing is downloaded or uploaded.
            if (floor != null) Operate(floor);
        }
        static void Operate(MFloor floor)
        {
            // GetCheckResult returns the add context as Item1 and the delete context as Item2. The
            // local names below are reversed, but passing them as (addContext, delcontext) puts
            // Item2 into RebuildCloudData's delcontext parameter, so deletions still go to the
            // delete step.
            var checkResult = GetCheckResult(floor);
            var delcontext = checkResult.Item1;
            var addContext = checkResult.Item2;
            RebuildCloudData(addContext, delcontext);
        }
        /// <summary>
        /// 获取对比数据,包括要删的，要增加的
        /// </summary>
        public static Tuple<CalcContext, CalcContext> GetCheckResult(MFloor floor)
        {
            Log4Net.Debug("start");
            // The cloud snapshot comes first; both contexts below are derived by comparing it with
            // the freshly calculated model data, with the third argument true in both calls.
            var dataInCould = DalCommon.DownLoadCouldData(floor, null);
            Log4Net.Debug("download");
            var dataInReal = ObjectCalc.Calc_Simple(floor);
            Log4Net.Debug("calc");
            var addcontext = DalModeFileManange.GetAddContext(dataInCould, dataInReal, true);
            Log4Net.Debug("addcontext");
            var delcontext = DalModeFileManange.GetDelContext(dataInCould, dataInReal, true);
            Log4Net.Debug("delcontext");
            // Only the delete context is filtered, so an item whose BimID passes
            // IsOnlyDutyNoModelBIMID is never removed from the cloud, though it can still be
            // added.
            RemoveNoBimIdDuty(delcontext);
            return new Tuple<CalcContext, CalcContext>(addcontext, delcontext);
        }
        /// <summary>
        /// 清理云端旧数据
        /// </summary>
        static void RebuildCloudData(CalcContext delcontext, CalcContext addContext)
        {
            // The delete context is marked and uploaded before the add context, so removals reach
            // the cloud before any additions are sent.
            delcontext.SetState(QUAVADOR.DotNetUtils.Logger.DocumentChangedOperator.Delete);
            delcontext.Upload();
            addContext.SetState(QUAVADOR.DotNetUtils.Logger.DocumentChangedOperator.Add);
            addContext.Upload();
        }
        /// <summary>
        /// 将核查结果上传到平台
        /// </summary>
        public static bool Upload(CalcContext context)
        {
            bool result = true;
            Log4Net.Debug("更新楼层数据开始");
            // Equipment is updated before equipment parts; if the first batch throws, the parts
            // batch is skipped, the error is shown and false is returned.
            try
            {
                DalEquip.BatchUpdate(context.MEquipments);
                DalCommon.BatchUpdate(context.MEquipmentParts);
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false, "");
                result = false;
            }
            Log4Net.Debug("更新楼层数据结束");
            return result;
        }
        /// <summary>
        /// 将核查结果从云端删除
        /// </summary>
        public static bool Del(CalcContext context)
        {
            bool result = true;
            try
            {
                // Spaces are handled before equipment, and the first exception stops the rest, so
                // some items may already be processed when false is returned.
                context.MSpaces.ToList().ForEach(t => t.DelOrClearBIMIDSave());
                context.MEquipments.ToList().ForEach(t => t.DelOrClearBIMIDSave());
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false, "");
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 将所有依据缺少构件造成交点判断失误的临时构件去除出来
        /// </summary>
        public static void RemoveNoBimIdDuty(CalcContext context)
        {
            // Each match set is copied with ToList before removal; removing while the Where query
            // still enumerates the same collection would fail.
            var removeFs = context.MEquipments.Where(t => t.BimID.IsOnlyDutyNoModelBIMID()).ToList();
            foreach (var item in removeFs) context.MEquipments.Remove(item);
            var removeFps = context.MEquipmentParts.Where(t => t.BimID.IsOnlyDutyNoModelBIMID()).ToList();
            foreach (var item in removeFps) context.MEquipmentParts.Remove(item);
            var removeFas = context.MBeacons.Where(t => t.BimID.IsOnlyDutyNoModelBIMID()).ToList();
            foreach (var item in removeFas) context.MBeacons.Remove(item);
        }
    }
}
