/*
 * Wraps another column accessor so a report keeps that column's header, style and width but shows
 * no values. GetValue is not overridden, so every cell gets the base empty string. The wrapped
 * accessor must not be null, because Name, Style and GetColumnWidth all dereference it.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Empty value accessor  is to provide an empty value to the report columns without modifying the data model.
    /// </summary>
    public class EmptyValueAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// The column
        /// </summary>
        IReportColumnAccessor underlyingColumn;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyValueAccessor"/> class.
        /// </summary>
        /// <param name="reportColumnAccessor">The column.</param>
        public EmptyValueAccessor(IReportColumnAccessor reportColumnAccessor)
        {
            // Held for the accessor's lifetime; only Name, Style and width are forwarded, and all
            // other members keep the base defaults.
            underlyingColumn = reportColumnAccessor;
        }

        /// <summary>
        /// Gets the name to be displayed in the header for the column
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return underlyingColumn.Name;
            }
        }

        /// <summary>
        /// Gets the name to be displayed in the header for the column
        /// </summary>
        /// <value>The name.</value>
        public override string Style
        {
            get
            {
                return underlyingColumn.Style;
            }
        }

        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Width is asked for with a null parameter, so a wrapped column whose width depends on
            // the row receives null instead of a row.
            return underlyingColumn.GetColumnWidth(null);
        }
    }
}
