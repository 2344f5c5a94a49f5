/*
 * Represents one piece of equipment as a tree node tied to a floor and a BIM element, with name
 * and local id/name properties whose Description keys feed the base class's JSON helpers. Values
 * come from Revit element parameters through ReadRevitParamter, and the object adds and deletes
 * itself through the equipment converters, removing its space and floor relations before deleting
 * itself. ShowDetail opens a web detail page for it.
 */
using System;
using QUAVADOR.RALVANO.Common;
using Newtonsoft.Json.Linq;
using QUAVADOR.RevitUtils.Extends;
using Autodesk.Revit.DB;
using WPG.Data;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.DotNetUtils.Others;
using CEFSharpWpf;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 设备节点
    /// </summary>
    public class MEquipment : MRevitEquipBase
    {


        /// <summary>
        /// Stores the floor and BIM ids and starts ServirceImages as an empty collection rather
        /// than null.
        /// </summary>
        public MEquipment(string floorId, string bimMId)
        {
            this.FloorId = floorId;
            this.BimID = bimMId;
            //初始化
            ServirceImages = new System.Collections.ObjectModel.ObservableCollection<MServiceAttachment>();

        }


        private string m_Name;
        [System.ComponentModel.Description("EquipName")]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; NotifyPropertyChanged("Name"); }
        }
        
        private string m_LocalId;
        [System.ComponentModel.Description("EquipLocalID")]
        public string LocalId
        {
            get { return m_LocalId; }
            set { m_LocalId = value; NotifyPropertyChanged("LocalId"); }
        }

        private string m_LocalName;
        [System.ComponentModel.Description("EquipLocalName")]
        public string LocalName
        {
            get { return m_LocalName; }
            set { m_LocalName = value; NotifyPropertyChanged("LocalName"); }
        }

        private string m_CADID;
        [System.ComponentModel.Description("CADID")]
        public string CADID
        {
            // Returns null when Id is set, so equipment that already has an Id adds no CADID key
            // in GetInfosJObject; without an Id the value is built from LocalId and LocalName.
            // With no setter, SetPropertyValue never writes it.
            get
            {
                //新增需要
                if (!string.IsNullOrWhiteSpace(this.Id)) return null;
                return RALVANOElementUtils.GetCADID(LocalId, LocalName);
            }
            
        }
       
        /// <summary>
        /// 当前树节点名称
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Falls back from LocalName to Name to "未知"; for example an empty LocalName with Name
            // "AHU-1" shows "AHU-1".
            string str = LocalName;
            if (str.IsNotNullEmpty()) return str;
            str = Name;
            if (str.IsNotNullEmpty()) return str;
            return "未知";
        }

        public override bool AddObject()
        {
            return JsonConvert.EquipmentConvert.AddEquipment(this);
        }
        public override bool DelObject()
        {
            // Without an Id nothing is called and false is returned. Otherwise the space relation
            // is removed, then the floor relation is sent with a Delete operator, and only the
            // result of DelEquipment decides the return value.
            if (Id.IsNullOrEmpty()) return false;
            RltEquipInSpace rltEI = new RltEquipInSpace(Id, null)
            {
                Operator = DotNetUtils.Logger.DocumentChangedOperator.Delete,
            };
            rltEI.DelObject();

            RltEquipinFloor rltEF = new RltEquipinFloor(Id, null)
            {
                Operator = DotNetUtils.Logger.DocumentChangedOperator.Delete,
            };
            rltEF.AddorUpdateObject();
            return JsonConvert.EquipmentConvert.DelEquipment(Id);
        }

        public override CompositeItem SetFixedProperty()
        {
            return WinView.ModeInfoMaintenance.PWGInstace.SetFixedProperty(this);
        }
        /// <summary>
        /// 设置当前对象的属性
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="isSubjectToMode">设置为True则跳过读取Model参数</param>
        public override void ReadRevitParamter(Element elem,bool isSubjectToMode=false)
        {
            // The base always reads with false whatever is passed; LocalId and LocalName are then
            // taken from the element when isSubjectToMode is true or when they are still empty,
            // and otherwise keep their current values.
            base.ReadRevitParamter(elem,false);
            LocalId = isSubjectToMode || LocalId.IsNullOrEmpty()
                ? elem.GetParameterString(RevitBuiltInParameter.EquipLocalID)
                : LocalId;
            LocalName = isSubjectToMode || LocalName.IsNullOrEmpty()
                ? elem.GetParameterString(RevitBuiltInParameter.EquipLocalName)
                : LocalName;
        }

        [CommandAttribute]
        public void ShowDetail(object param)
        {
            try
            {
                //拼接设备详情链接
                string url = "";
                // The link combines the detail host, the current project's Id and Password, this
                // equipment's Id and class code, and type=0.
                url = $@"{RALVANOConst.Html5DetailLocalHost}details?perjectId={RALVANOControl.ProjectCur.Id}&secret={RALVANOControl.ProjectCur.Password}&FmId={this.Id}&type=0&code={this.EquipClassCode}";
                //在浏览器内打开详情链接
                WinBrowser wbrowser = WinBrowser.Instance;
                // The browser is a shared single instance, so its size is set again on each call
                // before the page is shown.
                wbrowser.Width = 1233;
                wbrowser.Height = 902;
                wbrowser.Show(url, "");
            }
            catch(Exception ex)
            {
                MessageShowBase.Show(ex);
            }

        }

        public bool CanShowDetail(object param)
        {
           return true;
        }
    }

}
