/*
 * Exposes a facade's description, its orientation angle in degrees, and its direct-sun start and
 * end adjustments as ints for export. The constructor uses a direct cast, so a wrong source type
 * fails immediately with InvalidCastException. Dispose clears the reference, after which every
 * getter throws NullReferenceException.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Object providing data for Facade.
    /// </summary>
    public class FacadeData : DataObjectBase
    {
        private Facade facade;

        /// <summary>
        /// Constructor for the FacadeData class.
        /// </summary>
        /// <param name="facadeObject">Object that is the data source.</param>
        public FacadeData(IDomainObject facadeObject):base(facadeObject)
        {
            // A non-Facade source throws InvalidCastException here rather than in a later getter.
            this.facade = (Facade)facadeObject;
        }
        
        /// <summary>
        /// Gets Description.
        /// </summary>
        public string Description
        {
            get
            {
                // The description is returned as stored, without GetDefaultValue, so a null
                // description stays null.
                return facade.Description;
            }
        }
        
        /// <summary>
        /// Gets Angle in Degrees.
        /// </summary>
        public int AngleInDegrees
        {
            get
            {
                return facade.AngleInDegrees;
            }
        }

        /// <summary>
        /// Gets DirectSunStartAdjustment.
        /// </summary>
        public int DirectSunStartAdjustment
        {
            get
            {
				// If the adjustment is stored as a floating-point value, Convert.ToInt32 rounds it
				// to the nearest integer with halves going to even (2.5 becomes 2). It throws
				// OverflowException outside the Int32 range. The end adjustment below is converted
				// the same way.
				return Convert.ToInt32(facade.DirectSunStartAdjustment);
            }
        }

        /// <summary>
        /// Gets DirectSunEndAdjustment.
        /// </summary>
        public int DirectSunEndAdjustment
        {
            get
            {
                return Convert.ToInt32(facade.DirectSunEndAdjustment);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True to release both unmanaged and managed resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The guard keeps repeated Dispose calls from repeating the cleanup or the base call.
            if(!isDisposed)
            {
                if(disposing)
                {
                    this.facade=null;
                }
               base.Dispose(disposing);
            }
        }
    }
}
