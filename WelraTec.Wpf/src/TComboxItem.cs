using WelraTec.Data;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 下拉框项：Name 为显示文字，Value 为对应的值
    /// </summary>
    public class TComboxItem : NameValueItem
    {
    }
}
