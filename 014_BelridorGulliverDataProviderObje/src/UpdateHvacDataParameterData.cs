/*
 * Reads an HVAC update assignment: heat and cool set points, fan mode and schedule state come from
 * the assignment's HVAC helpers, and the operating mode comes from its parameter.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using InfoObjects.ReferenceInfo;

    public class UpdateHvacDataParameterData : AssignmentCommandParameterDataBase
    {
        public UpdateHvacDataParameterData(Infrastructure.DomainObjectFramework.IDomainObject presetAssignment) : base(presetAssignment)
        {
            // Reassigns the base's presetAssignment with an as cast, so any object that is not a
            // PresetAssignment leaves it null.
            this.presetAssignment = presetAssignment as DomainObjects.PresetAssignment;
        }

        public long HeatSetPoint => presetAssignment.GetHvacHeatSetPoint();

        public long CoolSetPoint => presetAssignment.GetHvacCoolSetPoint();

        public long OperatingMode => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.HvacOperatingMode));

        public long FanMode => presetAssignment.GetHvacOperatingFanModeData();

        /// <summary>
        /// EcoMode and the four state getters below always return 0, whatever the assignment holds.
        /// </summary>
        public long EcoMode => 0;

        public long ScheduleStatus => presetAssignment.GetHvacScheduleStateData();

        public long EmergencyState => 0;

        public long RestoreState => 0;

        public long LockState => 0;

        public long PowerLossState => 0;
    }
}
