/*
 * One MessageTip button: its content or template, the Flag returned when it is clicked, and its
 * IsDefault and IsCancel keyboard roles.
 */
using System.Windows;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 信息弹出框按钮集合子项
    /// </summary>
    public class TipButtonItem
    {
        public object Content { get; set; }
        public DataTemplate ContentTemplate { get; set; }

        public int Flag { get; set; }

        public bool IsDefault { get; set; }

        public bool IsCancel { get; set; }
    }
}
