/*
 * Supplies the severity column of the audit results report as a small icon label instead of text,
 * picking an error or warning icon resource from each result's severity, with a fixed column
 * width.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Transfer;

namespace Belridor.Gulliver.QuantumResi.Reports.AuditResults
{
    public class AuditResultsSeverityAccessor : ReportColumnAccessor
    {
        #region Members
        /// <summary>
        /// Resource keys looked up by SetResourceReference once the label sits in a tree that holds
        /// those resources.
        /// </summary>
        string errorIcon = "CrossInCircleIcon";
        string warningIcon = "ExclamationIcon";
        #endregion

        public AuditResultsSeverityAccessor()
        {

        }
        /// <summary>
        /// Gets or sets the IsUIElementAccessor attribute value
        /// </summary>
        public override bool IsUIElementAccessor
        {
            // Always returns true, so the column is treated as holding UI elements; assigned
            // values go to the base property only.
            get { return true; }
            set { base.IsUIElementAccessor = value; }
        }
        /// <summary>
        /// Gets an icon label for the severity of the audit result.
        /// </summary>
        /// <param name="parameter">Model class</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            Label label = new Label();
            AuditResult auditResult = parameter as AuditResult;
            if (auditResult != null)
            {
                // Only Error and Warning get an icon; any other severity, or a parameter that is
                // not an AuditResult, yields an empty label.
                if (auditResult.Severity == BusinessRuleSeverity.Error)
                    label.SetResourceReference(ContentControl.ContentProperty, errorIcon);
                else if (auditResult.Severity == BusinessRuleSeverity.Warning)
                    label.SetResourceReference(ContentControl.ContentProperty, warningIcon);
            }
            // Caps the icon at 30 by 30, half the 60-unit column width.
            label.MaxHeight = 30;
            label.MaxWidth = 30;
            return label;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(60);
        }

        /// <summary>
        /// Name of the column
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Severity);
            }
        }
    }
}
