using WelraTec.Data;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 页面加载参数：NParameter 携带给 NChildWindow.LoadData 的启动参数
    /// </summary>
    public class LoadParameter : DataWrapper
    {
    }
}
