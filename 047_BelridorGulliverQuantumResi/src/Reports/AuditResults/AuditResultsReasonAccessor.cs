/*
 * Supplies the reason column of the audit results report: the header is the localised Reason
 * string and each cell shows the result's Reason value.
 */
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Transfer;

namespace Belridor.Gulliver.QuantumResi.Reports.AuditResults
{
    public class AuditResultsReasonAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Name of the column
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Reason);
            }
        }
        /// <summary>
        /// Getting values from the audit result.
        /// </summary>
        /// <param name="parameter">Model class</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            AuditResult auditResult = parameter as AuditResult;
            // Any parameter that is not an AuditResult, null included, gives a null cell value.
            return auditResult != null ? auditResult.Reason : null;
        }
        public override GridLength GetColumnWidth(object parameter)
        {
            // The default GridLength is Auto sized, so this column gets no fixed width.
            return new GridLength();
        }
    }
}
