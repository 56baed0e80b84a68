/*
 * Attaches a localized resolution text to an enum field, given either as a numeric string id or as
 * a string key.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsIdentifyLoads
{
    /// <summary>
    /// Attribute of information for swlc bypass device error code explanation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class SwlcErrorCodeResolutionAttribute : I18NInformationAttributeBase
    {
        /// <summary>
        /// Both public constructors convert their argument to I18NStringKey and pass it here, so
        /// the base class always receives a single key type.
        /// </summary>
        private SwlcErrorCodeResolutionAttribute(I18NStringKey stringKey) : base(stringKey)
        {
        }

        public SwlcErrorCodeResolutionAttribute(int stringId) : this((I18NStringKey)stringId)
        {
        }

        public SwlcErrorCodeResolutionAttribute(string stringKey) : this((I18NStringKey)stringKey)
        {
        }
    }
}
