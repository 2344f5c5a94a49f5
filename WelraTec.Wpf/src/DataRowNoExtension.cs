/*
 * Markup extension that yields the 1-based position of the DataGridRow found from the target
 * element via GetParentType, or 0 when none is found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace WelraTec.Wpf
{
    /// <summary>
    /// DataGrid行从1开始编号
    /// </summary>
    public class DataRowNoExtension:MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            var frameworkElement = target.TargetObject as FrameworkElement;
            // Returning the extension itself when the target isn't a FrameworkElement leaves the
            // value unresolved instead of producing a number.
            if (frameworkElement == null)
                return this;
            var row =frameworkElement.GetParentType<DataGridRow>();
            if (row == null)
                return 0;
            // GetIndex is 0-based, so the first row shows 1.
            return row.GetIndex() + 1;
        }
    }
}
