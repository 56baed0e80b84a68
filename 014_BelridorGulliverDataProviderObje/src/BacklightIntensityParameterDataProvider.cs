/*
 * Writes only those preset assignments whose processor command type is
 * GraphicsOutput_AdjustBacklightIntensity, each as one BacklightIntensityParameterData record.
 * Other providers also read PresetAssignment objects, so this command-type filter is what keeps
 * each assignment with the right record type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class BacklightIntensityParameterDataProvider : DataProviderBase
    {
        public BacklightIntensityParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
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
        /// Because the &amp;&amp; short-circuits, the PresetAssignment cast happens only after the
        /// base check returns true. It throws InvalidCastException if the object is of another
        /// type.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return base.IsObjectToBeWritten(domainObject) && 
                (((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.GraphicsOutput_AdjustBacklightIntensity);
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        { 
           IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new BacklightIntensityParameterData(domainObject)
            };
            
            return listDataObjects;            
        }
    }
}
