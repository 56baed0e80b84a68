/*
 * Blocks moving a keypad onto a station that already holds a Palladiom keypad and whose engraving
 * font alignment is centred, if any button of the moved keypad uses custom-per-key engraving. Only
 * the two move command types are examined, and every other command passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    ///   Cannot gang palladiom keypads when font alignment = center and engraving type = custom per key
    /// </summary>
    internal class CannotGangPalladiomsWithInvalidFontAlignmentAndEngravingType : PreValidationBusinessRuleBase
    {
        private CannotGangPalladiomsWithInvalidFontAlignmentAndEngravingType(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotGangPalladiomsWithInvalidFontAlignmentAndEngravingTypeError;
        }

        public static CannotGangPalladiomsWithInvalidFontAlignmentAndEngravingType Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotGangPalladiomsWithInvalidFontAlignmentAndEngravingType(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is cast directly, so it must be a ControlStation. The null test below
            // then only guards against a null target.
            ControlStation controlStation = (ControlStation)target;
            ControlStationDevice movedControlStationDevice = null;
            // Stays true for commands that are not moves, or whose child is not a
            // ControlStationDevice, because the moved device then remains null.
            bool isValid = true;
            if (command is MoveChildCommand)
            {
                movedControlStationDevice = ((MoveChildCommand)command).Child as ControlStationDevice;
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                movedControlStationDevice = ((MoveBeforeOrAfterChildCommand)command).Child as ControlStationDevice;
            }

            if (controlStation != null && movedControlStationDevice != null)
            {
                var existingControlStationDevices = controlStation.GetControlStationDevices();

                // The alignment comes from the station's engraving style, not the moved device's.
                // It only matters when at least one existing device is a Palladiom keypad.
                if(existingControlStationDevices.Any(csd => csd.IsPalladiomKeypad) && 
                    controlStation.EngravingStyle.FontAlignment == EngravingJustifications.Center)
                {
                    // A single custom-per-key button fails the move. Example: the station holds a
                    // Palladiom keypad with Center alignment, and one of the moved keypad's
                    // buttons is CustomPerKey, so the result is false.
                    isValid = !movedControlStationDevice.GetChildButtons().Any(btn => btn.ButtonEngravingOption == InfoObjects.ModelInfo.ButtonEngravingOption.CustomPerKey);
                }
            }

            return isValid;
        }
    }
}
