/*
 * Flattens a device-to-sensor association into stored numbers. These are the association's
 * component numbers and its communications master ID, plus the IDs of its association info and its
 * associated sensor. Every getter reads the wrapped association when called, and all of them throw
 * once Dispose has cleared it. Related objects are reduced to numbers by the base's GetDefaultID
 * rather than read directly.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the Sensor association and contain all the mapped properties 
    /// </summary>
    public class SensorAssociationData : DataObjectBase
    {
        #region | Private Members  |

        private DeviceSensorAssociation deviceSensorAssociation;

        #endregion | Private Members  |

        /// <summary>
        /// Sensor association constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SensorAssociationData(IDomainObject domainObject) : base(domainObject)
        {
            // Null for anything that is not a DeviceSensorAssociation, making every getter throw
            // on first read.
            this.deviceSensorAssociation = domainObject as DeviceSensorAssociation;
        }

        /// <summary>
        /// DeviceComponentNumber
        /// </summary>
        public long DeviceComponentNumber
        {
            get
            {
                // Both component numbers are computed by the association itself on each read, here
                // and in the next getter, not cached.
                return deviceSensorAssociation.CalculateComponentNumber();
            }
        }

        /// <summary>
        /// CommunicationsMasterComponentNumber
        /// </summary>
        public long CommunicationsMasterComponentNumber
        {
            get
            {
                return deviceSensorAssociation.CalculateComponentNumberInCommunicationsMaster();
            }
        }

        /// <summary>
        /// CommunicationsMasterDeviceID 
        /// </summary>
        public long CommunicationsMasterDeviceID
        {
            get
            {
                return GetDefaultID(deviceSensorAssociation.CommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// SensorAssociationInfoID.
        /// </summary>
        public long SensorAssociationInfoID
        {
            get
            {
                // Stores the ID of the DeviceSensorAssociationInfo object, not any value taken
                // from it.
                return GetDefaultID(deviceSensorAssociation.DeviceSensorAssociationInfo);
            }
        }

        /// <summary>
        /// AssociatedSensorObjectID.
        /// </summary>
        public long? AssociatedSensorObjectID
        {
            get
            {
                // The only nullable field in this class, typed long? unlike the other IDs here.
                return GetDefaultID(deviceSensorAssociation.AssociatedSensor);
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls are ignored. The association
            // reference is dropped only on an explicit Dispose, and the base is disposed a single
            // time.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    deviceSensorAssociation = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |
    }
}
