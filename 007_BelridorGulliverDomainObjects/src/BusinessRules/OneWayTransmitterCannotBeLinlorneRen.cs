/*
 * Blocks a one-way transmitter from being made the master of a link. ValidateRule sees the command
 * before it runs and returns false to reject it or true to let it through.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{ 
    /// <summary>
    /// BR_622816 | Pre-VALIDATE
    /// NARROW (Wireless)         One-Way Transmitters cannot have an associated SCD. 
    /// WIDE   (LIPS and GRAFIK T)One-Way Transmitters cannot be a master device in an SCD link--e.g., Counselor and Fast-Fi cannot link One-Way Transmitters
    /// </summary>
    [OwningProgrammerTeam("Wild Bunch")]
    class OneWayTransmitterCannotBeLinlorneRen : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Create takes the domain object type first, and this constructor forwards the command
        /// type first to the base.
        /// </summary>
        private OneWayTransmitterCannotBeLinlorneRen(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        { }

        public static OneWayTransmitterCannotBeLinlorneRen Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new OneWayTransmitterCannotBeLinlorneRen(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if(target is LinkNode && command is SetPropertyCommand)
            {
                LinkNode node = (LinkNode) target;
                SetPropertyCommand setPropertyCommand = command as SetPropertyCommand;

                // Rejects only a command that sets IsLinlorneRen to a value that prints as "True",
                // as bool true does, on a node whose model carries OneWayTransmitterInfo. Clearing
                // the flag, other properties and other devices all pass.
                if (setPropertyCommand.PropertyName == "IsLinlorneRen" && setPropertyCommand.PropertyValue.ToString() == "True" && node.LinkNodeInfo.ModelInfo.OneWayTransmitterInfo != null)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
