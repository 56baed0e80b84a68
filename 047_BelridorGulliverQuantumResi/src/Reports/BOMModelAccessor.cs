/*
 * Builds the model-number column of the bill of materials. The header text is looked up in the
 * report culture. Each ProjectReportItem row shows its ModelNumber, and any other row object gets
 * null. The width is whatever ColumnWidth holds, and the column asks for no header row of its own.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using InfoObjectModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This column accessor implements the mechanism to report the model number for
    /// the given item.
    /// </summary>
    public class BOMModelAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Starts as Auto, so the column sizes to its widest model number until a caller assigns a
        /// fixed width through ColumnWidth.
        /// </summary>
        private GridLength columnWidth = GridLength.Auto;

        /// <summary>
        /// Sets or gets the column width for this column in Models column
        /// </summary>
        public GridLength ColumnWidth
        {
            get { return this.columnWidth; }
            set { this.columnWidth = value; }
        }

        /// <summary>
        /// Gets the name for this column accessor
        /// </summary>
        public override string Name
        {
            get
            {
                // Looked up on every read instead of being stored, so the header follows whatever
                // ReportUtilities.ReportCultureInfo holds at the moment it is asked for.
                return VisualIdManager.GetManager().GetString(I18NStringKey.Model, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Gets the model number for the given item
        /// </summary>
        /// <param name="parameter">proterty item</param>
        /// <returns>returns value associted with this column </returns>
        public override object GetValue(object parameter)
        {
            // Null and any object that is not a ProjectReportItem fail this test and fall through
            // to a null cell value.
            if (parameter is ProjectReportItem)
            {
                return (parameter as ProjectReportItem).ModelNumber;
            }
            return null;
        }

        /// <summary>
        /// Returns the column width for this column
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // The parameter is ignored, so every row of the column gets the same width.
            return this.ColumnWidth;
        }

        /// <summary>
        /// Returns if the column header is required for this column 
        /// </summary>
        /// <returns>false as column header is not required </returns>
        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

    }
}
