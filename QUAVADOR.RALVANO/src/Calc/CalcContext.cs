/*
 * Holds everything collected from one floor's Revit file: spaces, equipment, equipment parts,
 * beacons, the space relations between them, and the open Revit document. A caller constructs it
 * with an MFloor and calls OpenDocument to load the file at MFloor.FullPath. The collections are
 * then filled, as ObjectCalc does, and the document is closed. Upload pushes every collection
 * through the Dal batch methods. FindItem, GetAllDutys and GetAllRelations read across the
 * collections, SetState stamps one operator on all of them, and WriteToTempLogFile writes one JSON
 * log entry per object, reading element details from the document while it is still valid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.DotNetUtils;
using WelraTec.Data;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.Calc
{
    /// <summary>
    /// The constructor does not create the collections marked WelraTec.Data.Init, yet every method
    /// here uses them without a null check, so they must be non-null before any of these methods
    /// runs.
    /// </summary>
    public class CalcContext : InitObejct
    {
        public CalcContext(MFloor mFloor)
        {
            MFloor = mFloor;
        }

        public MFloor MFloor { get;  set; }

        /// <summary>
        /// Reads through MFloor, so it throws if MFloor has been set to null.
        /// </summary>
        public string FloorId => MFloor.Id;
        
        /// <summary>
        /// Null until OpenDocument runs; CloseDocument and WriteToTempLogFile both tolerate that.
        /// </summary>
        public Document RevitDoc { get; set; }

        [WelraTec.Data.Init]
        public ObservableCollection<MISpace> MSpaces { get; set; }

        [WelraTec.Data.Init]
        public ObservableCollection<MEquipment> MEquipments { get; set; }

        [WelraTec.Data.Init]
        public ObservableCollection<MEquipmentPart> MEquipmentParts { get; set; }

        [WelraTec.Data.Init]
        public List<RltEquipInSpace> RltEquipInSpaces { get; set; }

        [WelraTec.Data.Init]
        public ObservableCollection<MBeacon> MBeacons { get; set; }

        [WelraTec.Data.Init]
        public List<RltBeaconinElementSp> RltBeaconinElementSps { get; set; }

        [WelraTec.Data.Init]
        public List<MGraphRelationBase> UnGroupDatas { get; set; }




        /// <summary>
        /// 打开文档(仅使用该方法打开文档,多次打开文档会崩溃)
        /// </summary>
        /// <returns></returns>
        public Document OpenDocument()
        {
            var fullPath = MFloor.FullPath;
            var app = RevitUtils.Extends.ExternalDataWrapper.Current.UiApp;
            // The document is kept in RevitDoc so that CloseDocument, WriteToTempLogFile and
            // ObjectCalc's finally blocks all act on this same instance.
            RevitDoc = app.Application.OpenDocumentFile(fullPath);
            return RevitDoc;
        }
        /// <summary>
        /// 如果文档存在，则关闭源文档
        /// </summary>
        public void CloseDocument()
        {
            // Does nothing when OpenDocument was never called.
            RevitDoc?.CloseDoc();
        }
        

        /// <summary>
        /// 上传数据
        /// </summary>
        /// <returns></returns>
        public bool Upload()
        {
            bool result = true;
            
            Log4Net.Debug("更新楼层数据开始");
            // The seven writes run in order: objects, then equipment-space relations, then beacons
            // and their relations, then UnGroupDatas; if one throws, no later write runs and
            // nothing here undoes the earlier ones.
            try
            {
                DalSpace.BatchUpdate(this.MSpaces);
                DalEquip.BatchUpdate(this.MEquipments);
                DalCommon.BatchUpdate(this.MEquipmentParts);
                DalCommon.BetchUpdateRelation(this.RltEquipInSpaces);
                DalCommon.BatchUpdate(this.MBeacons);
                DalCommon.BetchUpdateRelation(this.RltBeaconinElementSps);
                DalCommon.BetchUpdateRelation(this.UnGroupDatas);
            }
            catch (Exception ex)
            {
                // The error is shown to the user instead of rethrown, so the end log line still
                // runs and the caller only sees false.
                MessageShow.Show(ex, false, "");
                result = false;
            }
            
            Log4Net.Debug("更新楼层数据结束");
            return result;
        }

        public void Add(MRevitEquipBase mode)
        {
            // Null is ignored, and any MRevitEquipBase that is none of the four matched types is
            // dropped without notice.
            if (mode == null) return;
            switch (mode)
            {
                case MEquipment mEquipment:
                    this.MEquipments.Add(mEquipment);
                    break;
                case MEquipmentPart mEquipmentPart:
                    this.MEquipmentParts.Add(mEquipmentPart);
                    break;
                case MISpace mispace:
                    this.MSpaces.Add(mispace);
                    break;
                case MBeacon mBeacon:
                    this.MBeacons.Add(mBeacon);
                    break;
            }
        }

        public MRevitEquipBase FindItem(string bimId)
        {
            MRevitEquipBase dutyObj = null;
           

            #region 查询设备专业的空间、设备、设备部件和标靶
            // The loop body runs once; each break just leaves the search early, so the first
            // collection in the order spaces, equipment, parts, beacons that holds the BimID wins,
            // and null comes back when none does.
            while (true)
            {
                dutyObj = this.MSpaces.FirstOrDefault(t => t.BimID == bimId);
                if (dutyObj != null)
                {
                    break;
                }
                dutyObj = this.MEquipments.FirstOrDefault(t => t.BimID == bimId);
                if (dutyObj != null)
                {
                    break;
                }
                dutyObj = this.MEquipmentParts.FirstOrDefault(t => t.BimID == bimId);
                if (dutyObj != null)
                {
                    break;
                }

                dutyObj = this.MBeacons.FirstOrDefault(t => t.BimID == bimId);
                if (dutyObj != null)
                {
                    break;
                }
                break;
            }
            #endregion

            return dutyObj;
        }

        /// <summary>
        /// 数据点
        /// </summary>
        public List<MRevitEquipBase> GetAllDutys()
        {
            // A new list is built on each call, so adding to or removing from it leaves the
            // context unchanged, but it holds the same objects.
            var list = new List<MRevitEquipBase>();

            #region 查询设备专业的空间、设备、设备部件和标靶
            
            list.AddRange(MSpaces);
            list.AddRange(MEquipments);
            list.AddRange(MEquipmentParts);
            list.AddRange(MBeacons);

            #endregion

            return list;
        }

        /// <summary>
        /// 关系点
        /// </summary>
        public List<MGraphRelationBase> GetAllRelations()
        {
            // AddRange throws if any of the three relation lists is null.
            var list = new List<MGraphRelationBase>();
            list.AddRange(RltEquipInSpaces);
            list.AddRange(RltBeaconinElementSps);
            list.AddRange(UnGroupDatas);
            return list;
        }

        public void SetState(DocumentChangedOperator state)
        {
            // Overwrites every object's and relation's Operator, including the Add that ObjectCalc
            // set.
            var all = this.GetAllDutys();
            all.ForEach(t=>t.Operator = state);
            var allrlt = this.GetAllRelations();
            allrlt.ForEach(t => t.Operator = state);
        }

        /// <summary>
        /// Only the four object collections are logged, not the relations.
        /// </summary>
        public void WriteToTempLogFile(DocumentChangedOperator operate= DocumentChangedOperator.Unknow)
        {
            var pathName = MFloor.FullPath;
            var docName = pathName.GetFileName();
            var doc = RevitDoc;
            Action<MRevitEquipBase> write = t =>
            {
                var mode = new DocumentChangedLogMode();
                mode.DataTime = DateTime.Now.ToString();
                mode.DocPath = pathName;
                mode.DocName = docName;
                // An object's own Operator wins; for example an object marked Add logs "Add",
                // while one still at Unknow logs the operate argument.
                mode.Operator = t.Operator != DocumentChangedOperator.Unknow
                    ? t.Operator.ToString()
                    : operate.ToString();
                // The BimID goes through GetBIMID to a string, which ToInt turns back into the
                // element id used for the lookup.
                mode.Id = t.BimID.GetBIMID().ToString();
                // When the document is null or no longer valid, Type, Family and Category stay
                // unset and the entry is still logged.
                if (doc?.IsValidObject ?? false)
                {
                    var element = doc.GetElement(mode.Id.ToInt());
                    if (element != null)
                    {
                        mode.Type = element.GetType().Name;
                        mode.Family = element.GetFamilyName();
                        mode.Category = element.GetCategory().ToString();
                    }
                }
                // Each object becomes its own entry, keyed by the document path.
                DocumentChangedLog.Log(mode.DocPath,mode.ToJson());
            };
            this.MSpaces.ForEach(write);
            this.MEquipments.ForEach(write);
            this.MEquipmentParts.ForEach(write);
            this.MBeacons.ForEach(write);
        }
    }
}
