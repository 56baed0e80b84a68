/*
 * Reads preset assignments like the unoccupied level provider, but keeps only those whose
 * processor assignment command type equals AssignmentCommandType.UpdateHvacData, and wraps each
 * one kept in a single UpdateHvacDataParameterData record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class UpdateHvacDataParameterDataProvider : DataProviderBase
    {
        public UpdateHvacDataParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.PresetAssignment; }
        }

        /// <summary>
        /// Requires both the base check and an exact UpdateHvacData command type; since &amp;&amp;
        /// stops early, the cast to PresetAssignment is reached only after the base check accepts
        /// the object.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && 
                ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() ==
                AssignmentCommandType.UpdateHVACData;
        }

        /// <summary>
        /// One record for each assignment that passed the filter.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new UpdateHvacDataParameterData(domainObject) };
        }
    }

}
