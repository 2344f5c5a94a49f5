using System;
using System.Collections.ObjectModel;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Extend;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.ModeInfoEdit;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.RevitReference;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.WinView.BeModingDutyList
{
    /// <summary>
    /// The equipment of the current floor that has a cloud record but no model element. A row
    /// gets its model either by placing its family at the surveyed location, or by linking it to
    /// the equipment selected in the model; when that equipment has a record of its own, the two
    /// records are merged into the row's record and the other one is deleted.
    /// </summary>
    public class VMBeModeDutyList : BaseViewModelStub
    {
        private MEquipNoMode m_NoModeDutyCur;

        public VMBeModeDutyList()
        {
            NoModeDutys = new ObservableCollection<MEquipNoMode>(DalBeModingDutyList.GetCurFloorNoModeDuty());
        }

        public ObservableCollection<MEquipNoMode> NoModeDutys { get; private set; }

        public MEquipNoMode NoModeDutyCur
        {
            get { return m_NoModeDutyCur; }
            set
            {
                m_NoModeDutyCur = value;
                NotifyPropertyChanged(nameof(NoModeDutyCur));
            }
        }

        /// <summary>
        /// Places the family of the chosen row; a row that has a model already is left alone.
        /// </summary>
        public void CreateMode()
        {
            var mode = NoModeDutyCur;
            if (mode == null) return;
            if (mode.BimId.IsNotNullEmpty())
            {
                MessageShow.Infomation("该设备已有模型");
                return;
            }
            try
            {
                RVTNoModeDutyOperate.CreateMode(mode);
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex, false);
            }
        }

        /// <summary>
        /// Links the chosen row to the equipment or part selected in the model.
        /// </summary>
        public void LinkMode()
        {
            var mode = NoModeDutyCur;
            if (mode == null) return;
            ExecuteCmd.ExecuteCommand(() =>
            {
                try
                {
                    var elem = ExternalDataWrapper.Current.UiApp.GetSelectedElement();
                    if (elem == null || !(elem.IsEquipment() || elem.IsEquipmentPart()))
                    {
                        MessageShow.Infomation("请先在模型中选中一个设备或设备部件");
                        return Result.Cancelled;
                    }
                    var duty = mode.MEquipBase;
                    var other = DalCommon.GetEquipmentQueryId(elem).QueryEquipByBIMRelation();
                    var cloudBimId = elem.GetCloudBIMId();
                    if (other?.Id != null && other.Id != duty.Id && !Merge(duty, other, cloudBimId))
                        return Result.Cancelled;
                    duty.BimID = cloudBimId;

                    var bimId = elem.Id.ToString();
                    // One element stands for one record: an earlier link of the element goes.
                    duty.DeleteDutyBIMRelation(bimId);
                    duty.SaveDutyBIMRelation(elem.Document.PathName.GetFileName(), bimId);
                    mode.BimId = bimId;
                }
                catch (Exception ex)
                {
                    MessageShow.Show(ex, false);
                    return Result.Failed;
                }
                return Result.Succeeded;
            });
        }

        /// <summary>
        /// The info points that differ are chosen in WinPointInfoMerge and written to the duty; a
        /// point left empty is cleared. The asset chosen stays bound to the duty and the other
        /// asset is released. False when a dialog is cancelled, and then nothing is changed.
        /// </summary>
        private static bool Merge(MRevitEquipBase duty, MRevitEquipBase other, string cloudBimId)
        {
            var points = DalBeModingDutyList.GetCombinePointList(duty.Id, other.Id);
            if (points.Item1 != true) return false;
            var fms = DalBeModingDutyList.GetCombineFMId(duty.FMID, other.FMID);
            if (fms.Item1 != true) return false;

            var infos = new JObject();
            foreach (var item in points.Item2)
            {
                if (!(item.Instance is EquipmentCombineItem combine)) continue;
                var value = item.Value?.ToString();
                infos[combine.Definition.CodeName] = CommonTool.GetPropertyJArray(value.IsNullOrEmpty() ? CommonTool.NullStr : value);
            }
            if (infos.Count > 0) CommonConvert.UpdateInfosSigle(duty.Id, infos);
            DalCommon.Delete(other.Id);

            var fm = fms.Item2;
            // The asset relation is sent with the model id of the duty.
            duty.BimID = cloudBimId;
            foreach (var fmId in new[] { duty.FMID, other.FMID })
            {
                if (fmId.IsNotNullEmpty() && fmId != fm?.Id) MatchFMConvert.DisConEquipFm(fmId);
            }
            if (fm != null && fm.Id != duty.FMID && MatchFMConvert.CreateRelationFMWithId(duty, fm))
                duty.FMID = fm.Id;
            if (fm == null) duty.FMID = null;
            return true;
        }
    }
}
