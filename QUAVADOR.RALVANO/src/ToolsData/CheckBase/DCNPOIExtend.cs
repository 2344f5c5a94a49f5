/*
 * NPOI helpers that write string cells and merge ranges in the data-check report sheets. AddCell
 * reuses the existing cell or creates one. Only when hasStyle is true does it ask GetCellStyle for
 * a style. GetCellStyle maps the DataCheckNPOIStyle value to one of the private builders, and each
 * builder creates a new ICellStyle in the row's workbook on every call.
 */
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using System;

namespace QUAVADOR.RALVANO.ToolsData.CheckBase
{
    public static class DCNPOIExtend
    {
        /// <summary>
        /// The value is always stored as a string cell. The style argument is ignored unless
        /// hasStyle is true. The check classes pass a style without hasStyle, so their cells keep
        /// whatever style the cell already had.
        /// </summary>
        public static void AddCell(this IRow row, int column, string str, DataCheckNPOIStyle style = DataCheckNPOIStyle.Content, bool hasStyle = false)
        {
            // An existing cell is reused rather than replaced, so its earlier style and value are
            // kept until the lines below overwrite them.
            var cell = row.GetCell(column);
            if (cell == null) cell = row.CreateCell(column);
            if (hasStyle) cell.CellStyle = GetCellStyle(row.Sheet.Workbook, style);
            cell.SetCellType(CellType.String);
            cell.SetCellValue(str);
        }

        /// <summary>
        /// Merges the inclusive block from row0 to row1 and from col0 to col1. For example, (2, 2,
        /// 0, 7) joins the first eight cells of the third row. Only the merge is done here, and no
        /// border is applied.
        /// </summary>
        public static void MarginCellAndBorder(this ISheet sheet, int row0, int row1, int col0, int col1)
        {
            //合并单元格
            CellRangeAddress cra = new CellRangeAddress(row0, row1, col0, col1);
            sheet.AddMergedRegion(cra);
        }

        /// <summary>
        /// Several enum values share a builder. Title and YellowNormal get the bordered yellow
        /// fill. Error, Abnormal, WRONG, DataRed and BadValue get the red font. Any other value,
        /// Content included, falls to the plain style.
        /// </summary>
        private static ICellStyle GetCellStyle(this IWorkbook workbook, DataCheckNPOIStyle style = DataCheckNPOIStyle.Content)
        {
            ICellStyle cellStyle = null;
            switch (style)
            {
                case DataCheckNPOIStyle.Title:
                case DataCheckNPOIStyle.YellowNormal:
                    cellStyle = LeftCenterBlackYellowStyle(workbook);
                    break;
                case DataCheckNPOIStyle.Error:
                case DataCheckNPOIStyle.Abnormal:
                case DataCheckNPOIStyle.WRONG:
                case DataCheckNPOIStyle.DataRed:
                case DataCheckNPOIStyle.BadValue:
                    cellStyle = LeftCenterRedStyle(workbook);
                    break;
                case DataCheckNPOIStyle.HyperLink:
                    cellStyle = HyperLinkStyle(workbook);
                    break;
                default:
                    cellStyle = LeftCenterBlackStyle(workbook);
                    break;
            }
            return cellStyle;
        }

        #region HSSF
        /// <summary>
        /// Underlined blue 12-point text, aligned left and centred vertically, with no borders and
        /// no wrapping.
        /// </summary>
        private static ICellStyle HyperLinkStyle(IWorkbook workbook)
        {
            ICellStyle cellStyle = workbook.CreateCellStyle();
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            IFont cellFont = workbook.CreateFont();
            cellFont.Underline = FontUnderlineType.Single;
            cellFont.Color = HSSFColor.Blue.Index;
            // The font size is set to 12 points here and in the red style.
            cellFont.FontHeightInPoints = 12;
            cellStyle.SetFont(cellFont);
            return cellStyle;
        }

        /// <summary>
        /// Thin borders on all four sides, wrapped text and a red 12-point font.
        /// </summary>
        private static ICellStyle LeftCenterRedStyle(IWorkbook workbook)
        {
            ICellStyle cellStyle = workbook.CreateCellStyle();
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.WrapText = true;
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            IFont cellFont = workbook.CreateFont();
            cellFont.Color = HSSFColor.Red.Index;
            cellFont.FontHeightInPoints = 12;
            cellStyle.SetFont(cellFont);
            return cellStyle;
        }

        /// <summary>
        /// Alignment and wrapping only, so the workbook's default font is kept and no borders are
        /// drawn.
        /// </summary>
        private static ICellStyle LeftCenterBlackStyle(IWorkbook workbook)
        {
            ICellStyle cellStyle = workbook.CreateCellStyle();
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.WrapText = true;
            return cellStyle;
        }

        private static ICellStyle LeftCenterBlackYellowStyle(IWorkbook workbook)
        {
            ICellStyle cellStyle = workbook.CreateCellStyle();
            cellStyle.Alignment = HorizontalAlignment.Left;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.WrapText = true;
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            // The fill colour shows only because FillPattern is set to SolidForeground on the next
            // line.
            cellStyle.FillForegroundColor = HSSFColor.LightYellow.Index;
            cellStyle.FillPattern = FillPattern.SolidForeground;
            return cellStyle;
        }
        #endregion

        /// <summary>
        /// Builds a style with thin borders on all four sides and nothing else.
        /// </summary>
        private static ICellStyle ThinBorderStyle(this IWorkbook workbook)
        {
            ICellStyle cellStyle = workbook.CreateCellStyle();
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            return cellStyle;
        }
    }
}
