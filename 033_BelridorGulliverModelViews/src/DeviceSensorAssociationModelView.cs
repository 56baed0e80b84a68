/*
 * Shows the link between a device and a sensor for the parent device's view; the parent can be a
 * control station, enclosure, third-party, receptacle or processor view. The linked sensor view
 * comes from the SensorModelView cache. When the sensor changes, an enclosure parent is told to
 * raise its own change notice.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.ComponentModel;
using System.Text;
using System;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class DeviceSensorAssociationModelView : AssignableObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>, IParentModelViewType<ThirdPartyDeviceModelView, ThirdPartyDevice>, IParentModelViewType<ReceptacleControlStationDeviceModelView, ReceptacleControlStationDevice>, IParentModelViewType<ProcessorModelView, Processor>
{

    public DeviceSensorAssociationModelView() : base()
    {
        this.InitializeMyself();
    }

    internal DeviceSensorAssociation DeviceSensorAssociation
    {
        get
        {
            return (DeviceSensorAssociation)this.DomainObject; ;
        }
    }

    public int SensorSortOrder
    {
        get
        {
            return DeviceSensorAssociation.SensorSortOrder;
        }
    }

    public DeviceSensorAssociationInfo DeviceSensorAssociationInfo
    {
        get
        {
            return DeviceSensorAssociation.DeviceSensorAssociationInfo;
        }
    }

    public SensorModelView AssociatedSensor
    {

        get
        {
            // Returns null when there is no association or no linked sensor; otherwise the sensor
            // view comes from the cache.
            return DeviceSensorAssociation != null ? (DeviceSensorAssociation.AssociatedSensor != null ? SensorModelView.GetSensorModelViewFromCache(DeviceSensorAssociation.AssociatedSensor) : null) : null;
        }
    }

    public SwitchLegControllerModelView SwitchLegControllerModelView
    {
        get
        {
            // Assumes the parent is a DeviceModelViewBase and returns its first switch-leg
            // controller, or null if it has none.
            return ((DeviceModelViewBase)ParentModelView).SwitchLegControllerModelViewCollection.Count > 0 ? ((DeviceModelViewBase)ParentModelView).SwitchLegControllerModelViewCollection[0] : null;
        }
    }

    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.DomainObject_PropertyChanged(sender, e);
        // Enclosure parents refresh their bindings when the linked sensor changes; parents of
        // other types are not notified.
        if (e.PropertyName == "AssociatedSensor")
        {
            EnclosureDeviceModelView enclosureDeviceModelView = this.ParentModelView as EnclosureDeviceModelView;
            if (enclosureDeviceModelView != null)
            {
                enclosureDeviceModelView.RaisePropertyChangeFiredWhenAssociatedSensorChanged();
            }
        }
    }

    public override string ToString()
    {
        StringBuilder info = new StringBuilder();
        info.Append("Type: ").AppendLine(this.GetType().ToString());
        if (this.DomainObject != null)
        {
            // The Id line is written only when a domain object is attached.
            info.Append("Id: ").AppendLine(this.Id.ToString());
        }
        info.Append("Name: ").AppendLine(this.Name);
        info.Append("ObjectType: ").AppendLine(this.ObjectType.ToString());
        return info.ToString();
    }

    public HVACZoneModelView AssociatedHVACZone
    {
        get
        {
            ThirdPartyDeviceModelView thirdPartyDeviceModelView = this.ParentModelView as ThirdPartyDeviceModelView;

            if (thirdPartyDeviceModelView != null)
            {
                // Only a third-party device parent supplies a zone, so for any other parent the
                // result is null.
                return thirdPartyDeviceModelView.FirstAssignedZone;
            }

            return null;
        }
    }

    public string AssociatedSensorNameIncludingHVACZone
    {
        get
        {
            string sensorNameIncludingHVAC = string.Empty;

            // Empty unless both a zone and a sensor exist; otherwise the zone path without the
            // root area and the sensor's display name are joined with the path separator.
            if (this.AssociatedHVACZone != null && this.AssociatedSensor != null)
            {
                sensorNameIncludingHVAC = string.Format("{0}{1}{2}", this.AssociatedHVACZone.FullPathWithoutRootArea, PathProvider.Separator, this.AssociatedSensor.DisplayName);
            }

            return sensorNameIncludingHVAC;
        }
    }

    public AreaProxy ParentArea
    {
        get
        {
            // The area sits three parents up; a hard cast is used, so a different ancestor type
            // throws InvalidCastException.
            return (AreaProxy)this.ParentModelView.ParentModelView.ParentModelView;
        }
    }

    public override bool IsLevelCommandParameterReadOnly
    {
        get
        {
            return true;
        }
    }
}
