/*
 * Exposes a lookup-table string conversion's case sensitivity, converted with Convert.ToUInt32,
 * and its number of pairs, read as stored.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class StringConversionLookupTableData : DataObjectBase
    {
        #region Constructor

        private LookupTableConversion lookupTableConversion;

        public StringConversionLookupTableData(IDomainObject domainObject) : base(domainObject)
        {
            // Null when the domain object is not a LookupTableConversion; both properties then
            // throw NullReferenceException.
            lookupTableConversion = domainObject as LookupTableConversion;
        }
        #endregion

        public long CaseSensitive => Convert.ToUInt32(lookupTableConversion.CaseSensitivity);

        public long NumberOfPairs => lookupTableConversion.NumberOfPairs;

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // After this, neither CaseSensitive nor NumberOfPairs can be read.
                    lookupTableConversion = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
