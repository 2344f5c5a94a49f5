using System;
using System.Windows;
using System.Windows.Data;

namespace QUAVADOR.RALVANO.WinView.PositionBeaconModeling
{
    public class PointLabelStateConverter : IValueConverter
    {
        /// <summary>
        /// 将数据源中的值按照给定的规则转换为其他值
        /// </summary>
        /// <param name="value">来自数据源的值</param>
        /// <param name="targetType">转换值的类型</param>
        /// <param name="parameter">传递给转换器的值</param>
        /// <param name="culture">语言</param>
        /// <returns>转换好的值</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a string throws on this cast. Null or empty means not yet
            // placed, and any other text means placed and waiting for upload.
            string s = (string)value;
            string label = "自动建模并定位";
            if (!string.IsNullOrEmpty(s))
                label = "定位(待上传)";
            return label;
        }

        /// <summary>
        /// 将目标值按照给定的规则转换后传递给数据源
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
