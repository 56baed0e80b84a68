/*
 * Exposes the Delay parameter of a close command's preset assignment, passing the stored value
 * through GetDefaultValue so the field is a long.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects {
  public class CloseParameterData : AssignmentCommandParameterDataBase {
    public CloseParameterData(IDomainObject presetAssignment)
        : base(presetAssignment) {
    }

    public long Delay { get { return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay)); } }
  }
}
