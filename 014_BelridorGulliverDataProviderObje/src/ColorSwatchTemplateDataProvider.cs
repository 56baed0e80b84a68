/*
 * Turns each ColorSwatchTemplate domain object into one ColorSwatchTemplateData record. No write
 * filter is overridden, so the base class alone decides which templates are written, whatever
 * feature flags are set.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ColorSwatchTemplateDataProvider : DataProviderBase
    {
        public ColorSwatchTemplateDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ColorSwatchTemplate;
            }
        }

        /// <summary>
        /// Builds a new one-element list per call and passes the domain object on uncast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new ColorSwatchTemplateData(domainObject)
            };

            return listDataObjects;
        }
    }
}
