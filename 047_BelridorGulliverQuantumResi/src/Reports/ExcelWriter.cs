/*
 * Builds an Excel workbook through COM interop, using its own Excel instance for each writer. The
 * constructor checks that Excel is registered, clears any old file, starts Excel, rejects versions
 * below 11 and opens a new workbook. AddColumns writes the header row from B2 and records the
 * column count. Each DrawTable writes the data from row 3 in one range assignment, and the cost
 * overloads add a total row below it. Write pastes any stored bitmaps, fits rows and columns,
 * saves, closes and quits Excel. Calls must follow that order, and Write ends the instance.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.DomainObjects.Reports;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Imaging;
    using Microsoft.Office.Interop.Excel;
    using Excel = Microsoft.Office.Interop.Excel;
    using Microsoft.Win32;

    /// <summary>
    /// Class to write the report as Excel file
    /// </summary>
    public class ExcelWriter : IReportWriter
    {
        /// <summary>
        /// Red - for critical errors. 
        /// </summary>
        private const int RED = 255;

        /// <summary>
        /// Grey - for not so critical errors. 
        /// </summary>
        private const int GREY = 13882323;

        /// <summary>
        /// The output file path - with filename
        /// </summary>
        private string filename;

        /// <summary>
        /// Excel Application object
        /// </summary>
        private Microsoft.Office.Interop.Excel.ApplicationClass excel; //// Disposed in Write method explicitly. This object is shared across threads. 
                                                                       /// BOM Overview and BOM categories are exported at the same time in two threads but with different excel objects. (All detail)
        /// <summary>
        /// The application
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application application;

        /// <summary>
        /// The work books
        /// </summary>
        private Microsoft.Office.Interop.Excel.Workbooks workBooks;

        /// <summary>
        /// The WB
        /// </summary>
        private Microsoft.Office.Interop.Excel.Workbook wb;

        /// <summary>
        /// The sheet
        /// </summary>
        private Microsoft.Office.Interop.Excel.Worksheet sheet;

        /// <summary>
        /// The row that contains the column headers
        /// </summary>
        private int columnHeaderRowIndex = 2;

        /// <summary>
        /// The column index for the first column header
        /// </summary>
        private int columnHeaderStartingColumnIndex = 2;
        
        /// <summary>
        /// The column index for the first data column
        /// </summary>
        private int dataStartingColumnIndex = 2;

        /// <summary>
        /// Location of table - column headers
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range columnHeaders;

        /// <summary>
        /// The data starting row index - row at which the data starts
        /// </summary>
        private int dataStartingRowIndex;

        /// <summary>
        /// number of rows in the excel file
        /// </summary>
        private int rowcount;

        /// <summary>
        /// number of columns
        /// </summary>
        private int columncount;

        /// <summary>
        /// Bitmaps to be inserted into the cells, by cell location
        /// </summary>
        private ThreadSafeDictionary<CellLocation, System.Drawing.Bitmap> bitmaps = new ThreadSafeDictionary<CellLocation, System.Drawing.Bitmap>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelWriter" /> class
        /// This class internally uses Excel to create the result file
        /// </summary>
        /// <param name="filePath">The path of the Excel file to be written.</param>
        /// <exception cref="BelridorException">
        /// 1. If Excel is not installed on the system - Operation cannot proceed further.
        /// 2. The file is already open - please close the file before running the report again
        /// 3. Version of Excel is not supported in this computer - Operation cannot proceed further.
        /// </exception>
        public ExcelWriter(string filePath)
        {
            this.filename = filePath;
            // Excel counts as installed when HKEY_CLASSES_ROOT has an Excel.Application key. This
            // check runs before the file is touched or Excel is started.
            if (null == Registry.ClassesRoot.OpenSubKey("Excel.Application"))
            {
                throw new BelridorException((I18NStringKey)13581); // PMS13581 = Excel is not installed - This operation cannot continue
            }
            
            // A read-only file at the path aborts construction. Any other existing file is
            // deleted, so SaveAs in Write does not find an old file there.
            if (File.Exists(this.filename))
            {
                if ((File.GetAttributes(this.filename) & FileAttributes.ReadOnly) > 0)
                {
                    throw new BelridorException((I18NStringKey)13582); // PMS13582 = The file is already open - please close the file before running the report again
                }
                else
                {
                    try
                    {
                        File.Delete(this.filename);
                    }
                    catch (IOException)
                    {
                        throw new BelridorException((I18NStringKey)13582); // PMS13582 = The file is already open - please close the file before running the report again
                    }
                }
            }

            this.excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
            // Version is a string converted to a number. When it is too low, Excel is quit before
            // the exception so no rejected Excel process keeps running.
            if (Convert.ToDouble(this.excel.Version, System.Globalization.CultureInfo.InvariantCulture) < 11)
            {
                this.excel.Quit();
                throw new BelridorException((I18NStringKey)13583); // PMS13583 = Excel - Version Not Supported - Operation cannot proceed further
            }

            this.application = this.excel.Application;
            this.workBooks = (this.application as Microsoft.Office.Interop.Excel.Application).Workbooks;
            // The new workbook's active sheet receives all later writes. this.excel.Cells
            // addresses the active sheet, so it refers to this sheet as long as no other sheet is
            // activated.
            this.wb = this.workBooks.Add(true);
            this.sheet = this.wb.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;
            // Data starts on the row after the headers: headers are on row 2 and data on row 3,
            // both from column B, because Excel counts rows and columns from 1.
            this.dataStartingRowIndex = this.columnHeaderRowIndex + 1;
        }

        /// <summary>
        /// Creates the file path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Full file path.</returns>
        private string CreateFilePath(string fileName)
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).Replace(
                Regex.Match(Assembly.GetExecutingAssembly().Location, @"[^/]*$").Value.ToString(), 
                string.Empty) + 
                fileName;
        }

        /// <summary>
        /// Adds the columns.
        /// </summary>
        /// <param name="columnAccessors">The column accessors.</param>
        public void AddColumns(IList<IReportColumnAccessor> columnAccessors)
        {
            // The sheet is renamed on every call. Header names go left to right from B2, so four
            // columns fill B2:E2.
            int index = 0;
            ((Excel._Worksheet)this.sheet).Name = "Bill Of Materials";
            foreach (IReportColumnAccessor col in columnAccessors)
            {
                this.excel.Cells[this.columnHeaderRowIndex, this.columnHeaderStartingColumnIndex + index] = col.Name;
                index++;
            }

            //// Creation of Header Cells
            this.columnHeaders = ((Excel._Worksheet)this.sheet).Columns.get_Range(this.excel.Cells[this.columnHeaderRowIndex, this.columnHeaderStartingColumnIndex], this.excel.Cells[this.columnHeaderRowIndex, this.columnHeaderStartingColumnIndex + columnAccessors.Count - 1]);
            // The styled header range runs from B2 across columnAccessors.Count cells and is kept
            // so Write can fit it later.
            this.columnHeaders.Borders.LineStyle = XlLineStyle.xlContinuous;
            this.columnHeaders.Font.Bold = true;
            this.columnHeaders.Interior.Color = ExcelWriter.GREY;
            this.columnHeaders.Interior.Pattern = XlPattern.xlPatternSolid;
            // columncount is set only here, and AddTotal and Write size their ranges with it.
            // AddColumns must therefore run before any table or total is drawn.
            this.columncount = columnAccessors.Count;
        }

        /// <summary>
        /// Draws the table.
        /// </summary>
        /// <typeparam name="T">Data type for the record present in the dataList</typeparam>
        /// <param name="dataList">Collection of items containing data to be exported</param>
        /// <param name="accesors">Collection of columns</param>
        /// <param name="tableHeader">The table header.</param>
        /// <param name="cost">The cost.</param>
        /// <param name="showDisclaimer">if set to <c>true</c> [show disclaimer].</param>
        public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, Belridor.Gulliver.DomainObjects.Reports.TotalCost cost, bool showDisclaimer)
        {
            // The total row goes on the row after the data, because AddTotal uses the rowcount
            // that DrawTable has just set. tableHeader and showDisclaimer have no effect in this
            // writer.
            this.DrawTable(dataList, accesors, tableHeader);

            // add the total row
            this.AddTotal(cost);
        }

        /// <summary>
        /// Draws the table.
        /// </summary>
        /// <typeparam name="T">Data type for the record present in the dataList</typeparam>
        /// <param name="dataList">Collection of items containing data to be exported</param>
        /// <param name="accesors">Collection of columns</param>
        /// <param name="tableHeader">The table header.</param>
        /// <param name="totalCostLeadTimeDataHelper">Cost and Lead time summary</param>
        public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, Belridor.Gulliver.DomainObjects.Reports.TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper)
        {
            // A sheet named "Long Time" gets the table without a total row. Any other sheet gets a
            // total from the helper's TotalCost, so neither the helper nor TotalCost may be null
            // there.
            if (this.sheet.Name.Equals("Long Time"))
            {
                // cost should not be added in the Long Time Sheet as per the new requirement: ESP-3184.
                this.DrawTable(dataList, accesors, tableHeader);
            }
            else
            {
                this.DrawTable(dataList, accesors, tableHeader);

                // add the total row
                this.AddTotal(totalCostLeadTimeDataHelper.TotalCost);
            }            
        }

        /// <summary>
        /// Called - for CSV and Document types. 
        /// </summary>
        /// <typeparam name="T">Data type for the record present in the dataList</typeparam>
        /// <param name="dataList">Collection of items containing data to be exported</param>
        /// <param name="accesors">Collection of columns</param>
        /// <param name="tableHeader">The table header.</param>
        /// <param name="showDisclaimer">if set to <c>true</c> [show disclaimer].</param>
        public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, bool showDisclaimer)
        {
            // This overload writes only the table, with no total row.
            this.DrawTable(dataList, accesors, tableHeader);
        }

        /// <summary>
        /// Write the items as a table bound by the given ColumnHeaders
        /// </summary>
        /// <typeparam name="T">Data type for the record present in the dataList</typeparam>
        /// <param name="dataList">Collection of items containing data to be exported</param>
        /// <param name="accesors">Collection of columns</param>
        /// <param name="tableHeader">The table header.</param>
        private void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader)
        {
            // A null list or column set writes nothing and leaves rowcount unchanged.
            if ((dataList == null) || (accesors == null))
            {
                return;
            }
            
            // rowcount is replaced on every call, so it always describes the last table drawn;
            // AddTotal and Write both rely on it.
            this.rowcount = dataList.Count;
            int index = 0;
            
            // Values are collected into a rows-by-columns string array and assigned in one Value2
            // call. The target starts at B3 and is resized to the array's shape, so 5 items and 4
            // columns fill B3:E7. Cells whose value is null or a UIElement stay empty. Every call
            // starts again at B3, so a second table overwrites the first. Borders then cover the
            // same block. With no items, the border range spans row 2 and row 3 instead.
            if ((dataList.Count > 0) && (accesors.Count > 0))
            {
                // Write all cell data at once, as the code to copy reports takes lot of time
                string[,] cellData = new string[dataList.Count, accesors.Count];
                int colIndex = 0;
                foreach (T item in dataList)
                {
                    colIndex = 0;
                    foreach (IReportColumnAccessor col in accesors)
                    {                        
                        object valueToWrite = col.GetValue(item);

                        if ((valueToWrite != null) && !(valueToWrite is UIElement))
                        {
                            cellData[index, colIndex] = valueToWrite.ToString();
                        }

                        colIndex++;
                    }

                    index++;
                }

                ((Excel._Worksheet)this.sheet).get_Range(this.excel.Cells[this.dataStartingRowIndex, this.dataStartingColumnIndex], this.excel.Cells[this.dataStartingRowIndex + this.rowcount, this.dataStartingColumnIndex + this.columncount]).get_Resize(dataList.Count, accesors.Count).Value2 = cellData;
            }

            ((Excel._Worksheet)this.sheet).Columns.get_Range(this.excel.Cells[this.dataStartingRowIndex, this.dataStartingColumnIndex], this.excel.Cells[this.dataStartingRowIndex + dataList.Count - 1, this.dataStartingColumnIndex + accesors.Count - 1]).Borders.LineStyle = XlLineStyle.xlContinuous;
        }

        /// <summary>
        /// Creates the excel file
        /// </summary>
        /// <param name="control">Control to be drawn.</param>
        /// <param name="row">The cell row index.</param>
        /// <param name="column">The cell column index.</param>
        private void CreateBitmap(UIElement control, int row, int column)
        {
            // To create the image of a control
            control.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            // Measuring with infinite space gives the control its natural size. Arranging it at
            // that size makes RenderSize valid for the bitmap, which is rounded up to whole pixels
            // at 96 DPI; for example, 120.3 by 40 becomes 121 by 40.
            control.Arrange(new Rect(new System.Windows.Point(0, 0), control.DesiredSize));
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)Math.Ceiling(control.RenderSize.Width), (int)Math.Ceiling(control.RenderSize.Height), 96, 96, PixelFormats.Pbgra32);

            renderTargetBitmap.Render(control);
            // The render is JPEG-encoded into memory and loaded as a System.Drawing bitmap, which
            // is the object InsertBitmaps puts on the clipboard.
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
            MemoryStream ms = new MemoryStream();
            encoder.Save(ms);
            Bitmap bitmap = new Bitmap(ms);
            ms.Close();
            ms.Dispose();

            // row and column are zero-based offsets from the first data cell, because
            // InsertBitmaps adds dataStartingRowIndex and dataStartingColumnIndex back.
            CellLocation cell = new CellLocation(row, column);
            this.bitmaps.Add(cell, bitmap);
        }

        /// <summary>
        /// Inserts the bitmaps.
        /// </summary>
        private void InsertBitmaps()
        {
            // Each bitmap is placed on the clipboard and then pasted into its cell. This replaces
            // whatever the clipboard held, and the WPF Clipboard calls need an STA thread.
            // Location (0, 0) maps to B3, the first data cell, and each row that receives a bitmap
            // gets height 60. With no stored bitmaps, nothing happens.
            int row = 0, col = 0;
            foreach (CellLocation location in this.bitmaps.Keys)
            {
                DataObject o = new DataObject();
                o.SetData(DataFormats.Bitmap, this.bitmaps[location]);
                Clipboard.SetDataObject(o, false);
                row = location.Row;
                col = location.Column;
                Excel.Range rng = (Excel.Range)this.excel.Cells[row + this.dataStartingRowIndex, col + this.dataStartingColumnIndex]; // Excel references are 1 based
                ((Excel._Worksheet)this.sheet).Paste(rng, null);
                rng.EntireRow.RowHeight = 60;
            }
        }

        /// <summary>
        /// Adds the total.
        /// </summary>
        /// <param name="cost">The cost.</param>
        private void AddTotal(Belridor.Gulliver.DomainObjects.Reports.TotalCost cost)
        {
            // The total row sits right below the data: with 5 rows it is row 8, running from B8 to
            // the last header column. rowcount and columncount must already have been set by
            // DrawTable and AddColumns.
            Excel.Range rng = ((Excel._Worksheet)this.sheet).Columns.get_Range(this.excel.Cells[this.dataStartingRowIndex + this.rowcount, this.dataStartingColumnIndex], this.excel.Cells[this.dataStartingRowIndex + this.rowcount, this.dataStartingColumnIndex + this.columncount - 1]);
            rng.Borders.LineStyle = XlLineStyle.xlContinuous;
            rng.Font.Bold = true;
            // A partial cost fills the row with RED and a complete one with GREY, the same fill as
            // the header row.
            if (cost.IsPartial)
            {
                rng.Interior.Color = ExcelWriter.RED;
            }
            else
            {
                rng.Interior.Color = ExcelWriter.GREY;
            }

            // All cells except the last are merged into one right-aligned label. With 4 columns,
            // B8:D8 shows the description and E8 shows the cost text.
            Excel.Range emptyCellsRange = ((Excel._Worksheet)this.sheet).Columns.get_Range(this.excel.Cells[this.dataStartingRowIndex + this.rowcount, this.dataStartingColumnIndex], this.excel.Cells[this.dataStartingRowIndex + this.rowcount, this.dataStartingColumnIndex + this.columncount - 2]);
            emptyCellsRange.Merge(false);
            emptyCellsRange.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
            rng.Interior.Pattern = XlPattern.xlPatternSolid;
            this.excel.Cells[this.dataStartingRowIndex + this.rowcount, this.dataStartingColumnIndex] = cost.Description;
            this.excel.Cells[this.dataStartingRowIndex + this.rowcount, this.dataStartingColumnIndex + this.columncount - 1] = cost.ToString();
        }

        /// <summary>
        /// writes the ouput excel file and then quits the excel file
        /// </summary>
        /// <returns>Null</returns>
        public object Write()
        {
            // Stored bitmaps are pasted before rows and columns are fitted.
            this.InsertBitmaps();

            // convert to extent
            Excel.Range rng = ((Excel._Worksheet)this.sheet).Rows.get_Range(this.excel.Cells[this.dataStartingRowIndex, this.columnHeaderStartingColumnIndex], this.excel.Cells[this.dataStartingRowIndex + this.rowcount, this.columnHeaderStartingColumnIndex + this.columncount]);
            // Fitting covers rows 3 to 3 + rowcount, so it includes a total row, and runs from
            // column B to one column past the last header.
            rng.EntireRow.AutoFit();
            rng.EntireColumn.AutoFit();

            // columnHeaders stays null when AddColumns was never called.
            if (null != this.columnHeaders)
            {
                this.columnHeaders.EntireColumn.AutoFit();
                this.columnHeaders.EntireRow.AutoFit();
            }

            // The workbook is saved with the xlWorkbookNormal format and exclusive access to the
            // constructor's path, then closed, and then Excel quits.
            try
            {
                this.wb.SaveAs(this.filename, XlFileFormat.xlWorkbookNormal, null, null, false, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlExclusive, null, null, null, null, null);
            }
            catch
            {
                this.wb.Close(false, null, null);
                this.excel.Quit();
                throw;
            }
            this.wb.Close(true, this.filename, null);
            this.excel.Quit();
            // Clearing wb and excel ends the instance: a second Write, or any drawing call
            // afterwards, throws a NullReferenceException.
            this.wb = null;
            this.excel = null;

            return null;
        }

        /// <summary>
        /// Gets the type of writer
        /// </summary>
        public WriteTo Type
        {
            get
            {
                return WriteTo.Excel;
            }
        }

        /// <summary>
        /// Append data at the end of the existing CSV file content - Dummy implementation.
        /// </summary>
        /// <param name="data"> String value to be appended in existing CSV file content.</param>
        /// <param name="isInBeginning">Indicates if intended to insert in the beginning of the file.</param>
        public void AppendData(string data, bool isInBeginning)
        {
        }

        /// <summary>
        /// Holds the location of bitmap cell in the excel
        /// </summary>
        private class CellLocation
        {
            /// <summary>
            /// Gets the row.
            /// </summary>
            /// <value>The row.</value>
            public int Row { get; private set; }

            /// <summary>
            /// Gets the column.
            /// </summary>
            /// <value>The column.</value>
            public int Column { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="CellLocation" /> class.
            /// </summary>
            /// <param name="row">The row.</param>
            /// <param name="column">The column.</param>
            internal CellLocation(int row, int column)
            {
                Row = row;
                Column = column;
            }
        }
    }
}
