/*
 * Refuses commands on a keypad whose buttons already fill the permitted component-number range.
 * ValidateRule gathers the component numbers in use and asks
 * CollectionUtilities.GetNextAvailableNumber for a free one. The number returned is ignored; only
 * a BelridorInvalidArgumentException from that call turns the result false, which the rule treats
 * as no room for another button.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaximumAllowedButtonsOnKeypadsRule : PreValidationBusinessRuleBase
    {
        private MaximumAllowedButtonsOnKeypadsRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {

            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaximumAllowedButtonsOnKeypadsErrorCode;

        }

        public static MaximumAllowedButtonsOnKeypadsRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaximumAllowedButtonsOnKeypadsRule(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ControlStationDevice keypad = target as ControlStationDevice;
            bool isValidCommand = true;

            // Targets that aren't control station devices pass, and so do keypads other than
            // phantom or voice command keypads.
            if (keypad != null)
            {
                // The existing buttons' component numbers are the taken numbers that the search
                // must skip.
                var usedNumbers = keypad.ObservableButtons.Select((button) => button.ComponentNumber).ToArray();
                try
                {
                    if (target is PhantomKeypad)
                    {
                        // A phantom keypad may use numbers from 1 up to its own
                        // MaxComponentNumber.
                        CollectionUtilities.GetNextAvailableNumber(usedNumbers.ToArray(), 1, ((PhantomKeypad)keypad).MaxComponentNumber);
                    }
                    else if (target is VoiceCommandKeypad)
                    {
                        // Voice command keypads are searched in a fixed range instead of a
                        // per-keypad maximum.
                        CollectionUtilities.GetNextAvailableNumber(usedNumbers.ToArray(), 1, 4000, 99); //Dedicated range
                    }
                    return isValidCommand;
                }
                catch (BelridorInvalidArgumentException)
                {
                    isValidCommand = false;
                }
            }
            return isValidCommand;
        }
    }
}
