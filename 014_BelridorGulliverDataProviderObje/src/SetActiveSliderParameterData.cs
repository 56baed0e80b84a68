/*
 * Supplies the parameters of a set-active-slider command from the base class's preset assignment:
 * the slider CSD to observe, a fade and a delay.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SetActiveSliderParameterData: AssignmentCommandParameterDataBase
    {
        public SetActiveSliderParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
        {
        }

        public Int64 SliderCsdID
        {
            get { return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.SETSlider_CSD_To_Observe)); }
        }
        /// <summary>
        /// The fade is not a lookup by parameter type: it is the assignment's second command
        /// parameter, already in processor form, and it is returned without GetDefaultValue.
        /// </summary>
        public Int64 Fade { get { return presetAssignment.GetProcessorValueOfSecondAssignmentCommandParameter(); } }

        public Int64 Delay
        {
            get { return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay)); }
        }
    }
}
