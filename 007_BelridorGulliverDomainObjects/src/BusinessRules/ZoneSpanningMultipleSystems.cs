/*
 * Adds a warning-level post-validation finding when a zone's transfer processors map to more than
 * one system. It looks up system ids for the zone's processor ids through the shared
 * ProcessorToSystemMap instance and counts them. A count above one produces a ValidationError
 * labelled with the zone's name. Otherwise the result is null.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// ST++ Validation Rule 22075 - A zone is spanning across multiple systems
    /// </summary>
    internal class ZoneSpanningMultipleSystems : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// private constructor for singleton
        /// </summary>
        private ZoneSpanningMultipleSystems()
            : base(typeof(Zone), true, (I18NStringKey)I18NConstants.ZONE_SPANNING_MULTIPLE_SYSTEMS, BusinessRuleSeverity.Warning)
        {
        }

        /// <summary>
        /// Each call returns a new instance; the constructor fixes the Zone type, the message key
        /// and WARNING severity, so no arguments are needed.
        /// </summary>
        public static ZoneSpanningMultipleSystems Create()
        {
            return new ZoneSpanningMultipleSystems();
        }

        protected override ValidationError ValidateRule(Infrastructure.DomainObjectFramework.IDomainObject target)
        {
            if (target is Zone)
            {
                var zone = (Zone)target;
                var srv = ProcessorToSystemMap.Instance;
                // The rule trips only when the map returns two or more system ids for the zone's
                // processors; a single system passes.
                int countofSysZoneSpansAcross = srv.GetSystemIdsForProcessorIds(zone.ProcessorsToTransferToIds.ToList()).Count();
                if (countofSysZoneSpansAcross > 1)
                {
                    // The error name is the localized VALIDATION_ERROR_NAME format filled with the
                    // zone's name.
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString((int)I18NConstants.VALIDATION_ERROR_NAME, zone.Name), errorMessage, BusinessRuleSeverity.Warning);
                }
            }
            // Null means no finding; non-Zone targets also reach this line.
            return null;
        }
    }
}
