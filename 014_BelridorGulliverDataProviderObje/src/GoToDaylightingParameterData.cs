/*
 * Supplies the fields of a go-to-daylighting command: the assignment's Delay parameter plus two
 * constants.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class GoToDaylightingParameterData : AssignmentCommandParameterDataBase
    {
        public GoToDaylightingParameterData(IDomainObject presetAssignment) : base(presetAssignment)
        {
        }

        public long Delay => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));
        /// <summary>
        /// Spacer is always 0 and DaylightingState is always 1, whatever the assignment holds.
        /// </summary>
        public long Spacer => 0;
        public long DaylightingState => 1;
    }
}
