/*
 * Exposes one lookup-table conversion entry: its direction as a long, its RefValue and its
 * third-party device string.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class StringConversionLookupTableThirdPartyStringData : DataObjectBase
    {
        #region Constructor
        private LookUpConversionEntry lookupConversionEntry;

        public StringConversionLookupTableThirdPartyStringData(IDomainObject domainObject, LookUpConversionEntry lookupConversionEntry) : base(domainObject)
        {
            // The entry comes from a separate argument, not from domainObject, which goes only to
            // the base. Every property reads this entry, so a null entry makes them throw
            // NullReferenceException.
            this.lookupConversionEntry = lookupConversionEntry;
        }
        #endregion

        #region Properties

        public long Direction => (long)lookupConversionEntry.Direction;

        public long RefValue => lookupConversionEntry.RefValue;

        public string ThirdPartyString => GetDefaultValue(lookupConversionEntry.ThirdPartyDeviceString);
        #endregion
    }
}
