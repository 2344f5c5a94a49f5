/*
 * Collects equipment records whose BIM ID passes IsOnlyDutyNoModelBIMID, either for the open floor
 * or for records with no floor, and drives the dialogs used when two records are combined. Both
 * list methods run the same filter loop and differ only in their data source. Each record in those
 * lists is paired with the BIM ID from its duty-BIM relation. The two combine methods each return
 * a tuple of the dialog result and the data chosen.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.Model;
using Autodesk.Revit.DB.Architecture;
using QUAVADOR.RevitUtils.Extends;
using System.Windows;
using System.IO.Compression;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Extend;
using QUAVADOR.RevitUtils.Windows;
using QUAVADOR.RALVANO.WinView.BeModingDutyList;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ModeInfoEdit;
using System.Collections.ObjectModel;

using WPfPointInfo.InfoProperty;

namespace QUAVADOR.RALVANO.DataArrange
{
    public class DalBeModingDutyList
    {
        public static readonly string ModeDutyParam = "DutyId";

        //某层某个设备建模信息（方法2：不用bim关系，直接扫描模型）
        public static List<MEquipNoMode> GetCurFloorNoModeDuty()
        {
            Log4Net.Debug("开始：获取本层待建模设备设施");

            var noModesDutys = new List<MEquipNoMode>();

            var doc = ExternalDataWrapper.Current.Doc;
            string filename = doc.PathName.GetFileName();
            // The floor is identified by the document's file name, and only records of the two
            // given kinds are downloaded.
            var equips = DalCommon.DownLoadCouldData(filename, new[] { "Eq", "Ec" });
            foreach (var equip in equips)
            {
                // Records whose BIM ID fails this check are dropped, so the list holds only
                // entries marked as duty-only.
                if (!StringExtend.IsOnlyDutyNoModelBIMID(equip.BimID)) continue;
                var dutyBim = equip.GetDutyBIMRelationByDuty();
                // A record without a duty-BIM relation is still listed, with a null BIM ID.
                var bimId =dutyBim?.BIMId;
                noModesDutys.Add(new MEquipNoMode(equip, bimId));
            }
            Log4Net.Debug("结束：获取本层待建模设备设施");
            return noModesDutys;
        }

        //获取未指定楼层的设施（所有设备设施列表）
        public static List<MEquipNoMode> GetUndefineFloorNoModeDuty()
        {
            Log4Net.Debug("开始：获取未指定楼层待建模设备设施");
            var noModesDutys = new List<MEquipNoMode>();

            var doc = ExternalDataWrapper.Current.Doc;
            string filename = doc.PathName.GetFileName();
            // The filter and pairing below match GetCurFloorNoModeDuty; only the source differs:
            // records with no floor assigned.
            var equips = DalCommon.GetUndefineFloorEquipBases(filename);
            foreach (var equip in equips)
            {
                if (!StringExtend.IsOnlyDutyNoModelBIMID(equip.BimID)) continue;
                var dutyBim = equip.GetDutyBIMRelationByDuty();
                var bimId = dutyBim?.BIMId;
                noModesDutys.Add(new MEquipNoMode(equip, bimId));
            }
            Log4Net.Debug("结束：获取未指定楼层待建模设备设施");
            return noModesDutys;
        }



        public static Tuple< bool?, List<ItemProperty>> GetCombinePointList(string id0, string id1)
        {
            List<ItemProperty> group = EquipmentCombineUtil.GetOriginProperties(id0, id1);
            bool? dialogResult = false;
            // When there are no origin properties, no dialog opens and the result is reported as
            // true.
            if (group.Count > 0)
            {
               // The dialog binds to a new collection built from the grouped properties, while the
               // tuple returns the ungrouped list.
               ObservableCollection<ItemProperty> properties = new ObservableCollection<ItemProperty>(EquipmentCombineUtil.GetGroupProperties(group));
                WinPointInfoMerge win = new WinPointInfoMerge();
                win.DataContext = properties;
                dialogResult = win.ShowDialog();
            }
            else
            {
                dialogResult = true;
            }
            return new Tuple<bool?, List<ItemProperty>>(dialogResult, group);
        }

        /// <summary>
        /// Chooses by which ids are set. Only id1 set opens WinFMMergeTip2. Both set opens
        /// WinFMMergeTip4. Only id0 set loads that FM directly and gives true. Neither set returns
        /// a null FM with true.
        /// </summary>
        public static Tuple<bool?, MEquipFM> GetCombineFMId(string id0, string id1)
        {
            MEquipFM fm = null;
            bool? dialogResult=null;
            if (id0.IsNullOrEmpty() && id1.IsNotNullEmpty())
            {
                var winTip = new WinFMMergeTip2();
                winTip.Show(id1);
                // The result and the saved FM are read from the window after Show returns.
                dialogResult = winTip.DialogResult;
                fm = winTip.GetSavedFm();
            }
            else if (id0.IsNotNullEmpty() && id1.IsNullOrEmpty())
            {
                fm= MatchFMConvert.GetFMInfoByFMId(id0);
                dialogResult = true;
            }
            else if (id0.IsNotNullEmpty() && id1.IsNotNullEmpty())
            {
                var winTip = new WinFMMergeTip4();
                winTip.Show(id0,id1);
                dialogResult = winTip.DialogResult;
                fm = winTip.GetSavedFm();
            }
            else
            {
                dialogResult = true;
            }
            return new Tuple<bool?, MEquipFM>(dialogResult, fm);
        }
    }
}
