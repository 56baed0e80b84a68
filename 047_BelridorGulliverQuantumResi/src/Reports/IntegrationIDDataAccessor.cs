/*
 * Supplies the plain integration ID column that AddIntegrationIdAccessor adds: the localized
 * header, each DataRow's IntegrationID value and a growing width. Widths come from measuring the
 * IntegrationID text, or the header when the parameter is null, in Arial 15 normal. Each adds 30,
 * and the largest is kept.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the integration ID column in the integration report
    /// </summary>
    public class IntegrationIDDataAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Component_IntegrationId, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the integration ID of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["IntegrationID"];

            }
            return null;
        }
        /// <summary>
        /// Widest width seen so far by this instance. It is 0 at first and is raised but never
        /// lowered, so it reflects every value measured before.
        /// </summary>
        private double columnWidth;
        /// <summary>
        /// Returns a width that fits the widest text measured so far
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            double dataWidth;

            // A null parameter measures the header, which sets a floor under the width; for
            // example, a header measuring 90 gives at least 120.
            if (parameter != null)
            {
                string columnText = String.Empty;
                if (parameter is DataRow)
                {
                    columnText = (parameter as DataRow)["IntegrationID"].ToString();
                }

                dataWidth = ReportUtility.GetTextWidth(columnText, "Arial", 15d, FontWeights.Normal);
            }
            else
            {
                dataWidth = ReportUtility.GetTextWidth(this.Name, "Arial", 15d, FontWeights.Normal);
            }

            dataWidth += 30;            
            // A DBNull IntegrationID turns into empty text and measures like a parameter that is
            // not a DataRow, giving just 30.
            if(columnWidth < dataWidth)
            {
                columnWidth = dataWidth;
            }            
            return new GridLength(columnWidth);

        }
    }
}
