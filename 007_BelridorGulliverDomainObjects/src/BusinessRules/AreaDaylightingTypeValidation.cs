/*
 * Checks a daylight-row assignment against the target area's DaylightingType. Dimming areas take
 * only dimmed daylight control types, switching areas take only SwitchedDaylight, and
 * NoDaylighting areas take any control type. The control type comes from a single daylightable
 * object. Only switched shades, and switch legs that support daylighting, supply a control type;
 * anything else fails with a different message.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// <para>Validate the Area design mode.</para>
    /// </summary>
    class AreaDaylightingTypeValidation : PreValidationBusinessRuleBase
    {
        private readonly I18NStringKey defaultErrorMessageStringKey;
        private readonly string defaultErrorMessage;
        private AreaDaylightingTypeValidation(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : 
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.AreaDaylightingTypeCannotBeChanged;
            this.defaultErrorMessageStringKey = this.errorMessageStringKey;
            this.defaultErrorMessage = this.errorMessage;
        }
        /// <summary>
        /// <para>Factory method to create an instance of AreaDaylightingTypeValidation.</para>
        /// </summary>
        /// <param name="domainObjectType">Generic type of domain object class.</param>
        /// <param name="commandType">command type</param>
        /// <param name="errorMessageStringKey">error message string key</param>
        /// <returns>An instance of AreaDaylightingTypeValidation</returns>
        public static AreaDaylightingTypeValidation Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            AreaDaylightingTypeValidation areaDaylightingTypeValidation = new AreaDaylightingTypeValidation(domainObjectType, commandType, errorMessageStringKey);
            return areaDaylightingTypeValidation;
        }

        /// <summary>
        /// <para>Validate the Area design mode. If passed - return true otherwise return false.</para>
        /// </summary>
        /// <param name="command"> command object</param>
        /// <param name="target"> domain object </param>
        /// <returns>validation passed - true - otherwise false</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool validationPassed = false;
            ControlType controlType = ControlType.None;
            this.errorMessageStringKey = this.defaultErrorMessageStringKey;
            this.errorMessage = this.defaultErrorMessage;

            // The command is cast without a check, so any other command type throws
            // InvalidCastException.
            AssignDaylightRowCommand cmd = (AssignDaylightRowCommand)command;
            Area targetArea = cmd.TargetArea;
            // Only one object is inspected: DaylightableObject when set, otherwise the first of
            // DaylightableObjects.
            IDaylightable daylightableObj = cmd.DaylightableObject != null ? cmd.DaylightableObject : cmd.DaylightableObjects.FirstOrDefault();
            if (daylightableObj.ObjectType == ObjectType.SwitchedShade
                || (daylightableObj.ObjectType == ObjectType.SwitchLeg && ((SwitchLeg)daylightableObj).SupportsDaylighting()))
            {
                controlType = ((IAssignableObject)daylightableObj).ControlType;
            }                

            // Any DaylightingType not listed in the switch leaves validationPassed false.
            if (controlType != ControlType.None)
            {
                switch (targetArea.DaylightingType)
                {
                    case DaylightingType.Dimming:
                        validationPassed = controlType.IsDimmedDaylightControlType();
                        break;
                    case DaylightingType.Switching:
                        validationPassed = controlType == ControlType.SwitchedDaylight;
                        break;
                    case DaylightingType.NoDaylighting:
                        validationPassed = true;
                        break;
                }                    
            }
            else
            {
                // With no usable control type the rule always fails, and it replaces its error key
                // and message so the failure reports an area without a daylighting type.
                this.errorMessageStringKey = I18NStringKey.AreaWithoutDaylightingTypeCannotHaveDaylighting;
                this.errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreaWithoutDaylightingTypeCannotHaveDaylighting, null);
            }
            return validationPassed;
        }

    }
}
