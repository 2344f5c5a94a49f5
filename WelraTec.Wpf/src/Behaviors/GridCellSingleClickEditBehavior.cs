/*
 * Selects a DataGrid cell, or its whole row, on a left mouse press so that one click both focuses
 * and selects an editable cell. The behavior subscribes to the attached element's preview
 * mouse-down event while attached and unsubscribes on detaching. The handler finds the clicked
 * cell and its enclosing grid through GetParentType. It skips cells that are editing or read-only,
 * and it picks the row or the cell according to the grid's SelectionUnit.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Controls;

namespace WelraTec.Wpf.Behaviors
{
    public class GridCellSingleClickEditBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // The tunneling Preview event runs before the grid's own mouse handling, and e.Handled
            // is never set, so the press still reaches the cell afterwards.
            this.AssociatedObject.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(AssociatedObject_PreviewMouseLeftButtonDown);
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            // A new delegate for the same method and target compares equal to the one added, so
            // this removes the original subscription.
            this.AssociatedObject.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(AssociatedObject_PreviewMouseLeftButtonDown);
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the innermost element hit, such as a TextBlock inside the cell, so
            // the cell has to be looked up from it.
            var clickelement = e.OriginalSource as UIElement;
            if (clickelement == null) return;
            var dataCell = clickelement.GetParentType<System.Windows.Controls.DataGridCell>();
            if (dataCell == null) return;

            // 编辑状态不进行选择
            if (!dataCell.IsEditing && !dataCell.IsReadOnly)
            {
                // 聚焦状态进行选择
                if (!dataCell.IsFocused) dataCell.Focus();

                var dataGrid = dataCell.GetParentType<DataGrid>();
                if (dataGrid != null)
                {
                    // 全行
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!dataCell.IsSelected)
                        {
                            dataCell.IsSelected = true;
                        }
                    }
                    else
                    {
                        var dataRow = dataCell.GetParentType<DataGridRow>();
                        if (dataRow != null && !dataRow.IsSelected)
                        {
                            dataRow.IsSelected = true;
                        }
                    }
                }
            }
        }
    }
}
