/*
 * Supplies a variable-state preset's state ID and delay.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToVariableStateParameterData : AssignmentCommandParameterDataBase
{
    public GoToVariableStateParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
    {
    }

    public long StateID => this.presetAssignment.LevelParameter.ParameterValue;

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));
}
