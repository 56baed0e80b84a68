/*
 * Supplies the parameters of a go-to-sequence-step command from the preset assignment held by the
 * base class: the target step number and the delay.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SequenceGoToParameterData: AssignmentCommandParameterDataBase
    {
        public SequenceGoToParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
        {
        }

        public Int64 StepNum
        {
            get { return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.SEQ_Step_Number)); }
        }

        public Int64 Delay
        {
            get { 
                    // The delay comes from a dedicated processor-value method on the assignment,
                    // not from the generic delay-in-seconds parameter that the other command
                    // wrappers read.
                    return presetAssignment.GetProcessorValueOfDelayForGoToSequenceStep();                }
        }
    }   
}
