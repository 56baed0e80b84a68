/*
 * Exposes the daylighting level and delay parameters of a preset assignment as numbers. Each
 * getter looks up one parameter by type on the base class's presetAssignment and passes it through
 * GetDefaultValue.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DaylightingTspParameterData : AssignmentCommandParameterDataBase
    {
        public DaylightingTspParameterData(IDomainObject presetAssignment) : base(presetAssignment) { }
        public Int64 Level
        {
            get
            {
                return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.DaylightingLevel));
            }
        }

        public Int64 Delay
        {
            get
            {
                // Delay is read from the ProlongTime parameter type.
                return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.ProlongTime));
            }
        }
    }
}
