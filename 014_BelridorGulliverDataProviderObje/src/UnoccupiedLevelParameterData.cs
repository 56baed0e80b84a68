/*
 * Reads an unoccupied-level assignment: the intensity from the processor value of its first
 * command parameter, and the delay from its override delay time parameter.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using InfoObjects.ReferenceInfo;

    public class UnoccupiedLevelParameterData : AssignmentCommandParameterDataBase
    {
        public UnoccupiedLevelParameterData(Infrastructure.DomainObjectFramework.IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
        {
        }

        public long Intensity => presetAssignment.GetProcessorValueOfFirstAssignmentCommandParameter();

        public long Delay => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.OverrideDelayTime));
    }
}
