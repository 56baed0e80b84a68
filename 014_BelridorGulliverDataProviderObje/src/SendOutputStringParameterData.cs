/*
 * Exposes the two parameters of a send-output-string command, its command ID and its processor
 * time delay. Both are looked up by parameter type on the presetAssignment field inherited from
 * AssignmentCommandParameterDataBase and passed through the base's GetDefaultValue. No Dispose
 * override exists here, so cleanup is left to the base.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the sendoutput string and contain all the mapped properties 
    /// </summary>
    public class SendOutputStringParameterData : AssignmentCommandParameterDataBase
    {
        /// <summary>
        /// SendOutputStringParameterData constructor
        /// </summary>
        /// <param name="presetAssignmentObject"></param>
        public SendOutputStringParameterData(IDomainObject presetAssignmentObject) : base(presetAssignmentObject)
        {
        }

        /// <summary>
        /// CommandID
        /// </summary>
        public long CommandID
        {
            get
            {
                // Looks the parameter up by AssignmentCommandParameterType.CommandID, not by
                // position.
                return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterActualValue(AssignmentCommandParameterType.CommandID));
            }
        }

        /// <summary>
        /// Delay
        /// </summary>
        public long Delay
        {
            get
            {
                // The Delay field stores the ProcessorTimeDelay parameter.
                return GetDefaultValue(presetAssignment.GetAssignmentCommandParameterActualValue(AssignmentCommandParameterType.ProcessorTimeDelay));
            }
        }
    }
}
