/*
 * Defines the quantity report column: the header is the localized quantity label, the cell value
 * is the row's Quantity field, and the width is fixed.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Quantity Refers to the Quantity of the an assembly.
    /// For eg: In Load North reports, image column would contain the control image
    ///         and Quantity column would specify how many of those control are there in that row.
    /// </summary>
    public class LoadScheduleQuantityAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Label_Quantity, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        } 

        public override object GetValue(object parameter)
        {
            object result = null;

            // Parameters that are not DataRow instances, including null, return null instead of
            // throwing.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["Quantity"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A fixed width of 70 device-independent units is used for every row instead of sizing
            // the column to content.
            return new GridLength (70);
        }
    }
}
