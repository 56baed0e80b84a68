/*
 * Reads the same string conversion lookup table objects as the table-level provider, but splits
 * each table into one StringConversionLookupTableThirdPartyStringData record per conversion entry,
 * each record pairing the owning table with one entry.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class StringConversionLookupTableThirdPartyStringDataProvider : DataProviderBase
    {
        public StringConversionLookupTableThirdPartyStringDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.StringConversionLookupTable; }
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Filled with one record per entry, so the result's size follows the entry count: a
            // table with three entries gives three records, and one with no entries gives an empty
            // list.
            var dataObject = new List<IDataObject>();
            // The object is treated as a LookupTableConversion here to reach its
            // LookUpConversionValueList.
            var mLookupTable = (domainObject as LookupTableConversion);
            foreach (LookUpConversionEntry item in mLookupTable.LookUpConversionValueList)
            {
                // The table object is passed with every entry, so each record keeps a link back to
                // its owning table.
                dataObject.Add(new StringConversionLookupTableThirdPartyStringData(domainObject, item));              
            }
            return dataObject;
        }
    }
}
