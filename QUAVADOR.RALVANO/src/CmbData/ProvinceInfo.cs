/*
 * Top level of the location hierarchy: a province with its code, its name, a second local code and
 * name pair, and its cities. ProvinceCityVm clears the climate selection when a node of this type
 * is chosen. Cities starts as an empty list so cities can be added right away; no setter validates
 * or notifies.
 */
using QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView;
using System.Collections.ObjectModel;

namespace QUAVADOR.RALVANO.CmbData
{
    /// <summary>
    /// 省级地点
    /// </summary>
    public class ProvinceInfo : BaseCodeName
    {
        private string m_ProvinceCode;
        private string m_ProvinceName;
        private string m_LocalCode;
        private string m_LocalName;
        private ObservableCollection<CityInfo> m_Cities;
        public ProvinceInfo()
        {
            Cities = new ObservableCollection<CityInfo>();
        }
        public string ProvinceCode { get { return m_ProvinceCode; } set { m_ProvinceCode = value; } }
        public string ProvinceName { get { return m_ProvinceName; } set { m_ProvinceName = value; } }
        public string LocalCode { get { return m_LocalCode; } set { m_LocalCode = value; } }
        public string LocalName { get { return m_LocalName; } set { m_LocalName = value; } }
        public ObservableCollection<CityInfo> Cities { get { return m_Cities; } set { m_Cities = value; } }
    }
}
