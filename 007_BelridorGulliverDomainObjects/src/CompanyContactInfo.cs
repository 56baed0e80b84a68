/*
 * Holds a company's name, phone and email as plain fields, with a flag telling whether any of them
 * has text.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLoggingAttribute]
    public struct CompanyContactInfo
    {
        public string CompanyName;
        public string CompanyPhone;
        public string CompanyEmail;
        /// <summary>
        /// True when at least one field is neither null nor empty.
        /// </summary>
        public bool IsAnyParameterSet { get { return ((!string.IsNullOrEmpty(CompanyName)) || (!string.IsNullOrEmpty(CompanyPhone)) || (!string.IsNullOrEmpty(CompanyEmail))); } }
        private static ILogger<CompanyContactInfo> Log { get { return BelridorLogging<CompanyContactInfo>.Log; } }
    }
}
