/*
 * Writes only those preset assignments whose processor command type is ActivateNaturalShow, each
 * as one AssignmentCommandActivateNaturalShowData record. Other providers share the
 * PresetAssignment source type, so this filter decides which of them takes a given assignment.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AssignmentCommandActivateNaturalShowDataProvider : DataProviderBase
    {
        public AssignmentCommandActivateNaturalShowDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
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
        /// The base check runs first. Because the &amp;&amp; short-circuits, the PresetAssignment
        /// cast runs only for objects the base accepts, and it throws InvalidCastException on any
        /// other type.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && 
                (((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.ActivateNaturalShow);
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new AssignmentCommandActivateNaturalShowData(domainObject)
            };

            return listDataObjects;
        }
    }
}
