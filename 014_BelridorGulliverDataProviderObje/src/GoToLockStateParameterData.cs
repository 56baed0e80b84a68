/*
 * Supplies lock-state preset values: the lock state, a go-to level and a delay come from the
 * assignment. Level and Fade are always 0.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToLockStateParameterData : AssignmentCommandParameterDataBase
{
    public GoToLockStateParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
    {
    }

    public long LockState => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.LockState));

    public long GoToLevel => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.GoToLevel));

    public long Level => 0;

    public long Fade => 0;

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));
}
