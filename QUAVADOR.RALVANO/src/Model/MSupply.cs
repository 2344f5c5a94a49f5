/*
 * Holds a supplier's cloud record with name, negotiator, phone number and BIM id, plus a list of
 * its supply contracts. Setting Name refreshes Pinyin before the Name notification is raised;
 * Pinyin is an uppercase key from PinyinUtil and is empty for an empty or null name.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;

namespace QUAVADOR.RALVANO.Model
{
    public class MSupply : CloudDataBase
    {
        private string m_Name;
        private string m_Negotiator;
        private string m_PhoneNumber;
        private string m_BimID;
        private ObservableCollection<MSupplyContract> m_SupplyContractList;

        public MSupply()
        {
            // The contract list is created here, so it exists before any contracts are loaded.
            SupplyContractList=new ObservableCollection<MSupplyContract>();
        }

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
                // Pinyin changes before the Name notification, so listeners see both values
                // together.
                SetPinyin(value);
                NotifyPropertyChanged("Name");
            }
        }

        [Description("EquipNegotiator")]
        public string Negotiator
        {
            get
            {
                return m_Negotiator;
            }
            set
            {
                m_Negotiator = value;
                NotifyPropertyChanged("Negotiator");
            }
        }

        [Description("EquipPhoneNumber")]
        public string PhoneNumber
        {
            get
            {
                return m_PhoneNumber;
            }
            set
            {
                m_PhoneNumber = value;
                // The notification is raised through an expression rather than a string name.
                RaisePropertyChanged(() => PhoneNumber);
            }
        }

        [Description("BIMID")]
        public string BimID
        {
            get
            {
                return m_BimID;
            }
            set
            {
                m_BimID = value;
                NotifyPropertyChanged("BimID");
            }
        }

        /// <summary>
        /// Replacing the list raises no notification, so bindings are not told when the list
        /// instance changes.
        /// </summary>
        public ObservableCollection<MSupplyContract> SupplyContractList
        {
            get { return m_SupplyContractList; }
            set { m_SupplyContractList = value; }
        }

        public string Pinyin
        {
            get;
            private set;
        }

        public void SetPinyin(string value)
        {
            // A null or empty value gives string.Empty; anything else gives the uppercased result
            // of PinyinUtil.GetFirstPinyin.
            if (!string.IsNullOrEmpty(value))
            {
                Pinyin = PinyinUtil.GetFirstPinyin(value).ToUpper();
            }
            else
            {
                Pinyin = string.Empty;
            }
        }
    }
}
