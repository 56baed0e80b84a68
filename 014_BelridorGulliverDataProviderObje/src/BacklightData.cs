/*
 * Exposes a backlight component's active and idle intensities and its active timeout as long
 * values. They are read from the wrapped BacklightComponent on every access, without default
 * handling.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper around BacklightComponent that only exposes the specific properties needed for data provider.
    /// </summary>
    public class BacklightData : DataObjectBase
    {
        #region Private Data Members

        private BacklightComponent backlightComponent;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct a BacklightData around passed backlightComponent
        /// </summary>
        /// <param name="domainObject">backlightComponent object to wrap</param>
        public BacklightData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The as cast leaves the field null if the object is not a BacklightComponent.
            backlightComponent = domainObject as BacklightComponent;
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the active backlight intensity.
        /// </summary>
        /// <value>
        /// The active backlight intensity.
        /// </value>
        public long ActiveBacklightIntensity
        {
            // Passed through unchanged and widened to long.
            get { return backlightComponent.ActiveBacklightIntensity; }
        }

        /// <summary>
        /// Gets the idle backlight intensity.
        /// </summary>
        /// <value>
        /// The idle backlight intensity.
        /// </value>
        public long IdleBacklightIntensity
        {
            // The uint cast happens before widening to long, so the result always lies between 0
            // and 4294967295.
            get { return (uint)backlightComponent.IdleBacklightIntensity; }
        }

        /// <summary>
        /// Gets the active backlight timeout.
        /// </summary>
        /// <value>
        /// The active backlight timeout.
        /// </value>
        public long ActiveBacklightTimeout
        {
            // The component's quarter-second count is passed through with no conversion, so 20
            // stays 20 rather than becoming 5.
            get { return backlightComponent.ActiveBacklightTimeoutInQuarterSeconds; }
        }

        #endregion

        #region IDisposable Overrides
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> if we want to dispose managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Releases the component reference so the wrapper does not keep it alive.
                    backlightComponent = null;
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
