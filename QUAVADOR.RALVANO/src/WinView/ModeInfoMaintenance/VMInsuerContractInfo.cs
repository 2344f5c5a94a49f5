/*
 * A view model for a dialog that picks an insurance contract for an equipment item. The
 * constructor reads the insurer and the stored contract from the equipment's cloud JSON and loads
 * that insurer's contracts for the current project. ContractNO, CurrentContract and File keep
 * FileKey, File and FilePath in step with one another. The BeginInEdit/EndInEdit bracket, read
 * back through InEdit, stops these setters from triggering each other. Save closes the dialog with
 * a true result, and CanSave enables it only when a contract number is present.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public class VMInsuerContractInfo : BaseViewModelStub
    {
        #region 属性

        private MEquipment m_MEquipment;
        private string m_InsurerInfo;
        private ObservableCollection<MInsuerContract> m_Contracts;
        private MInsuerContract m_CurrentContract;
        private string m_ContractNO;
        private string m_FilePath;
        private string m_File;
        private string m_BtnImagePath;

        public string VenderId { get; set; }
        #endregion

        #region 属性Get/Set
        public VMInsuerContractInfo(MEquipment mequip)
        {
            m_MEquipment = mequip;
            try
            {
                // The upload button icon comes from the shared image folder. It is set before
                // InitData so the button still has an image if loading throws and the error is
                // shown instead.
                BtnImagePath = RALVANOConst.RALVANOImagePath + "\\upload.png";
                InitData();
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex);
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData()
        {
            // This placeholder stays when the cloud JSON carries no insurer id. Otherwise it is
            // replaced with "name(contact+phone)".
            InsurerInfo = "保险公司（项目内联系人+联系电话）";
            var venderInfo = new InsurerUpdateItem();
            venderInfo.PraseJsonObject(m_MEquipment.CloundJObject);
            if (!string.IsNullOrEmpty(venderInfo.VenderId))
            {
                InsurerInfo = $"{venderInfo.VenderName}({venderInfo.Contactor}+{venderInfo.Phone})";
            }
            VenderId = venderInfo.VenderId;
            // A null result from the lookup becomes an empty list, so Contracts is never null when
            // the ContractNO setter queries it.
            var list = DalManufacturerLibrary.GetInsuerContracts(RALVANOControl.ProjectCur.Id,VenderId) ?? new System.Collections.Generic.List<MInsuerContract>();
            // Contracts must be filled before ContractNO is assigned below, because the ContractNO
            // setter searches this collection.
            Contracts = new ObservableCollection<MInsuerContract>(list);
            var contract = new InsureContractUpdateItem();
            contract.PraseJsonObject(m_MEquipment.CloundJObject);
            // Assigning ContractNO outside an edit bracket runs its lookup, which overwrites
            // FileKey and File, or clears them when no contract matches. The two lines after it
            // therefore restore the values stored in the cloud JSON, and their order matters.
            ContractNO = contract.ContractNo??string.Empty;
            FileKey = contract.FileKey;
            File = contract.FileName;            
        }

        /// <summary>
        /// 保险公司信息
        /// </summary>
        public string InsurerInfo
        {
            get { return m_InsurerInfo; }
            set
            {
                m_InsurerInfo = value;
                RaisePropertyChanged(() => InsurerInfo);
            }
        }
        /// <summary>
        /// 当前保险公司保险合同
        /// </summary>
        public ObservableCollection<MInsuerContract> Contracts
        {
            get { return m_Contracts; }
            set
            {
                m_Contracts = value;
                RaisePropertyChanged(() => Contracts);
            }
        }
        /// <summary>
        /// 选中合同
        /// </summary>
        public MInsuerContract CurrentContract
        {
            get { return m_CurrentContract; }
            set
            {
                m_CurrentContract = value;
                NotifyPropertyChanged("CurrentContract");
                // The bracket makes ContractNO take the selected contract's values as given
                // instead of searching again. File's setter sees InEdit and clears FilePath, so a
                // local file chosen earlier is dropped. A null selection sets all three to null.
                try
                {
                    BeginInEdit();
                    ContractNO =value?.ContractNO;
                    FileKey = value?.FileKey;
                    File = value?.FileName;
                }
                finally
                {
                    EndInEdit();
                }
            }
        }

        public string ContractNO
        {
            get { return m_ContractNO; }
            set
            {
                m_ContractNO = value;
                // This runs when the number is typed rather than set from a selection. Example:
                // typing a number that is in Contracts copies its FileKey and FileName. Typing
                // "X9" with no match sets both to empty, and because the setters run inside a
                // bracket, FilePath is also cleared.
                if (!InEdit)
                {
                    var info = Contracts.FirstOrDefault(c => c.ContractNO == value);
                    if (info != null)
                    {
                        try
                        {
                            BeginInEdit();
                            FileKey = info.FileKey;
                            File = info.FileName;

                        }
                        finally
                        {
                            EndInEdit();
                        }
                    }
                    else
                    {
                        try
                        {
                            BeginInEdit();
                            FileKey = string.Empty;
                            File = string.Empty;
                        }
                        finally
                        {
                            EndInEdit();
                        }
                    }
                }
                NotifyPropertyChanged("ContractNO");
            }
        }

        /// <summary>
        /// 本地文件路径
        /// </summary>
        public string FilePath
        {
            get { return m_FilePath; }
            set
            {
                m_FilePath = value;
                NotifyPropertyChanged("FilePath");
            }
        }
        /// <summary>
        /// 上传单号
        /// </summary>
        public string FileKey { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string File
        {
            get { return m_File; }
            set
            {
                m_File = value;
                //编辑时重置本地文件路径
                if (InEdit) FilePath = string.Empty;
                NotifyPropertyChanged("File");
            }
        }
        /// <summary>
        /// 图像路径
        /// </summary>
        public string BtnImagePath
        {
            get { return m_BtnImagePath; }
            set
            {
                m_BtnImagePath = value;
                NotifyPropertyChanged("BtnImagePath");
            }
        }

        #endregion

        #region 命令  
        [QUAVADOR.DotNetUtils.WPF.CommandAttribute]
        public void Save(object param)
        {
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true. Any other parameter does nothing.
            if (param is Window)
                (param as Window).DialogResult = true;
        }
        public bool CanSave(object param)
        {
            // An empty or null contract number disables saving.
            return ContractNO.IsNotNullEmpty();
        }
        #endregion

        public override string ToString()
        {
            // Gives a one-line summary in the form "policy no.: … insurance file: …", for example
            // when the object is shown as text.
            return $"保单号：{ContractNO} 保险文件：{File}";
        }
    }
}
