/*
 * Selects preset assignments whose processor command is one of the open or venetian type commands
 * and writes an OpenCloseVenetianBlindParameterData record for each. Its sibling providers chain
 * the base check and the command test with &&. Here the filter uses a flag and an if block
 * instead, but it reaches the same result.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using System.Collections.Concurrent;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for OpenCloseVenetianBlindParameter objects through the data stream
    /// </summary>
    public class OpenCloseVenetianBlindParameterDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor.
        /// </summary>
        public OpenCloseVenetianBlindParameterDataProvider(IEnumerable<uint> systemIds) 
            : base(systemIds)
        {
        }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.PresetAssignment; }
        }

        /// <summary>
        /// Determines if a given domain object is to be written to the datastream
        /// </summary>
        /// <param name="domainObject">Domain object to examine</param>
        /// <returns>True if the specified domain object is to be written to the datastream</returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // Stays false when the base check fails, so rejected objects never have their command
            // type computed.
            bool isObjectToBeWritten = false;
            if (base.IsObjectToBeWritten(domainObject))
            {
                // The cast sits inside the if, so it runs only on objects the base check has
                // accepted. A non-PresetAssignment there throws InvalidCastException.
                AssignmentCommandType assignmentCommand = 
                    ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType();

                // Four commands qualify. Example: OpenType or VenetianLevelAndType gives true,
                // while plain OpenLevel gives false here and matches OpenParameterDataProvider
                // instead.
                isObjectToBeWritten = assignmentCommand == AssignmentCommandType.OpenLevelAndType
                    || assignmentCommand == AssignmentCommandType.OpenType
                    || assignmentCommand == AssignmentCommandType.VenetianLevelAndType
                    || assignmentCommand == AssignmentCommandType.VenetianType;
            }
            
            return isObjectToBeWritten;
        }
        
        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            //Create and add our own data objects for the data stream
            return new List<IDataObject>
            {
                new OpenCloseVenetianBlindParameterData(domainObject),
            };
        }

    }
}
