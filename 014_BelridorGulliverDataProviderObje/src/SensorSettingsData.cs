/*
 * Exposes sensor settings as three stored numbers: sensitivity, timeout in tens of seconds, and
 * sensor mode type. The two enums are stored as their integers and the timeout is copied
 * unchanged.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the sensor settings and contain all the mapped properties 
    /// </summary>
    public class SensorSettingsData : DataObjectBase
    {
        #region | Private Members  |
        /// <summary>
        /// Readonly and never cleared, because no Dispose override exists here; null when the
        /// object is not a SensorSettings, and then every getter throws.
        /// </summary>
        private readonly SensorSettings sensorSettings;

        #endregion | Private Members  |

        /// <summary>
        /// SensorSettingsData constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SensorSettingsData(IDomainObject domainObject) : base(domainObject)
        {
            this.sensorSettings = domainObject as SensorSettings;
        }

        /// <summary>
        /// Return sensitivity
        /// </summary>
        public long Sensitivity
        {
            get
            {
                // The enum's underlying integer is stored, so reordering Sensitivity or
                // SensorModeType changes what is saved.
                return (int)sensorSettings.Sensitivity;
            }
        }

        /// <summary>
        /// Return TimeoutInTensOfSeconds
        /// </summary>
        public long TimeoutInTensOfSeconds
        {
            get
            {
                // Copied in tens of seconds without conversion, so a stored 6 means 60 seconds.
                return sensorSettings.TimeoutInTensOfSeconds;
            }
        }

        /// <summary>
        /// Return sensor mode
        /// </summary>
        public long SensorMode
        {
            get
            {
                return (int)sensorSettings.SensorModeType;
            }
        }
    }
}
