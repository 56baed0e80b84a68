/*
 * Turns each CompositeEmitterController domain object into one CompositeEmitterControllerData
 * record. No write filter is overridden, so the base class alone decides which objects are
 * written, with no feature-flag check.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class CompositeEmitterControllerDataProvider : DataProviderBase
    {
        public CompositeEmitterControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.CompositeEmitterController;
            }
        }

        /// <summary>
        /// Builds a new one-element list per call and passes the domain object on uncast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new CompositeEmitterControllerData(domainObject)
            };

            return listDataObjects;
        }
    }
}
