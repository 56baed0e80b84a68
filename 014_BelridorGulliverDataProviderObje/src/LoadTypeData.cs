/*
 * Exposes a load type and its boost percentage as 64-bit integers for the control station, reading
 * from the wrapped LoadTypeValues.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// This class is for transferring the IDK and control station side LoadTypeValues between each other.
    /// This is specific to control station side.
    /// </summary>
    public class LoadTypeData : DataObjectBase
    {
        private LoadTypeValues load;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="domainObject"></param>
        public LoadTypeData(IDomainObject domainObject)
            : base(domainObject)
        {
            this.load = domainObject as LoadTypeValues;
        }

        /// <summary>
        /// This is the LoadType property has to be transferred.
        /// </summary>
        public Int64 LoadType
        {
            // The load type is sent as its underlying numeric code.
            get { return (Int64)load.LoadType; }
        }

        /// This is the Boost Percentage property has to be transferred.
        public Int64 BoostPercentage
        {
            // Convert.ToUInt32 throws an OverflowException for a negative percentage. If the value
            // has a fraction, it is rounded to the nearest whole number with halves going to the
            // even number, so 12.5 becomes 12 and 13.5 becomes 14.
            get { return (Int64)Convert.ToUInt32(load.BoostPercentage); }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    load = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
