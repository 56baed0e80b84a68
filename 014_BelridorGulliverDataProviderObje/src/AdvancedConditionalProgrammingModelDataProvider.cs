/*
 * Turns each AdvancedConditionalProgrammingModel domain object into one
 * AdvancedConditionalProgrammingModelData record. No write filter is overridden here, so whether
 * an object is written is decided by the base class alone.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AdvancedConditionalProgrammingModelDataProvider : DataProviderBase
    {
        public AdvancedConditionalProgrammingModelDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.AdvancedConditionalProgrammingModel;
            }
        }

        /// <summary>
        /// Builds a new one-element list on every call. The domain object is passed on uncast, as
        /// an IDomainObject.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new AdvancedConditionalProgrammingModelData(domainObject)
            };

            return listDataObjects;
        }
    }
}
