/*
 * Attached options that turn the drag-copy gripper on for a data grid and its columns and control
 * its value popup. Setting CanDragCopy to true on a DataGrid subscribes a preview left-button-down
 * handler, and setting it to false unsubscribes it. On each press that handler finds the cell
 * under the mouse and, if the cell's column has CanColumnDragCopy set, adds a new
 * DataGridCellDragAdorner to that cell's adorner layer. The adorner reads IsShowDragView from the
 * grid to decide whether to show its value popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace WelraTec.Wpf.Controls
{
    public class DataGridDragCopyOptions
    {
        public static readonly DependencyProperty CanDragCopyProperty =
            DependencyProperty.RegisterAttached(
                "CanDragCopy", typeof(bool), typeof(DataGridDragCopyOptions), new PropertyMetadata(default(bool), PropertyChanged));
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static bool GetCanDragCopy(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanDragCopyProperty);
        }
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static void SetCanDragCopy(DependencyObject obj, bool value)
        {
            obj.SetValue(CanDragCopyProperty, value);
        }

        public static readonly DependencyProperty CanColumnDragCopyProperty =
           DependencyProperty.RegisterAttached(
               "CanColumnDragCopy", typeof(bool), typeof(DataGridDragCopyOptions), new PropertyMetadata(default(bool)));
        [AttachedPropertyBrowsableForType(typeof(DataGridColumn))]
        public static bool GetCanColumnDragCopy(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanColumnDragCopyProperty);
        }
        [AttachedPropertyBrowsableForType(typeof(DataGridColumn))]
        public static void SetCanColumnDragCopy(DependencyObject obj, bool value)
        {
            obj.SetValue(CanColumnDragCopyProperty, value);
        }

        private static void PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var dataGrid = sender as DataGrid;
            // On anything other than a DataGrid, the property is stored but does nothing.
            if (dataGrid == null) return;
            if (args.Property == DataGridDragCopyOptions.CanDragCopyProperty)
            {
                // The callback runs only when the value actually changes, so setting true twice
                // does not add the handler twice.
                if ((bool)args.NewValue)
                {
                    dataGrid.PreviewMouseLeftButtonDown += DataGrid_PreviewMouseLeftButtonDown;
                }
                else
                {
                    dataGrid.PreviewMouseLeftButtonDown -= DataGrid_PreviewMouseLeftButtonDown;
                }
            }
        }

        private static void DataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null) return;
            // Hit-tests at the mouse point and climbs to the containing cell; a press outside any
            // cell does nothing.
            var point = e.GetPosition(dataGrid);
            var hitTestResult = VisualTreeHelper.HitTest(dataGrid, point);
            if (hitTestResult == null) return;
            var popup = hitTestResult?.VisualHit as Visual;
            if (popup == null) return;
            var cell = popup.GetParentType<DataGridCell>();
            if (cell == null) return;
            var currenCell = cell;
            // Both flags are needed: CanDragCopy on the grid for this handler to run, and
            // CanColumnDragCopy on the cell's column. Each qualifying press adds a new adorner,
            // which removes itself on focus loss or when its gripper is pressed.
            if (GetCanColumnDragCopy(currenCell.Column))
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(currenCell);
                layer.Add(new DataGridCellDragAdorner(currenCell));
            }
        }

        public static readonly DependencyProperty IsShowDragViewProperty =
           DependencyProperty.RegisterAttached(
               "IsShowDragView", typeof(bool), typeof(DataGridDragCopyOptions), new PropertyMetadata(true));
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static bool GetIsShowDragView(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsShowDragViewProperty);
        }
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static void SetIsShowDragView(DependencyObject obj, bool value)
        {
            obj.SetValue(IsShowDragViewProperty, value);
        }
    }
}
