using System.Windows.Controls;
using System.Windows.Threading;
using WelraTec.Filter;
using WelraTec.Extends;
using WelraTec.Filter.Factory;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 指定文本输入触发的类型
    /// </summary>
    public enum InputTextForceType
    { 
        /// <summary>
        /// 按照时间进行触发
        /// </summary>
        Time,
        /// <summary>
        /// 每次按下键，都会触发
        /// </summary>
        KeyDown
    }

    /// <summary>
    /// 文本输入监控
    /// </summary>
    public interface ITextInputControl
    {
        /// <summary>
        /// 输入监控
        /// </summary>
        /// <param name="fullText">完整的文本</param>
        /// <returns>返回false，则阻止默认输入，否则为true</returns>
        bool InputControl(string fullText);
        /// <summary>
        /// 参数，会绑定到最终过滤器
        /// </summary>
        ItemCollection Parmerters { get; }
    }
}
