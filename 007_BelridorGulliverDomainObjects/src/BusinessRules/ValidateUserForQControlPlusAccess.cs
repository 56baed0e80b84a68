/*
 * Forbids a user from being in Network context while holding access to
 * QControlPlus. Whichever of the two User properties is being changed is checked against the
 * current value of the other. The rule is bound to one property name when it is created; changes
 * to any other property pass.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidateUserForQControlPlusAccess : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="domainObjectType"> domain object type.</param>
        /// <param name="propertyName"> property name.</param>
        /// <param name="errorMessageStringKey"> error message string key.</param>
        private ValidateUserForQControlPlusAccess(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) :
                                     base(domainObjectType, propertyName, errorMessageStringKey)
        { }

        /// <summary>
        /// returns a new instance.
        /// </summary>
        /// <param name="domainObjectType">domain object type.</param>
        /// <param name="propertyName">property name.</param>
        /// <param name="errorMessageStringKey">error message string key.</param>
        /// <returns>new instance.</returns>
        public static ValidateUserForQControlPlusAccess Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ValidateUserForQControlPlusAccess(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// The target is read as a User, and the new value is unboxed to the enum type of the
        /// property being changed.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            User user = target as User;
            switch (base.PropertyName)
            {
                case "AccessType":
                    GulliverApplicationId accessType = (GulliverApplicationId)propertyValue;
                    // The QControlPlus bit must be set for this test to match, so a value
                    // without it passes. Example: setting AccessType to include
                    // QControlPlus, on a user already in Network context, returns false.
                    if (((accessType & GulliverApplicationId.QControlPlus) == GulliverApplicationId.QControlPlus) && (user.ContextType == PrincipalContextEnum.Network))
                        return false;
                    break;
                case "ContextType":
                    PrincipalContextEnum ctxType = (PrincipalContextEnum)propertyValue;
                    // The reverse direction: switching to Network context fails if the user's
                    // current AccessType already includes the whole group.
                    if (ctxType == PrincipalContextEnum.Network && ((user.AccessType & GulliverApplicationId.QControlPlus) == GulliverApplicationId.QControlPlus))
                        return false;
                    break;
                default:
                    return true;
            }
            return true;
        }
    }
}
