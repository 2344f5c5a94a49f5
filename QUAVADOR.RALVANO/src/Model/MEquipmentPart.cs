/*
 * Represents a part of a piece of equipment as a cloud record tied to a Revit element. It extends
 * MRevitEquipBase with name, local id and local name properties, and their Description tags let
 * the inherited property watch push edits to Revit and the cloud. AddObject needs the owning
 * MEquipment before it hands the part to EquipmentPartConvert. DelObject first detaches the part's
 * space and floor relations and then deletes the part itself. ReadRevitParamter fills the local id
 * and name from the element only where they are still empty, and ShowDetail opens the part's web
 * detail page in the shared embedded browser.
 */
using QUAVADOR.DotNetUtils.Logger;
using System.ComponentModel;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Tools;
using WPG.Data;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.DotNetUtils.Others;
using Logger = QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RevitUtils.Extends;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.DataArrange;

namespace QUAVADOR.RALVANO.Model
{
    public class MEquipmentPart : MRevitEquipBase
    {
        private string m_Name;
        private string m_LocalId;
        private string m_LocalName;
        private string m_CADID;

        /// <summary>
        /// The image collection is created here, so it exists before any cloud attachments are
        /// loaded into it.
        /// </summary>
        public MEquipmentPart(string floorId, string bimMId)
        {
            FloorId = floorId;
            BimID = bimMId;
           
            ServirceImages = new System.Collections.ObjectModel.ObservableCollection<MServiceAttachment>();
        }

        /// <summary>
        /// The equipment this part belongs to; AddObject refuses to create the part while this is
        /// null.
        /// </summary>
        public MRevitEquipBase MEquipment { get; set; }

        [Description("EquipName")]
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [Description("EquipLocalID")]
        public string LocalId
        {
            get
            {
                return m_LocalId;
            }
            set
            {
                m_LocalId = value;
                NotifyPropertyChanged("LocalId");
            }
        }

        [Description("EquipLocalName")]
        public string LocalName
        {
            get
            {
                return m_LocalName;
            }
            set
            {
                m_LocalName = value;
                NotifyPropertyChanged("LocalName");
            }
        }

        [Description("CADID")]
        public string CADID
        {
            get
            {
               
                // A code is only derived for parts not yet saved in the cloud. Once Id is set this
                // returns null; otherwise RALVANOElementUtils.GetCADID builds it from LocalId and
                // LocalName.
                if (!string.IsNullOrWhiteSpace(Id))
                {
                    return null;
                }
                else
                    return Common.RALVANOElementUtils.GetCADID(LocalId,LocalName);
            }
        }



        /// <summary>
        /// Picks the first non-empty label in the order LocalName, Name, then a fixed fallback
        /// text; for example, an empty LocalName with Name set returns Name.
        /// </summary>
        public override string ToString()
        {
            string name = LocalName;
            if (name.IsNotNullEmpty()) return name;

            name = Name;
            if (name.IsNotNullEmpty()) return name;

            return "未知";
            
        }

        public override bool AddObject()
        {
            if (MEquipment == null)
            {
                // The log names the part's BimID so the failed add can be traced, and failure is
                // reported without any cloud call.
                Logger.Log4Net.Info($"部件 {this.BimID} 无关联的设备，Add操作失败");
                return false;
            }
            return EquipmentPartConvert.AddEquipmentPart(this);
        }

        public override bool DelObject()
        {
            // A part that never reached the cloud has nothing to delete there, so this reports
            // false.
            if (Id.IsNullOrEmpty()) return false;

            // The relations are built with this part's Id as the from side and no to side, and
            // they are removed before the part itself.
            var RltEquipInSpace = new RltEquipInSpace(this.Id, null);
            RltEquipInSpace.Operator = Logger.DocumentChangedOperator.Delete;
            RltEquipInSpace.DelObject();

            var RltEquipinFloor = new RltEquipinFloor(this.Id, null);
            RltEquipinFloor.Operator = Logger.DocumentChangedOperator.Delete;
            // With Operator set to Delete, AddorUpdateObject routes to the relation's DelObject.
            RltEquipinFloor.AddorUpdateObject();
            return EquipmentPartConvert.DelEquipmentPart(Id);
        }

        public override CompositeItem SetFixedProperty()
        {
            return WinView.ModeInfoMaintenance.PWGInstace.SetFixedProperty(this);
        }

        public override void ReadRevitParamter(Element elem, bool isSubjectToMode = false)
        {
            // The base is always called with false, whatever the caller passed; it sets Location.
            base.ReadRevitParamter(elem,false); 
            // Values already present, for example loaded from the cloud, take priority; the
            // element's parameters only fill empty ones.
            LocalId = LocalId.IsNullOrEmpty() ? elem.GetParameterString(RevitBuiltInParameter.EquipLocalID) : LocalId;
            LocalName = LocalName.IsNullOrEmpty() ? elem.GetParameterString(RevitBuiltInParameter.EquipLocalName) : LocalName;
        }


        [Command]
        public  void ShowDetail(object param)
        {
            try
            {
                // The query string carries the current project's id and password, this record's
                // Id, a type of 0 and the equipment class code.
                var url =
                    $"{RALVANOConst.Html5DetailLocalHost}" +
                    $"details?perjectId={RALVANOControl.ProjectCur.Id}" +
                    $"&secret={RALVANOControl.ProjectCur.Password}" +
                    $"&FmId={Id}" +
                    $"&type={0}" +
                    $"&code={EquipClassCode}";
                    

                // The single shared browser window is resized to a fixed 1233 by 902 before each
                // show.
                CEFSharpWpf.WinBrowser browser = CEFSharpWpf.WinBrowser.Instance;

                browser.Width = 1233;
                browser.Height = 902;

                browser.Show(url, "");
               
            }
            catch (System.Exception e)
            {
                // Any failure while building the address or opening the browser is shown to the
                // user rather than propagated.
                MessageShowBase.Show(e);
            }

        }


        /// <summary>
        /// This is the availability check paired with ShowDetail; the detail page can always be
        /// opened.
        /// </summary>
        public  bool CanShowDetail(object param)
        {
            return true;
        }

    }
}
