/*
 * Reads a DataGridCell's displayed value and copies it to other cells. GetProvider picks a
 * provider by the content's concrete kind (TextBlock, TextBox or CheckBox). Otherwise it searches
 * inward for an element flagged with ElementCopyOptions UseCopy and wraps that element in a
 * CopyValueProvider. Copy reads the source value once. For each target cell, it either passes both
 * rows' data items to a copy handler on the target element or its column, or writes the value
 * through the target's provider.
 */
using WelraTec.Tools;
using WelraTec.Wpf.Controls;
using WelraTec.Wpf.History;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WelraTec.Wpf.SystemTypeExtensions
{
    /// <summary>
    /// DataGridCell extension
    /// </summary>
    public static class DataGridCellExtension
    {
        /// <summary>
        /// 获得当前值
        /// </summary>
        /// <param name="baseCell">cell</param>
        /// <returns></returns>
		public static object GetDataGridCellValue(this DataGridCell baseCell)
        {
            ElementValueProvider provider = GetProvider(baseCell.Content);
            // Content that yields no provider gives null rather than an empty value.
            if (provider == null) return null;
            return provider.GetValue();
        }
        /// <summary>
        /// 复制到其他cell
        /// </summary>
        /// <param name="baseCell">cell</param>
        /// <param name="refCells">ref cells</param>

		public static void Copy(this DataGridCell baseCell, List<DataGridCell> refCells)
        {
            ElementValueProvider provider = GetProvider(baseCell.Content);

            if (provider == null) return;
            var tr = baseCell.GetParentType<DataGridRow>();
            // The source row's data item is read once, before the loop. It is null when no parent
            // DataGridRow is found.
            object baserRowData = tr?.Item;
            object value = provider.GetValue();
            foreach (DataGridCell cell in refCells)
            {
                // Skipping the source cell keeps it from being rewritten with its own value when
                // it is in refCells.
                if (baseCell == cell)
                    continue;
                FrameworkElement cellEle = cell.Content as FrameworkElement;
                ElementValueProvider refProvider = GetProvider(cellEle);
                if (refProvider == null)
                {
                    continue;
                }
                FrameworkElement refEle = refProvider.RefControl;
                // A target whose element is not marked editable through ElementCopyOptions is left
                // unchanged.
                if (!ElementCopyOptions.GetCanEdit(refEle))
                {
                    continue;
                }
                ICopy copy = ElementCopyOptions.GetCopyHandle(refEle);
                // A handler on the element comes first, and the column's handler is the fallback.
                // Either one replaces the plain value write for that cell.
                copy = copy ?? ElementCopyOptions.GetCopyHandle(cell.Column);

                if (copy != null)
                {
                    object refRowData = cell.GetParentType<DataGridRow>()?.Item;
                    copy.CopyValue(baserRowData, refRowData);
                    continue;
                }
                refProvider.SetValue(value);
            }
        }

		private static ElementValueProvider GetProvider(object ob)
        {
            FrameworkElement element = ob as FrameworkElement;
            ElementValueProvider provider = null;
            if (element == null) return null;
            FrameworkElement refElement = element;
            // The checks run in the order TextBlock, TextBox, CheckBox; only other elements go
            // through the template search.
            if (element is TextBlock)
            {
                provider = new TextBlockValueProvider();
            }
            else if (element is TextBox)
            {
                provider = new TextBoxValueProvider();
            }
            else if (element is CheckBox)
            {
                provider = new CheckBoxValueProvider();
            }
            else
            {
                FrameworkElement temp = GetTemplateElement(element);
                if (temp != null)
                {
                    refElement = temp;
                    provider = new CopyValueProvider();
                }
            }
            if (provider != null)
            {
                // In the template case, the provider is bound to the inner element that was found,
                // not to the cell content.
                provider.SetAdapterControl(refElement);
            }
            return provider;
        }

		private static FrameworkElement GetTemplateElement(FrameworkElement element)
        {
            FrameworkElement cur = element;
            // Moves downward through GetChildType until an element has UseCopy set. If the
            // starting element already has it, that element is returned; a dead end returns null.
            while (IsContinueFind(cur))
            {
                cur = cur.GetChildType<FrameworkElement>();
                if (cur == null) break;

            }
            return cur;
        }

        private static bool IsContinueFind(FrameworkElement element)
        {
            return !ElementCopyOptions.GetUseCopy(element);
        }
    }
}
