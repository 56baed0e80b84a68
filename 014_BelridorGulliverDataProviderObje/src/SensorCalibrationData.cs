/*
 * Exposes a sensor calibration as three stored numbers: bandwidth, gain and offset. Each is copied
 * unchanged from the wrapped Calibration when read and widened to long. Once Dispose has cleared
 * the reference, reading any of them throws.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the Calibration object and contain all the mapped properties 
    /// </summary>
    public class SensorCalibrationData:DataObjectBase
    {
        /// <summary>
        /// Typed view of the object passed to the base, left null if that object is not a
        /// Calibration.
        /// </summary>
        private Calibration calibration;
        /// <summary>
        /// Calibration constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SensorCalibrationData(IDomainObject domainObject)
            : base(domainObject)
        {
            this.calibration = domainObject as Calibration;
        }

        /// <summary>
        /// Get BandWidth value
        /// </summary>
        public long BandWidth
        {
            get
            {
                // No scaling or conversion is applied; the values are stored in whatever units
                // Calibration holds.
                return calibration.BandWidth;
            }
        }

        /// <summary>
        /// Get Gain value
        /// </summary>
        public long Gain
        {
            get
            {
                return calibration.Gain;
            }
        }

        /// <summary>
        /// Get OffSet value
        /// </summary>
        public long OffSet
        {
            get
            {
                return calibration.OffSet;
            }
        }

        #region | dispose  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls do nothing. The calibration
            // reference is cleared only when called from Dispose(), and the base is disposed once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    calibration = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }
        #endregion | dispose  |

    }
}
