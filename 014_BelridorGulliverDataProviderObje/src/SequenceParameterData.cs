/*
 * Supplies the delay for a sequence command, read from the base class's preset assignment as its
 * delay-in-seconds command parameter and passed through GetDefaultValue.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SequenceParameterData : AssignmentCommandParameterDataBase
    {
        public SequenceParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
        {
        }

        public Int64 Delay
        {
            get { return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay)); }
        }
    }
}
