/*
 * Stores four string fields (Name, Negotiator, PhoneNumber and BimID) on top of CloudDataBase.
 * Each setter writes its field and then calls a base notification method. Setting Name also
 * recomputes the uppercase Pinyin initials used for quick matching, so Pinyin is refreshed
 * whenever Name is assigned.
 */
using System;
using System.ComponentModel;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 保险公司实体类（Model）
    /// </summary>
    public class MInsuer : CloudDataBase
    {
        //设备名称（保险公司全称）
        private string m_Name;

        //联系人
        private string m_Negotiator;

        //联系电话
        private string m_PhoneNumber;

        //BimID
        private string m_BimID;

        /// <summary>
        /// 设备名称（保险公司全称）
        /// </summary>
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
                // Pinyin is updated before the Name notification goes out, so a listener reacting
                // to Name already reads the matching Pinyin.
                SetPinyin(value);
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 联系人
        /// </summary>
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

        /// <summary>
        /// 联系电话
        /// </summary>
        [Description("EquipPhoneNumber")]
        public string PhoneNumber
        {
            get { return m_PhoneNumber; }
            set
            {
                m_PhoneNumber = value;
                // Uses the lambda form of the base notification, so the property name comes from
                // the expression rather than a string literal.
                RaisePropertyChanged(() => PhoneNumber);
            }
        }

        /// <summary>
        /// BimID
        /// </summary>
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
        ///拼音  用来进行快速匹配
        /// </summary>
        public string Pinyin
        {
            // Written only through SetPinyin, and it raises no change notification of its own.
            get;
            private set;
        }

        public void SetPinyin(string value)
        {
            // Null or empty input clears Pinyin to an empty string, so the initials of an earlier
            // name are not kept.
            if (!string.IsNullOrEmpty(value))
            {
                Pinyin = DotNetUtils.PinyinUtil.GetFirstPinyin(value).ToUpper();
            }
            else
            {
                Pinyin = string.Empty;
            }
        }
    }
}
