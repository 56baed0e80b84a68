/*
 * Writes preset assignments whose processor command type is SetNaturalLightOptimizerEnabledState,
 * each as one AssignmentCommandSetNaturalLightOptimizerEnabledStateData record, but only while the
 * ChromaZone feature flag is on. With the flag off, this provider writes nothing.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AssignmentCommandSetNaturalLightOptimizerEnabledStateDataProvider : DataProviderBase
    {
        public AssignmentCommandSetNaturalLightOptimizerEnabledStateDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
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
        /// The flag is tested first. With ChromaZone disabled, neither the base check nor the
        /// PresetAssignment cast is evaluated, and every object is rejected. With the flag on, an
        /// object must also pass the base check and then the command-type comparison.
        /// </summary>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            return FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.ChromaZone) && base.IsObjectToBeWritten(domainObject) && 
                (((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.SetNaturalLightOptimizerEnabledState);
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new AssignmentCommandSetNaturalLightOptimizerEnabledStateData(domainObject)
            };

            return listDataObjects;
        }
    }
}
