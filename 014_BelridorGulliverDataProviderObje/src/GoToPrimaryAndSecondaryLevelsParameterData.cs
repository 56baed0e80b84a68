using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

/// <summary>
/// Supplies primary and secondary goal levels and a delay for a preset assignment. The emergency,
/// restore, lock and power-loss states are constants of 0 and do not depend on the assignment.
/// </summary>
public class GoToPrimaryAndSecondaryLevelsParameterData : AssignmentCommandParameterDataBase
{
    public GoToPrimaryAndSecondaryLevelsParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
    {
    }

    public long GoalLevelPrimary => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.GoalLevelPrimary));

    public long GoalLevelSecondary => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.GoalLevelSecondary));

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));

    public long EmergencyState => 0;

    public long RestoreState => 0;

    public long LockState => 0;

    public long PowerLossState => 0;
}
