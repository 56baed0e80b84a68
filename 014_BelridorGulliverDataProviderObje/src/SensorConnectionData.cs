/*
 * Common base for sensor connection wrappers, providing the connection's component numbers, its
 * communications master ID and its own number. It also provides the processor-side connection
 * number and model info ID, both taken from the connection's SensorConnectionDetailInfo. The RF
 * daylighting, shadow and temperature connection classes add nothing to it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Abstract with a protected constructor, so it is used only through subclasses.
    /// </summary>
    public abstract class SensorConnectionData : DataObjectBase
    {
        #region | Private Members  |

        private SensorConnection sensorConnection;

        #endregion

        /// <summary>
        ///  Sensor connection dataprovider constructor
        /// </summary>
        /// <param name="domainObject"></param>
        protected SensorConnectionData(IDomainObject domainObject) : base(domainObject)
        {
            // Null when the object is not a SensorConnection, and every getter then throws.
            this.sensorConnection = domainObject as SensorConnection;
        }

        /// <summary>
        /// Get sensor connection device component number
        /// </summary>
        public long DeviceComponentNumber
        {
            get
            {
                return this.sensorConnection.CalculateComponentNumber();
            }
        }

        /// <summary>
        /// Get  component number in communication master
        /// </summary>
        public long CommMasterComponentNumber
        {
            get
            {
                return this.sensorConnection.CalculateComponentNumberInCommunicationsMaster();
            }
        }

        /// <summary>
        /// Get  communication master device id.
        /// </summary>
        public long? CommMasterDeviceId
        {
            get
            {
                return GetDefaultID(sensorConnection.CommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// Get sensor connection number
        /// </summary>

        public long SensorConnectionNumber
        {
            get
            {
                return this.sensorConnection.SensorConnectionNumber;
            }
        }

        /// <summary>
        /// Get processor sensor connection number
        /// </summary>
        public long ProcessorSensorConnectionNumber
        {
            get
            {
                // The processor-side number comes from the detail info and may differ from
                // SensorConnectionNumber above.
                return sensorConnection.SensorConnectionDetailInfo.ProcessorSensorConnectionNumber;
            }
        }

        /// <summary>
        /// Get model info id
        /// </summary>
        public long ModelInfoId
        {
            get
            {
                // Also depends on SensorConnectionDetailInfo, so a connection without detail info
                // makes this getter and the one above throw.
                return GetDefaultID(this.sensorConnection.SensorConnectionDetailInfo.ModelInfo);
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls are ignored. Subclasses shown
            // here do not override this, so this is where the connection reference is dropped.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    sensorConnection = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |
    }
}
