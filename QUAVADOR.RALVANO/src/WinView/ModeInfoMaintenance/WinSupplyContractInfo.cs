/*
 * Edits one equipment's supply contract number and purchase price, then saves them back. The flow
 * matches the insurance window without a file upload. UpdateWPG copies the view model into a
 * SupplyContractUpdateItem and sends it as JSON keyed by the equipment Id. On success it rewrites
 * the grid property's text. Static helpers rebuild the item from an equipment's CloundJObject to
 * produce that same text.
 */
using WelraTec;
using WelraTec.DataFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RevitUtils;
using System;
using System.CodeDom;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using Color = System.Drawing.Color;
using WPG.Data;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public partial class WinSupplyContractInfo : System.Windows.Window, IComponentConnector,INotifyPGUpdate
    {
        /// <summary>
        /// Display text returned by GetValueDisplay(MRevitEquipBase) when there is no equipment or
        /// no contract number.
        /// </summary>
        public static readonly string NullDisplay = "请维护供应商合同";

        VMSupplyContractInfo m_Vm;
        MEquipment m_MEquipment;

        private WinSupplyContractInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model becomes the DataContext, so edits land in m_Vm for UpdateWPG to read.
        /// </summary>
        public WinSupplyContractInfo(MEquipment equipment)
            :this()
        {
            QUAVADOR.RALVANO.Common.TryCatchWrapper.HandleUI(() => {
                m_MEquipment = equipment;

                m_Vm = new VMSupplyContractInfo(
                    m_MEquipment
                    );
                DataContext = m_Vm;
            });  
        }

        /// <summary>
        /// The grid Property's Value is replaced only when the save succeeds. Exceptions are shown,
        /// not rethrown.
        /// </summary>
        public void UpdateWPG(object obj)
        {
            try
            {
                SupplyContractUpdateItem updateItem;

                if (UpdateInfos(updateItem = InitUpdateItem(m_Vm)))
                {
                    Property ppObj;

                    if ((ppObj = obj as Property) != null)
                    {
                        ppObj.Value = GetValueDisplay(updateItem);
                    }
                }
            }
            catch (Exception e)
            {
                MessageShow.Show(e, false);
            }
        }
        
        /// <summary>
        /// The view model's ProcurementPrice is stored as the item's PurchasePrice.
        /// </summary>
        static SupplyContractUpdateItem InitUpdateItem(VMSupplyContractInfo vmInfo)
        {
            SupplyContractUpdateItem info = new SupplyContractUpdateItem();
            info.ContractNo = vmInfo.ContractNO;
            info.PurchasePrice = vmInfo.ProcurementPrice;
            return info;
        }

        /// <summary>
        /// A null JObject yields a blank item, which GetValueDisplay(MRevitEquipBase) maps to
        /// NullDisplay.
        /// </summary>
        static SupplyContractUpdateItem InitUpdateItem(JObject infos)
        {
            SupplyContractUpdateItem info = new SupplyContractUpdateItem();
            if (infos == null) return info;

            info.PraseJsonObject(infos);
            return info;
        }

        /// <summary>
        /// Makes a single update call and shows a message when it returns false.
        /// </summary>
        public bool UpdateInfos(SupplyContractUpdateItem updateItem)
        {
            bool res = CommonConvert.UpdateInfosSigle(m_MEquipment.Id, updateItem.CreateJsonObject());

            if (!res)
            {
                MessageShow.Infomation("更新信息点失败");
            }

            return res;
        }

        /// <summary>
        /// Sends a freshly constructed item instead of the view model's values.
        /// </summary>
        public void ClearInfos()
        {
            UpdateInfos(new SupplyContractUpdateItem());
        }

        public static string GetValueDisplay(SupplyContractUpdateItem updateItem)
        {
            // For example, ContractNo "C9" with an empty price gives "合同编号:C9". With price "100"
            // it gives "合同编号:C9 价格:100".
            if (updateItem.PurchasePrice.IsNullOrEmpty()) return string.Format("合同编号:{0}", updateItem.ContractNo);
            else return string.Format("合同编号:{0} 价格:{1}", updateItem.ContractNo, updateItem.PurchasePrice);
        }

        /// <summary>
        /// Falls back to NullDisplay for a null equipment or an empty stored contract number.
        /// Otherwise it formats the stored item as above.
        /// </summary>
        public static string GetValueDisplay(MRevitEquipBase equipment)
        {
            var res = WinSupplyContractInfo.NullDisplay;
            if (equipment == null) return res;
            var info = WinSupplyContractInfo.InitUpdateItem(equipment.CloundJObject);

            if (info == null || string.IsNullOrEmpty(info.ContractNo)) return res;

            return WinSupplyContractInfo.GetValueDisplay(info);
        }
    }
}
