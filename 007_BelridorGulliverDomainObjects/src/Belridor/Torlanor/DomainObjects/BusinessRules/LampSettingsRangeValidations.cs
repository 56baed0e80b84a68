/*
 * Checks lamp setting updates made through UpdateLampSettingsCommand on an Area or a SwitchLeg,
 * keyed on the property name. Each case first reads a bound from the target, then range-checks the
 * new value and compares it with that bound. On failure it throws a PreValidationException with a
 * message key and error code. For an Area the bound is an aggregate over its child switch legs;
 * for a SwitchLeg it is the leg's own setting. Other commands and property names pass.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class LampSettingsRangeValidations : PreValidationBusinessRuleBase
    {
        private LampSettingsRangeValidations(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        { }

        public static LampSettingsRangeValidations Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new LampSettingsRangeValidations(commandType, domainObjectType, errorMessageStringKey);
        }

        /*it checks the range of lamp life expectancy and WarningTime*/
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Every failure is a thrown exception, so the method returns true whenever it returns.
            if (command is UpdateLampSettingsCommand)
            {
                UpdateLampSettingsCommand updateLampSettingsCommand = (UpdateLampSettingsCommand)command;
                // The bound starts at 0, so for a target that is neither an Area nor a SwitchLeg,
                // any value that passes the range check fails the comparison below.
                uint? warningTime = 0, lifetimeValue;
                switch (updateLampSettingsCommand.PropertyName)
                {
                    // For LampPreWarningTime, the bound is the smallest lamp life expectancy among
                    // an Area's child switch legs, or the switch leg's own LampLifeExpectancy.
                    case "LampPreWarningTime":
                        if (target is Area)
                        {
                            warningTime = ((AreaLampSettingsContainer)((Area)target).LampSettingsContainer).MinLampLifeExpectancyInChildSwitchLegs;
                        }
                        else if (target is SwitchLeg)
                        {
                            lifetimeValue = ((SwitchLeg)target).LampSettingsContainer.LampLifeExpectancy;
                            warningTime = lifetimeValue.Value;
                        }
                        if (updateLampSettingsCommand.PropertyValue != null)
                        {
                            // The new value must be boxed as a ushort and lie in 1..65000; the
                            // message arguments carry both limits.
                            ushort lampLifeExpectancy = (ushort)updateLampSettingsCommand.PropertyValue;
                            if (lampLifeExpectancy < 1 || lampLifeExpectancy > 65000)
                            {
                                throw new PreValidationException(I18NStringKey.SetLampLifetimeOutOfRange, BusinessRulesErrorCodeEnum.SetLampLifetimeOutOfRangError, new object[] { (ushort)1, (ushort)65000 });
                            }
                            // A null bound skips the comparison. The new value may equal the bound
                            // but not exceed it: with a switch leg life of 20000, 20000 passes and
                            // 25000 throws the device message. An Area throws its own message
                            // carrying the bound.
                            if (warningTime != null && lampLifeExpectancy > warningTime)
                            {
                                if (target is Area)
                                {
                                    throw new PreValidationException(I18NStringKey.SetLampLifetimeOutOfRangeForArea, BusinessRulesErrorCodeEnum.SetLampLifetimeOutOfRangError_Area, new object[] { warningTime });
                                }
                                throw new PreValidationException(I18NStringKey.SetLampLifetimeOutOfRangeForDevice, BusinessRulesErrorCodeEnum.SetLampLifetimeOutOfRangError_Device);
                            }
                        }
                        break;
                    // For LampLifeExpectancy, the bound is the largest pre-warning time among an
                    // Area's child switch legs, or the switch leg's own LampPreWarningTime.
                    case "LampLifeExpectancy":
                        uint? lampLifeExpectancyValue = 0;
                        if (target is Area)
                        {
                            lampLifeExpectancyValue = ((AreaLampSettingsContainer)((Area)target).LampSettingsContainer).MaxPreWarningTimeInChildSwitchLegs;
                        }
                        else if (target is SwitchLeg)
                        {
                            lampLifeExpectancyValue = (uint)((SwitchLeg)target).LampSettingsContainer.LampPreWarningTime.Value;
                        }

                        if (updateLampSettingsCommand.PropertyValue != null)
                        {
                            // The new value must be boxed as a uint and lie in 1000..438000.
                            uint warningTimePerDevice = (uint)updateLampSettingsCommand.PropertyValue;
                            if (warningTimePerDevice < 1000 || warningTimePerDevice > 438000)
                            {
                                throw new PreValidationException(I18NStringKey.SetCurrentWarningTimeValueForAreaOutOfRange, BusinessRulesErrorCodeEnum.SetLampLifetime, new object[] { (ushort)1000, 438000u });
                            }
                            // The new value may equal the bound but not fall below it: with a
                            // pre-warning time of 5000, 5000 passes and 3000 throws. Area targets
                            // get a message carrying the bound.
                            if (lampLifeExpectancyValue != null && warningTimePerDevice < lampLifeExpectancyValue)
                            {
                                if (target is Area)
                                {
                                    throw new PreValidationException(I18NStringKey.SetCurrentWarningTimeValueMustBeLessThanExpectancyValue, BusinessRulesErrorCodeEnum.SetWarningTimeToValueMustBeLessThanLampLifeValue, new object[] { lampLifeExpectancyValue });
                                }
                                throw new PreValidationException(I18NStringKey.LampLifeExpectancyIsLessThanWarningTime, BusinessRulesErrorCodeEnum.SetWarningTimeLowerThenLife);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
    }
}
