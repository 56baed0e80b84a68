/*
 * Exposes a power supply output's number as a 64-bit value. The output is cast once in the
 * constructor and released on dispose.
 */
using System;

using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PowerSupplyOutputData : DataObjectBase
    {
        private PowerSupplyOutput powerSupplyOutput;

        public PowerSupplyOutputData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            powerSupplyOutput = domainObject as PowerSupplyOutput;
        }

        public Int64 OutputNumber
        {
            get
            {
                return powerSupplyOutput.OutputNumber;
            }
        }
        
       	/// <summary>
       	/// The isDisposed guard lets the reference clearing and the base disposal run only while
       	/// that flag is still false.
       	/// </summary>
       	protected override void Dispose(bool disposing)
		{
            if (!isDisposed)
            {
                if (disposing)
                {
                    powerSupplyOutput = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
