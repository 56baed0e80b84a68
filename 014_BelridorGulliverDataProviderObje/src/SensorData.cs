/*
 * Turns a sensor into stored numbers, either read from it or computed by it. Related objects are
 * reduced to IDs through the base's GetDefaultID. These are the control group, model info, sensor
 * connection, containing area, power supply output, template and color info. Flags become 1 or 0,
 * enums their integers, and the BACnet ID is stored as 0 when the sensor has none. Every getter
 * reads the wrapped sensor when called.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the sensor  and contain all the mapped properties 
    /// </summary>
    public class SensorData : DataObjectBase
    {
        #region | Private Members  |

        private Sensor sensor;

        #endregion | Private Members  |
        
        /// <summary>
        /// Sensor constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SensorData(IDomainObject domainObject) : base(domainObject)
        {
            // Null for anything that is not a Sensor, so every getter throws on first read.
            this.sensor = domainObject as Sensor;
        }

        /// <summary>
        /// Custom Sort Order for sorting sensors
        /// </summary>
        public long CustomSortOrder
        {
            get
            {
                return this.sensor.CustomSortOrder;
            }
        }

        /// <summary>
        /// Get IRControlGroupID sensor assigned to.
        /// </summary>
        public long? IRControlGroupID
        {
            get
            {
                // The control group the sensor is assigned to is stored as an ID, like the model
                // info, connection and other related objects below.
                return GetDefaultID(this.sensor.IRControlGroupAssignedTo);
            }
        }

        /// <summary>
        /// Get models info id of the sensor
        /// </summary>
        public long? ModelInfoId
        {
            get
            {
                return GetDefaultID(this.sensor.ModelInfo);
            }
        }

        /// <summary>
        /// Get sensor connection where sensor is assigned..
        /// </summary>
        public long? RefSensorConnection
        {
            get
            {
                // Links the sensor to its sensor connection; the connection's own fields come from
                // SensorConnectionData.
                return GetDefaultID(this.sensor.SensorConnectionAssignedTo);
            }
        }

        /// <summary>
        /// Get sensor number
        /// </summary>
        public long SensorNumber
        {
            get
            {
                return this.sensor.SensorNumber;
            }
        }

        /// <summary>
        /// Get sensor serial number.
        /// </summary>
        public long SerialNumber
        {
            get
            {
                // Comes from the GetSerialNumber method, not a stored property.
                return this.sensor.GetSerialNumber();
            }
        }

        /// <summary>
        /// Get sensor serial number state.
        /// </summary>
        public long SerialNumberState
        {
            get
            {
                return (int)sensor.SerialNumberState;
            }
        }

        /// <summary>
        /// Get area object id for the sensor
        /// </summary>
        public long RefAreaObjectId
        {
            get
            {
                // Walks up the sensor's ancestors to the nearest object of type Area and stores
                // that area's ID, so moving the sensor to another area changes this value.
                return GetDefaultID(this.sensor.GetAncestorObject(ObjectType.Area));
            }
        }

        /// <summary>
        /// Mask to check if Use Recessed Mounting Bracket is enabled for this sensor or not.
        /// </summary>
        public long UseRecessedMountingBracket
        {
            get
            {
                // This flag and UseLensMaskingKit below are stored as 1 or 0 through
                // Convert.ToUInt32.
                return Convert.ToUInt32(sensor.UseRecessedMountingBracket);
            }
        }

        /// <summary>
        /// Mask to check if Use Lens Masking Kit is enabled for this sensor or not.
        /// </summary>
        public long UseLensMaskingKit
        {
            get
            {
                return Convert.ToUInt32(sensor.UseLensMaskingKit);
            }
        }
        /// <summary>
        /// Power Supply Output Assignment
        /// </summary>
        public long? PowerSupplyOutputAssignedToId
        {
            get
            {
                return GetDefaultID(sensor.PowerSupplyOutputAssignedTo);
            }
        }

        /// <summary>
        /// Gets the BACNet Id.
        /// </summary>
        public long BACNetID
        {
            get
            {
                // HasBACNetId is checked first so a sensor without an ID stores 0 instead of
                // reading BACNetId.Value.
                if (!sensor.HasBACNetId)
                {
                    return 0;
                }

                // Reached only when HasBACNetId is true.
                return sensor.BACNetId.Value;
            }
        }

        /// <summary>
        /// Gets the Sensor Associated Template Id.
        /// </summary>
        public long? AssociatedTemplateId
        {
            get
            {
                return GetDefaultID(sensor.AssociatedTemplate);
            }
        }

        /// <summary>
        /// Gets the Sensor ColorInfo.
        /// </summary>
        public long? ColorInfo
        {
            get
            {
                return GetDefaultID(sensor.ColorInfo);
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls do nothing. The sensor
            // reference is cleared only on an explicit Dispose, and the base is disposed once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    sensor = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |

    }
}
