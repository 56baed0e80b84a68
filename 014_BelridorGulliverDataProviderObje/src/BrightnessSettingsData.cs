/*
 * Supplies the bright/sunny switching thresholds, the timeouts and the visor level of a brightness
 * settings object to the data provider. Each property calls a method on the wrapped
 * HyperionBrightnessSettings on every read. Any conversion for the processor happens inside those
 * methods; nothing is cached or adjusted here.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper around HyperionBrightnessSettings that only exposes the specific properties needed for data provider.
    /// HW137679
    /// </summary>
    public class BrightnessSettingsData : DataObjectBase
    {
        #region Private Data Members

        private HyperionBrightnessSettings hyperionBrightnessSettingsData;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct a BrightnessSettingsData around passed hyperionBrightnessSettingsObject
        /// </summary>
        /// <param name="hyperionBrightnessSettingsObject">the HyperionBrightnessSettings object to wrap</param>
        public BrightnessSettingsData(IDomainObject hyperionBrightnessSettingsObject)
            : base(hyperionBrightnessSettingsObject)
        {
            // The as cast leaves the field null if the object is not a HyperionBrightnessSettings.
            hyperionBrightnessSettingsData = hyperionBrightnessSettingsObject as HyperionBrightnessSettings;
        }


        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the sunny to bright threshold.
        /// </summary>
        /// <value>
        /// The sunny to bright threshold.
        /// </value>
        public long SunnyToBrightThreshold
        {
            // The sunny-to-bright threshold comes from the light-level method, and the
            // bright-to-sunny threshold below comes from the sunny-level method. Keep that pairing
            // intact if either property is changed.
            get { return hyperionBrightnessSettingsData.GetLightLevelThreshholdForProcessor(); }
        }

        /// <summary>
        /// Gets the bright to sunny threshold.
        /// </summary>
        /// <value>
        /// The bright to sunny threshold.
        /// </value>
        public long BrightToSunnyThreshold
        {
            get { return hyperionBrightnessSettingsData.GetSunnyLevelThreshholdForProcessor(); }
        }

        /// <summary>
        /// Gets the bright to sunny timeout.
        /// </summary>
        /// <value>
        /// The bright to sunny timeout.
        /// </value>
        public long BrightToSunnyTimeout
        {
            // BrightToSunnyTimeout reads GetTimeUntilOverride, while SunnyToBrightTimeout reads
            // GetSunnyTimeout, so the two timeouts come from differently named methods.
            get { return hyperionBrightnessSettingsData.GetTimeUntilOverride(); }
        }

        /// <summary>
        /// Gets the sunny to bright timeout.
        /// </summary>
        /// <value>
        /// The sunny to bright timeout.
        /// </value>
        public long SunnyToBrightTimeout
        {
            get { return hyperionBrightnessSettingsData.GetSunnyTimeout(); }
        }

        /// <summary>
        /// Gets the bright visor level.
        /// </summary>
        /// <value>
        /// The bright visor level.
        /// </value>
        public long BrightVisorLevel
        {
            // The visor level is whatever GetVisorPositionForProcessor returns, widened to long.
            get { return hyperionBrightnessSettingsData.GetVisorPositionForProcessor(); }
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
                    // Drops the settings reference; the properties cannot be read after this.
                    hyperionBrightnessSettingsData = null;
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
