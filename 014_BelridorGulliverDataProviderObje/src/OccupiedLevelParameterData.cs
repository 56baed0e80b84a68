/*
 * Exposes the intensity, fade and delay of an occupied-level preset assignment held by
 * AssignmentCommandParameterDataBase. Intensity and Fade are read by position, as the processor
 * values of the first and second command parameters. Delay is looked up by its parameter type and
 * passed through GetDefaultValue.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class OccupiedLevelParameterData : AssignmentCommandParameterDataBase
    {
        public OccupiedLevelParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
        {
        }

        public long Intensity
        {
            get
            {
                // Relies on parameter order: the first assignment command parameter is taken as
                // the intensity.
                return presetAssignment.GetProcessorValueOfFirstAssignmentCommandParameter ();
            }
        }

        public long Fade
        {
            get
            {
                // The second assignment command parameter is taken as the fade, so reordering the
                // parameters would swap Intensity and Fade.
                return presetAssignment.GetProcessorValueOfSecondAssignmentCommandParameter ();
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
