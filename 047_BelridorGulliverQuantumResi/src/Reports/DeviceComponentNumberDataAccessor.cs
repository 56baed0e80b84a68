/*
 * Supplies the component number column of device tables when component information is shown: the
 * localized header, each DataRow's ComponentNumber value and a width that only grows. Widths come
 * from measuring the ComponentNumber text, or the header for a null parameter, in Arial 15 normal.
 * Each adds 30, and the largest is kept.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the component number column in the integration report
    /// </summary>
    public class DeviceComponentNumberDataAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Integration_Report_ComponentNumber, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the component number of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["ComponentNumber"];

            }
            return null;
        }
        /// <summary>
        /// Largest width returned so far by this instance; it starts at 0 and is only ever raised.
        /// </summary>
        private double columnWidth;
        /// <summary>
        /// Returns a width that fits the widest text measured so far
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            double dataWidth;

            if (parameter != null)
            {
                string columnText = String.Empty;
                // A parameter that is not null and not a DataRow leaves the text empty, so only
                // the added 30 counts.
                if (parameter is DataRow)
                {
                    columnText = (parameter as DataRow)["ComponentNumber"].ToString();
                }

                dataWidth = ReportUtility.GetTextWidth(columnText, "Arial", 15d, FontWeights.Normal);
            }
            else
            {
                dataWidth = ReportUtility.GetTextWidth(this.Name, "Arial", 15d, FontWeights.Normal);
            }

            dataWidth += 30;            
            // For example, a header measuring 110 gives 140. Later numbers such as "3", measuring
            // 8, give 38, so 140 keeps being returned.
            if(columnWidth < dataWidth)
            {
                columnWidth = dataWidth;
            }           
            return new GridLength(columnWidth);

        }
    }
}
