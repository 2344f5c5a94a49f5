/*
 * Builds and queries the project → building → floor tree, and compares, uploads and logs a floor's
 * calculated data against the cloud copy. GetAllModeFiles builds a fresh tree from
 * ModeFileConvert. The other tree lookups read RALVANOControl.ProjectTree, some through the static
 * id cache m_ProjectTreeDic. GetDelContext and GetAddContext compute set differences between two
 * CalcContexts. UploadDataByIntersectOldAndNew chains download, calculation, difference and
 * HasDutyItem, and shows a dialog before uploading. GenerateLog writes delete, modify and add
 * logs, then stores a log-file key in the Revit document through a transaction.
 */
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.Login;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RevitUtils.MEP;
using System;
using System.Collections.Generic;
using System.Linq;
using QUAVADOR.RALVANO.Login;
using QUAVADOR.RALVANO.WinView.TraceView;
using System.IO;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RevitUtils.Log;
using QUAVADOR.DotNetUtils.Others;
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释

namespace QUAVADOR.RALVANO.DataArrange
{
    /// <summary>
    /// 获取得到全局模型树
    /// </summary>
    public class DalModeFileManange
    {
        #region 属性
        #endregion
        #region 构造
        /// <summary>
        /// Cache from building id and floor id to tree node, filled lazily from
        /// RALVANOControl.ProjectTree by ReLoadProjectTreeDic. Entries are not cleared when the tree is
        /// rebuilt, so a hit may point at a node from an older tree until a miss forces a reload.
        /// </summary>
        static Dictionary<String, TreeNodeItem> m_ProjectTreeDic = new Dictionary<string, TreeNodeItem>();

        #endregion
        #region 方法
        /// <summary>
        /// 获取得到全局模型树
        /// </summary>
        /// <returns></returns>
        public static TreeNodeItem GetAllModeFiles()
        {
            Log4Net.Debug("开始：获取整颗树");
            //当前工程
            MProject project = RALVANOControl.ProjectCur;
            String projectId = project.Id;
            var projectItem = new TreeNodeItem(project);
            //添加至基准视图
            projectItem.ImageStr = RALVANOConst.RALVANOImagePath + "/folder.png";

            // Each building's RelativePath is set from the project path before its node is built,
            // because floors below derive their paths from it.
            List<MBuilding> buildings = ModeFileConvert.GetProjectBuildings(projectId);
            foreach (var building in buildings)
            {
                //完善栋的物理路径
                building.RelativePath = Path.Combine(project.RelativePath, building.Id);

                var bduildingItem = new TreeNodeItem(building);
                bduildingItem.ImageStr = RALVANOConst.RALVANOImagePath + "/folder.png";
                projectItem.AddChild(bduildingItem);
                List<MFloor> floors = ModeFileConvert.GetBuildingFloors(building.Id);
                foreach (var floor in floors)
                {
                    String revitUrn = "";
                    //完善楼层的物理路径
                    floor.RelativePath = Path.Combine(building.RelativePath, revitUrn);

                    var floorItem = new TreeNodeItem(floor);
                    floorItem.ImageStr = RALVANOConst.RALVANOImagePath + "/page.png";
                    bduildingItem.AddChild(floorItem);

                }
                // Sorting happens once per building, after all its floors are added. The
                // project-level children keep the order ModeFileConvert returned.
                SortTreeItem(bduildingItem);
            }
            Log4Net.Debug("结束：获取整颗树");
            return projectItem;
        }

        /// <summary>
        /// 获取楼层树组
        /// </summary>
        /// <param name="isMissFile">是否丢失地模文件</param>
        /// <returns>缺少地模的楼层名</returns>
        public static List<TreeNodeItem> GetMissFileFloors(bool isMissFile = true)
        {
            // Holds new node objects, not the nodes of ProjectTree, so changes to this view do not
            // touch the main tree.
            List<TreeNodeItem> missFileFloors = new List<TreeNodeItem>();
            foreach (TreeNodeItem item in RALVANOControl.ProjectTree.Children)
            {
                MBuilding building;
                if ((building = item.Item as MBuilding) != null)
                {
                    TreeNodeItem buildingItem = new TreeNodeItem(building);
                    //添加至缺少地模视图
                    buildingItem.ImageStr = RALVANOConst.RALVANOImagePath + "/folder.png";
                    foreach (TreeNodeItem floorItem in item.Children)
                    {
                        MFloor floor;
                        if ((floor = floorItem.Item as MFloor) != null)
                        {
                            // Floors are kept when their IsMissFile equals the flag, so passing
                            // false returns the floors that do have their file.
                            if (isMissFile == floor.IsMissFile)
                            {
                                TreeNodeItem treeItem = new TreeNodeItem(floor);
                                //添加至缺少地模视图
                                treeItem.ImageStr = RALVANOConst.RALVANOImagePath + "/page.png";
                                buildingItem.AddChild(treeItem);
                            }

                        }
                    }
                    // A building with no matching floors is left out, so the result can be empty
                    // even when ProjectTree has buildings.
                    if (buildingItem.Children.Count > 0)
                    {
                        missFileFloors.Add(buildingItem);//添加文建夹
                    }

                    // Sorting after the node is already in the list still takes effect, because
                    // SortTreeItem replaces Children on the same node object.
                    SortTreeItem(buildingItem);
                }
            }
            return missFileFloors;
        }
        //排序
        public static void SortTreeItem(TreeNodeItem parentItem)
        {
            // Only building nodes are reordered; any other node is left unchanged.
            if (parentItem.Item is MBuilding)
            {
                List<TreeNodeItem> items = parentItem.Children.ToList();
                items.Sort(new TNMFloorComparer());
                // Children is replaced with a new collection instead of being sorted in place.
                // Code holding the old collection keeps the old order.
                parentItem.Children = new System.Collections.ObjectModel.ObservableCollection<TreeNodeItem>(items);
            }
        }
        public static List<MFloor> GetAllFloors(TreeNodeItem treeItem)
        {
            List<MFloor> floors = new List<MFloor>();
            GetAllFloors(treeItem, floors);
            return floors;
        }
        /// <summary>
        /// Depth-first walk that appends floors in tree order. A floor node's own children are not
        /// visited; every non-floor node is recursed into.
        /// </summary>
        private static void GetAllFloors(TreeNodeItem treeItem, List<MFloor> floors)
        {
            foreach (var item in treeItem.Children)
            {
                var fileItem = item.Item;
                MFloor floor;
                if ((floor = fileItem as MFloor) != null)
                    floors.Add(floor);
                else
                {
                    GetAllFloors(item, floors);
                }

            }
        }
        #region 下载比较


        /// <summary>
        /// 获取树中指定id楼层的前一个楼层节点
        /// </summary>
        /// <param name="id"></param>
        public static TreeNodeItem GetUpperFloorTreeById(string id)
        {
            TreeNodeItem floorItem = null;
            foreach (var building in RALVANOControl.ProjectTree.Children)
            {
                // temp is the child visited just before the current one, and it resets for each
                // building. The result is therefore the previous sibling within the same building.
                TreeNodeItem temp = null;
                foreach (var floor in building.Children)
                {
                    if (floor.Item is MFloor)
                    {
                        var fl = (MFloor)floor.Item;
                        if (fl.Id == id)
                        {
                            floorItem = floor;
                            break;
                        }
                    }
                    // temp also advances over children that are not floors, so the previous
                    // sibling may be a non-floor node.
                    temp = floor;
                }
                if (floorItem != null)
                {
                    // If the id is the building's first child, temp is still null and the method
                    // returns null. The break still stops the outer loop.
                    floorItem = temp;
                    break;
                }
            }
            return floorItem;
        }



        private static void ReLoadProjectTreeDic()
        {
            // The cache is rebuilt from scratch, so nodes from a replaced ProjectTree are dropped
            // here.
            m_ProjectTreeDic.Clear();
            foreach (var building in RALVANOControl.ProjectTree.Children)
            {
                MBuilding building2;
                if ((building2 = building.Item as MBuilding) != null)
                {
                    // Building and floor ids share one dictionary. Dictionary.Add throws on a
                    // repeated key, so ids must be unique across both kinds.
                    m_ProjectTreeDic.Add(building2.Id, building);
                    foreach (var floor in building.Children)
                    {
                        MFloor floor2;
                        if ((floor2 = floor.Item as MFloor) != null)
                        {
                            m_ProjectTreeDic.Add(floor2.Id, floor);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取树中指定id的节点的父节点
        /// </summary>
        /// <param name="floorId"></param>
        /// <returns></returns>
        public static TreeNodeItem GetBuildingItemByFloorId(string floorId)
        {
            var floortreeItem = GetFloorTreeById(floorId);
            // Uses the node's Parent, which for a floor is its building node.
            return floortreeItem != null ? floortreeItem.Parent : null;
        }
        /// <summary>
        /// 获取树中指定id的节点
        /// </summary>
        /// <param name="id"></param>
        public static TreeNodeItem GetFloorTreeById(string id)
        {
            // A null result counts as a miss and triggers one full cache rebuild and a retry. An
            // id absent from the tree returns null and rebuilds the cache again on every call.
            var list = m_ProjectTreeDic.GetValue(id);
            if (list == null)
            {
                ReLoadProjectTreeDic();
                list = m_ProjectTreeDic.GetValue(id);
            }
            return list;
        }

        /// <summary>
        /// 获取下载前的楼层与空间差异
        /// </summary>
        /// <param name="oldContext"></param>
        /// <param name="newContext"></param>
        /// <param name="isExceptSpace">是否比对空间</param>
        /// <returns></returns>
        public static CalcContext GetDelContext(CalcContext oldContext, CalcContext newContext, bool isExceptSpace = false)
        {
            // The result carries the new context's floor. The lists are filled with old items that
            // the new context no longer has.
            CalcContext delContext = new CalcContext(newContext.MFloor);
            // Except yields a distinct set difference using IsEqualCloudDuty2LocalDuty. Example:
            // old {A, B, C} and new {B, C, D} give {A}.
            IEnumerable<MEquipment> delMEquipments = oldContext.MEquipments.Except(newContext.MEquipments, new CommonEqualComparer<MEquipment>(DalUploadFloor.IsEqualCloudDuty2LocalDuty));
            delContext.MEquipments.AddRange(delMEquipments);

            IEnumerable<MEquipmentPart> delMEquipmentParts = oldContext.MEquipmentParts.Except(newContext.MEquipmentParts, new CommonEqualComparer<MEquipmentPart>(DalUploadFloor.IsEqualCloudDuty2LocalDuty));
            delContext.MEquipmentParts.AddRange(delMEquipmentParts);

            IEnumerable<MBeacon> delMBeacons = oldContext.MBeacons.Except(newContext.MBeacons, new CommonEqualComparer<MBeacon>(DalUploadFloor.IsEqualCloudDuty2LocalDuty));
            delContext.MBeacons.AddRange(delMBeacons);
            if (isExceptSpace)
            {
                // With isExceptSpace set, only spaces missing from the new context are included.
                IEnumerable<MISpace> delMSpaces = oldContext.MSpaces.Except(newContext.MSpaces, new CommonEqualComparer<MISpace>(DalUploadFloor.IsEqualCloudDuty2LocalDuty));
                delContext.MSpaces.AddRange(delMSpaces);
            }
            else
            {
                //因为设备仍属于空间，所以要为关联添加空间
                delContext.MSpaces.AddRange(oldContext.MSpaces);
            }

            return delContext;
        }

        /// <summary>
        /// 从本次打开文件后开始创建的设备与空间
        /// </summary>
        /// <param name="oldContext"></param>
        /// <param name="newContext"></param>
        /// <param name="isExceptSpace"></param>
        /// <returns></returns>
        public static CalcContext GetAddContext(CalcContext oldContext, CalcContext newContext, bool isExceptSpace = false)
        {
            // Mirror of GetDelContext: keeps new items that have no counterpart in old. Example:
            // old {A, B}, new {B, C} give {C}.
            CalcContext remainContext = new CalcContext(newContext.MFloor);
            var remainMEquipments = newContext.MEquipments.Except(oldContext.MEquipments, new CommonEqualComparer<MEquipment>(DalUploadFloor.IsEqualCloudDuty2LocalDuty));
            remainContext.MEquipments.AddRange(remainMEquipments);

            var remainMEquipmentParts = newContext.MEquipmentParts.Except(oldContext.MEquipmentParts, new CommonEqualComparer<MEquipmentPart>(DalUploadFloor.IsEqualCloudDuty2LocalDuty));
            remainContext.MEquipmentParts.AddRange(remainMEquipmentParts);

            var remainMBeacons = newContext.MBeacons.Except(oldContext.MBeacons, new CommonEqualComparer<MBeacon>(DalUploadFloor.IsEqualCloudDuty2LocalDuty));
            remainContext.MBeacons.AddRange(remainMBeacons);
            if (isExceptSpace)
            {
                var remainMSpaces = newContext.MSpaces.Except(oldContext.MSpaces, new CommonEqualComparer<MISpace>(DalUploadFloor.IsEqualCloudDuty2LocalDuty));
                remainContext.MSpaces.AddRange(remainMSpaces);
                //补充设备与空间的关系
                List<String> bimids = remainContext.MEquipments.Select(tt => tt.BimID).ToList();
                // Only relations from the new context whose equipment BimID belongs to an added
                // equipment are copied, so the result does not point at unchanged items through
                // this filter.
                remainContext.RltEquipInSpaces.AddRange(newContext.RltEquipInSpaces.Where(t => bimids.Contains(t.MEquipment.BimID)));
                bimids = remainContext.MEquipmentParts.Select(tt => tt.BimID).ToList();
                // Parts are matched against the relation's MEquipment.BimID, so a part's relations
                // are found through that same field.
                remainContext.RltEquipInSpaces.AddRange(newContext.RltEquipInSpaces.Where(t => bimids.Contains(t.MEquipment.BimID)));
                bimids = remainContext.MSpaces.Select(tt => tt.BimID).ToList();
                // Relations are also taken when their space was added, even if the equipment was
                // not.
                remainContext.RltEquipInSpaces.AddRange(newContext.RltEquipInSpaces.Where(t => bimids.Contains(t.MSpace.BimID)));
                //补充信息与空间的关系
                bimids = remainContext.MBeacons.Select(tt => tt.BimID).ToList();
                remainContext.RltBeaconinElementSps.AddRange(newContext.RltBeaconinElementSps.Where(t => bimids.Contains(t.MBeacon.BimID)));
            }
            else
            {
                // Without space comparison, all new spaces and all equipment-space relations are
                // copied.
                remainContext.MSpaces.AddRange(newContext.MSpaces);
                remainContext.RltEquipInSpaces.AddRange(newContext.RltEquipInSpaces);
            }
            return remainContext;
        }

        /// <summary>
        /// 完善中继信息
        /// 通过调用<see cref="MatchFMConvert.GetFMInfoByFMId(string)"/>进行填充
        /// </summary>
        /// <param name="context"></param>
        public static void WrapperContextFmInfo(CalcContext context)
        {
            // ToList copies the sequence only to use ForEach. Each item object is changed in
            // place, so the flags are visible wherever these items are referenced.
            context.MEquipments.ToList().ForEach(t =>
            {
                var fmId = t.FMID;
                t.HasFM = fmId.IsNotNullEmpty();
                MEquipFM fmm = MatchFMConvert.GetFMInfoByFMId(fmId);
                // HasFMChecked is true only when a record is found and its CodeType is not -1. A
                // non-empty FMID alone sets only HasFM.
                t.HasFMChecked = fmm != null && fmm.CodeType != -1;
            });
            context.MEquipmentParts.ToList().ForEach(t =>
            {
                var fmId = t.FMID;
                t.HasFM = fmId.IsNotNullEmpty();
                MEquipFM fmm = MatchFMConvert.GetFMInfoByFMId(fmId);
                t.HasFMChecked = fmm != null && fmm.CodeType != -1;
            });
            context.MBeacons.ToList().ForEach(t =>
            {
                // Beacons are always marked as having and as checked, with no lookup.
                t.HasFM = true;
                t.HasFMChecked = true;
            });
        }

        /// <summary>
        /// 根据上下文数据判断是否有设备，设备部件和信息  
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool HasDutyItem(CalcContext context)
        {
            bool result = false;
            // Spaces are not counted: a context holding only spaces returns false.
            result = context.MEquipments.IsNotNullEmptyExt() || context.MEquipmentParts.IsNotNullEmptyExt() || context.MBeacons.IsNotNullEmptyExt();
            if (result)
                WrapperContextFmInfo(context);

            return result;

        }
        /// <summary>
        /// 逻辑 删除所有
        /// 真正删除是用馆务人员确认运维后删除的
        /// </summary>
        /// <returns></returns>
        public static bool UploadDataByDelAllThenReUpload(MFloor floor)
        {
            //删除楼层已存在的设备数据
            bool flag = DalCommon.DelFloorCloudData(floor.Id);
            // Cloud data is deleted before the new data is calculated. If the delete fails,
            // nothing is calculated or uploaded and false is returned.
            if (flag == false)
                return flag;
            else
            {
                //计算新的数据
                CalcContext newContext = ObjectCalc.Calc(floor);
                //并上传数据
                flag = newContext.Upload();
                return flag;
            }
        }
        /// <summary>
        /// 保留数据 并且保存差异数据
        /// 逻辑 找ID相同为完整的不上传
        /// </summary>
        /// <returns></returns>
        public static bool UploadDataByIntersectOldAndNew(MFloor floor)
        {
            bool result = true;
            try
            {


                // Steps must run in this order: old cloud data, then the freshly calculated data,
                // then their difference.
                Traceloger.Log("从物理世界下载旧数据");
                //从服务器下载旧数据
                CalcContext oldContext =
                      DalCommon.DownLoadCouldData(floor, null);
                //计算新的数据
                Traceloger.Log("从新模型计算新数据");
                CalcContext newContext = ObjectCalc.Calc(floor);
                //获取差异集合
                Traceloger.Log("获取要被删除的数据");
                // Spaces are not compared here, so the context includes all old spaces together
                // with the equipment, parts and beacons that disappeared.
                CalcContext differentContext = DalModeFileManange.GetDelContext(oldContext, newContext);
                //检查是否有被删除的节点，要求选择用户是否同时也要删除运维数据
                if (HasDutyItem(differentContext))
                {

                    // ShowDialog blocks until the window closes. The view model holds the same
                    // context object that is uploaded next, so changes made through it affect the
                    // upload.
                    VmSelectSaveDuty vm = new VmSelectSaveDuty();
                    vm.DelContext = differentContext;
                    WinSelectSaveDuty win = new WinSelectSaveDuty();
                    win.DataContext = vm;
                    win.ShowDialog();
                }
                Traceloger.Log("执行删除数据操作");
                // The result of Upload is returned, so a failed upload gives false.
                result = differentContext.Upload();
            }
            catch (Exception ex)
            {
                // Any exception from download, calculation, dialog or upload is shown to the user
                // and turns into a false result instead of propagating.
                MessageShowBase.Show(ex);
                result = false;
            }

            return result;
        }

        public static void GenerateLog(CalcContext delContext, CalcContext addContext, CalcContext modifyContext)
        {
            try
            {
                // The document opened here is shared: the modify context borrows addContext's
                // RevitDoc before writing its log.
                addContext.OpenDocument();
                //生成日志文件
                delContext.WriteToTempLogFile(DocumentChangedOperator.Del);
                modifyContext.RevitDoc = addContext.RevitDoc;
                modifyContext.WriteToTempLogFile(DocumentChangedOperator.Modify);
                addContext.WriteToTempLogFile(DocumentChangedOperator.Add);
                // Old logs for the floor are cleared after the three new temp logs are written.
                ProjectLogManager.ClearFiles(addContext.FloorId);//清理以前的日志
                //创建日志文件唯一Key   
                using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(addContext.RevitDoc, "日志"))
                {
                    // Revit only allows document changes inside a started transaction, so the key
                    // is stored here. A failure rolls it back and leaves the key unset.
                    trans.Start();
                    try
                    {
                        string keyStr = ProjectLogManager.CreateLogFileKey(addContext.RevitDoc);
                        DocumentLogManager.SetLogFileKey(addContext.RevitDoc, keyStr);
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        MessageShowBase.Show(ex);
                        trans.RollBack();
                    }
                }
                // Runs after the transaction block finishes. An exception earlier in the outer try
                // skips it and goes to the catch below.
                addContext.RevitDoc.CloseDoc();
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }
        #endregion


        #endregion
    }

}
