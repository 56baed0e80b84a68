/*
 * Turns each string conversion lookup table into one StringConversionLookupTableData record for
 * the table as a whole; the table's individual entries are not expanded by this provider.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class StringConversionLookupTableDataProvider : DataProviderBase
    {
        public StringConversionLookupTableDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.StringConversionLookupTable; }
        }

        /// <summary>
        /// Always a single record for the whole table.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new StringConversionLookupTableData(domainObject) };
        }
    }
}
