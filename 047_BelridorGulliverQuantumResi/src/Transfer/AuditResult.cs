/*
 * Holds one audit row (error text, reason, system name and severity) and a field-by-field equality
 * check that the audit uses to drop duplicate rows.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    public class AuditResult
    {
        public string Error { get; set; }

        public string Reason { get; set; }

        public string System { get; set; }

        public BusinessRuleSeverity Severity { get; set; }

        /// <summary>
        /// This instance's Error, Reason and System must be non-null or this throws, while a null
        /// value on the argument just compares unequal.
        /// </summary>
        public bool Equals(AuditResult result)
        {
            return Error.Equals(result.Error)
                && Reason.Equals(result.Reason)
                && this.System.Equals(result.System)
                && Severity.Equals(result.Severity);
        }
    }
}
