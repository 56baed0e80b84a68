/*
 * Reads the test type and delay parameters of a DALI emergency test assignment command. Both
 * properties query presetAssignment, inherited from AssignmentCommandParameterDataBase, for one
 * AssignmentCommandParameterType each and pass the result through GetDefaultValue. The constructor
 * only forwards the object to the base class.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DaliEmergencyTestParameterData : AssignmentCommandParameterDataBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="presetAssignmentObject"></param>
        public DaliEmergencyTestParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
        {
        }

        /// <summary>
        /// Returns the TestValue assignment parameter value
        /// </summary>
        /// <returns></returns>
        public long TestValue => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.TestType));

        /// <summary>
        /// Returns the Delay assignment parameter value
        /// </summary>
        /// <returns></returns>
        public long Delay => GetDefaultValue(presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay));

    }
}
