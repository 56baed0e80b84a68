/*
 * Keeps the four speeds of a FanSpeedConfiguration strictly increasing, Low < Medium < MediumHigh
 * < High. When one speed property is about to change, the new value is compared only with its
 * immediate neighbours as they are currently stored on the target.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class FanSpeedValidationRule : PreValidationBusinessRuleBase
    {
        private FanSpeedValidationRule(System.Type domainObjectType, string propertyName, Infrastructure.I18N.I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static FanSpeedValidationRule Create(System.Type domainObjectType, string propertyName, Infrastructure.I18N.I18NStringKey errorMessageStringKey)
        {
            return new FanSpeedValidationRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var retVal = false;

            var fanSpeedConfig = target as FanSpeedConfiguration;
            // A target that is not a FanSpeedConfiguration, or a value that is not an
            // InlineFanControllerSpeed, fails the rule.
            if ((fanSpeedConfig != null) && (propertyValue is InlineFanControllerSpeed))
            {
                var speedValue = (InlineFanControllerSpeed)propertyValue;

                // PropertyName, supplied through the base, chooses which neighbours are compared.
                // All comparisons are strict, so setting Medium equal to the stored MediumHigh
                // fails, while any value between the stored Low and MediumHigh passes.
                switch (this.PropertyName)
                {
                    case "LowSpeed":
                        retVal = speedValue < fanSpeedConfig.MediumSpeed;
                        break;

                    case "MediumSpeed":
                        retVal = speedValue > fanSpeedConfig.LowSpeed && speedValue < fanSpeedConfig.MediumHighSpeed;
                        break;

                    case "MediumHighSpeed":
                        retVal = speedValue > fanSpeedConfig.MediumSpeed && speedValue < fanSpeedConfig.HighSpeed;
                        break;

                    case "HighSpeed":
                        retVal = speedValue > fanSpeedConfig.MediumHighSpeed;
                        break;

                    // Properties other than the four speeds are not constrained here.
                    default:
                        retVal = true;
                        break;
                }
            }

            return retVal;
        }
    }
}
