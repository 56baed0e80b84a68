/*
 * Shows each item's control category as a ContentControl styled with the VerticalHeaderStyle
 * resource in a fixed 60-unit column. The height field sets each cell's height. GetRowSpan takes
 * either a report item, which keeps the base span, or a boxed int that is the span itself, so one
 * category cell can cover several rows. A header row is requested only when the report is grouped;
 * the parameterless overload always says no.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using InfoObjectModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This column accessor implements the mechanism to report the control category type for
    /// the given item.
    /// </summary>
    public class BOMControlCategoryTypeAccessor : ReportColumnAccessor
    {

        /// <summary>
        /// Copied into every new cell control, so callers set it before calling GetValue; left
        /// untouched it stays 0 and each control gets Height 0.
        /// </summary>
        public double height;

        /// <summary>
        /// This will return the width of the column
        /// </summary>
        /// <param name="parameter">colume width</param>
        /// <returns>returns column width </returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(60D);
        }

        /// <summary>
        /// Gets the control category type for the given item
        /// </summary>
        /// <param name="parameter">property item</param>
        /// <returns>returns value associted with this column </returns>
        public override object GetValue(object parameter)
        {
            if (parameter is ProjectReportItem)
            {
				// A new control is built on each call, so each cell owns its own element; the
				// description is resolved in ReportUtilities.ReportCultureInfo.
				return new ContentControl()
                {
                    Style = ReportUtility.GetResource<Style>("VerticalHeaderStyle"),
                    Content = (parameter as ProjectReportItem).ReportControlCategoryTypeOption.GetDescription(ReportUtilities.ReportCultureInfo),
                    Height = this.height
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// For a ProjectReportItem the base class decides. Any other parameter must be a boxed int
        /// holding the span; for example, passing 3 makes the cell span three rows. Null or any
        /// other type makes the cast throw.
        /// </summary>
        public override int GetRowSpan(object parameter)
        {
            if (parameter is ProjectReportItem)
            {
                return base.GetRowSpan(parameter);
            }
            else
            {
                return (int)parameter;
            }
        }

        /// <summary>
        /// Returns if the column header is required for this column
        /// </summary>
        /// <returns></returns>
        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        /// <summary>
        /// Returns if the column header is required for this column
        /// </summary>
        /// <returns>bool </returns>
        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            // Any grouping other than ReportGroupBy.Unknown turns the header on; with Unknown the
            // category column gets no header row.
            bool required = false;
            if (reportGroupBy != ReportGroupBy.Unknown)
            {
                required = true;
            }
            return required;
        }
    }
}
