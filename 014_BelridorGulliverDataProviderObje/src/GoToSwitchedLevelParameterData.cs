/*
 * Supplies the on/off state and delay of a switched preset assignment. OnOff is read from the
 * OnOffState parameter.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToSwitchedLevelParameterData : AssignmentCommandParameterDataBase
{
    public GoToSwitchedLevelParameterData(IDomainObject presetAssignment) : base(presetAssignment)
    {
    }

    public long OnOff => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.OnOffState));

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));
}
