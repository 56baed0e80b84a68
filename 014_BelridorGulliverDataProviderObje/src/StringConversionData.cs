/*
 * Exposes whether an algorithm-based string conversion is case sensitive, as the number that
 * Convert.ToUInt32 produces from its CaseSensitivity.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class StringConversionData : DataObjectBase
    {
        #region Constructor

        private AlgorithmPropertyConversion algorithmPropertyConversion;

        public StringConversionData(IDomainObject domainObject) : base(domainObject)
        {
            // A domain object that is not an AlgorithmPropertyConversion leaves this null, so
            // CaseSensitive throws NullReferenceException.
            algorithmPropertyConversion = domainObject as AlgorithmPropertyConversion;
        }
        #endregion

        public long CaseSensitive => Convert.ToUInt32(algorithmPropertyConversion.CaseSensitivity);

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cleared only on explicit disposal, after which CaseSensitive can no longer
                    // be read.
                    algorithmPropertyConversion = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
