/*
 * Provides the defaults every report column accessor inherits: empty header and cell values, zero
 * width, single row and column spans, a 0.5 border with no margin, the DataCellStyle style, and
 * left or centred alignment. Derived accessors override only what differs, as the load and shade
 * schedule accessors do for width. It also gives derived classes two helpers: FormattedString
 * shortens long backslash-separated paths from the left, and GetTextWidth measures text in Arial
 * at the accessor's font size.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Base class for accessors which have common properties and methods.
    /// </summary>
    public abstract class ReportColumnAccessor : IReportColumnAccessor
    {
        #region Fields
        /// <summary>
        /// The device child count
        /// </summary>
        protected const string deviceChildCountColumnName = "ChildCount";
        /// <summary>
        /// The device ChildIndex
        /// </summary>
        protected const string deviceChildIndexColumnName = "ChildIndex";

        /// <summary>
        /// Font Size constant
        /// </summary>
        private double fontSize = 12;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportColumnAccessor"/> class.
        /// </summary>
        protected ReportColumnAccessor()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether wraps text
        /// </summary>
        /// <value>The name.</value>
        public bool IsWrapText
        {
            // Auto-property, false until set.
            get;
            set;
        }

        /// <summary>
        /// Gets the name to be displayed in the header for the column
        /// </summary>
        /// <value>The name.</value>
        public virtual string Name
        {
            // Empty unless overridden; EmptyValueAccessor forwards its wrapped column's name
            // instead.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the name to be displayed in the merged Header  for the column
        /// </summary>
        /// <value>The name.</value>
        public virtual string MergedHeaderName
        {
            // Empty by default, meaning no merged header text.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets a value indicating whether [is next column merged].
        /// </summary>
        /// <value><c>true</c> if [is next column merged]; otherwise, <c>false</c>.</value>
        public virtual bool IsNextColumnMerged
        {
            // False by default: a column does not merge with the next one.
            get { return false; }
        }

        /// <summary>
        /// Gets the name to be displayed in the header for the column
        /// </summary>
        /// <value>The name.</value>
        public virtual string Style
        {
            // The default cell style name; EmptyValueAccessor passes its inner column's style
            // through instead.
            get { return "DataCellStyle"; }
        }

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        /// <value>The size of the font.</value>
        public double FontSize
        {
            // Starts at 12 and is the size GetTextWidth measures with, so changing it changes the
            // measured widths.
            get { return fontSize; }
            set { fontSize = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the DataContent in the generic object form. It will be casted during the assignment
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>object.</returns>
        public virtual object GetValue(object parameter)
        {
            // The default cell value is an empty string; EmptyValueAccessor relies on this because
            // it does not override GetValue.
            return string.Empty;
        }

        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public virtual GridLength GetColumnWidth(object parameter)
        {
            // Zero absolute width; ControlIntentDataAccessor and each HWQS accessor override this.
            return new GridLength(0);
        }

        /// <summary>
        /// Retrieves the ColumnSpan for the column in the IntegrationReport
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>System.Int32.</returns>
        public virtual int GetColumnSpan(object parameter)
        {
            // One column, with no spanning.
            return 1;
        }

        /// <summary>
        /// Retrieves whether the column in the IntegrationReport has a RowSpan
        /// </summary>
        /// <returns>System.Boolean.</returns>
        public virtual bool IsIntegrationReportColumnWithRowSpan()
        {
            // No row spanning by default.
            return false;
        }

        /// <summary>
        /// Retrieves the RowSpanfor the column in the IntegrationReport
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>System.Int32.</returns>
        public virtual int GetRowSpan(object parameter)
        {
            // One row.
            return 1;
        }

        /// <summary>
        /// Gets the row span for the column in the IntegrationReport
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="firstRow">if set to <c>true</c> [first row].</param>
        /// <returns>System.Int32.</returns>
        public virtual int GetRowSpan(object parameter, bool firstRow)
        {
            // firstRow is ignored here, so the span is one row either way.
            return 1;
        }

        /// <summary>
        /// Gets the IntegrationReport Cell Margin.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Thickness.</returns>
        public virtual Thickness Margin(object parameter)
        {
            // No cell margin.
            return new Thickness(0);
        }

        /// <summary>
        /// Gets the border thickness of the IntegrationReport cell.
        /// </summary>
        /// <returns>Thickness.</returns>
        public virtual Thickness BorderThickness(object parameter)
        {
            // Half-unit border on every side.
            return new Thickness(0.5);
        }

        /// <summary>
        /// Shortens a backslash-separated path for display: it keeps the last MaxLength characters,
        /// drops a leading piece that may be cut mid-name, and prefixes "...\". Null, empty and
        /// strings no longer than MaxLength come back unchanged.
        /// </summary>
        protected string FormattedString(string actualString, uint MaxLength)
        {
            if (actualString == null || actualString == string.Empty || actualString.Length <= MaxLength)
            {
                return actualString;
            }

            // Keeps only the tail. Example: "C:\Data\Plans\Floor.dxf" (23 characters) with
            // MaxLength 12 keeps "ns\Floor.dxf".
            actualString = actualString.Substring(actualString.Length - (int)MaxLength, (int)MaxLength);
            // Splits on single backslashes; the tail in the example gives "ns" and "Floor.dxf".
            var wordsInInput = actualString.Split(new[] { "\\" }, System.StringSplitOptions.None);
            if (wordsInInput.Length > 1)
            {
                // Drops the first piece, so the example becomes "...\Floor.dxf", 13 characters;
                // the result can exceed MaxLength by the four-character prefix.
                actualString = "...\\" + string.Join("\\", wordsInInput, 1, wordsInInput.Length - 1);
            }
            else
            {
                // With no backslash in the tail, the whole tail is kept: "ReportNameLong" with
                // MaxLength 6 gives "...\meLong".
                actualString = "...\\" + string.Join("\\", wordsInInput, 0, wordsInInput.Length);
            }
            return actualString;
        }

        /// <summary>
        /// Gets the minimum height required to display the column data in the document
        /// </summary>
        /// <value>The height of the minimum cell.</value>
        public virtual double GetMinimumCellHeight()
        {
            // No minimum height by default.
            return 0;
        }

        /// <summary>
        /// Gets the text alignment specified in the column accesser
        /// </summary>
        /// <returns></returns>
        public virtual TextAlignment GetTextAlignment()
        {
            // UI element columns are centred and text columns left-aligned; the flag is false
            // unless set.
            return IsUIElementAccessor ? TextAlignment.Center : TextAlignment.Left;
        }

        /// <summary>
        /// Gets a value indicating whether this is  Visual Element accessor
        /// </summary>
        /// <value>The number of lines.</value>
        public virtual bool IsUIElementAccessor { get; set; }

        /// <summary>
        /// Gets if header is required for the corresponding accessors
        /// </summary>
        /// <returns>bool</returns>
        public virtual bool GetIfColumnHeaderRequired()
        {
            // A header is shown by default.
            return true;
        }

        /// <summary>
        /// Gets if header is required for the corresponding accessors
        /// </summary>
        /// <returns>bool</returns>
        public virtual bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            // The same answer whatever the grouping, unless overridden.
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether hide columns in exported CSV file.
        /// </summary>
        public virtual bool HideColumnInCsv
        {
            get
            {
                // Columns are kept in CSV export by default.
                return false;
            }
        }

        /// <summary>
        /// Gets the width of the passed text in terms of un-weighted pixels.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>A double value.</returns>
        protected double GetTextWidth(string text)
        {
            // Measures in Arial at normal weight and at FontSize, through
            // ReportUtility.GetTextWidth.
            return ReportUtility.GetTextWidth(text, "Arial", FontSize, FontWeights.Normal);
        }

        /// <summary>
        /// Gets the Text color
        /// </summary>
        /// <param name="parameter">Data Item</param>
        /// <returns>Color in HEX format</returns>
        public virtual string GetTextColor(object parameter)
        {
            // Empty by default rather than a colour value.
            return string.Empty;
        }


        /// <summary>
        /// Returns if the text is bold or not
        /// </summary>
        /// <returns>Either true or false</returns>
        public virtual bool IsBoldText(object parameter)
        {
            // Not bold by default.
            return false;
        }
        #endregion
    }
}
