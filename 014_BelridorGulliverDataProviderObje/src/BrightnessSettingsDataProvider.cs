/*
 * Reads SpaceBrightnessSettings domain objects, the source type differing in name from the
 * provider, and turns each into one BrightnessSettingsData record. No write filter of its own is
 * applied.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class BrightnessSettingsDataProvider : DataProviderBase
    {
        public BrightnessSettingsDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.SpaceBrightnessSettings;
            }
        }

        /// <summary>
        /// Builds a new one-element list per call and passes the domain object on uncast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new BrightnessSettingsData(domainObject)
            };

            return listDataObjects;
        }
    }
}
