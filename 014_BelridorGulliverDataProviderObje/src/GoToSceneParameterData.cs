/*
 * Supplies the scene number and delay of a go-to-scene preset assignment. Each value is read
 * through GetDefaultValue on every access.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToSceneParameterData : AssignmentCommandParameterDataBase
{
    public GoToSceneParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
    {
    }

    public long SceneNumber => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.SceneNumber));

    public long Delay => this.GetDefaultValue(this.presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));
}
