/*
 * Exposes the open command's delay from a preset assignment, read from the parameter values kept
 * by the base class.
 */
using System;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class OpenParameterData : AssignmentCommandParameterDataBase
    {
        public OpenParameterData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject presetAssignment)
            : base(presetAssignment) { }


        public Int64 Delay
        {
            get
            {
                // The Timing parameter is looked up on every get, so a change to the assignment
                // shows up without rebuilding this object.
                return base.GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Timing));
            }
        }
    }
}
