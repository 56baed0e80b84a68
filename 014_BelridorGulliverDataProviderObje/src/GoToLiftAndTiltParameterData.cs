/*
 * Supplies lift and tilt goal levels plus a delay for a shade preset assignment. The lift maps to
 * GoalLevelPrimary and the tilt to GoalLevelSecondary. The emergency, restore, lock and power-loss
 * states are fixed at 0 and never read from the assignment.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToLiftAndTiltParameterData : AssignmentCommandParameterDataBase
{
    public GoToLiftAndTiltParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
    {
    }

    public long GoalLevelLift => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.GoalLevelPrimary));

    public long GoalLevelTilt => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.GoalLevelSecondary));

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));

    public long EmergencyState => 0;

    public long RestoreState => 0;

    public long LockState => 0;

    public long PowerLossState => 0;
}
