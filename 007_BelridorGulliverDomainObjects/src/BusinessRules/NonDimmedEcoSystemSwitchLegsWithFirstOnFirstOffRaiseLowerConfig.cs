/*
 * Runs after a change as an Info-severity zone rule and reports a zone that uses
 * first-on/first-off raise/lower while holding a SystemSwitchDali switch leg. It returns a
 * ValidationError whose text includes the zone's full path, or null when the zone is fine. Other
 * raise/lower configurations are never checked.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class NonDimmedEcoSystemSwitchLegsWithFirstOnFirstOffRaiseLowerConfig : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// The rule is bound to Zone, and every error it raises has Info severity.
        /// </summary>
        private NonDimmedEcoSystemSwitchLegsWithFirstOnFirstOffRaiseLowerConfig() :
            base(typeof(Zone), true, BelridorI18NStrings.ZoneContainsNonDimmedEcoSystemZoneWithFirstOnFirstOffRaiseLowerConfig, BusinessRuleSeverity.Info)
        {
        }

        public static NonDimmedEcoSystemSwitchLegsWithFirstOnFirstOffRaiseLowerConfig Create()
        {
            return new NonDimmedEcoSystemSwitchLegsWithFirstOnFirstOffRaiseLowerConfig();
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is Zone)
            {
                Zone zone = target as Zone;
                if (zone.RaiseLowerConfiguration == RaiseLowerConfiguration.FirstOnFirstOff)
                {
                    var assignedSwitchLegs = zone.GetAssignedSwitchLegs();
                    // The first matching switch leg returns the error, so a zone yields one
                    // message however many such legs it holds.
                    foreach (var switchLeg in assignedSwitchLegs)
                    {
                        if (switchLeg.LoadType ==Infrastructure.DomainObjectFramework.LoadType.SystemSwitchDali)
                        {
                            // The exception string is formatted with the zone's full path. The
                            // message and severity come from the base rule.
                            return new ValidationError(BelridorI18NReader.GetReader().GetInstance().
                                GetExceptionString(BelridorI18NStrings.ECOSYSTEM_SWITCH_PART_OF_ZONE_WITH_FIRSTON_FIRSTOFF, zone.Path.FullPath),
                                errorMessage, severity);
                        }
                    }
                }
            }
            // Null means no issue, and that includes targets that are not zones.
            return null;
        }
    }
}
