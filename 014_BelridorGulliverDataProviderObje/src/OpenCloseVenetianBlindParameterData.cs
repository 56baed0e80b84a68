/*
 * Exports a single value of a Venetian blind preset assignment: the VenetianDownOrOpen command
 * parameter, looked up by type on the assignment held by AssignmentCommandParameterDataBase. It is
 * passed through GetDefaultValue and reported as AffectedProperty.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class OpenCloseVenetianBlindParameterData : AssignmentCommandParameterDataBase
    {
        public OpenCloseVenetianBlindParameterData(IDomainObject presetAssignment) : base(presetAssignment)
        {
        }

        public long AffectedProperty
        {
            get
            {
                return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.VenetianDownOrOpen));
            }
        }
    }
}
