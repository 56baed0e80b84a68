/*
 * Supplies the delay and the state for a set-timeclock-state command from a preset assignment.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SetTimeclockStateParameterData: AssignmentCommandParameterDataBase
    {
        public SetTimeclockStateParameterData(IDomainObject presetAssignment) : base(presetAssignment)
        {
            // Reassigns the inherited field with an as-cast, so an argument that is not a
            // PresetAssignment leaves it null and both getters then throw.
            this.presetAssignment = presetAssignment as PresetAssignment;
        }

        public Int64 Delay
        {
            get { return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay)); }
        }
        public Int64 State
        {
            // The state is the assignment's first command parameter in processor form, returned
            // without GetDefaultValue.
            get { return presetAssignment.GetProcessorValueOfFirstAssignmentCommandParameter(); }
        }
    }
}
