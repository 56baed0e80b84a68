/*
 * Supplies the error column of the audit results report: the header is the localised Error string
 * and each cell shows the result's Error value.
 */
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Transfer;


namespace Belridor.Gulliver.QuantumResi.Reports.AuditResults
{
    public class AuditResultsErrorAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Name of the column
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Error);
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
            return auditResult != null ? auditResult.Error : null;
        }
        public override GridLength GetColumnWidth(object parameter)
        {
            // The default GridLength is Auto sized, so this column gets no fixed width.
            return new GridLength();
        }

    }
}
