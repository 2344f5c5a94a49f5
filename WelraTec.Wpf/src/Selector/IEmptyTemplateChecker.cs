using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace WelraTec.Wpf.Selector
{
    /// <summary>
    /// 选择器模板检查
    /// </summary>
    public interface IEmptyTemplateChecker
    {
        /// <summary>
        /// 检查是否为空
        /// </summary>
        bool IsEmpty(object item);
    }
}
