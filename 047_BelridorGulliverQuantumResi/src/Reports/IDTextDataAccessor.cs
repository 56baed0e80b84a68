/*
 * Supplies the ID column: the localized Component_Id header, each DataRow's ID value, and a width
 * that only grows. Each GetColumnWidth call measures a row's ID text, or the header text for a
 * null parameter, in Arial 15 normal. It adds 30 and returns the largest width this instance has
 * seen.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the ID column in the integration report
    /// </summary>
    public class IDTextDataAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Component_Id, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the ID of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["ID"];

            }
            return null;
        }
        /// <summary>
        /// Running maximum across calls on this instance; it starts at 0 and is never lowered.
        /// </summary>
        private double columnWidth;
        /// <summary>
        /// Returns a width that fits the widest text measured so far
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            double dataWidth;

            // A parameter that is not null and not a DataRow measures the empty string, so it
            // contributes just the 30 added below.
            if (parameter != null)
            {
                string columnText = String.Empty;
                if (parameter is DataRow)
                {
                    columnText = (parameter as DataRow)["ID"].ToString();
                }

                dataWidth = ReportUtility.GetTextWidth(columnText, "Arial", 15d, FontWeights.Normal);
            }
            else
            {
                dataWidth = ReportUtility.GetTextWidth(this.Name, "Arial", 15d, FontWeights.Normal);
            }

            dataWidth += 30;            
            // For example, an ID measuring 42 gives 72. A later one measuring 20 gives 50, and 72
            // is still returned.
            if(columnWidth < dataWidth)
            {
                columnWidth = dataWidth;
            }            
            return new GridLength(columnWidth);

        }
    }
}
