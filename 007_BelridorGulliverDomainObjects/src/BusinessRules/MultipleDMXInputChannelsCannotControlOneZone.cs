/*
 * Rejects assigning a DMX channel control to a zone that already has one, so each zone has at most
 * one DMX input channel. Only an AssignItemCommand whose child is a DMXChannelZoneControlUI and
 * whose PreValidateAllRules is set is checked; every other command passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class MultipleDMXInputChannelsCannotControlOneZone : PreValidationBusinessRuleBase
    {
        #region Constructure

        private MultipleDMXInputChannelsCannotControlOneZone(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Rejections carry the ZoneAssignedToDMXChannel error code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZoneAssignedToDMXChannel;
        }

        internal static MultipleDMXInputChannelsCannotControlOneZone Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MultipleDMXInputChannelsCannotControlOneZone(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion 

       #region Methods

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is cast to Zone without a check, so this rule must be registered only for
            // zones.
            Zone zone = (Zone)target;
            if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                if (assignItemCommand.Child is DMXChannelZoneControlUI && assignItemCommand.PreValidateAllRules)
                {
                    // Any existing DMX control fails the assignment, whatever control it is.
                    if (zone.GetAssignedDMXChannelZoneControlUI() != null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

    }
}
