/*
 * Finds rows and cells of a DataGrid by index and reports row validation errors. Row and cell
 * containers exist only once they are realized, so GetRow and both GetCell overloads first ask the
 * container generator. When it returns null, they scroll the item or column into view and ask
 * again. Cells are reached through the row's DataGridCellsPresenter, found with GetChildType. The
 * error checks look only at rows whose containers currently exist.
 */
using WelraTec.Tools;
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WelraTec.Wpf.SystemTypeExtensions
{
    public static class DataGridExtension
    {
        public static DataGridRow GetRow(this DataGrid dataGrid, int index)
        {
            // Null here means the row has no generated container yet, for example because it is
            // virtualized.
            DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
            try
            {
                if (row == null)
                {
                    // UpdateLayout runs first so the generator is current; ScrollIntoView then
                    // makes the grid generate the row's container before the second lookup.
                    dataGrid.UpdateLayout();
                    dataGrid.ScrollIntoView(dataGrid.Items[index]);
                    row = dataGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                }
            }
            catch (Exception)
            {
            }
            // Any exception in the realizing attempt is swallowed, including an index outside
            // Items. Callers therefore get null both for rows that cannot be realized and for rows
            // that do not exist.
            return row;
        }
        /// <summary>
        /// 获取表格cell
        /// </summary>
        /// <param name="dataGrid">表格</param>
        /// <param name="rowIndex">行数</param>
        /// <param name="columnIndex">列数</param>
        /// <returns></returns>


        public static DataGridCell GetCell(this DataGrid dataGrid, int rowIndex, int columnIndex)
        {
            DataGridCell cell = null;
            // Reuses GetRow, so the row may be scrolled into view as a side effect.
            DataGridRow row = GetRow(dataGrid, rowIndex);

            if (row != null)
            {
                DataGridCellsPresenter presenter = row.GetChildType<DataGridCellsPresenter>();
                if (presenter == null) return null;
                // columnIndex is the position among the presenter's generated cells; for example,
                // 2 is the row's third cell.
                cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                if (cell == null)
                {
                    // Scrolling to this row and column realizes a cell container that horizontal
                    // virtualization had not created.
                    dataGrid.ScrollIntoView(row, dataGrid.Columns[columnIndex]);
                    cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                }
            }
            return cell;
        }
        /// <summary>
        /// 获得表格
        /// </summary>
        /// <param name="dataGridRow">表头</param>
        /// <param name="columnIndex">列位置</param>
        /// <returns></returns>
		public static DataGridCell GetCell(this DataGridRow dataGridRow, int columnIndex)
        {
            DataGridCell cell = null;
            DataGridRow row = dataGridRow;
            // The owning grid is needed only for scrolling; without it, the lookup is retried with
            // no scroll.
            DataGrid grid = dataGridRow.GetParentType<DataGrid>();
            if (row != null)
            {
                DataGridCellsPresenter presenter = row.GetChildType<DataGridCellsPresenter>();
                if (presenter == null) return null;
                cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                if (cell == null)
                {
                    if (grid != null)
                    {
                        grid.ScrollIntoView(row, grid.Columns[columnIndex]);
                    }
                    cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                }
            }
            return cell;
        }


        /// <summary>
        /// 检测是否有错误
        /// </summary>
        /// <param name="dg"></param>
        /// <returns>如果有错误返回true 其他false</returns>
		public static bool GetDataGridRowsHasError(this DataGrid dg)
        {
            var rowsHasError = false;
            // Rows without a realized container are skipped, so errors on rows out of view are not
            // seen.
            for (var i = 0; i < dg.Items.Count; i++)
            {
                var rowContainer = dg.ItemContainerGenerator.ContainerFromIndex(i);
                if (rowContainer == null) continue;
                rowsHasError = System.Windows.Controls.Validation.GetHasError(rowContainer);
                if (rowsHasError)
                {
                    break;
                }
            }
            return rowsHasError;
        }

        public static ValidationError GetDataGridRowsFirstError(this DataGrid dg)
        {
            ValidationError error = null;
            for (var i = 0; i < dg.Items.Count; i++)
            {
                var rowContainer = dg.ItemContainerGenerator.ContainerFromIndex(i);
                if (rowContainer == null) continue;
                var rowsHasError = System.Windows.Controls.Validation.GetHasError(rowContainer);
                if (rowsHasError)
                {
                    // HasError is true only when the Errors collection is non-empty. Index 0 is
                    // therefore the first error of the first failing realized row.
                    error = System.Windows.Controls.Validation.GetErrors(rowContainer)[0];
                    break;
                }
            }
            return error;
        }
    }
}
