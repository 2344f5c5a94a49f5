/*
 * Draws a small black square at the bottom-right corner of a data grid cell and, when it is
 * pressed, turns a mouse drag up or down the same column into a range of selected cells. Pressing
 * the square removes the adorner, remembers the cell as the anchor, switches the grid to cell
 * selection and subscribes to the grid's preview mouse-move and left-button-up events. Each move
 * then reselects the rows between the anchor and the hovered row in the anchor's column and
 * reopens a popup at the mouse that shows the anchor's value. Releasing the button, or a move that
 * arrives with the button already up, passes the selected cells to Copy on the anchor, restores
 * the old selection unit, clears the selection and unsubscribes. The adorner also removes itself
 * when its cell loses focus.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WelraTec.Wpf.SystemTypeExtensions;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 装饰者
    /// </summary>
    public class DataGridCellDragAdorner : BaseAdorner
    {
        /// <summary>
        /// The gripper square the user presses; ArrangeOverride positions it.
        /// </summary>
        Border m_Border;
        Button m_Button;
        /// <summary>
        /// Side length of the gripper in device-independent units, used both for its size and for
        /// its offset from the cell corner.
        /// </summary>
        double m_Size = 10;

        public DataGridCellDragAdorner(UIElement uiElement) : base(uiElement)
        {
            m_Children.Add(m_Border = new Border()
            {
                Cursor = System.Windows.Input.Cursors.Cross,
                Width = m_Size,
                Height = m_Size,
                Background = System.Windows.Media.Brushes.Black
            });
            m_Border.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(M_Border_PreviewMouseLeftButtonDown);
            var targetCell = AdornedElement as DataGridCell;
            if (targetCell != null)
            {

                // When focus leaves the cell, the gripper goes away; see DataGridCell_LostFocus.
                targetCell.LostFocus += DataGridCell_LostFocus;
            }
        }
        void DataGridCell_LostFocus(object sender, RoutedEventArgs e)
        {
            var targetCell = sender as DataGridCell;
            if (targetCell != null)
            {
                // The handler is unsubscribed before the adorner is removed, so the cell no longer
                // references this adorner and a later focus loss does not run this again.
                targetCell.LostFocus -= DataGridCell_LostFocus;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(AdornedElement);
            layer?.Remove(this);
        }
        void M_Border_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The gripper disappears as soon as the drag begins; the adorner object stays alive
            // through the grid handlers that StartDrag subscribes.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(AdornedElement);
            layer?.Remove(this);
            var grid = AdornedElement as DataGridCell;
            if (grid == null) return;
            // The anchor: its column fixes the column of the selection and its row is one end of
            // the range.
            CurrentCell = grid;
            var dataGrid = CurrentCell.GetParentType<DataGrid>();
            if (dataGrid != null)
            {
                StartDrag(dataGrid);
                // StartDrag must run first, because it creates the popup's TextBlock that
                // SetPopupValue writes to.
                SetPopupValue(CurrentCell.GetDataGridCellValue());
            }
        }
        /// <summary>
        /// 执行基础作用
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double gripperSize = m_Size;
            Size borderSize = new Size(m_Size, m_Size);
            // Example: for a 120 x 30 cell and m_Size 10, the gripper's 10 x 10 box is arranged at
            // (110, 20), flush with the bottom-right corner.
            m_Border.Arrange(new Rect(new Point(AdornedElement.RenderSize.Width - gripperSize, AdornedElement.RenderSize.Height - gripperSize), borderSize));
            return finalSize;
        }


        /// <summary>
        /// Null when no drag is running; EndDrag resets it.
        /// </summary>
        DataGridCell CurrentCell { get; set; }

        /// <summary>
        /// Selection unit saved by StartDrag and put back by EndDrag.
        /// </summary>
        DataGridSelectionUnit OldSelectionUnit { get; set; }

        /// <summary>
        /// True between StartDrag and EndDrag; both grid handlers ignore events while it is false.
        /// </summary>
        bool IsDown { get; set; }

        #region 打开DataGrid绑定选择效果

        void StartBindingEvent(DataGrid dataGrid)
        {
            dataGrid.PreviewMouseMove += DataGrid_PreviewMouseMove;
            dataGrid.PreviewMouseLeftButtonUp += DataGrid_PreviewMouseLeftButtonUp;
        }
        void EndBindingEvent(DataGrid dataGrid)
        {
            dataGrid.PreviewMouseMove -= DataGrid_PreviewMouseMove;
            dataGrid.PreviewMouseLeftButtonUp -= DataGrid_PreviewMouseLeftButtonUp;
        }
        #region 长按DataGrid移动选择
        void DataGrid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null) return;
            if (!IsDown) return;
            // A move that arrives with the left button already released ends the drag, just as the
            // button-up event would.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    var point = e.GetPosition(dataGrid);
                    var hitTestResult = VisualTreeHelper.HitTest(dataGrid, point);
                    if (hitTestResult == null) return;
                    var popup = hitTestResult?.VisualHit as Visual;
                    if (popup != null)
                    {
                        var cell = popup.GetParentType<DataGridCell>();
                        if (cell == null) return;
                        // With no anchor yet, the hovered cell becomes the anchor and its value
                        // goes into the popup.
                        if (CurrentCell == null)
                        {
                            CurrentCell = cell;
                            SetPopupValue(CurrentCell.GetDataGridCellValue());
                        }
                        else
                        {
                            // Hovering a cell in another column still extends the range in the
                            // anchor's column: the cell of the hovered row in the anchor's column
                            // is used instead.
                            if (CurrentCell.Column != cell.Column)
                            {
                                var dataGridRow = cell.GetParentType<DataGridRow>();
                                if (dataGridRow != null)
                                {
                                    cell = dataGridRow.GetCell(dataGrid.Columns.IndexOf(CurrentCell.Column));
                                }
                            }
                        }
                        if (cell == null) return;
                        // Example: anchor in row 5 and mouse over row 2 give start 5 and end 2, so
                        // the loop selects rows 2 through 5 in the anchor's column.
                        int start = CurrentCell.GetParentType<DataGridRow>().GetIndex();
                        int end = cell.GetParentType<DataGridRow>().GetIndex();
                        // The selection is rebuilt from scratch on every move, so dragging back
                        // toward the anchor deselects rows.
                        dataGrid.SelectedCells.Clear();
                        for (int i = Math.Min(start, end); i < Math.Max(start, end) + 1; i++)
                        {
                            var cellTemp = dataGrid.GetCell(i, dataGrid.Columns.IndexOf(CurrentCell.Column));
                            if (cellTemp != null)
                            {
                                cellTemp.Focus();
                                cellTemp.IsSelected = true;
                            }
                        }
                    }
                    ShowPopup(e);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The finally block also runs on the early returns above, so every move during
                    // a drag is marked handled and does not reach the grid's own mouse-move
                    // handling.
                    e.Handled = true;
                }

            }
            else
            {
                EndDrag(dataGrid);
            }
        }
        void DataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null) return;
            if (!IsDown) return;
            EndDrag(dataGrid);

        }
        #endregion

        void StartDrag(DataGrid dataGrid)
        {
            StartBindingEvent(dataGrid);
            IsDown = true;
            OldSelectionUnit = dataGrid.SelectionUnit;
            dataGrid.SelectionUnit = DataGridSelectionUnit.Cell;
            // On a fresh adorner this builds the popup and its text block; CreatePopup hands back
            // the stored ones if they already exist.
            m_DragPopup = CreatePopup(out m_DragPopupValueContainer);
        }
        void EndDrag(DataGrid dataGrid)
        {
            if (m_DragPopup != null)
            {
                m_DragPopup.IsOpen = false;
            }
            try
            {
                // Returning inside try still runs finally, so the grid is reset even when there is
                // no anchor.
                if (CurrentCell == null) return;
                //选中状态
                List<DataGridCell> cells = new List<DataGridCell>();
                foreach (var item in dataGrid.SelectedCells)
                {
                    // SelectedCells entries hold the row item and column, not the cell element, so
                    // each is mapped back to a DataGridCell through row and column indexes; cells
                    // GetCell does not return are left out.
                    var index = dataGrid.Items.IndexOf(item.Item);
                    var cell = dataGrid.GetCell(index, dataGrid.Columns.IndexOf(item.Column));
                    if (cell != null)
                    {
                        cells.Add(cell);
                    }
                }
                CurrentCell.Copy(cells);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The reset sits in finally, so it happens whether Copy throws or there was no
                // anchor.
                IsDown = false;
                dataGrid.SelectionUnit = OldSelectionUnit;
                CurrentCell = null;
                dataGrid.SelectedCells.Clear();
                EndBindingEvent(dataGrid);
            }
        }
        #endregion

        #region 辅助信息
        Popup m_DragPopup;
        TextBlock m_DragPopupValueContainer;

        /// <summary>
        /// Returns the stored popup and text block when they exist; otherwise builds a new popup,
        /// placed at the mouse, holding a bold 14-unit text block inside a semi-transparent white
        /// box with a light steel blue border.
        /// </summary>
        Popup CreatePopup(out TextBlock textBlock)
        {
            if (m_DragPopup != null)
            {
                textBlock = m_DragPopupValueContainer;
                return m_DragPopup;
            }
            Popup popup = new Popup();
            textBlock = new TextBlock() { Width = 50, FontSize = 14, FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center };
            textBlock.Margin = new Thickness(8, 0, 0, 0);
            // The popup sits under the cursor, so it must not take mouse hits during the drag.
            popup.IsHitTestVisible = false;
            popup.Placement = PlacementMode.Mouse;
            // Lets the border's 0.75 opacity show what lies beneath the popup.
            popup.AllowsTransparency = true;
            Border border = new Border() { BorderBrush = System.Windows.Media.Brushes.LightSteelBlue, BorderThickness = new Thickness(2), Background = System.Windows.Media.Brushes.White, Opacity = 0.75 };
            border.Child = textBlock;
            popup.Child = border;
            return popup;
        }
        void ShowPopup(MouseEventArgs e)
        {
            var dataGridCell = AdornedElement as DataGridCell;
            if (dataGridCell == null)
            {
                return;
            }
            var dataGrid = dataGridCell.GetParentType<DataGrid>();
            // The grid-level IsShowDragView option, true by default, switches the popup off.
            if (dataGrid == null || !DataGridDragCopyOptions.GetIsShowDragView(dataGrid))
            {
                return;
            }
            if (m_DragPopup == null) return;
            // Mouse placement is computed when a popup opens, so closing and reopening it moves it
            // to the current mouse position.
            m_DragPopup.IsOpen = false;
            m_DragPopup.IsOpen = true;
        }

        public void SetPopupValue(object value)
        {
            // A null value shows as empty text.
            var currentValue = value ?? string.Empty;
            m_DragPopupValueContainer.Text = currentValue.ToString();
        }
        #endregion
    }
}
