/*
 * Turns a go-to-level preset assignment into processor values for level, fade, delay and state
 * flags. The emergency, restore and lock states are decoded from the LevelOptions flags through
 * the helpers shared with the flash command.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToLevelParameterData : AssignmentCommandParameterDataBase
{
    public GoToLevelParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
    {
    }

    private GoToLevelOption LevelOptions => (GoToLevelOption)(int)this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.LevelOptions));

    public long Level => this.presetAssignment.GetProcessorValueOfFirstAssignmentCommandParameter();

    public long Fade => this.presetAssignment.GetProcessorValueOfSecondAssignmentCommandParameter();

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));

    public long EmergencyState => (long) (this.LevelOptions & GoToLevelOption.GoToEmergencyLevel);

    public long RestoreState => this.GetRestoreState(this.LevelOptions);

    public long LockState => this.LevelOptions.GetLockStateForProcessor();

    public long PowerLossState => 0;
}
