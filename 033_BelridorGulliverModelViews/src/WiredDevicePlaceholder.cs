/*
 * Stands for a wired sensor slot on a device. It is built from a sensor connection model view plus
 * either a device-to-sensor association or a sensor-to-connection association. Every constructor
 * ends in the three-argument one, which runs InitializeMyself before storing the references; the
 * overloads that take a string then set GroupNumber. Most read properties prefer the device-sensor
 * association and fall back to the connection, and several of them assume that one of the two is
 * present with a sensor attached.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class WiredDevicePlaceholder : ModelViewBase
    {
        SensorConnectionModelViewBase sensorConnectionModelViewBase;
        SensorSensorConnectionAssociationModelView sensorSensorConnectionAssociation;
        DeviceSensorAssociationModelView deviceSensorAssociationModelView;
        string groupNumber;

        /// <summary>
        /// The two-argument overloads pass null for whichever association they lack, so callers
        /// must expect either association to be null.
        /// </summary>
        public WiredDevicePlaceholder(SensorConnectionModelViewBase sensorConnModelViewBase, DeviceSensorAssociationModelView deviceSensorAssModelView, SensorSensorConnectionAssociationModelView sensorConnectionAssociation)
        {
            InitializeMyself();
            this.sensorConnectionModelViewBase = sensorConnModelViewBase;
            this.deviceSensorAssociationModelView = deviceSensorAssModelView;
            this.sensorSensorConnectionAssociation = sensorConnectionAssociation;
        }

        public WiredDevicePlaceholder(SensorConnectionModelViewBase sensorConnModelViewBase, DeviceSensorAssociationModelView deviceSensorAssModelView)
            : this(sensorConnModelViewBase, deviceSensorAssModelView, (SensorSensorConnectionAssociationModelView)null)
        {
        }

        // named by EnclosureModelView: a placeholder for a sensor connection with neither association
        public WiredDevicePlaceholder(SensorConnectionModelViewBase sensorConnModelViewBase)
            : this(sensorConnModelViewBase, null)
        {
        }

        public WiredDevicePlaceholder(SensorConnectionModelViewBase sensorConnModelViewBase, DeviceSensorAssociationModelView deviceSensorAssModelView, string groupNumber)
            : this(sensorConnModelViewBase, deviceSensorAssModelView)
        {
            this.GroupNumber = groupNumber;
        }

        public WiredDevicePlaceholder(SensorConnectionModelViewBase sensorConnModelViewBase, SensorSensorConnectionAssociationModelView sensorConnectionAssociation, string groupNumber)
            : this(sensorConnModelViewBase, null, sensorConnectionAssociation)
        {
            this.GroupNumber = groupNumber;
        }

        public SensorSensorConnectionAssociationModelView SensorSensorConnectionAssociation
        {
            get
            {
                return sensorSensorConnectionAssociation;
            }
            set
            {
                sensorSensorConnectionAssociation = value;
            }
        }

        public SensorConnectionModelViewBase SensorConnectionModelViewBase
        {
            get
            {
                return sensorConnectionModelViewBase;
            }
        }

        /// <summary>
        /// Uses the association's sensor types when an association exists. Otherwise it starts from
        /// the connection's flag set. If the connection's parent is an EnclosureDeviceModelView
        /// that cannot take that set, it clears every type listed as incompatible for the parent's
        /// link type. Example: a set of A and B, with B listed as incompatible, yields A alone.
        /// </summary>
        public SensorTypes SensorTypes
        {
            get
            {
                if (deviceSensorAssociationModelView != null)
                {
                    return deviceSensorAssociationModelView.DeviceSensorAssociationInfo.SensorTypes;
                }

                SensorTypes sensorTypes = (SensorTypes)SensorConnectionModelViewBase.SensorConnectionDetailInfo.SensorTypes;
                if (SensorConnectionModelViewBase.ParentModelView is EnclosureDeviceModelView controlled && !controlled.EnclosureDevice.CanAssignSensor(sensorTypes))
                {
                    foreach (var sensorType in SensorIncompatibleConnectionsCalculator.Instance.GetSensorTypesWhichAreIncompatibleFor(controlled.LinkToCommunicationsMasterDevice.LinkInfo.LinkType))
                    {
                        sensorTypes &= ~sensorType;
                    }
                }
                return sensorTypes;
            }
        }

        public DeviceSensorAssociationModelView DeviceSensorAssociationModelView
        {
            get
            {
                return deviceSensorAssociationModelView;
            }
        }

        /// <summary>
        /// Prefers the connection here, which is the reverse of the order used by SensorTypes,
        /// ParentModelView and Name.
        /// </summary>
        public DomainObjectModelViewBase SensorObjectModelViewBase
        {
            get
            {
                return sensorConnectionModelViewBase != null ? sensorConnectionModelViewBase : deviceSensorAssociationModelView;
            }
        }

        /// <summary>
        /// Null when no connection was given; otherwise the connection's sensor-to-connection
        /// association collection.
        /// </summary>
        public SensorSensorConnectionAssociationModelViewCollection SensorModelViewCollection
        {
            get
            {
                return sensorConnectionModelViewBase != null ? sensorConnectionModelViewBase.SensorSensorConnectionAssociationModelViewCollection : null;
            }
        }

        /// <summary>
        /// Falls back to the connection, so it throws when neither reference was given.
        /// </summary>
        public DomainObjectModelViewBase ParentModelView
        {
            get
            {
                if (deviceSensorAssociationModelView != null)
                {
                    return deviceSensorAssociationModelView.ParentModelView;
                }

                return sensorConnectionModelViewBase.ParentModelView;
            }
        }
        /// <summary>
        /// Without an associated sensor, this reads the first entry of the connection's
        /// SensorModelViewCollection, so it needs HasSensorConnection to be true.
        /// </summary>
        public DomainObjectModelViewBase ParentAreaModelView
        {            
            get
            {
                if (deviceSensorAssociationModelView != null && deviceSensorAssociationModelView.AssociatedSensor != null)
                {                  
                    return this.DeviceSensorAssociationModelView.AssociatedSensor.ParentModelView;
                }

                return this.SensorConnectionModelViewBase.SensorModelViewCollection[0].ParentModelView;
            }
        }

        /// <summary>
        /// Uses the same source order as ParentAreaModelView: the associated sensor's name first,
        /// otherwise the name of the first connected sensor.
        /// </summary>
        public string Name
        {
            get
            {
                if (deviceSensorAssociationModelView != null && deviceSensorAssociationModelView.AssociatedSensor != null)
                {
                    return deviceSensorAssociationModelView.AssociatedSensor.Name;
                }

                return sensorConnectionModelViewBase.SensorModelViewCollection[0].Name;
            }
        }

        /// <summary>
        /// True only for a ContactClosureInputSensorConnectionModelView whose own IsSecurityCCI is
        /// set. A null connection, or any other connection class, gives false.
        /// </summary>
        public bool IsSecurityCCI
        {
            get
            {
                return (sensorConnectionModelViewBase != null && sensorConnectionModelViewBase is ContactClosureInputSensorConnectionModelView && ((ContactClosureInputSensorConnectionModelView)sensorConnectionModelViewBase).IsSecurityCCI);
            }
        }

        public bool HasAssociatedSensor
        {
            get { return (deviceSensorAssociationModelView != null && deviceSensorAssociationModelView.AssociatedSensor != null); }
        }

        /// <summary>
        /// A connection whose sensor collection is empty counts as no connection.
        /// </summary>
        public bool HasSensorConnection
        {
            get { return (sensorConnectionModelViewBase != null && sensorConnectionModelViewBase.SensorModelViewCollection.Count > 0); }
        }

        /// <summary>
        /// Set by the constructors that take a string, or directly by callers; otherwise it stays
        /// null.
        /// </summary>
        public string GroupNumber
        {
            get
            {
                return groupNumber;
            }
            set
            {
                groupNumber = value;
            }
        }
    }
}
