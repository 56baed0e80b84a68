/*
 * Passes unless the target is an HVACZone and the command is EnableNextHvacDailyScheduleCommand;
 * in that case the zone's CanEnableAnotherHvacDailySchedule decides.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class CanEnableDailyScheduleUnderDeviceRule : PreValidationBusinessRuleBase
    {
        private CanEnableDailyScheduleUnderDeviceRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
          base(commandType, domainObjectType, errorMessageStringKey)
        {                        
        }

        public static CanEnableDailyScheduleUnderDeviceRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanEnableDailyScheduleUnderDeviceRule(commandType, domainObjectType, errorMessageStringKey);
        }
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var zone = target as HVACZone;
            // The null test comes first, so CanEnableAnotherHvacDailySchedule is called only on a
            // real zone and only for that command.
            return zone == null || !(command is EnableNextHvacDailyScheduleCommand) || zone.CanEnableAnotherHvacDailySchedule();
        }
    }
}
