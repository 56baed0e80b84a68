/*
 * Writes only those preset assignments whose command type is UpdateRentableSpaceState, each as one
 * AssignmentCommandUpdateRentableSpaceStateData record. It is one of several providers that share
 * the PresetAssignment source type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AssignmentCommandUpdateRentableSpaceStateDataProvider : DataProviderBase
    {
        public AssignmentCommandUpdateRentableSpaceStateDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.PresetAssignment;
            }
        }

        /// <summary>
        /// Unlike the sibling assignment filters, this one compares the AssignmentCommandType
        /// property rather than the result of GetProcessorAssignmentCommandType(). The cast is
        /// reached only when the base check passes.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && 
                (((PresetAssignment)domainObject).AssignmentCommandType == AssignmentCommandType.UpdateRentableSpaceState);
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new AssignmentCommandUpdateRentableSpaceStateData(domainObject)
            };

            return listDataObjects;
        }
    }
}
