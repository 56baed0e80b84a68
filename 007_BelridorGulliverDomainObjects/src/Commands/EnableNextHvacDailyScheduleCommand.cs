/*
 * Enables the next HVAC daily schedule on an HVAC zone by name and keeps the schedule the zone
 * returns, so the caller can read it once the command has run.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class EnableNextHvacDailyScheduleCommand : CommandBase
    {
        /// <summary>
        /// Null until ExecuteDo runs, then whatever the zone's internal routine returned.
        /// </summary>
        internal HvacDailySchedule EnabledSchedule { get; private set; }

        internal string ScheduleName { get; private set; }

        /// <summary>
        /// The target is an HVACZone even though the parameter is named hvacDevice.
        /// </summary>
        public EnableNextHvacDailyScheduleCommand(HVACZone hvacDevice, string scheduleName) : base(hvacDevice)
        {
            ScheduleName = scheduleName;
        }

        protected override void ExecuteDo()
        {
            EnabledSchedule = ((HVACZone)Target).EnableNextHvacDailyScheduleInternal(ScheduleName);
        }

        protected override void UndoDo()
        {
            // Not implemented
            throw new BelridorException(I18NStringKey.UNDO_NOT_SUPPORTED);
        }

        protected override string GetName()
        {
            return "EnableNextHvacDailyScheduleCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, ScheduleName }; }
        }
    }
}
