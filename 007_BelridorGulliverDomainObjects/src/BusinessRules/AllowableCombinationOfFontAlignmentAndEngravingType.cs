/*
 * Validates keypad engraving edits on an engraving position, choosing the check by the property
 * name the rule was created for. For ButtonEngravingOption, choosing Icon fails when the owning
 * device's engraving style is center-aligned, unless the device is a Palladiom keypad. For
 * IconCharacter, a non-null character must be a valid icon for the owning device. Any other
 * property name passes.
 */
using System;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Icons;

using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class AllowableCombinationOfFontAlignmentAndEngravingType : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Kept so ValidateRule can switch on it; it must match the case labels exactly.
        /// </summary>
        private string propertyName;

        #region Constructor

        private AllowableCombinationOfFontAlignmentAndEngravingType(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
        }

        public static AllowableCombinationOfFontAlignmentAndEngravingType Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new AllowableCombinationOfFontAlignmentAndEngravingType(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isRuleValid = true;

            switch(propertyName)
            {
                case "ButtonEngravingOption":
                    {
                        ButtonEngravingOption engType = (ButtonEngravingOption)propertyValue;
                        EngravingPosition ep = (EngravingPosition)target;
                        // The alignment check runs only when the position's engraving options are
                        // valid and Icon is the new value.
                        if (ep.IsButtonEngravingOptionsValid && engType == ButtonEngravingOption.IconOnly)
                        {
                            ControlStationDevice controlStationDevice = ep.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                            // With no owning device, or with a Palladiom keypad, Icon is accepted
                            // whatever the alignment.
                            if (controlStationDevice != null && !controlStationDevice.IsPalladiomKeypad)
                            {
                                // Example: a non-Palladiom device whose style is center-justified
                                // rejects Icon, while a device with any other justification
                                // accepts it.
                                isRuleValid = !IsEngravingCenterAligned(ep);
                            }
                        }
                    }
                    break;
                case "IconCharacter":
               
                    // A null icon character passes without any device check.
                    char? iconChar = (char?)propertyValue;
                    if (iconChar != null)
                    {
                        EngravingPosition ep = (EngravingPosition)target;
                        if (!IsIconValidForDevice(ep, (char)iconChar))
                        {
                            isRuleValid = false;
                        }
                    }
                    break;
            }
            return isRuleValid;
        }

        private static bool IsIconValidForDevice(EngravingPosition engravingPosition, char iconChar)
        {
            bool iconMatch = true;
            ControlStationDevice controlStationDevice = engravingPosition.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
            // With no owning device the icon is treated as valid.
            if (controlStationDevice != null && !EngravingIconTypes.IsValidIconForKeypad(controlStationDevice, iconChar))
            {
                iconMatch = false;
            }
            return iconMatch;
        }
        private static bool IsEngravingCenterAligned(EngravingPosition engravingPosition)
        {
            ControlStationDevice controlStationDevice = engravingPosition.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
            // A missing engraving style counts as not center-aligned.
            return controlStationDevice != null && controlStationDevice.EngravingStyle != null && controlStationDevice.EngravingStyle.FontAlignment == EngravingJustifications.Center;
        }
    }
}
