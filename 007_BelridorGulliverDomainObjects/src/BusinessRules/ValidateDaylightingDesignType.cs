/*
 * Guards daylighting design choices. For a property change on an IDaylightable device, the new
 * DaylightingDesignType must match the enclosing Area's type unless either one is NoDaylighting.
 * On top of that, InternalSensor needs in-fixture support and ExternalSensor needs a gain group
 * assignment. For commands, an AssignDaylightRowCommand is refused when its target area uses
 * InternalSensor. Both paths report the DIMMING_SENSING_CONFLICT error code.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidateDaylightingDesignType : PreValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// Property form: the base is told which property the rule watches.
        /// </summary>
        private ValidateDaylightingDesignType(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DIMMING_SENSING_CONFLICT;
        }

        /// <summary>
        /// Command form: the base takes the command type first and the domain object type second.
        /// </summary>
        private ValidateDaylightingDesignType(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DIMMING_SENSING_CONFLICT;
        }
        #endregion Constructors

        #region Methods

        #region Create methods
        public static ValidateDaylightingDesignType Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ValidateDaylightingDesignType(domainObjectType, propertyName, errorMessageStringKey);
        }
        /// <summary>
        /// Both Create overloads take a Type first and an I18NStringKey last. The middle argument
        /// selects the form: a string property name gives the property rule, a Type gives the
        /// command rule.
        /// </summary>
        public static ValidateDaylightingDesignType Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ValidateDaylightingDesignType(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion Create methods

        #region ValidateRule (FOR PROPERTY)
        /// <summary>
        /// Validates if daylighting is allowed, based on devices inside involved area hierarchy.
        /// </summary>
        /// <param name="target">The target device on which the rule runs.</param>
        /// <param name="propertyValue">The new value to assigned to the devce.</param>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool valid = true;

            // Direct cast, so the value must be a boxed DaylightingDesignType.
            DaylightingDesignType newDesignType = (DaylightingDesignType)propertyValue;
            IDaylightable device = target as IDaylightable;

            // Targets that are not IDaylightable pass unchecked.
            if (device != null)
            {
                // Walks up to the nearest Area ancestor, and the code expects one to exist.
                Area parentArea = (Area) (((DomainObjectBase) (device)).GetAncestorObject(ObjectType.Area));

                // Example: an area set to ExternalSensor with a new value of InternalSensor fails
                // here; an area set to NoDaylighting with a new value of InternalSensor goes on to
                // the support check.
                valid = (newDesignType == DaylightingDesignType.NoDaylighting ||
                         parentArea.DaylightingDesignType == DaylightingDesignType.NoDaylighting ||
                        parentArea.DaylightingDesignType == newDesignType);

                if (valid)
                {
                    // When the new type is NoDaylighting, neither branch runs and the result stays
                    // true.
                    if (newDesignType == DaylightingDesignType.InternalSensor)
                    {
                        valid = device.SupportsInFixtureDaylighting();
                    }
                    else if (newDesignType == DaylightingDesignType.ExternalSensor)
                    {
                        // no need to check further in all cases. because irrespective of assigned link type, if device has gaining assigned then it will not be valid to have internal sensing.
                        valid = device.GainGroupAssignedTo != null;
                    }
                }
            }
            return valid;
        }
        /// <summary>
        /// Validates if daylighting is allowed, based on devices inside involved area being sensed.
        /// </summary>
        /// <param name="command">The command to be validated</param>
        /// <param name="target">The target device on which the rule runs.</param>        
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool valid = true;

            // Any other command type passes.
            AssignDaylightRowCommand assignDaylightRowCommand = command as AssignDaylightRowCommand;
            if (assignDaylightRowCommand != null)
            {
                valid = (assignDaylightRowCommand.TargetArea.DaylightingDesignType !=
                         DaylightingDesignType.InternalSensor);
            }
            return valid;
        }
        #endregion ValidateRule (FOR PROPERTY)
        #endregion Methods
    }

}
