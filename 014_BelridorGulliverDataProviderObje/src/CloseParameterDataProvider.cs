/*
 * Writes only those preset assignments whose processor command type is Shades_Close, each as one
 * CloseParameterData record. It shares the PresetAssignment source type with other assignment
 * providers, and the command-type test decides which of them takes an assignment.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class CloseParameterDataProvider : DataProviderBase
    {
        public CloseParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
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
        /// The base check runs first. Because the &amp;&amp; short-circuits, the cast and the
        /// command-type comparison happen only for objects the base accepts, and the cast throws
        /// InvalidCastException on a non-PresetAssignment.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && (((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.Shades_Close);
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new CloseParameterData(domainObject)
            };

            return listDataObjects;
        }
    }
}
