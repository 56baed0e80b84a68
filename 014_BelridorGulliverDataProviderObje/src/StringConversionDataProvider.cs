/*
 * Serves string conversion objects: SourceDomainObjectType names that kind, and GetDataObjects
 * wraps each object it receives in a single StringConversionData record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class StringConversionDataProvider : DataProviderBase
    {
        public StringConversionDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.StringConversion; }
        }

        /// <summary>
        /// One record per conversion object, with no filtering done here.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new StringConversionData(domainObject) };
        }
    }
}
