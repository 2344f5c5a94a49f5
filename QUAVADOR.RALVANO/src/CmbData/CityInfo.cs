/*
 * Plain data holders for the city and county levels of the location hierarchy. A CityInfo owns a
 * list of DistrictInfo entries and carries the climate code that ProvinceCityVm uses to pick a
 * climate node when the city or one of its districts is chosen. The setters only store values;
 * none of them validate or raise change notifications.
 */
using QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView;
using System.Collections.ObjectModel;

namespace QUAVADOR.RALVANO.CmbData
{
    /// <summary>
    /// 市下含县
    /// </summary>
    public class CityInfo : BaseCodeName
    {
        private string m_CityCode;
        private string m_CityName;
        private string m_Climate;   //气候区
        private string m_DevelopLevel;  //城市开发度
        private DistrictInfo m_CityInfoI;       //市区位置信息
        private DistrictInfo m_CityLocalInfoI;  //当地气象位置
        private ObservableCollection<DistrictInfo> m_Districts; //该市下拥有的区县列表
        /// <summary>
        /// Starts with an empty CityInfoI and an empty Districts list so callers can fill them in
        /// directly; CityLocalInfoI stays null until it is assigned.
        /// </summary>
        public CityInfo()
        {
            CityInfoI = new DistrictInfo();
            Districts = new ObservableCollection<DistrictInfo>();
        }
        public string CityCode { get { return m_CityCode; } set { m_CityCode = value; } }
        public string CityName { get { return m_CityName; } set { m_CityName = value; } }
        /// <summary>
        /// ProvinceCityVm looks this code up in the climate tree when this city or a district under
        /// it is selected.
        /// </summary>
        public string Climate { get { return m_Climate; } set { m_Climate = value; } }

        public string DevelopLevel { get { return m_DevelopLevel; } set { m_DevelopLevel = value; } }
        /// <summary>
        /// 市区作为区分存储
        /// </summary>
        public DistrictInfo CityInfoI { get { return m_CityInfoI; } set { m_CityInfoI = value; } }
        public DistrictInfo CityLocalInfoI { get { return m_CityLocalInfoI; } set { m_CityLocalInfoI = value; } }
        /// <summary>
        /// 其他区县
        /// </summary>
        public ObservableCollection<DistrictInfo> Districts { get { return m_Districts; } set { m_Districts = value; } }
    }
    /// <summary>
    /// 县级行政区
    /// </summary>
    public class DistrictInfo : BaseCodeName
    {
        private string m_Altitude;  //海拔
        private string m_Code;      //国家标准编码
        private string m_DistrictCode;
        private string m_Latitude;  //纬度
        private string m_Longitude; //经度
        /// <summary>
        /// Coordinates and altitude are kept as strings, so any numeric parsing is left to whoever
        /// reads them.
        /// </summary>
        public string Altitude { get { return m_Altitude; } set { m_Altitude = value; } }
        public string DistrictCode { get { return m_DistrictCode; } set { m_DistrictCode = value; } }
        public string Latitude { get { return m_Latitude; } set { m_Latitude = value; } }
        public string Longitude { get { return m_Longitude; } set { m_Longitude = value; } }
    }
}
