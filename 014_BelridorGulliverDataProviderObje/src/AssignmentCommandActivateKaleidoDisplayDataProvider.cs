/*
 * Writes only those preset assignments whose processor command type is
 * LightingDeviceSetArtScapeDisplayPreset, each as one AssignmentCommandActivateKaleidoDisplayData
 * record. Several providers report PresetAssignment as their source type, and this command-type
 * filter is what separates this one from the rest.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AssignmentCommandActivateKaleidoDisplayDataProvider : DataProviderBase
    {
        public AssignmentCommandActivateKaleidoDisplayDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                // Shared with the other assignment providers; the filter below narrows it.
                return ObjectType.PresetAssignment;
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the cast runs only after the base check has passed. If
        /// an object that is not a PresetAssignment got that far, the cast would throw
        /// InvalidCastException.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && 
                (((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.LightingDeviceSetArtScapeDisplayPreset);
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new AssignmentCommandActivateKaleidoDisplayData(domainObject)
            };

            return listDataObjects;
        }
    }
}
