/*
 * Command that applies a new time offset and time setting to a natural show's day-time step by
 * calling SetDayTimeStepTimePropertiesInternal on its target when executed. The allowable offset
 * and setting passed to the constructor are kept as the Exsisting night-time properties, next to
 * the values to set.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Sets the day time step time properties of a <see cref="NaturalShow"/>.
    /// </summary>
    internal class SetDayTimeStepTimePropertiesCommand : CommandBase
    {
        public int TimeOffSetToSet { get; }
        public BelridorTime TimeSettingsToSet { get; }
        public int ExsistingNightTimeOffset { get; }
        public BelridorTime ExsistingNightTime { get; }
        /// <summary>
        /// parent becomes the command's Target, which ExecuteDo casts to NaturalShow, so any other
        /// object type makes execution throw InvalidCastException.
        /// </summary>
        public SetDayTimeStepTimePropertiesCommand(ProjectDomainObjectBase parent, int timeOffSetToSet, BelridorTime timeSettingsToSet, int allowableTimeOffSet, BelridorTime allowableTimeSettings) : base(parent)
        {
            TimeOffSetToSet = timeOffSetToSet;
            TimeSettingsToSet = timeSettingsToSet;
            ExsistingNightTimeOffset = allowableTimeOffSet;
            ExsistingNightTime = allowableTimeSettings;
        }
        protected override void ExecuteDo()
        {
            ((NaturalShow)Target).SetDayTimeStepTimePropertiesInternal(TimeOffSetToSet, TimeSettingsToSet);
        }
        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "SetDayTimeStepTimePropertiesCommand";
        }

        public override object[] CommandParameters
        {
            get { return [Target]; }
        }
    }
}
