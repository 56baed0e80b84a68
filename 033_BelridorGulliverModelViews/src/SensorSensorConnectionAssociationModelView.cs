/*
 * Wraps the link between a sensor and a sensor connection. It picks the concrete connection view
 * from the connection's object type and relays link changes up to the affected device and area
 * views. The sensor is the domain object's parent, and the sort orders and same-device flag are
 * read straight from the association. When AssociatedSensorConnection changes, an enclosure device
 * owning the connection is told to refresh, and a device grandparent re-raises its assignment flag
 * and the link counts up its area chain. ParentArea relies on the connection view sitting three
 * levels below an AreaProxy.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// View representing <see cref="SensorSensorConnectionAssociation"/>
    /// </summary>
    public class SensorSensorConnectionAssociationModelView : DomainObjectModelViewBase,
        IParentModelViewType<SensorBaseModelView, SensorBase>,
        IParentModelViewType<SensorModelView, Sensor>,
        IParentModelViewType<OccupancySensorModelView, OccupancySensor>,
        IParentModelViewType<HumiditySensorModelView, HumiditySensor>
    {
        #region Fields

        /// <summary>
        /// model view of Associated device group
        /// </summary>
        private DeviceGroupModelViewBase associatedDeviceGroup;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The parameterless constructor leaves AssociatedDeviceGroup null.
        /// </summary>
        public SensorSensorConnectionAssociationModelView()
        {
            base.InitializeMyself();
        }

        public SensorSensorConnectionAssociationModelView(DeviceGroupModelViewBase deviceGroup)
        {
            base.InitializeMyself();
            // This is the only place the device group is assigned, so it stays fixed for the
            // lifetime of the view.
            associatedDeviceGroup = deviceGroup;
        }

        #endregion Constructors

        #region Properties
        public DeviceGroupModelViewBase AssociatedDeviceGroup
        {
            get
            {
                return associatedDeviceGroup;
            }
        }

        internal SensorSensorConnectionAssociation SensorSensorConnectionAssociation
        {
            get
            {
                return (SensorSensorConnectionAssociation)DomainObject;
            }
        }

        internal bool IsSensorOfSameDeviceAsSensorConnection
        {
            get
            {
                return this.SensorSensorConnectionAssociation.IsSensorOfSameDeviceAsSensorConnection;
            }
        }

        public int SensorSortOrder
        {
            get
            {
                return this.SensorSensorConnectionAssociation.SensorSortOrder;
            }
            set
            {
                this.SensorSensorConnectionAssociation.SensorSortOrder = value;
            }
        }

        internal Sensor Sensor
        {
            get
            {
                // The sensor comes from the domain object's parent, not from the association
                // itself. The cast throws if that parent is not a Sensor.
                return (Sensor)this.DomainObject.BelridorParent; 
            }
        }

        public int SortOrder
        {
            get
            {
                return this.SensorSensorConnectionAssociation.SortOrder; 
            }
        }

        public SensorConnectionModelViewBase AssociatedSensorConnection
        {
            get
            {
                // A view is looked up on every read rather than stored, and null is returned when
                // no connection is linked.
                if (SensorSensorConnectionAssociation.AssociatedSensorConnection != null)
                {
                    return InstantiateModelView(SensorSensorConnectionAssociation.AssociatedSensorConnection);
                }
                return null; 
            }
       }
        #endregion Properties
        
        #region Member methods
        private static SensorConnectionModelViewBase InstantiateModelView(SensorConnection domainObject)
        {
            SensorConnectionModelViewBase viewRoot = null;
            // Maps each connection object type to its view class. HyperionSensorConnection shares
            // the RF daylighting view. Any type not listed throws NotImplementedException, so a
            // new connection type must be added here before a sensor can be linked to it.
            switch (domainObject.ObjectType)
            {    
                case ObjectType.PicoSensorConnection:
                    viewRoot = ModelViewCache.GetModelView<PicoSensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.RFDaylightingSensorConnection:
                    viewRoot = ModelViewCache.GetModelView<RFDaylightingSensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.RFOccupancyVacancySensorConnection:
                    viewRoot = ModelViewCache.GetModelView<RFOccupancyVacancySensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.ContactClosureInputSensorConnection:
                    viewRoot = ModelViewCache.GetModelView<ContactClosureInputSensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.InfraredSensorConnection:
                    viewRoot = ModelViewCache.GetModelView<InfraredSensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.DaylightingSensorConnection:
                    viewRoot = ModelViewCache.GetModelView<DaylightingSensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.RFTemperatureSensorConnection:
                    viewRoot = ModelViewCache.GetModelView<RFTemperatureSensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.HumiditySensorConnection:
                    viewRoot = ModelViewCache.GetModelView<HumiditySensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.QSTemperatureSensorConnection:
                    viewRoot = ModelViewCache.GetModelView<QSTemperatureSensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.OccupancyVacancySensorConnection:
                    viewRoot = ModelViewCache.GetModelView<OccVacSensorConnectionModelView>(domainObject);
                    break;

                case ObjectType.HyperionSensorConnection:
                    viewRoot = ModelViewCache.GetModelView<RFDaylightingSensorConnectionModelView>(domainObject);
                    break;

                default:
                    throw new System.NotImplementedException();

            }
            
            return viewRoot;
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);
            // Only reassignment of the connection is relayed, and other property changes stop at
            // the base handler.
            if (e.PropertyName == "AssociatedSensorConnection")
            {
                if (this.AssociatedSensorConnection != null)
                {
                    // The enclosure refresh happens only when the new connection's parent view is
                    // an EnclosureDeviceModelView. The connection is read through the property,
                    // which builds the view again.
                    EnclosureDeviceModelView parentModelView = this.AssociatedSensorConnection.ParentModelView as EnclosureDeviceModelView;
                    if (parentModelView != null)
                    {
                        parentModelView.RaisePropertyChangeFiredWhenAssociatedSensorChanged();
                    }
                }

                // When the grandparent is a device, that device re-raises its assignment flag and
                // the areas are walked up to the root. Linking changes
                // DescendantLinkAssignedObjectCount on every ancestor area.
                if (this.ParentModelView != null && this.ParentModelView.ParentModelView is DeviceModelViewBase)
                {
                    DeviceModelViewBase parentModelView = this.ParentModelView.ParentModelView as DeviceModelViewBase;
                    parentModelView.OnPropertyChanged("IsOccVacDaylightPICORFSensorAndAssignedOnDevice");
                    parentModelView.AreaModelView.RaisePropertyChangedRecursivelyTillRootArea("DescendantLinkAssignedObjectCount");
                }
            }
        }

        public AreaProxy ParentArea
        {
            get
            {
                // Requires a linked connection whose third ancestor view is an AreaProxy. With no
                // connection this throws NullReferenceException, and with any other ancestor type
                // it throws InvalidCastException.
                return (AreaProxy)this.AssociatedSensorConnection.ParentModelView.ParentModelView.ParentModelView;
            }
        }
        #endregion Member methods
    }
}
