using System.Windows;
using System.Windows.Controls;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 模板选择器
    /// </summary>
    public interface ITemplateParse
    {
        /// <summary>
        /// 选择器，为null则选用默认的模板
        /// </summary>
        /// <param name="ob">需要选择模板的对象</param>
        DataTemplate SelectTemplate(object ob);
    }
}
