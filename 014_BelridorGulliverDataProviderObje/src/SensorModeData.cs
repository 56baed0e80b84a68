/*
 * Exposes a sensor mode as stored numbers: its mode number, the lower and upper bounds of its
 * level range, whether it is a system mode, and the ID of its associated variable state. Both
 * bounds pass through the mode's own GetLevelValueForProcessor, so they are stored in the same
 * processor units and stay comparable.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the sensor mode and contain all the mapped properties 
    /// </summary>
    public class SensorModeData : DataObjectBase
    {
        #region | Private Members  |
        SensorMode sensorMode;

        #endregion | Private Members  |
        /// <summary>
        /// SensorModeData constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SensorModeData(IDomainObject domainObject)
            : base(domainObject)
        {
            // Null for anything that is not a SensorMode, making every getter throw.
            this.sensorMode = domainObject as SensorMode;
        }

        /// <summary>
        /// Return mode number
        /// </summary>
        public long ModeNumber
        {
            get
            {
                // The mode number is computed by GetModeNumber when read, not taken from a stored
                // field.
                return sensorMode.GetModeNumber();
            }
        }

        /// <summary>
        /// Return Lower bound mode level
        /// </summary>
        public long LowerBoundModeLevel
        {
            get
            {
                // LowEnd is converted by GetLevelValueForProcessor rather than stored raw;
                // UpperBoundModeLevel below applies the same conversion to HighEnd.
                return sensorMode.GetLevelValueForProcessor(sensorMode.LowEnd);
            }
        }

        /// <summary>
        /// Return Upper bound mode level
        /// </summary>
        public long UpperBoundModeLevel
        {
            get
            {
                // Uses the same conversion as the lower bound, so both ends change together if
                // that method changes.
                return sensorMode.GetLevelValueForProcessor(sensorMode.HighEnd);
            }
        }

        /// <summary>
        /// Check if IsSystemMode
        /// </summary>
        public long IsSystemMode
        {
            get
            {
                return Convert.ToUInt32(sensorMode.IsSystemMode);
            }
        }

        /// <summary>
        /// Return associated variable
        /// </summary>
        public long AssociatedVaraibleStateID
        {
            get
            {
                return GetDefaultID(sensorMode.AssociatedVariableState);
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls are ignored. The mode reference
            // is dropped only on an explicit Dispose, and the base is disposed once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    sensorMode = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions 
    }
}
