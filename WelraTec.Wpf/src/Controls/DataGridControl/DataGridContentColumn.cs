/*
 * DataGrid column that shows each cell's bound value through a ContentPresenter using
 * ContentTemplate; editing mode reuses the display element, so the column has no separate editor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WelraTec.Wpf.Controls.DataGridControl
{
    /// <summary>
    /// Column whose cells show the value reached through Binding, drawn with ContentTemplate.
    /// </summary>
    public class DataGridContentColumn : DataGridBoundColumn
    {
        public DataTemplate ContentTemplate { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var presenter = new ContentPresenter { ContentTemplate = ContentTemplate };
            if (Binding != null)
            {
                // Without a Binding, the presenter's Content is never set.
                BindingOperations.SetBinding(presenter, ContentPresenter.ContentProperty, Binding);
            }
            return presenter;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // Edits can happen only through controls that the template itself contains.
            return GenerateElement(cell, dataItem);
        }
    }
}
