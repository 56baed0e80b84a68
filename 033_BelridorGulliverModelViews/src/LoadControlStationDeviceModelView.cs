/*
 * Exposes a load-control station device's zones and switch legs as bindable collections, and
 * reports where the station is assigned. It reports the controller that one of its switch legs is
 * assigned to, or falls back to the base device's assignment.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class LoadControlStationDeviceModelView : ControlStationDeviceModelView
{
    private ZoneModelViewCollection deviceZoneModelViewCollection;
    private SwitchLegModelViewCollection deviceSwitchLegModelViewCollection;

    /// <summary>
    /// The cast throws InvalidCastException if the wrapped domain object is not a
    /// LoadControlStationDevice.
    /// </summary>
    internal LoadControlStationDevice LoadControlStationDevice => (LoadControlStationDevice)DomainObject;


    public ZoneModelViewCollection DeviceZoneModelViewCollection
    {
        get
        {
            // Built on first read from the device's observable zones with this view as parent,
            // then reused, so every caller shares one collection.
            if (this.deviceZoneModelViewCollection == null)
            {
                this.deviceZoneModelViewCollection = new ZoneModelViewCollection(this.LoadControlStationDevice.ObservableDeviceZones, this);
            }
            return this.deviceZoneModelViewCollection;
        }
    }

    public SwitchLegModelViewCollection DeviceSwitchLegModelViewCollection
    {
        get
        {
            if (this.deviceSwitchLegModelViewCollection == null)
            {
                this.deviceSwitchLegModelViewCollection = new SwitchLegModelViewCollection(this.LoadControlStationDevice.ObservableDeviceSwitchLegs, this);
            }
            return this.deviceSwitchLegModelViewCollection;
        }
    }

    /// <summary>
    /// If any zone has an assigned switch leg, the assigned legs of all zones are flattened in zone
    /// order. The first leg with a non-null controller is taken, its controller's grandparent view
    /// is found, and that view's full path without the root area is returned; otherwise the base
    /// value is used.
    /// </summary>
    public override string AssignedTo => this.DeviceZoneModelViewCollection.Any(zone => zone.IsAnySwitchLegAssignedForZone) ? this.DeviceZoneModelViewCollection.SelectMany(zone => zone.GetAssignedSwitchLegModelViews()).First(swl => swl.SwitchLegControllerAssignedTo != null).SwitchLegControllerAssignedTo.ParentModelView.ParentModelView.GetFullPathWithoutRootArea() : base.AssignedTo;
}
