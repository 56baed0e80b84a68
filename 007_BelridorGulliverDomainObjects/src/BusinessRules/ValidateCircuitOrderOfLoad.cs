/*
 * Checks a command against a switch leg's circuit order before it runs. It hands the command to
 * every pre-validator that the switch leg's GraphicalData supplies, and passes only if all of them
 * accept it. Targets that are not switch legs, and switch legs without graphical data, always
 * pass.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidateCircuitOrderOfLoad : PreValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// The base receives the command type before the domain object type, the reverse of
        /// Create's parameter order; the stored error code is reported by the base class.
        /// </summary>
        private ValidateCircuitOrderOfLoad(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey, BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = businessRulesErrorCodeEnum;
        }
        #endregion

        #region Methods

        #region Create
        /// <summary>
        /// Create a new instance of this business rule.
        /// </summary>
        public static ValidateCircuitOrderOfLoad Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ValidateCircuitOrderOfLoad(domainObjectType, commandType, errorMessageStringKey,
                BusinessRulesErrorCodeEnum.ValidateCircuitOrderOfLoadRule);
        }

        #endregion
        #region ValidateRule (FOR COMMAND)

        /// <summary>
        /// Validates that ValidateCircuitOrderOfLoad.
        /// </summary>
        /// <param name="command">The command to validate.</param>
        /// <param name="target">The target on which to run the business rule.</param>
        /// <returns>return true if rule is validate</returns> 
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool valid = true;
            if (target.ObjectType == ObjectType.SwitchLeg)
            {
                SwitchLeg switchLeg = target as SwitchLeg;
                if (switchLeg.GraphicalData != null)
                {
                    // All stops at the first validator that returns false, and an empty validator
                    // list yields true.
                    valid = switchLeg.GraphicalData.GetPreValidators().All(validator => validator.Validate(command, switchLeg));
                }
            }
            return valid;
        }

        #endregion
        #endregion
    }
}
