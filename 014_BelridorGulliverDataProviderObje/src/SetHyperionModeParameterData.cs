/*
 * Supplies the parameters of a set-Hyperion-mode command: the control mode and the delay in
 * seconds. Each is read by parameter type from the base class's preset assignment and passed
 * through GetDefaultValue.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SetHyperionModeParameterData: AssignmentCommandParameterDataBase
    {
        public SetHyperionModeParameterData(IDomainObject presetAssignment) : base(presetAssignment)
        {
        }

        public Int64 HyperionMode
        {
            get { return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.HyperionControlMode)); }
        }

        public Int64 Delay
        {
            get { return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay)); }
        }
    }
}
