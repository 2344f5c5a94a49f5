/*
 * View model for a dialog that attaches supplier contract data to an equipment item. The
 * constructor reads the supplier and any saved contract number and price from the equipment's
 * cloud JSON, then loads the project's contracts for that supplier. Choosing a contract fills the
 * contract number and keeps the price, while setting the number directly clears the price. Save
 * closes the window with a true result once a number exists, and ToString gives a text summary of
 * the result.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public class VMSupplyContractInfo : BaseViewModelStub
    {
        /// <summary>
        /// Source equipment, read only in InitData.
        /// </summary>
        private MEquipment m_MEquipment;
        private string m_SupplyInfo;
        private ObservableCollection<MSupplyContract> m_SupplyContractList;
        private MSupplyContract m_SupplyContractCur;
        private string m_ContractNO;
        private string m_ProcurementPrice;

        public VMSupplyContractInfo(MEquipment mequip)
        {
            m_MEquipment = mequip;
            InitData();
        }

        public void InitData()
        {
            //初始化供应商信息
            SupplyInfo = "供应商名（项目内联系人+联系电话）";
            // The placeholder text stays when no vendor id is stored; otherwise it becomes
            // Name(Contact+Phone).
            SupplyUpdateItem supplyInfo = new SupplyUpdateItem();
            supplyInfo.PraseJsonObject(m_MEquipment.CloundJObject);
            if (!string.IsNullOrEmpty(supplyInfo.VenderId))
            {
                SupplyInfo = string.Format("{0}({1}+{2})", supplyInfo.VenderName, supplyInfo.Contactor, supplyInfo.Phone);
            }
            //初始化合同列表
            List<MSupplyContract> mSupplyContracts = DalManufacturerLibrary.GetSupplyContracts(RALVANOControl.ProjectCur.Id, supplyInfo.VenderId) ?? new List<MSupplyContract>();
            // A null result from the library was already replaced by an empty list, so
            // SupplyContractList is never null here.
            SupplyContractList = new ObservableCollection<MSupplyContract>(mSupplyContracts);
            //获取构件的已有信息
            SupplyContractUpdateItem supplyContractUpdate = new SupplyContractUpdateItem();
            supplyContractUpdate.PraseJsonObject(m_MEquipment.CloundJObject);
            // ContractNO is assigned before ProcurementPrice because its setter clears the price
            // outside edit mode. The reverse order would wipe the stored price.
            ContractNO = supplyContractUpdate.ContractNo ?? string.Empty;
            ProcurementPrice = supplyContractUpdate.PurchasePrice??string.Empty;            
        }

        //供应商信息
        public string SupplyInfo
        {
            get { return m_SupplyInfo; }
            set 
            { m_SupplyInfo = value;
                RaisePropertyChanged(() => this.SupplyInfo);
            }
        }

        //合同列表
        public ObservableCollection<MSupplyContract> SupplyContractList
        {
            get { return m_SupplyContractList; }
            set { m_SupplyContractList = value;
            NotifyPropertyChanged("SupplyContractList");
            }
        }

        //当前已选择合同
        public MSupplyContract SupplyContractCur
        {
            get { return m_SupplyContractCur; }
            set
            {
                m_SupplyContractCur = value;
                NotifyPropertyChanged("SupplyContractCur");
                // BeginInEdit/EndInEdit make the ContractNO setter keep the current price, and
                // finally restores normal mode even if the setter throws. Selecting null clears
                // the contract number.
                try
                {
                    BeginInEdit();
                    ContractNO = value?.ContractNO;
                }
                finally
                {
                    EndInEdit();
                }
            }
        }

        /// <summary>
        /// Outside edit mode, every assignment resets ProcurementPrice to empty before raising the
        /// change notification.
        /// </summary>
        public string ContractNO
        {
            get { return m_ContractNO; }
            set { m_ContractNO = value;
                //修改合同号时应设置为空
                if (!InEdit) { ProcurementPrice = string.Empty; }
                NotifyPropertyChanged("ContractNO"); }
        }

        public string ProcurementPrice
        {
            get { return m_ProcurementPrice; }
            set { m_ProcurementPrice = value;
                NotifyPropertyChanged("ProcurementPrice"); }
        }


        [CommandAttribute()]
        //保存信息
        public void Save(object param)
        {
            // Only a Window parameter is acted on. Setting DialogResult on a window shown with
            // ShowDialog closes it and makes ShowDialog return true.
            var win=param as Window;
            if (win != null) win.DialogResult = true;
        }

        public bool CanSave(object param)
        {
            // Save stays disabled while ContractNO is null or empty.
            return ContractNO.IsNotNullEmpty();
        }


        public override string ToString()
        {
            // For example, number C-01 with price 500 gives 合同编号：C-01 价格：500元. With no price, only
            // the number part is returned.
            if (ProcurementPrice.IsNullOrEmpty())
                return string.Format("合同编号：{0}", ContractNO);
            else
                return string.Format("合同编号：{0} 价格：{1}元", ContractNO, ProcurementPrice);
        }
    }
}
