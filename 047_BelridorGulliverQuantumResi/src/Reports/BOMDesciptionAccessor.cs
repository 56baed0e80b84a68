/*
 * Fills the description column. The header is the localized Description string, each
 * ProjectReportItem supplies its Description text, and any other row gets null. The column is
 * auto-sized and asks for no header row of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using InfoObjectModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This column accessor implements the mechanism to report the description for
    /// the given item.
    /// </summary>
    public class BOMDesciptionAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the name for this column accessor
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Description, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Gets the description for the given item 
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            if (parameter is ProjectReportItem)
            {
                // Returned unchanged, so an item with a null Description yields null just like a
                // row that is not an item.
                return (parameter as ProjectReportItem).Description;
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
            // Auto lets the description take the width its longest text needs, while the numeric
            // columns use fixed widths.
            return GridLength.Auto;
        }

        /// <summary>
        /// Returns if the column header is required for this column
        /// </summary>
        /// <returns></returns>
        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }
    }
}
