/*
 * Limits a switch leg property holding a ModelInfo to models whose enclosure interface type is a
 * ballast interface. A null value also passes, while any target other than a SwitchLeg always
 * fails.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CanAssignOnlyBallastInterface : PreValidationBusinessRuleBase
    {
        #region CONSTRUCTOR

        private CanAssignOnlyBallastInterface(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion CONSTRUCTOR

        #region FACTORY METHODS

        public static CanAssignOnlyBallastInterface Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignOnlyBallastInterface(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion FACTORY METHODS


        #region INTERNAL BEHAVIOUR
        
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Only SwitchLeg targets can pass; every other target reaches the final return false.
            if (target is SwitchLeg)
            {
                ModelInfo moduleInfo = propertyValue as ModelInfo;
                // A model with no EnclosureDeviceInfo is rejected, as is one whose interface type
                // is not a ballast interface.
                if (moduleInfo == null || (moduleInfo.EnclosureDeviceInfo != null && moduleInfo.EnclosureDeviceInfo.InterfaceTypeForEnclosure.IsBallastInterface()))
                {
                    return true;
                }
            }

            return false;

        }
        
        #endregion INTERNAL BEHAVIOUR
    }
}
