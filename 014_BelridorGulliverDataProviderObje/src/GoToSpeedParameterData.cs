/*
 * Supplies the fan speed and delay of a preset assignment. Each value is read through
 * GetDefaultValue on every access.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToSpeedParameterData : AssignmentCommandParameterDataBase
{
    public GoToSpeedParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
    {
    }

    public long FanSpeed => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.FanSpeed));

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));
}
