/*
 * Flags a leaf area that has occupancy or vacancy sensors when every one of them is disabled in
 * its fixture sensor. The message names the area's readable path, and the rule is registered with
 * severity None.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class AllOccVacSensorsInAreaAreDisabled : PostValidationBusinessRuleBase
    {

        private AllOccVacSensorsInAreaAreDisabled() : base(typeof(Area), true, (I18NStringKey)I18NStrings.AllOccVacAreadisabled, (BusinessRuleSeverity)BusinessRuleSeverity.None) { }
            public static AllOccVacSensorsInAreaAreDisabled Create()
            {
                return new AllOccVacSensorsInAreaAreDisabled();
            }

            protected override ValidationError ValidateRule(IDomainObject target)
            {
                Area area = target as Area;
                // Any() is needed first because All() returns true for an empty set, so an area
                // with no such sensors is not flagged by this rule.
                if (area != null &&
                    area.IsLeaf &&
                    area.GetAllOccVaccSensors().Any() &&
                    area.GetAllOccVaccSensors().All(s => s.IsDisabledInFixtureSensor))
                {
                    // The returned error uses the severity held by the base class and the
                    // AreaWithoutAnySensors error code.
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString((I18NStringKey)I18NStrings.AllOccVacDisabledErrorMessage, area.Path.UserUnderstandablePath), errorMessage, severity, BusinessRulesErrorCodeEnum.AreaWithoutAnySensors);
                }

                return null;
            }

        }
}
