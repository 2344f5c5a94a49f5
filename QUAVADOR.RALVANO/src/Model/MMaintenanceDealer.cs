/*
 * Holds a maintenance dealer's cloud record: name, negotiator, phone number and BIM id, each
 * raising a change notification when set. Setting Name also refreshes Pinyin, an uppercase key
 * derived from the name through PinyinUtil, which is empty for an empty or null name.
 */
using System;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.DotNetUtils;
using System.ComponentModel;

namespace QUAVADOR.RALVANO.Model
{
    public class MMaintenanceDealer : CloudDataBase
    {
        private string m_Name;
        private string m_Negotiator;
        private string m_PhoneNumber;
        private string m_BimID;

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
                // Pinyin is updated before the notification, so listeners reacting to Name already
                // read the matching key.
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
                // The notification is raised through an expression instead of a string name,
                // unlike the other setters.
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
        /// Written only through SetPinyin, which the Name setter calls.
        /// </summary>
        public string Pinyin
        {
            get;
            private set;
        }

        public void SetPinyin(string value)
        {
            // A null or empty value yields string.Empty rather than null; any other value yields
            // the uppercased result of PinyinUtil.GetFirstPinyin.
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
