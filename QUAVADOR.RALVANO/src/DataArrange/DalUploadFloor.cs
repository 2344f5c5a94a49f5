/*
 * Keeps floor model files in step with the cloud: it closes open floor documents, downloads newer
 * files, lists floors that have a local file, and picks out changed floors for upload. Downloading
 * runs through CheckAndBeginDownLoadFile, which calls IsAllFloorClosed and then BeginDownLoadFile.
 * Uploading starts with PrepareUploadFloors, which returns the changed floors and their topology
 * graphs. Per floor, UploadDataOperate then builds a cloud context and a local context, reconciles
 * them in WrapperContext and uploads both, and AfterUploadOperate cleans up. The reconcile step
 * works by setting the Operator flag on duty and relation objects in place, and each Upload later
 * reads those flags.
 */
using Autodesk.Revit.DB;
using System.Reflection;
using Newtonsoft.Json.Linq;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RevitUtils;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Extend;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QUAVADOR.RALVANO.WinView.TraceView;
using QUAVADOR.RALVANO.FileStream;

namespace QUAVADOR.RALVANO.DataArrange
{
    /// <summary>
    /// Stateless helper class; every member is static and works on contexts, documents and floors
    /// passed in or fetched from other data classes.
    /// </summary>
    public class DalUploadFloor
    {
        /// <summary>
        /// Downloads only when IsAllFloorClosed returns true. If the user declines the save
        /// confirmation for modified floors, no file is downloaded.
        /// </summary>
        public static void CheckAndBeginDownLoadFile()
        {
            Log4Net.Debug("开始：检测是否需要下载模型，如果需要下载");
            if (!IsAllFloorClosed()) return;
            Log4Net.Debug("中间：检测下载模型，如果需要下载");
            BeginDownLoadFile();
            Log4Net.Debug("结束：检测是否需要下载模型，如果需要下载");
        }



        /// <summary>
        /// 启动模型下载，返回是否下载完成
        /// </summary>
        /// <returns></returns>
        public static bool BeginDownLoadFile()
        {
            // Each entry is a tuple whose first item is the local file path; ReDownLoadFile builds
            // the same shape as (path, 2, floor name).
            var needDownloadFiles = DalVisionOperate.GetNeedDownLoadFiles();
            int total = needDownloadFiles.Count;
            int index = 0;
            int successcount = 0;
            int floorcount = needDownloadFiles.Count;
            // Files are downloaded one at a time, and the index gives each file's position out of
            // floorcount. The first failure stops the loop, so later files are not attempted.
            foreach (var file in needDownloadFiles)
            {
                index++;
                bool isSuccess = UpLoadFileRequest.DownLoadFileAsync(file, floorcount, index);
                if (isSuccess)
                {
                    // The file name is the version key here. The cloud version is stored as the
                    // local version, and the floor's project logs are cleared before the watch
                    // refresh.
                    string key = file.Item1.GetFileName();
                    DalVisionOperate.SaveLocalVision(key, DalVisionOperate.GetCloudFileVision(key));
                    ProjectLogManager.ClearFile(file.Item1);
                    GplotWatch.RefreshAll(DateTime.Now);
                    successcount++;
                }
                else break;
            }
            // Example: with 3 files where the second fails, successcount is 1, so the window is
            // closed with false and the method returns false. With no files, no window is closed
            // and the method returns true because 0 == 0.
            if (!(floorcount < 1)) UpLoadFileRequest.CloseDownloadWin(floorcount == successcount, true);
            return total == successcount;
        }



        /// <summary>
        /// 重新下载特定文件
        /// </summary>
        /// <param name="floor"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool? ReDownLoadFile(MFloor floor, ref string msg)
        {
            // Returns a tri-state: null when the local file already matches the cloud, otherwise
            // whether the single download succeeded; msg is set in both cases.
            string fullpath = floor.FullPath;
            bool? result;
            if (DalVisionOperate.IsFileChanged(fullpath, floor.ToString()))
            {
                // A count and index of 1, 1 present this as a single-file download.
                Tuple<string, int, string> file = new Tuple<string, int, string>(fullpath, 2, floor.ToString());
                result = UpLoadFileRequest.DownLoadFileAsync(file, 1, 1);
                msg = result == true ? "模型文件更新成功" : "模型文件更新失败";
                // This branch keys the version by floor.Id, not by file name as BeginDownLoadFile
                // does. The log clearing and refresh below run whether or not the download
                // succeeded.
                string key = floor.Id;
                if (result == true) DalVisionOperate.SaveLocalVision(key, DalVisionOperate.GetCloudFileVision(key));
                ProjectLogManager.ClearFile(file.Item1);
                GplotWatch.RefreshAll(DateTime.Now);
            }
            else
            {
                msg = "本地已是最新模型文件，无需更新；";
                result = null;
            }
            return result;
        }


        /// <summary>
        /// 获得已存在本地的指定楼层
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UploadFloor> GetHasFileFloors()
        {
            // Floors flagged IsMissFile are skipped, so every returned item has a non-null MFloor;
            // callers' lambdas dereference t.MFloor without checking.
            var hasFileFloors = new ObservableCollection<UploadFloor>();
            var allFloors = DalProjectTree.GetAllFloors(true);

            foreach (var item in allFloors)
            {
                var uploadFloor = new UploadFloor();
                uploadFloor.BuildingName = item.BuildingId;
                uploadFloor.FloorName = item.ToString();
                // FloorPath is built from the relative path and RevitName, e.g. RelativePath "B1"
                // and RevitName "F2" give "B1\F2.rvt" on Windows.
                uploadFloor.FloorPath = System.IO.Path.Combine(item.RelativePath, item.RevitName + ".rvt");
                if (!item.IsMissFile)
                {
                    uploadFloor.MFloor = item;
                    hasFileFloors.Add(uploadFloor);
                }
            }
            return hasFileFloors;
        }




        /// <summary>
        /// Returns true when no document or no active UI document is open. Otherwise it closes
        /// every open document whose PathName equals a local floor's FullPath and leaves other
        /// documents open. It returns false only when modified floors exist and the user does not
        /// confirm.
        /// </summary>
        public static bool IsAllFloorClosed()
        {
            // The Revit API cannot close the active document, so a placeholder file is opened and
            // activated whenever the active document is one of the floors.
            var placeholderFile = RALVANOConst.EmptyFilePath;
            var uiApp = ExternalDataWrapper.Current.UiApp;
            DocumentSet documents = uiApp.Application.Documents;
            if (documents.IsEmpty)
            {
                return true;
            }
            var allFloors = GetHasFileFloors();
            if (uiApp.ActiveUIDocument == null)
            {
                return true;
            }
            // Switches to the placeholder only if the active document is a floor. After one switch
            // the placeholder is active, so the second call below does nothing.
            Action checkactivedoc = () => {
                string activeName = uiApp.ActiveUIDocument.Document.PathName;
                var activeFloor = allFloors.FirstOrDefault(t => t.MFloor.FullPath == activeName);
                if(activeFloor == null)
                {
                    return;
                }
                uiApp.OpenAndActivateDocument(placeholderFile);
            };
            var modifiedFloors = new List<Document>();
            var unModifiedFloors = new List<Document>();
            // Documents are sorted by IsModified so that only the modified ones need the user's
            // confirmation.
            foreach (Document document in documents)
            {
                string activeName = document.PathName;
                var activeFloor = allFloors.FirstOrDefault(t => t.MFloor.FullPath == activeName);
                if (activeFloor == null)
                {
                    continue;
                }
                if (document.IsModified) { modifiedFloors.Add(document); }
                else { unModifiedFloors.Add(document); }
            }
            if (modifiedFloors.Count > 0)
            {
                WinUploadSaveFileConfirm win = new WinUploadSaveFileConfirm();
                bool? isSure = win.ShowDialog();
                // A cancelled or closed dialog gives null or false, and both abort without closing
                // anything.
                if (isSure != true)
                {
                    return false;
                }
                checkactivedoc();
                foreach (var f in modifiedFloors)
                {
                    // Close(true) saves each modified floor before closing it.
                    f.Close(true);
                }
            }
            // Needed again for the case with no modified floors, where the active floor has not
            // yet been swapped out.
            checkactivedoc();
            foreach (var f in unModifiedFloors)
            {
                // Close(false) closes without saving; these documents report no changes anyway.
                f.Close(false);
            }
            return true;
        }



        /// <summary>
        /// 是否需要下载模型文件
        /// </summary>
        /// <returns></returns>
        public static bool IsNeedUpdataFile()
        {
            // The initial true is always overwritten. The result is true exactly when at least one
            // floor file is overdue, after the user has seen them listed in the tip window.
            bool result = true;
            var hasFileFloors = GetHasFileFloors();
            var overedFloors = new ObservableCollection<UploadFloor>(hasFileFloors.Where(t => DalVisionOperate.IsModifyFileOverdue(t.MFloor.FullPath, t.MFloor.ToString())).ToList());
            if (overedFloors.Count > 0)
            {
                WinUploadTipFileOverdue win = new WinUploadTipFileOverdue();
                win.UploadFloors = overedFloors;
                win.ShowDialog();
            }
            result = overedFloors.Count > 0;
            return result;
        }


        #region ===上传前的处理工作===

        /// <summary>
        /// 准备待上载楼层
        /// </summary>
        /// <returns></returns>
        public static VMUploadModeManage PrepareUploadFloors()
        {
            // Returns null on any exception, after showing a message, so callers must check the
            // result before using UploadFloors.
            Log4Net.Info($"PrepareUpload Start");
            string floorInfo = String.Empty;
            var upload = new VMUploadModeManage();
            try
            {
                var hasFileFloors = GetHasFileFloors();
                // Only floors whose local file differs from the recorded version are offered for
                // upload.
                var modifiedFloors = new ObservableCollection<UploadFloor>(hasFileFloors.Where(t => DalVisionOperate.IsFileChanged(t.MFloor.FullPath, t.MFloor.ToString())).ToList());
                // One list of graph instances is fetched once, so every changed floor refers to
                // the same eight objects.
                var topologyGriphs = GetAllTopologyGriphs();
                foreach (var item in modifiedFloors)
                {
                    if (item == null) continue;
                    // Holds the name of the floor being processed so the error message can name
                    // it.
                    floorInfo = item.MFloor.ToString();
                    foreach (var rt in topologyGriphs)
                    {
                        item.ReferGriphs.Add(rt);
                    }
                    item.IsUpload = true;
                }
                upload.UploadFloors = modifiedFloors;
                // Every floor gets the same graphs, so the name-based merge yields the eight
                // entries, or none if no floor changed.
                upload.MTopologyGriphs = PrepareMTopologyGriphs(modifiedFloors);
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false, $"楼层 {floorInfo ?? String.Empty} 打开异常或网络异常，请检查后再进行操作！\r\n");
                upload = null;
            }
            Log4Net.Info($"PrepareUpload Start");
            return upload;
        }



        /// <summary>
        /// Marks an existing duty as DeleteSave and ignores null.
        /// </summary>
        private static void OperateDelSaveDutyLog(MRevitEquipBase mode)
        {

            if (mode != null)
            {
                mode.Operator = DocumentChangedOperator.DeleteSave;
            }
        }


        /// <summary>
        /// 上载之 ：进行更改日志计算
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="elem"></param>
        /// <param name="context"></param>
        private static void OperateModifyLog(MRevitEquipBase mode, Element elem, CalcContext context)
        {
            // A deleted element or deleted space ends processing here, with the Delete flag
            // already set on mode.
            if (JudgeDeleteOperate(mode, elem)) return;
            // tempmode is the equipment model read fresh from the element and is compared against
            // the existing mode.
            var tempmode = DalCommon.GetEquipmentBase(elem);
            if (mode != null)
            {
                IsEquipClassCodeChanged(mode, elem, tempmode, context);
            }
            else
            {
                // With no existing mode and only a default equipment read from the element,
                // nothing is recorded.
                if (tempmode.IsNullOrDefaultEquip()) return;
                // A local element with no published duty id, or whose id is not found in the
                // cloud, is added as new. Otherwise the cloud object takes the local BimID and is
                // compared and added in its place.
                string id = tempmode.GetDutyBIMRelationByBIM()?.DutyId;
                if (id.IsNullOrEmpty())
                {
                    tempmode.Operator = DocumentChangedOperator.Add;
                    context.Add(tempmode);
                }
                else
                {
                    MRevitEquipBase cloudmode = CommonConvert.QueryObjectById(id);
                    if (cloudmode == null)
                    {
                        tempmode.Operator = DocumentChangedOperator.Add;
                        context.Add(tempmode);
                    }
                    else
                    {
                        cloudmode.BimID = tempmode.BimID;
                        IsEquipClassCodeChanged(cloudmode, elem, tempmode, context);
                        context.Add(cloudmode);
                    }
                }
            }
        }

        /// <summary>
        /// The outcome is chosen by class code, compared through GetOriginCode. When the origin
        /// codes match, mode becomes Modify and re-reads the element's parameters. When they differ
        /// and tempmode is a default equipment, mode is deleted. When they differ otherwise, mode
        /// is deleted and tempmode is added as new. Returns true only in that last case.
        /// </summary>
        private static bool IsEquipClassCodeChanged(MRevitEquipBase mode, Element elem, MRevitEquipBase tempmode, CalcContext context)
        {
            bool isEquipClassCodeChanged = false;
            if (tempmode.IsNullOrDefaultEquip())
            {
                if (EquipmentCodeMap.GetOriginCode(mode.EquipClassCode) == EquipmentCodeMap.GetOriginCode(tempmode.EquipClassCode))
                {
                    mode.Operator = DocumentChangedOperator.Modify;
                    mode.ReadRevitParamter(elem, false);
                }
                else
                {
                    mode.Operator = DocumentChangedOperator.Delete;
                }
            }
            else
            {
                if (EquipmentCodeMap.GetOriginCode(mode.EquipClassCode) != EquipmentCodeMap.GetOriginCode(tempmode.EquipClassCode))
                {
                    // The new object inherits LocalId and LocalName from the old one, which is
                    // being deleted.
                    SetSavePropertyValue(tempmode, mode);

                    mode.Operator = DocumentChangedOperator.Delete;
                    tempmode.Operator = DocumentChangedOperator.Add;
                    context.Add(tempmode);
                    isEquipClassCodeChanged = true;
                }
                else
                {
                    mode.Operator = DocumentChangedOperator.Modify;
                    mode.ReadRevitParamter(elem, false);
                }
            }
            return isEquipClassCodeChanged;
        }

        /// <summary>
        /// 保留旧对象的本地编码和本地名称
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="oldmode"></param>
        public static void SetSavePropertyValue(MRevitEquipBase mode, MRevitEquipBase oldmode)
        {
            // Copies by reflection over oldmode's runtime type, matching the two property names
            // exactly. Null source values are skipped, so the target keeps its own value.
            string[] saveProperties = new string[] { "LocalId", "LocalName" };
            PropertyInfo[] properties = oldmode.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                string name = property.Name;
                if (saveProperties.Contains(name))
                {
                    object value = property.GetValue(oldmode);
                    if (value != null)
                    {
                        property.SetValue(mode, value);
                    }
                }
            }
        }

        /// <summary>
        /// 是否删除
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="elem"></param>
        private static bool JudgeDeleteOperate(MRevitEquipBase mode, Element elem)
        {
            // Returns false whenever mode is null. Otherwise the element counts as deleted when it
            // is missing or when it is a Space for which IsDeleteSpace is true.
            bool isDeleted = false;
            if (mode != null)
            {
                if (elem == null)
                {
                    mode.Operator = DocumentChangedOperator.Delete;
                    isDeleted = true;
                }
                else if (elem is Autodesk.Revit.DB.Mechanical.Space space)
                {
                    if (space.IsDeleteSpace())
                    {
                        mode.Operator = DocumentChangedOperator.Delete;
                        isDeleted = true;
                    }
                }
            }
            return isDeleted;
        }


        /// <summary>
        /// Merges the graphs of all floors by Name, keeping the first instance of each name in
        /// order. Two floors with the same eight graphs give eight.
        /// </summary>
        public static ObservableCollection<MTopologyGriph> PrepareMTopologyGriphs(ObservableCollection<UploadFloor> uploadFloors)
        {
            ObservableCollection<MTopologyGriph> mTopologyGriphs = new ObservableCollection<MTopologyGriph>();
            MTopologyGriph temp;
            foreach (UploadFloor floor in uploadFloors)
            {
                foreach (MTopologyGriph griph in floor.ReferGriphs)
                {
                    temp = mTopologyGriphs.FirstOrDefault(t => t.Name == griph.Name);
                    if (temp == null) mTopologyGriphs.Add(griph);
                }
            }
            return mTopologyGriphs;
        }
        /// <summary>
        /// Creates new instances on each call with eight fixed names; ReferGriphs and the upload
        /// view model hold these objects.
        /// </summary>
        public static List<MTopologyGriph> GetAllTopologyGriphs()
        {
            List<MTopologyGriph> griphs = new List<MTopologyGriph>();
            griphs.Add(new MTopologyGriph() { Name = "空调冷冻水环路" });
            griphs.Add(new MTopologyGriph() { Name = "空调冷却水环路" });
            griphs.Add(new MTopologyGriph() { Name = "新风管网" });
            griphs.Add(new MTopologyGriph() { Name = "空调风管网" });
            griphs.Add(new MTopologyGriph() { Name = "光照辐射关系" });
            griphs.Add(new MTopologyGriph() { Name = "空间邻接关系" });
            griphs.Add(new MTopologyGriph() { Name = "建筑交通关系" });
            griphs.Add(new MTopologyGriph() { Name = "空间流通网络" });

            return griphs;
        }

        #endregion

        #region ===上载逻辑（未重构）===
        /// <summary>
        /// A cloud duty matches by identical BimID, unless IsOnlyDutyNoModelBIMID is true for the
        /// cloud BimID. That case is left to IsEqualDutyByCADID.
        /// </summary>
        public static bool IsEqualCloudDuty2LocalDuty(MRevitEquipBase cduty, MRevitEquipBase lduty)
        {
            string skey = lduty.BimID;
            string skey2 = cduty.BimID;
            bool isExist = false;
            isExist = skey == skey2;
            isExist = !skey2.IsOnlyDutyNoModelBIMID() && isExist;
            return isExist;
        }

        /// <summary>
        /// 根据本地构建的CADId 进行比较
        /// </summary>
        /// <remarks>之前进行改造后的id比较方式</remarks>
        /// <param name="cduty"></param>
        /// <param name="lduty"></param>
        /// <returns></returns>
        public static bool IsEqualDutyByCADID(MRevitEquipBase cduty, MRevitEquipBase lduty)
        {
            // Works only for cloud BimIDs where IsOnlyDutyNoModelBIMID is true, the reverse of
            // IsEqualCloudDuty2LocalDuty. Two equipments, or two equipment parts, match on a
            // non-empty equal CADID. For other type pairs the BimID equality from the line above
            // stands.
            string skey = lduty.BimID;
            string skey2 = cduty.BimID;
            bool isExist = false;
            isExist = skey == skey2;
            if (!skey2.IsOnlyDutyNoModelBIMID()) //只有改造类型的才进行CAD比较
            {
                isExist = false;
            }
            else
            {
                if (lduty is MEquipment equip&&
                    cduty is MEquipment c_equip)
                {
                    var l_key = equip.CADID;
                    var c_key = c_equip.CADID;
                    isExist =l_key.IsNotNullEmpty() && l_key == c_key;
                }
                else if(lduty is MEquipmentPart equippart &&
                    cduty is MEquipmentPart c_equippart)
                {
                    var l_key = equippart.CADID;
                    var c_key = c_equippart.CADID;
                    isExist = l_key.IsNotNullEmpty() && l_key == c_key;
                }
            }
            return isExist;
        }

        /// <summary>
        /// 上载之 ：云端设备信息和当前本地的对应
        /// </summary>
        /// <param name="cloudContext"></param>
        /// <param name="localContext"></param>
        public static void WrapperContext(CalcContext cloudContext, CalcContext localContext)
        {
            // Both contexts are reset to None first, so only the flags set below reach Upload.
            List<MRevitEquipBase> cdutys = cloudContext.GetAllDutys();
            List<MRevitEquipBase> ldutys = localContext.GetAllDutys();
            cloudContext.SetState(DocumentChangedOperator.None);
            localContext.SetState(DocumentChangedOperator.None);

            for (int i = 0; i < ldutys.Count; i++)
            {
                MRevitEquipBase lduty = ldutys[i];
                List<MRevitEquipBase> cequips = cdutys.Where(t => IsEqualCloudDuty2LocalDuty(t, lduty)).ToList();//根据di进行比较
                List<MRevitEquipBase> cadequips = cdutys.Where(t => IsEqualDutyByCADID(t, lduty)).ToList();//根据cadid进行比较
                MRevitEquipBase cduty = null;
                // Candidates are used when any BimID match exists, or when exactly one CADID match
                // exists. Example: 1 BimID match and 2 CADID matches give 3 candidates. No BimID
                // match and 2 CADID matches fall through to the published-id lookup.
                if (cequips.Any() || cadequips.Count == 1)
                {
                    cequips.AddRange(cadequips);
                    if (cequips.Count() > 1)
                    {
                        cequips.Sort((x, y) =>
                        {
                            // The negated comparison sorts by descending JSON token count, so the
                            // candidate with the most content comes first; every other candidate
                            // is marked Delete.
                            return -((JContainer)x.CloundJObject).Count.CompareTo(((JContainer)y.CloundJObject).Count);
                        });
                        for (int ii = 1; ii < cequips.Count; ii++)
                        {
                            cequips[ii].Operator = DocumentChangedOperator.Delete;
                        }
                    }
                }
                else
                {
                    // Fallback through the published duty id: the cloud list is searched by Id,
                    // then the server. A server hit adds an Add relation that places that duty in
                    // this cloud floor.
                    var id = lduty.GetDutyBIMRelationByBIM()?.DutyId; //这里用了发布的id
                    if (id.IsNotNullEmpty())
                    {
                        cequips = cdutys.Where(t => t.Id == id).ToList();
                        if (!cequips.Any())
                        {
                            var cequip = DalCommon.QueryObjectById(id);
                            if (cequip != null)
                            {
                                cequips.Add(cequip);
                                localContext.UnGroupDatas.Add(new RltEquipinFloor(id, cloudContext.FloorId) { Operator = DocumentChangedOperator.Add });
                            }
                        }
                    }
                    else
                    {
                        // Here id is null or empty, so the local duty's Id takes that value and,
                        // with no candidate, it is added as new below.
                        lduty.Id = id;
                    }
                }
                // The first candidate is the one kept after the sort, or the only one.
                cduty = cequips.FirstOrDefault();
                if (cduty == null)
                {
                    lduty.Operator = DocumentChangedOperator.Add;
                }
                else
                {
                    // A class change replaces the cloud duty: the cloud duty is deleted and the
                    // local one added. Otherwise the local duty takes the cloud Id so the upload
                    // updates that record.
                    if (EquipmentCodeMap.GetOriginCode(lduty.EquipClassCode) != EquipmentCodeMap.GetOriginCode(cduty.EquipClassCode))
                    {
                        cduty.Operator = DocumentChangedOperator.Delete;
                        lduty.Operator = DocumentChangedOperator.Add;
                    }
                    else
                    {
                        lduty.Id = cduty.Id;
                        lduty.Operator = DocumentChangedOperator.Modify;
                        cduty.Operator = DocumentChangedOperator.Modify;
                    }
                }
                // Runs after lduty.Operator is final, because the relation flags copy or follow
                // it.
                OperateBaseRelation(localContext, lduty);//根据di进行判断关系是否需要更改
            }
            // Cloud duties with a Modify flag, or where IsOnlyDutyNoModelBIMID is true, are reset
            // to None, so only the local copy carries the change. All other duties, whether
            // unmatched, surplus candidates or replaced after a class change, become Delete along
            // with their relations.
            foreach (var cduty in cdutys)
            {
                if (cduty.BimID.IsOnlyDutyNoModelBIMID() || cduty.Operator == DocumentChangedOperator.Modify)
                {
                    cduty.Operator = DocumentChangedOperator.None;
                }
                else
                {
                    cduty.Operator = DocumentChangedOperator.Delete;
                    DelServiceRelation(cloudContext, cduty);//对于删除的di 删除其关系
                }
            }
        }

        /// <summary>
        /// Does nothing unless mode is already Delete. It appends Delete relation records keyed by
        /// mode.Id, with null on the other side. A space clears both its equipment and beacon
        /// links, a beacon its space link, and anything else its space link.
        /// </summary>
        private static void DelServiceRelation(CalcContext localContext, MRevitEquipBase mode)
        {
            if (mode.Operator != DocumentChangedOperator.Delete) return;
            List<RltEquipInSpace> equiprelations = localContext.RltEquipInSpaces;
            List<RltBeaconinElementSp> beaconrelations = localContext.RltBeaconinElementSps;
            if (mode is MBSpace)
            {
                RltEquipInSpace rela = new RltEquipInSpace((string)null, mode.Id) { Operator = DocumentChangedOperator.Delete };
                equiprelations.Add(rela);
                RltBeaconinElementSp rela2 = new RltBeaconinElementSp((string)null, mode.Id) { Operator = DocumentChangedOperator.Delete };
                beaconrelations.Add(rela2);
            }
            else if (mode is MBeacon)
            {
                RltBeaconinElementSp rela2 = new RltBeaconinElementSp(mode.Id, (string)null) { Operator = DocumentChangedOperator.Delete };
                beaconrelations.Add(rela2);
            }
            else
            {
                RltEquipInSpace rela = new RltEquipInSpace(mode.Id, (string)null) { Operator = DocumentChangedOperator.Delete };
                equiprelations.Add(rela);
            }
        }

        /// <summary>
        /// Finds the relations whose space, beacon or equipment side has the duty's BimID and
        /// applies the duty's flag to them. A Modify duty has its links deleted and re-added as
        /// fresh Add records; other flags leave the relations untouched.
        /// </summary>
        private static void OperateBaseRelation(CalcContext localContext, MRevitEquipBase mode)
        {
            string bimid = mode.BimID;
            List<RltEquipInSpace> equiprelations = localContext.RltEquipInSpaces;
            List<RltBeaconinElementSp> beaconrelations = localContext.RltBeaconinElementSps;
            List<RltEquipInSpace> temparr = new List<RltEquipInSpace>();
            List<RltBeaconinElementSp> temparr2 = new List<RltBeaconinElementSp>();
            if (mode is MBSpace)
            {
                temparr = equiprelations.Where(t => t.MSpace.BimID == bimid).ToList();
                temparr2 = beaconrelations.Where(t => t.MSpace.BimID == bimid).ToList();
            }
            else if (mode is MBeacon)
            {
                temparr2 = beaconrelations.Where(t => t.MBeacon.BimID == bimid).ToList();
            }
            else
            {
                temparr = equiprelations.Where(t => t.MEquipment.BimID == bimid).ToList();
            }
            switch (mode.Operator)
            {
                case DocumentChangedOperator.Add:
                    temparr.ForEach(t => t.Operator = DocumentChangedOperator.Add);
                    temparr2.ForEach(t => t.Operator = DocumentChangedOperator.Add);
                    break;
                case DocumentChangedOperator.Delete:
                    temparr.ForEach(t => t.Operator = DocumentChangedOperator.Delete);
                    temparr2.ForEach(t => t.Operator = DocumentChangedOperator.Delete);
                    break;
                case DocumentChangedOperator.Modify:
                    temparr.ForEach(t => t.Operator = DocumentChangedOperator.Delete);
                    // temparr is a snapshot, so the Add copies appended to the shared list are not
                    // visited again. Each copy reuses the same space and equipment endpoints.
                    temparr.ForEach(t => equiprelations.Add(new RltEquipInSpace(t.MSpace, t.MEquipment) { Operator = DocumentChangedOperator.Add }));
                    temparr2.ForEach(t => t.Operator = DocumentChangedOperator.Delete);
                    temparr2.ForEach(t => beaconrelations.Add(new RltBeaconinElementSp(t.MSpace, t.MBeacon) { Operator = DocumentChangedOperator.Add }));
                    break;
            }
        }
        #endregion

        #region ===上传前逻辑===
        /// <summary>
        /// 实际开始对每层i模型进行上传操作
        /// </summary>
        /// <param name="floor"></param>
        public static void UploadDataOperate(MFloor floor)
        {
            // The steps must run in this order: WrapperContext sets the Operator flags that both
            // Upload calls depend on. The cloud context is uploaded and reported before the local
            // one, and each Update call advances the loading display.
            LoadingOperation.Update();
            CalcContext cloudContext = DalCommon.DownLoadCouldData(floor, null);
            LoadingOperation.Update();
            CalcContext localContext = ObjectCalc.Calc(floor);
            LoadingOperation.Update();
            WrapperContext(cloudContext, localContext);
            LoadingOperation.Update();
            cloudContext.Upload();
            UploadReportUtil.SendReport(cloudContext);
            LoadingOperation.Update();
            localContext.Upload();
        }

        /// <summary>
        /// 模型上传后处理操作
        /// 取消模型中图元id映射关系
        /// 解锁模型 Lock
        /// </summary>
        /// <param name="floor"></param>
        public static void AfterUploadOperate(MFloor floor,bool isunlock = true)
        {
            // Removes the floor's element id mapping, unlocks it unless isunlock is false, clears
            // its project logs and deletes its backup file.
            RALVANOAssistHelper.DeleteFloorRelation(floor.Id);
            if (isunlock) DalLock.UnLockFloor(floor.Id, false);
            ProjectLogManager.ClearFiles(floor.Id);
            FloorFileOperate.Del000BakFile(floor.FullPath);
        }
        #endregion
    }
}
