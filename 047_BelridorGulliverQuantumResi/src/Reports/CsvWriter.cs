/*
 * Builds a CSV report in memory and writes it to disk in one step. The constructor clears any old
 * file at the path. The DrawTable overloads and AppendData then add text to a shared
 * StringBuilder, and Write saves it with the chosen encoding. Every public DrawTable overload
 * funnels into the private one, which ignores cost totals and lead times. Rows come group by group
 * from ReportUtility.GetGroupedReportItems, and cells covered by a column or row span become empty
 * fields, so each line keeps the same field layout. Write must come after every table and appended
 * line.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    
    /// <summary>
    /// Class to write the report as CSV
    /// </summary>
    public class CsvWriter : IReportWriter
    {
        /// <summary>
        /// CSV delimitter character.
        /// </summary>
        public const string CsvDelimiter = ",";
        
        /// <summary>
        /// Stores the report content
        /// </summary>
        private StringBuilder content;

        /// <summary>
        /// Stores output filename and path
        /// </summary>
        private string filename;

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvWriter" /> class
        /// </summary>
        /// <param name="filePath">The path of the CSV file to be written.</param>
        /// <exception cref="BelridorException">
        /// If the file already exists and is read only
        /// </exception>
        public CsvWriter(string filePath)
        {
            this.filename = filePath;
            this.content = new StringBuilder();
            // If a read-only file is at the path, construction stops with an exception. Any other
            // existing file is deleted now, so an old report cannot survive even if Write is never
            // reached.
            if (File.Exists(this.filename))
            {
                if ((File.GetAttributes(this.filename) & FileAttributes.ReadOnly) > 0)
                {
                    throw new BelridorException((I18NStringKey)13582); // PMS13582 = The file is already open - please close the file before running the report again
                }
                else
                {
                    File.Delete(this.filename);
                }
            }
        }

        /// <summary>
        /// Sets FileEncoding.
        /// </summary>
        public Encoding FileEncoding 
        { 
            set 
            {
               // The setter only stores the value, and only Write reads it. Encoding.Default is
               // UTF-8 without a byte-order mark on .NET. Encoding.UTF8, which the financial
               // columns switch to, makes File.WriteAllText write that mark.
               if (this.csvFileEncoding != value)
               {
                   this.csvFileEncoding = value;
               }
            }
        }

        /// <summary>
        /// Gets or sets the CsvFileEncoding. Default value is Default UTF-8
        /// </summary>
        private Encoding csvFileEncoding = Encoding.Default;

        /// <summary>
        /// Dummy implementation as this can be used in CSV file type
        /// </summary>
        /// <param name="columnAccessors">HeaderText written to the CSV file</param>
        public void AddColumns(IList<IReportColumnAccessor> columnAccessors)
        {
            // Dummy implementation as this can be used in CSV file type
        }

        /// <summary>
        /// Creates table with no discalimer
        /// </summary>
        /// <typeparam name="T">The data type for the values to be echoed</typeparam>
        /// <param name="dataList">The values to be echoed.</param>
        /// <param name="accesors">Columns to be echoed, refer to for accessing different properties of columns of DataGrid.</param>
        /// <param name="tableHeader">Header for the Table.</param>
        /// <param name="cost">The total cost of table.</param>
        /// <param name="showDisclaimer">shows or hides discalimer</param>
        public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, Belridor.Gulliver.DomainObjects.Reports.TotalCost cost, bool showDisclaimer)
        {
            // ignore the cost and disclaimer while creating CSV file
            this.DrawTable<T>(dataList, accesors, false, tableHeader); 
        }

        /// <summary>
        /// Creates table with discalimer
        /// </summary>
        /// <typeparam name="T">The data type for the values to be echoed</typeparam>
        /// <param name="dataList">The values to be echoed.</param>
        /// <param name="accesors">Columns to be echoed, refer to for accessing different properties of columns of DataGrid.</param>
        /// <param name="tableHeader">Header for the Table.</param>
        /// <param name="showDisclaimer">shows or hides discalimer</param>
        public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, bool showDisclaimer)
        {
            // ignore the cost and disclaimer while creating CSV file
            this.DrawTable<T>(dataList, accesors, showDisclaimer, tableHeader);
        }

        /// <summary>
        /// Overloaded drawtable method - based on totalcost and lead time
        /// </summary>
        /// <typeparam name="T">The type in which the values are stored for echoed</typeparam>
        /// <param name="dataList">The content which is to be echoed</param>
        /// <param name="accesors">Column to be echoed</param>
        /// <param name="tableHeader">Table header</param>
        /// <param name="totalCostLeadTimeDataHelper">Total cost, lead time</param>
        public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, Belridor.Gulliver.DomainObjects.Reports.TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper)
        {
            // ignore the cost and disclaimer while creating CSV file
            this.DrawTable<T>(dataList, accesors, false, tableHeader);
        }

        /// <summary>
        /// Writes content to the CSV file
        /// </summary>
        /// <returns>Null</returns>
        public object Write()
        {
            // To ensure the file is created on the disk irrespective of data
            File.WriteAllText(this.filename, this.content.ToString(), this.csvFileEncoding);
            
            // Always returns null; the result exists only in the file.
            return null;
        }

        /// <summary>
        /// Gets the type of writer
        /// </summary>
        public WriteTo Type
        {
            get
            {
                return WriteTo.Csv;
            }
        }

        /// <summary>
        /// Append data at the end of the existing CSV file content.
        /// </summary>
        /// <param name="data"> String value to be appended in existing CSV file content.</param>
        /// <param name="isInBeginning">Indicates if intended to insert in the beginning of the file.</param>
        public void AppendData(string data, bool isInBeginning)
        {
            // Inserting at position 0 puts the text before everything already drawn, headers
            // included. For example, inserting "Title" into "A,B\n" gives "TitleA,B\n", so the
            // caller must supply its own line break.
            if (isInBeginning)
            {
                this.content = this.content.Insert(0, data);
            }
            else
            {
                this.content.Append(data);
            }
        }

        /// <summary>
        /// Write the items as a table bound by the given ColumnHeaders
        /// </summary>
        /// <typeparam name="T">Data type for the record present in the dataList</typeparam>
        /// <param name="dataList">Collection of items containing data to be exported</param>
        /// <param name="columnAccessors">Collection of columns</param>
        /// <param name="showHeader">if set to <c>true</c> [show header].</param>
        /// <param name="tableHeader">The table header.</param>
        private void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> columnAccessors, bool showHeader, string tableHeader)
        {
            // A null list or a null column set writes nothing and raises no error.
            if ((dataList == null) || (columnAccessors == null))
            {
                // if there are no columns defined
                return;
            }

            // An empty list or an empty column set also writes nothing, not even header lines.
            if ((dataList.Count > 0) && (columnAccessors.Count > 0))
            {
                // showHeader is true only when the overload taking showDisclaimer is called with
                // true. The cost and lead-time overloads pass false, so their tableHeader is never
                // written.
                if (showHeader && !string.IsNullOrEmpty(tableHeader))
                {
                    this.content.Append(tableHeader);
                    this.content = this.content.Append(Environment.NewLine);
                }

                // Adds column header only if the column is set to be displayed.
                if (columnAccessors.Any(column => column.GetIfColumnHeaderRequired()))
                {
                    // Headers are written when at least one column asks for one, and then only for
                    // columns not hidden in CSV. The data rows below still visit every column.
                    this.AddColumnHeaders(columnAccessors.Where(accessor => !accessor.HideColumnInCsv));    
                    // AddColumnHeaders leaves its last header line open, so the line break is
                    // added here.
                    this.content.Append(Environment.NewLine);
                }

                // grpCount is passed and then incremented, so groups 0, 1, 2 and onward are
                // requested until GetGroupedReportItems returns null.
                int grpCount = 0;
                IList<T> itemsToPrint = null;
                while ((itemsToPrint = ReportUtility.GetGroupedReportItems(dataList, columnAccessors, grpCount++, false)) != null)
                {
                    foreach (T item in itemsToPrint)
                    {
                        // colCount advances by each column's span, so columns covered by a span
                        // are never visited. For example, a first column spanning 2 moves colCount
                        // from 0 to 2.
                        int colCount = 0;
                        while (colCount < columnAccessors.Count())
                        {
                            IReportColumnAccessor column = columnAccessors[colCount];
                            // No delimiter precedes the first column. For later columns, the
                            // column just before colCount decides: if it is hidden in CSV, no
                            // separating comma is written.
                            if (columnAccessors.IndexOf(column) != 0)
                            {
                                if (columnAccessors[colCount - 1].HideColumnInCsv == false)
                                {
                                    this.content.Append(CsvDelimiter);
                                }                    
                            }

                            object valueToWrite;

                            // Financial Columns only for accessing issue
                            if (column is BOMUnitPriceAccessor || column is BOMTotalCostAccessor)
                            {
                                // Unit price and total cost skip GetCSVCompatibleString and are
                                // wrapped in quotes as they are, so a formatted amount such as
                                // 1,250.00 stays in one field. GetValue must not return null here,
                                // because ToString is called on its result directly.
                                valueToWrite = "\"" + column.GetValue(item).ToString() + "\"";
                                // Writing any financial cell switches the whole file to
                                // Encoding.UTF8, which Write then uses.
                                this.FileEncoding = Encoding.UTF8;
                            }
                            else
                            {
                                // Only DataRow items can take the row-span path. A DataRow counts
                                // as row-spanned when it holds exactly two more values than there
                                // are columns, or when the column is a ReportColumnAccessor
                                // reporting an integration row span. The span is read from the
                                // group's first item, so every row in a group shares it.
                                DataRow rowItem = item as DataRow;

                                //// Changed condition to support ignition report, WORKAROUND needs to be presented in reporting engine
                                bool isRowSpanColumn = rowItem != null && ((rowItem.ItemArray.Length == (columnAccessors.Count + 2)) || (column is ReportColumnAccessor && ((ReportColumnAccessor)column).IsIntegrationReportColumnWithRowSpan()));
                                int rowSpan = column.GetRowSpan(itemsToPrint[0], true);

                                if (rowItem != null && isRowSpanColumn)
                                {
                                    // For row-spanned DataRows, the row's last value is parsed as
                                    // a short. The cell is written when that value is 0 or the
                                    // span is 1, and left empty otherwise. For example, three
                                    // consolidated rows ending in 0, 1 and 2 show the value once,
                                    // on the first line.
                                    short rowNo = -1;

                                    //// Long time for consolidation, the last cell will have the actual row number of the item.
                                    if ((short.TryParse(rowItem[rowItem.ItemArray.Length - 1].ToString(), out rowNo) && rowNo == 0) || rowSpan == 1)
                                    {
                                        valueToWrite = GetCSVCompatibleString(column.GetValue(item));
                                    }
                                    else
                                    {
                                        valueToWrite = string.Empty;
                                    }
                                }
                                else
                                {
                                    // Other rows use their position in the whole dataList, not
                                    // within the group. With rowSpan 3, items 0, 3 and 6 get the
                                    // value and the rest get an empty field. rowSpan is a divisor
                                    // here, so it must not be zero.
                                    if (dataList.IndexOf(item) % rowSpan == 0)
                                    {
                                        valueToWrite = GetCSVCompatibleString(column.GetValue(item));
                                    }
                                    else
                                    {
                                        valueToWrite = string.Empty;
                                    }
                                }
                            }

                            // Null and UIElement values add nothing, which leaves an empty field
                            // between delimiters.
                            if ((valueToWrite != null) && !(valueToWrite is UIElement) && !column.HideColumnInCsv)
                            {
                                this.content.Append(valueToWrite);
                            }

                            int colSpan = column.GetColumnSpan(item);

                            // A column spanning n fields is followed by n - 1 delimiters, or n - 2
                            // if it is hidden in CSV, so later fields stay in line. For example,
                            // colSpan 3 writes "value,,". A hidden column with colSpan 1 gets
                            // none, because the loop end is -1.
                            for (int i = 0, end = column.HideColumnInCsv ? colSpan - 2 : colSpan - 1; i < end; i++)
                            {
                                this.content.Append(CsvDelimiter);
                            }

                            colCount = colCount + colSpan;
                        }

                        this.content = this.content.Append(Environment.NewLine);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the header for all the columns
        /// </summary>
        /// <param name="columnAccessors">Collection of columns </param>
        internal void AddColumnHeaders(IEnumerable<IReportColumnAccessor> columnAccessors)
        {
            // Writes one header line, or two. On the first line, a run of adjacent columns that
            // have any merged header name shows the first column's merged name and blanks the
            // rest. The run ends at a column without a merged name, whatever the names were. The
            // lambda updates the two flags while string.Join enumerates, so they depend on
            // in-order enumeration. For example, Qty followed by Price and Cost merged as Amount
            // gives "Qty,Amount," and then ",Price,Cost".
            bool isPreviousColumnMerged = false;
            bool containsMergedColumn = false;
            
            // write the headers
            this.content.Append(string.Join(CsvDelimiter, columnAccessors.Select(accessor =>
                {
                    string val;
                    if (!string.IsNullOrEmpty(accessor.MergedHeaderName))
                    {
                        if (!isPreviousColumnMerged)
                        {
                            val = accessor.MergedHeaderName;
                        }
                        else
                        {
                            val = string.Empty;
                        }

                        isPreviousColumnMerged = true;
                        containsMergedColumn = true;
                    }
                    else
                    {
                        val = accessor.Name;
                        isPreviousColumnMerged = false;
                    }

                    return val;
                })));

            // containsMergedColumn is set only while the Select above is enumerated, so this check
            // must stay after that Join.
            if (containsMergedColumn)
            {
                this.content.Append(Environment.NewLine);
                this.content.Append(string.Join(CsvDelimiter, columnAccessors.Select(accessor => string.IsNullOrEmpty(accessor.MergedHeaderName) ? string.Empty : accessor.Name)));
            }
        }

        /// <summary>
        /// Method to read CSV accessor values and append double quotes if it contains ','
        /// EX : Original accessor value = <value1>,<value2> -> Expected value needs to be written into CSV = "<value1>,<value2>"
        /// Same for the condition containing a double quote
        /// </summary>
        /// <param name="value">object value</param>
        /// <returns>String to be written into CSV file</returns>
        public static string GetCSVCompatibleString(object value)
        {
            // Null gives an empty field. A List<object> is joined from its string elements only,
            // and its other elements are dropped. Any other value uses ToString.
            if (value == null)
            {
                return string.Empty;
            }

            string valueString = string.Empty;

            List<object> objValue = value as List<object>;

            if (objValue != null)
            {
                valueString = string.Join(string.Empty, objValue.Where(a => a is string));
            }
            else
            {
                valueString = value.ToString();
            }

            // Quotes are added only when a comma or double quote is present, and inner quotes are
            // doubled. For example, He said "no", ok becomes "He said ""no"", ok".
            if (valueString.Contains(",") || valueString.Contains("\""))
            {
                valueString = "\"" + valueString.Replace("\"", "\"\"") + "\"";
            }

            return valueString;
        }
    }
}
