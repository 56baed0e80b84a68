/*
 * Exposes two parameters of a partition-wall preset assignment, the wall state and the delay. Each
 * is looked up by parameter type on the assignment held by the base class and passed through its
 * default-value helper.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PartitionStateParameterData : AssignmentCommandParameterDataBase
    {
        public PartitionStateParameterData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject presetAssignmentObject)
            : base(presetAssignmentObject)
        {
        }

        public Int64 State
        {
            get
            {
                return base.GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.PartitionWallState));
            }
        }

        public Int64 Delay
        {
            get
            {
                // Delay reads the same Timing parameter type that the open command's delay reads.
                return base.GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Timing));
            }
        }
    }
}
