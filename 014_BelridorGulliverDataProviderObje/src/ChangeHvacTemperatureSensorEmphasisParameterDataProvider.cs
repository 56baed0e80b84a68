/*
 * Writes only those preset assignments whose processor command type is
 * Hvac_ChangeTemperatureSensorEmphasis, each as one
 * ChangeHvacTemperatureSensorEmphasisParameterData record. Several providers read PresetAssignment
 * objects, so this filter picks out the assignments that belong to this record type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ChangeHvacTemperatureSensorEmphasisParameterDataProvider : DataProviderBase
    {
        public ChangeHvacTemperatureSensorEmphasisParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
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
        /// The &amp;&amp; short-circuits, so the cast to PresetAssignment runs only when the base
        /// check passes. A non-PresetAssignment object reaching the cast would throw
        /// InvalidCastException.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && 
                (((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.Hvac_ChangeTemperatureSensorEmphasis);
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        { 
           IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new ChangeHvacTemperatureSensorEmphasisParameterData(domainObject)
            };
            
            return listDataObjects;            
        }
    }
}
