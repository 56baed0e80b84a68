/*
 * Maps slider zone controller user interface objects to SliderZoneControllerUiData records, one
 * per object; SourceDomainObjectType names ObjectType.SliderZoneControllerUserInterface as the
 * kind it reads.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SliderZoneControllerUiDataProvider : DataProviderBase
    {
        public SliderZoneControllerUiDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.SliderZoneControllerUserInterface; }
        }

        /// <summary>
        /// Always returns a single record for the given object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SliderZoneControllerUiData(domainObject) };
        }
    }

}
