/*
 * Stores Name, Brand, ModeNumber and BimID, and each of their setters calls a CloudDataBase
 * notification method. Four ID strings, a parameter list, a maintenance period and a service life
 * are plain auto-properties and raise no notification when changed. Setting Name to a non-empty
 * value recomputes the uppercase Pinyin initials used for quick matching.
 */
using Com.FirmLib.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace QUAVADOR.RALVANO.Model
{
    public class MManufacturer : CloudDataBase
    {
        //设备名称
        private string m_Name;
        //设备品牌
        private string m_Brand;
        //设备型号
        private string m_ModeNumber;
        /// <summary>
        /// The four ID strings start as empty strings rather than null, so they can be read before
        /// they are ever assigned.
        /// </summary>
        public string VenderId { get; set; } = "";
        public string BrandId { get; set; } = "";
        public string ProductId { get; set; } = "";
        public string ProductTypeId { get; set; } = "";
        /// <summary>
        /// 设备名称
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
                //获取设备名称拼音
                if (!string.IsNullOrEmpty(value))
                {
                    Pinyin = DotNetUtils.PinyinUtil.GetFirstPinyin(value).ToUpper();
                }
                NotifyPropertyChanged("Name");
            }
        }
        /// <summary>
        /// 设备品牌
        /// </summary>
        [Description("EquipBrand")]
        public string Brand
        {
            get
            {
                return m_Brand;
            }
            set
            {
                m_Brand = value;
                NotifyPropertyChanged("Brand");
            }
        }
        /// <summary>
        /// 设备型号
        /// </summary>
        [Description("EquipModeNumber")]
        public string ModeNumber
        {
            get { return m_ModeNumber; }
            set
            {
                m_ModeNumber = value;
                RaisePropertyChanged(() => ModeNumber);
            }
        }
        
        /// <summary>
        /// 参数列表
        /// </summary>
        public List<ParameterItem> Parameters { get; set; }

        /// <summary>
        /// MaintainPeriod and ServiceLife default to empty strings, while Parameters has no
        /// initializer and stays null until assigned.
        /// </summary>
        public string MaintainPeriod { get; set; } = "";

        /// <summary>
        /// 设备使用年限
        /// </summary>
        public string ServiceLife { get; set; } = "";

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

        private string m_BimID;
        /// <summary>
        /// 设备名称拼音  用来进行快速匹配
        /// </summary>
        public string Pinyin
        {
            // Written only by the Name setter, with no change notification of its own.
            get;
            private set;
        }
    }
}
