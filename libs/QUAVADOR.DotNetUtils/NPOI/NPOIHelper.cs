using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NPOI.SS.UserModel;

namespace QUAVADOR.DotNetUtils.NPOI
{
    /// <summary>
    /// The sheet of a workbook that a model's rows are read from, and the index of its first data row (0-based).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SheetInfoAttribute : Attribute
    {
        public string SheetName { get; set; }
        public int RowStartIndex { get; set; }
    }

    /// <summary>
    /// The column (0-based) that a property of a model is read from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CellIndexAttribute : Attribute
    {
        public CellIndexAttribute(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }

    public static class NPOIHelper
    {
        /// <summary>
        /// One model for each row of the model's sheet (from its first data row on) that has a value in a
        /// mapped column; each mapped property gets the text the cell shows, converted to its type.
        /// </summary>
        public static List<T> ConvertExcelSheetToModel<T>(this string excelPath) where T : new()
        {
            var sheetInfo = typeof(T).GetCustomAttribute<SheetInfoAttribute>(true)
                ?? throw new InvalidOperationException($"{typeof(T).Name} has no SheetInfo.");
            var columns = typeof(T).GetProperties()
                .Select(p => new { Property = p, Cell = p.GetCustomAttribute<CellIndexAttribute>(true) })
                .Where(t => t.Cell != null && t.Property.CanWrite)
                .ToList();

            var result = new List<T>();
            using (var stream = new FileStream(excelPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var workbook = WorkbookFactory.Create(stream);
                var sheet = workbook.GetSheet(sheetInfo.SheetName)
                    ?? throw new InvalidOperationException($"{excelPath} has no sheet {sheetInfo.SheetName}.");
                var formatter = new DataFormatter();
                var evaluator = workbook.GetCreationHelper().CreateFormulaEvaluator();
                for (int i = sheetInfo.RowStartIndex; i <= sheet.LastRowNum; i++)
                {
                    var row = sheet.GetRow(i);
                    if (row == null) continue;
                    var model = new T();
                    var hasValue = false;
                    foreach (var column in columns)
                    {
                        var cell = row.GetCell(column.Cell.Index);
                        var text = cell == null ? null : formatter.FormatCellValue(cell, evaluator);
                        if (string.IsNullOrEmpty(text)) continue;
                        hasValue = true;
                        var type = Nullable.GetUnderlyingType(column.Property.PropertyType) ?? column.Property.PropertyType;
                        column.Property.SetValue(model, type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type));
                    }
                    if (hasValue) result.Add(model);
                }
            }
            return result;
        }
    }
}
