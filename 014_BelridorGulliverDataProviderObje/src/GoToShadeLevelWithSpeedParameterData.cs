/*
 * Supplies a shade level and delay for a preset assignment. The level comes from GoalLevelPrimary,
 * and Speed is always 0.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToShadeLevelWithSpeedParameterData : AssignmentCommandParameterDataBase
{
    public GoToShadeLevelWithSpeedParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
    {
    }

    public long Level => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.GoalLevelPrimary));

    public long Speed => 0;

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));
}
