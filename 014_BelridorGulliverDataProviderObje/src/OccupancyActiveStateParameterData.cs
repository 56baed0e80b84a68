/*
 * Exposes the State and Delay command parameters of an occupancy active-state preset assignment.
 * The assignment comes from the AssignmentCommandParameterDataBase base, which holds
 * presetAssignment. Each getter looks up one parameter by its AssignmentCommandParameterType and
 * passes it through GetDefaultValue.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class OccupancyActiveStateParameterData : AssignmentCommandParameterDataBase
    {
        public OccupancyActiveStateParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
        {
        }

        public long State
        {
            get
            {
                // Looks the parameter up by type, not by position, so the order of parameters on
                // the assignment does not matter.
                return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.State));
            }
        }

        public long Delay
        {
            get
            {
                return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));
            }
        }
    }
}
