/*
 * Models an asset record collected by the building scan. Its Description-tagged properties
 * correspond to platform info-point keys, photos are held as MServiceAttachment objects, and the
 * raw info points are kept as JSON in FMJson. ShowDetail opens the asset's detail page for the
 * current project in the shared browser window.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.DotNetUtils.WPF;
using CEFSharpWpf;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 扫楼采集的资产（FM）记录
    /// </summary>
    public class MEquipFM : CloudDataBase
    {
        public string Name { get; set; }

        [Description("EquipLocalName")]
        public string LocalName { get; set; }

        [Description("EquipLocalID")]
        public string LocalId { get; set; }

        /// <summary>
        /// 安装位置
        /// </summary>
        [Description("InstallLocation")]
        public string InstallLocation { get; set; }

        /// <summary>
        /// 位置"x,y,z"
        /// </summary>
        [Description("BIMLocation")]
        public string Location { get; set; }

        public int CodeType { get; set; }

        public string FloorId { get; set; }

        public string FloorName { get; set; }

        /// <summary>
        /// 关联的模型设备
        /// </summary>
        public string EquipmentId { get; set; }

        public string FamilyCode { get; set; }

        public string FamilyName { get; set; }

        public string PointId { get; set; }

        public string PointName { get; set; }

        public string PointFloorId { get; set; }

        public string SpaceId { get; set; }

        public string Note { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// Get-only and created once, so every binding to ImageList sees the same collection, which
        /// is filled in place.
        /// </summary>
        public ObservableCollection<MServiceAttachment> ImageList { get; } = new ObservableCollection<MServiceAttachment>();

        /// <summary>
        /// 远景照片
        /// </summary>
        public MServiceAttachment DistantImage { get; set; }

        /// <summary>
        /// 原始信息点
        /// </summary>
        public string FMJson { get; set; }

        /// <summary>
        /// 在浏览器中打开资产详情
        /// </summary>
        [CommandAttribute]
        public void ShowDetail(object param)
        {
            try
            {
                // The URL carries the current project's Id and password, this record's Id and its
                // FamilyCode. A null RALVANOControl.ProjectCur throws here, and the catch below
                // reports it.
                string url = $@"{RALVANOConst.Html5DetailLocalHost}details?perjectId={RALVANOControl.ProjectCur.Id}&secret={RALVANOControl.ProjectCur.Password}&FmId={Id}&type=1&code={FamilyCode}";
                // A single shared browser window is reused; its size is set before each Show.
                WinBrowser wbrowser = WinBrowser.Instance;
                wbrowser.Width = 1233;
                wbrowser.Height = 902;
                wbrowser.Show(url, "");
            }
            catch (Exception ex)
            {
                // Any failure while building the URL or showing the page is displayed to the user
                // instead of being thrown.
                MessageShowBase.Show(ex);
            }
        }

        public bool CanShowDetail(object param)
        {
            // The detail command is always enabled.
            return true;
        }

        public override string ToString()
        {
            // Uses LocalName when set, otherwise Name, which may itself be null.
            return string.IsNullOrEmpty(LocalName) ? Name : LocalName;
        }
    }
}
