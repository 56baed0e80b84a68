/*
 * Command that applies a new time offset and time setting to a natural show's night-time step by
 * calling SetNightTimeStepTimePropertiesInternal on its target when executed. The allowable offset
 * and setting passed to the constructor are kept as the Exsisting day-time properties, next to the
 * values to set.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Sets the night time step time properties of a <see cref="NaturalShow"/>.
    /// </summary>
    internal class SetNightTimeStepTimePropertiesCommand : CommandBase
    {
        public int TimeOffSetToSet { get; }
        public BelridorTime TimeSettingsToSet { get; }
        public int ExsistingDayTimeOffset { get; }
        public BelridorTime ExsistingDayTime { get; }
        /// <summary>
        /// parent becomes the command's Target, which ExecuteDo casts to NaturalShow, so any other
        /// object type makes execution throw InvalidCastException.
        /// </summary>
        public SetNightTimeStepTimePropertiesCommand(ProjectDomainObjectBase parent, int timeOffSetToSet, BelridorTime timeSettingsToSet, int allowableTimeOffSet, BelridorTime allowableTimeSettings) : base(parent)
        {
            TimeOffSetToSet = timeOffSetToSet;
            TimeSettingsToSet = timeSettingsToSet;
            ExsistingDayTimeOffset = allowableTimeOffSet;
            ExsistingDayTime = allowableTimeSettings;
        }
        protected override void ExecuteDo()
        {
            ((NaturalShow)Target).SetNightTimeStepTimePropertiesInternal(TimeOffSetToSet, TimeSettingsToSet);
        }
        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "SetNightTimeStepTimePropertiesCommand";
        }

        public override object[] CommandParameters
        {
            get { return [Target]; }
        }
    }
}
