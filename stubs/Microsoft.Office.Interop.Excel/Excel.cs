/*
 * Stand-in for Office's Excel interop (Microsoft.Office.Interop.Excel), the COM face of the Excel
 * host program, which is not served and is not rebuilt. It holds only the members 047's
 * ExcelWriter calls: one workbook of one sheet whose cells keep their values in memory, ranges over
 * those cells, and formatting that is kept but not drawn. SaveAs writes the sheet's values as
 * tab-separated text, not an Excel workbook. ExcelWriter looks for Excel's registration first and
 * refuses to go on where Excel is not installed, as it does here.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    public enum XlLineStyle { xlContinuous = 1 }

    public enum XlPattern { xlPatternSolid = 1 }

    public enum XlHAlign { xlHAlignRight = -4152 }

    public enum XlFileFormat { xlWorkbookNormal = -4143 }

    public enum XlSaveAsAccessMode { xlExclusive = 3 }

    public interface _Application
    {
        string Version { get; }

        Application Application { get; }

        Workbooks Workbooks { get; }

        Range Cells { get; }

        void Quit();
    }

    /// <summary>
    /// The Excel application.
    /// </summary>
    public interface Application : _Application
    {
    }

    /// <summary>
    /// The class ExcelWriter starts Excel with: its version, its workbooks, and the cells of the
    /// active sheet of the active workbook.
    /// </summary>
    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            this.Workbooks = new Workbooks(this);
        }

        public string Version => "16.0";

        public Application Application => this;

        public Workbooks Workbooks { get; }

        public Range Cells => ((Worksheet)this.Workbooks.Active.ActiveSheet).Cells;

        public void Quit()
        {
            this.Workbooks.Clear();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> workbooks = new List<Workbook>();

        internal Workbooks(Application application)
        {
        }

        internal Workbook Active => this.workbooks.Last();

        public Workbook Add(object template)
        {
            var workbook = new Workbook();
            this.workbooks.Add(workbook);
            return workbook;
        }

        internal void Clear()
        {
            this.workbooks.Clear();
        }
    }

    public class Workbook
    {
        public object ActiveSheet { get; } = new Worksheet { Name = "Sheet1" };

        /// <summary>
        /// Writes the active sheet's values, one row a line, tab between cells.
        /// </summary>
        public void SaveAs(object filename, object fileFormat, object password, object writeResPassword, object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution, object addToMru, object textCodepage, object textVisualLayout, object local)
        {
            File.WriteAllText((string)filename, ((Worksheet)this.ActiveSheet).ToText());
        }

        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
        }
    }

    public interface _Worksheet
    {
        string Name { get; set; }

        Range Columns { get; }

        Range Rows { get; }

        Range get_Range(object cell1, object cell2);

        void Paste(object destination, object link);
    }

    public class Worksheet : _Worksheet
    {
        internal readonly Dictionary<(int Row, int Column), object> Values = new Dictionary<(int Row, int Column), object>();

        public Worksheet()
        {
            this.Cells = new Range(this, 1, 1, int.MaxValue, int.MaxValue);
        }

        public string Name { get; set; }

        public Range Cells { get; }

        public Range Columns => this.Cells;

        public Range Rows => this.Cells;

        public Range get_Range(object cell1, object cell2) => this.Cells.get_Range(cell1, cell2);

        /// <summary>
        /// Pasting needs the clipboard of the Excel host; nothing is pasted.
        /// </summary>
        public void Paste(object destination, object link)
        {
        }

        internal string ToText()
        {
            var text = new StringBuilder();
            foreach (var row in this.Values.Keys.Select(key => key.Row).Distinct().OrderBy(row => row))
            {
                int lastColumn = this.Values.Keys.Where(key => key.Row == row).Max(key => key.Column);
                text.AppendLine(string.Join("\t", Enumerable.Range(1, lastColumn).Select(column => this.Values.TryGetValue((row, column), out var value) ? value?.ToString() : string.Empty)));
            }

            return text.ToString();
        }
    }

    /// <summary>
    /// A block of cells of one sheet, rows and columns counted from 1.
    /// </summary>
    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int firstRow;
        private readonly int firstColumn;
        private readonly int lastRow;
        private readonly int lastColumn;

        internal Range(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.sheet = sheet;
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
        }

        /// <summary>
        /// Reading gives the cell at the row and column (from this range's corner); writing sets its value.
        /// </summary>
        public object this[object row, object column]
        {
            get
            {
                int r = this.firstRow + System.Convert.ToInt32(row) - 1, c = this.firstColumn + System.Convert.ToInt32(column) - 1;
                return new Range(this.sheet, r, c, r, c);
            }
            set
            {
                this.sheet.Values[(this.firstRow + System.Convert.ToInt32(row) - 1, this.firstColumn + System.Convert.ToInt32(column) - 1)] = value;
            }
        }

        /// <summary>
        /// Writing a two-dimensional array fills the range from its corner; any other value fills every cell.
        /// </summary>
        public object Value2
        {
            set
            {
                for (int r = this.firstRow; r <= this.lastRow; r++)
                {
                    for (int c = this.firstColumn; c <= this.lastColumn; c++)
                    {
                        this.sheet.Values[(r, c)] = value is System.Array cells && cells.Rank == 2 ? cells.GetValue(r - this.firstRow, c - this.firstColumn) : value;
                    }
                }
            }
        }

        public Borders Borders { get; } = new Borders();

        public Font Font { get; } = new Font();

        public Interior Interior { get; } = new Interior();

        public object HorizontalAlignment { get; set; }

        public object RowHeight { get; set; }

        public Range EntireRow => new Range(this.sheet, this.firstRow, 1, this.lastRow, int.MaxValue);

        public Range EntireColumn => new Range(this.sheet, 1, this.firstColumn, int.MaxValue, this.lastColumn);

        /// <summary>
        /// The block spanning two cells of this sheet.
        /// </summary>
        public Range get_Range(object cell1, object cell2)
        {
            var first = (Range)cell1;
            var second = (Range)cell2;
            return new Range(this.sheet, System.Math.Min(first.firstRow, second.firstRow), System.Math.Min(first.firstColumn, second.firstColumn), System.Math.Max(first.lastRow, second.lastRow), System.Math.Max(first.lastColumn, second.lastColumn));
        }

        public Range get_Resize(object rowSize, object columnSize)
        {
            return new Range(this.sheet, this.firstRow, this.firstColumn, this.firstRow + System.Convert.ToInt32(rowSize) - 1, this.firstColumn + System.Convert.ToInt32(columnSize) - 1);
        }

        /// <summary>
        /// Sizing to the content is the Excel host's layout; nothing changes.
        /// </summary>
        public object AutoFit() => true;

        /// <summary>
        /// Keeps the first cell's value for the merged block and clears the others.
        /// </summary>
        public object Merge(object across)
        {
            foreach (var key in this.sheet.Values.Keys.Where(key => key.Row >= this.firstRow && key.Row <= this.lastRow && key.Column >= this.firstColumn && key.Column <= this.lastColumn && key != (this.firstRow, this.firstColumn)).ToList())
            {
                this.sheet.Values.Remove(key);
            }

            return null;
        }
    }

    public class Borders
    {
        public object LineStyle { get; set; }
    }

    public class Font
    {
        public object Bold { get; set; }
    }

    public class Interior
    {
        public object Color { get; set; }

        public object Pattern { get; set; }
    }
}
