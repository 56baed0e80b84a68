/*
 * Converts an IBelridorTable into a Cadlib DxfTable. It first makes sure the model holds the
 * warehouse's table and text styles, then sizes columns from header percentages. It then writes a
 * title row merged across all columns, a header row, and one row per data row holding either
 * wrapped text or a centred block symbol. Text is wrapped and measured through GenerateWrapText
 * and CalculateBoundsOfTableCell, which both measure with DxfDrawFactory. Each row's height starts
 * from its first measured cell and only grows as taller cells or blocks arrive, unless a cell
 * style fixes a height. The fitted data-row heights are written back to the source table.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.OneLineDrawLibrary.DxfCanvasExport;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;

namespace Belridor.Gulliver.OneLineDrawLibrary.Cadlib
{
    [BelridorLogging]
    internal partial class CadlibTableHandler
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        /// <summary>
        /// Needs the style named by tableStyle in the model, and needs every data row's RowData to
        /// hold at least as many cells as there are headers, because each row is walked by header
        /// count.
        /// </summary>
        internal static DxfTable GenerateDxfTableInternal(IBelridorTable table, DxfModel model, double tableWidth, TableStyle tableStyle)
        {
            DxfTableStyleWarehouse tableStylesAndFonts = DxfTableStyleWarehouse.GetInstace();
            // Table styles are matched by name, so calling this again on the same model does not
            // add duplicates.
            tableStylesAndFonts.TableStyles.ForEach(ts =>
            {
                // If table style is null or not exist, Add in the Model, will use in generating table
                if (!model.TableStyles.Keys.Contains(ts.Name))
                {
                    Log.LogDebug("Model does not contain table style: {TableStyleName}", ts.Name);
                    model.TableStyles.Add(ts);
                    Log.LogDebug("Table Style: {TableStyleName} added in the Model", ts.Name);
                }
            });

            // Text styles are matched by containment of the style object itself rather than by
            // name.
            tableStylesAndFonts.TextStyles.ForEach(fontStyle =>
            {
                // If font style is null or not exist, Add in the Model, will use in generating table
                if (!model.TextStyles.Contains(fontStyle))
                {
                    Log.LogDebug("Model does not contain Text style: {FontStyleName}", fontStyle.Name);
                    model.TextStyles.Add(fontStyle);
                    Log.LogDebug("Table Style: {FontStyleName} added in the Model", fontStyle.Name);
                }
            });

            // The table style must already be in the model at this point, which the loop above
            // ensures when the warehouse supplies that name.
            DxfTable dxfTable = new DxfTable(model.TableStyles[tableStyle.GetTableStyleName()]);
            // The title, header and data sections take the model's matching text style only when
            // the model has one; otherwise they keep the table style's own.
            if (model.TextStyles.Contains(TableTextStyle.Title))
            {
                dxfTable.TableStyle.TitleCellStyle.TextStyle = model.TextStyles[TableTextStyle.Title];
            }
            if (model.TextStyles.Contains(TableTextStyle.Header))
            {
                dxfTable.TableStyle.HeaderCellStyle.TextStyle = model.TextStyles[TableTextStyle.Header];
            }
            if (model.TextStyles.Contains(TableTextStyle.Data))
            {
                dxfTable.TableStyle.DataCellStyle.TextStyle = model.TextStyles[TableTextStyle.Data];
            }

            dxfTable.ColumnCount = table.BelridorHeaders.Count;

            for (int i = 0; i < dxfTable.ColumnCount; i++)
            {
                // A header's Width is a percentage of the table width: with tableWidth 200 and
                // Width 25 the column is 50 units wide.
                dxfTable.Columns[i].Width = tableWidth / 100 * table.BelridorHeaders[i].Width;
            }

            //Add empty row 
            dxfTable.RowCount += 1;
            DxfTableRow dxfRow = dxfTable.Rows.Last();
            dxfTable.MergedCellRanges.Add(new DxfTableCellRange(0, 0, 0, dxfTable.Columns.Count - 1));
            BelridorTableCellStyle belridorTableCellStyle = new BelridorTableCellStyle()
            {
                HorizontalMargin = dxfTable.TableStyle.TitleCellStyle.HorizontalMargin,
                VerticalMargin = dxfTable.TableStyle.TitleCellStyle.VerticalMargin,
                TextHeight = dxfTable.TableStyle.TitleCellStyle.TextHeight,
            };
            // The title wraps against the whole table width, using the title section's margins and
            // text height.
            string cellContentTitle = GenerateWrapText(table.Title, tableWidth, belridorTableCellStyle, dxfTable.TableStyle.TitleCellStyle.TextStyle);
            DxfTableCellContent dxfTableTitleCellContent = new DxfTableCellContent(new DxfValueFormat.String(), cellContentTitle);
            dxfRow.Cells[0].Contents.Add(dxfTableTitleCellContent);

            // The title row's height is the wrapped title's measured height plus twice its
            // vertical margin.
            dxfRow.Height = CalculateBoundsOfTableCell(cellContentTitle, belridorTableCellStyle, dxfTable.TableStyle.TitleCellStyle.TextStyle).Height;

            // Row 1 holds the headers; each header's own RowIndex, ColumnIndex and spans define
            // its merged range.
            dxfTable.RowCount += 1;
            dxfRow = dxfTable.Rows.Last();

            //Add Headers
            for (int i = 0; i < table.BelridorHeaders.Count; i++)
            {
                BelridorHeader belridorHeader = table.BelridorHeaders[i];
                dxfTable.MergedCellRanges.Add(new DxfTableCellRange(belridorHeader.RowIndex, belridorHeader.ColumnIndex,
                    belridorHeader.RowIndex + belridorHeader.RowSpan - 1, belridorHeader.ColumnIndex + belridorHeader.ColSpan - 1));

                // Get the actual header width to check the fit wrapping in the header.
                double requiredWidth = 0;
                for (int j = 0; j < belridorHeader.ColSpan; j++)
                {
                    requiredWidth += dxfTable.Columns[i + j].Width;
                }

                cellContentTitle = GenerateWrapText(belridorHeader.CellValue.ToString() ?? string.Empty, requiredWidth, belridorHeader.CellStyle, dxfTable.TableStyle.HeaderCellStyle.TextStyle);
                dxfTableTitleCellContent = new DxfTableCellContent(new DxfValueFormat.String(), cellContentTitle);
                dxfRow.Cells[i].Contents.Add(dxfTableTitleCellContent);

                double rowHeaderHeight = CalculateBoundsOfTableCell(cellContentTitle, belridorHeader.CellStyle, dxfTable.TableStyle.HeaderCellStyle.TextStyle).Height;
                // The header row keeps the tallest measured header, because its height only ever
                // grows.
                if (dxfRow.Height < rowHeaderHeight)
                {
                    dxfRow.Height = rowHeaderHeight;
                }

                // This runs after the height update, so a header style with a fixed CellHeight
                // replaces the fitted height.
                SetCellProperties(dxfRow, i, belridorHeader.CellStyle);
            }

            for (int i = 0; i < table.BelridorDataRows.Count; i++)
            {
                dxfTable.RowCount += 1;
                dxfRow = dxfTable.Rows.Last();

                for (int j = 0; j < table.BelridorHeaders.Count; j++)
                {
                    // Cells whose content type is neither String nor Block stay empty.
                    if (table.BelridorDataRows[i].RowData[j].CellContentType == CellContentType.String)
                    {
                        AddTextInTable(table, dxfTable, dxfRow, i, j);
                    }
                    else if (table.BelridorDataRows[i].RowData[j].CellContentType == CellContentType.Block)
                    {
                        AddBlockInTable(table, dxfTable, model, dxfRow, i, j);
                    }
                }

                // The final fitted height is stored on the source data row so that callers can
                // read it after the build.
                table.BelridorDataRows[i].Height = dxfRow.Height;
            }

            return dxfTable;
        }

        private static void AddTextInTable(IBelridorTable table, DxfTable dxfTable, DxfTableRow dxfRow, int belridorRow, int belridorHeader)
        {
            BelridorTableCellContent tableCell = table.BelridorDataRows[belridorRow].RowData[belridorHeader];

            dxfTable.MergedCellRanges.Add(new DxfTableCellRange(tableCell.RowIndex, tableCell.ColumnIndex,
                tableCell.RowIndex + tableCell.RowSpan - 1, tableCell.ColumnIndex + tableCell.ColSpan - 1));

            // Text in a spanning cell wraps to the sum of all the column widths it covers.
            double requiredWidth = GetRequiredColumnWidth(dxfTable, tableCell);

            string cellContent = GenerateWrapText(tableCell.CellValue.ToString() ?? string.Empty, requiredWidth, tableCell.CellStyle, dxfTable.TableStyle.DataCellStyle.TextStyle);

            DxfTableCellContent dxfTableTitleCellContent = new DxfTableCellContent(new DxfValueFormat.String(), cellContent);

            dxfRow.Cells[belridorHeader].Contents.Add(dxfTableTitleCellContent);

            // The height is measured at the spanned width, so it reflects the same line breaks
            // that GenerateWrapText chose.
            double rowDataHeight = CalculateBoundsOfTableCell(cellContent, tableCell.CellStyle, dxfTable.TableStyle.DataCellStyle.TextStyle, requiredWidth).Height;
            if (dxfRow.Height < rowDataHeight)
            {
                dxfRow.Height = rowDataHeight;
            }

            // This runs after height fitting, so a fixed CellHeight wins for now; a later cell in
            // the same row can still raise the height again.
            SetCellProperties(dxfRow, belridorHeader, tableCell.CellStyle);
        }

        private static void AddBlockInTable(IBelridorTable table, DxfTable dxfTable, DxfModel model, DxfTableRow dxfRow, int belridorRow, int belridorHeader)
        {
            BelridorTableCellContent tableCell = table.BelridorDataRows[belridorRow].RowData[belridorHeader];
            // A Block cell must carry a BlockContent value; any other value makes this cast throw.
            BlockContent content = (BlockContent)tableCell.CellValue;
            dxfTable.MergedCellRanges.Add(new DxfTableCellRange(tableCell.RowIndex, tableCell.ColumnIndex,
                tableCell.RowIndex + tableCell.RowSpan - 1, tableCell.ColumnIndex + tableCell.ColSpan - 1));

            DxfBlock dxfBlock;
            // A custom image parameter selects the custom-device block, built under a validated
            // block name; otherwise the block is looked up by BlockName and BlockNameInReport.
            if (content.ControlCustomImageParam != null)
            {
                dxfBlock = (DxfBlock)DxfCanvasBlockComposer.GetDxfCanvasBlockComponentForCustomDevice(
                    new DxfPageModel(model), content.ControlCustomImageParam, DxfReportUtility.GetValidBlockName(content.BlockName)).Component;
            }
            else
            {
                dxfBlock = (DxfBlock)DxfCanvasBlockComposer.GetDxfCanvasBlockComponent(new DxfPageModel(model), content.BlockName, content.BlockNameInReport).Component;
            }

            // The row grows to the height declared in BlockBounds, not to the size of the composed
            // block.
            if (dxfRow.Height < content.BlockBounds.Height)
            {
                dxfRow.Height = content.BlockBounds.Height;
            }

            //To center align block
            dxfRow.Cells[belridorHeader].CellStyleOverrides.OverrideCellAlignment = true;
            dxfRow.Cells[belridorHeader].CellStyleOverrides.CellAlignment = CellAlignment.MiddleCenter;
            // The block scale is 1 when the model's insertion units are inches and 25.4 for any
            // other unit.
            dxfRow.Cells[belridorHeader].CellStyleOverrides.BlockScale = model.Header.InsUnits == DrawingUnits.Inches ? 1 : 25.4;
            dxfRow.Cells[belridorHeader].Contents.Add(new DxfTableCellContent(dxfBlock));
        }

        /// <summary>
        /// Measures the text with DxfDrawFactory, then pads the width and height by twice the
        /// horizontal and vertical margins. For example, text measured at 30 by 4 with margins of 1
        /// and 0.5 gives 32 by 5.
        /// </summary>
        private static Bounds CalculateBoundsOfTableCell(string content, BelridorTableCellStyle cellStyle, DxfTextStyle textStyle, double textWidth = double.NaN)
        {
            if (textWidth != double.NaN)
            {
                textWidth -= 2 * cellStyle.HorizontalMargin;
            }
            var bounds = DxfDrawFactory.GetInstance().GetBoundsOfText(content, new Font(textStyle.FontFamily.Name, 12),
                cellStyle.TextHeight, textWidth);
            bounds.Width = bounds.Width + 2 * cellStyle.HorizontalMargin;
            bounds.Height = bounds.Height + 2 * cellStyle.VerticalMargin;
            return bounds;
        }

        private static double GetRequiredColumnWidth(DxfTable dxfTable, BelridorTableCellContent cellContent)
        {
            double requiredWidth = 0;
            for (int i = cellContent.ColumnIndex; i < (cellContent.ColSpan + cellContent.ColumnIndex); i++)
            {
                requiredWidth += dxfTable.Columns[i].Width;
            }
            return requiredWidth;
        }

        /// <summary>
        /// Breaks content into lines that fit maxColumnWidth. For example, "Zone A lights" that is
        /// too wide is cut at its last space to "Zone A"; if that fits, the remaining " lights" is
        /// wrapped by a recursive call and trimmed to "lights", giving "Zone A\Plights".
        /// </summary>
        private static string GenerateWrapText(string content, double maxColumnWidth, BelridorTableCellStyle cellStyle, DxfTextStyle textStyle)
        {
            List<string> wrapText = new List<string>();
            string trimmedContent = content.Trim();
            string tempContent = trimmedContent;
            Bounds cellContentBounds = CalculateBoundsOfTableCell(trimmedContent, cellStyle, textStyle, maxColumnWidth);
            if (cellContentBounds.Width > maxColumnWidth)
            {
                while (cellContentBounds.Width > maxColumnWidth && tempContent.Length > 1)
                {
                    // The text is cut back at the last space; a word with no space loses one
                    // character at a time until it fits or one character remains.
                    int index = tempContent.LastIndexOf(" ");
                    if (index == -1)
                    {
                        tempContent = tempContent.Substring(0, tempContent.Length - 1);
                    }
                    else
                    {
                        tempContent = tempContent.Substring(0, index);
                    }

                    cellContentBounds = CalculateBoundsOfTableCell(tempContent, cellStyle, textStyle, maxColumnWidth);
                }

                wrapText.Add(tempContent);
                // Whatever was cut off is wrapped recursively, so long content becomes several
                // lines.
                if (trimmedContent.Length > tempContent.Length)
                {
                    wrapText.Add(GenerateWrapText(trimmedContent.Substring(tempContent.Length, trimmedContent.Length - tempContent.Length)
                        , maxColumnWidth, cellStyle, textStyle));
                }

            }
            else
            {
                wrapText.Add(tempContent);
            }
            // "\P" is the MTEXT paragraph break, so each piece is drawn on its own line in the
            // cell.
            return String.Join(@"\P", wrapText);
        }

        /// <summary>
        /// Copies the cell style onto the cell's overrides, so the cell keeps these values whatever
        /// the table style says.
        /// </summary>
        private static void SetCellProperties(DxfTableRow dxfRow, int column, BelridorTableCellStyle cellStyle)
        {
            dxfRow.Cells[column].CellStyleOverrides.HorizontalMargin = cellStyle.HorizontalMargin;
            dxfRow.Cells[column].CellStyleOverrides.VerticalMargin = cellStyle.VerticalMargin;
            dxfRow.Cells[column].CellStyleOverrides.TextHeight = cellStyle.TextHeight;
            dxfRow.Cells[column].CellStyleOverrides.CellAlignment = cellStyle.CellAlignment.GetTableCellAlignment();
            dxfRow.Cells[column].CellStyleOverrides.ContentColor = cellStyle.Color.GetTableCellColor();
            // NaN means no fixed height; any other value replaces the row height outright, even if
            // the fitted height was taller.
            if (!double.IsNaN(cellStyle.CellHeight))
            {
                dxfRow.Height = cellStyle.CellHeight;
            }
        }
    }
}
