/*
 * Turns a go-to-flash preset assignment into processor values: a flash level split into two bytes,
 * a flash rate, a delay and state flags taken from the security options. Each property reads its
 * parameter from the assignment again when called and passes it through GetDefaultValue, so
 * nothing is cached and the order of reads does not matter.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToFlashParameterData : AssignmentCommandParameterDataBase
{
    public GoToFlashParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
    {
    }

    private ushort FlashLevel => (ushort)this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(this.presetAssignment.AssignmentCommandType == AssignmentCommandType.RemoteMotionSensorGoToFlash ? AssignmentCommandParameterType.RemoteMotionSensorFlashLevel : AssignmentCommandParameterType.FlashLevel));
    
    private GoToLevelOption SecurityOptions => (GoToLevelOption)(int)this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.SecurityOptions));

    public long FlashRate => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.FlashRate));

    public long UpperFlashLevel => Utilities.GetUpperByte(this.FlashLevel);

    public long LowerFlashLevel => Utilities.GetLowerByte(this.FlashLevel);

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));

    public long EmergencyState => (long) (this.SecurityOptions & GoToLevelOption.GoToEmergencyLevel);

    public long RestoreState => this.GetRestoreState(this.SecurityOptions);

    public long LockState => this.SecurityOptions.GetLockStateForProcessor();

    public long PowerLossState => 0;
}
