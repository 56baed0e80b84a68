/*
 * Represents a control-station device that owns two lazily loaded child lists, zones and switch
 * legs, and builds them from its model data. When descendants are created, the model's load
 * entries are grouped by zone number. Each positive zone number yields one zone, and every load
 * yields one switch leg whose fixtures take the entry's load type, joined to that zone if there is
 * one. The child-adding overloads, deletion, area updates, link and connectable queries and
 * clipboard mapping all work through the same two lists, so each of them fetches the lists on
 * first use.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

public class LoadControlStationDevice : ControlStationDevice
{
    #region Fields

    #region childCollections

    private SwitchLegList childDeviceSwitchLegs;
    private ZoneList childDeviceZones;

    #endregion

    #endregion

    #region Properties

    #region childCollections

    /// <summary>
    /// The list is created and fetched only on first read; later reads return the same list, so
    /// children added through AddNewChildInternal stay visible here.
    /// </summary>
    private SwitchLegList ChildDeviceSwitchLegs
    {
        get
        {
            if (childDeviceSwitchLegs == null)
            {
                childDeviceSwitchLegs = new SwitchLegList(this, "ChildDeviceSwitchLegs");
                childDeviceSwitchLegs.Fetch();
            }
            return childDeviceSwitchLegs;
        }
    }

    private ZoneList ChildDeviceZones
    {
        get
        {
            if (childDeviceZones == null)
            {
                childDeviceZones = new ZoneList(this, "ChildDeviceZones");
                childDeviceZones.Fetch();
            }
            return childDeviceZones;
        }
    }

    #region ObservableCollections

    /// <summary>
    /// Both observable views go through the lazy properties, so reading either one may trigger the
    /// first fetch of its list.
    /// </summary>
    public BelridorObservableReadOnlyCollection<Zone> ObservableDeviceZones
    {
        get { return ChildDeviceZones.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<SwitchLeg> ObservableDeviceSwitchLegs
    {
        get { return ChildDeviceSwitchLegs.GetObservableContents(); }
    }

    #endregion

    #endregion

    #endregion

    #region Constructors

    // Used by .Net Serialization, DO NOT delete
    internal LoadControlStationDevice()
    {
        // Sets ObjectType itself, the same value the other constructor hands to the base.
        ObjectType = ObjectType.LoadControlStationDevice;
    }

    private LoadControlStationDevice(string name, ModelInfo modelInfo, ControlStation belridorParent)
        : base(name, modelInfo, belridorParent, ObjectType.LoadControlStationDevice)
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Construction with a name and model goes through this factory, since that constructor is
    /// private.
    /// </summary>
    internal static LoadControlStationDevice Create(string name, ModelInfo modelInfo, ControlStation belridorParent)
    {
        return new LoadControlStationDevice(name, modelInfo, belridorParent);
    }

    public ReadOnlyCollection<Zone> GetDeviceZones()
    {
        return ChildDeviceZones.GetContents();
    }

    public ReadOnlyCollection<SwitchLeg> GetDeviceSwitchLegs()
    {
        return ChildDeviceSwitchLegs.GetContents();
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Only device switch legs and device zones can be children; any other type throws a localized
    /// invalid-argument error, as in the other three overloads. This overload appends the child
    /// with a name the list chooses.
    /// </summary>
    internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
    {
        switch (childObjectType)
        {
            case ObjectType.DeviceSwitchLeg:
                return ChildDeviceSwitchLegs.AddNewDeviceSwitchLeg();

            case ObjectType.DeviceZone:
                return ChildDeviceZones.AddNewDeviceZone();

            default:
                throw new BelridorInvalidArgumentException(
                    I18NStringKey.ErrorMessageExceptionLTLoadControlStationDeviceObjectNotSupported,
                    typeof(LoadControlStationDevice).ToString());
        }
    }
    
    internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
    {
        switch (childObjectType)
        {
            case ObjectType.DeviceSwitchLeg:
                return ChildDeviceSwitchLegs.AddNewDeviceSwitchLeg(name);

            case ObjectType.DeviceZone:
                return ChildDeviceZones.AddNewDeviceZone(name);

            default:
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorMessageExceptionLTLoadControlStationDeviceObjectNotSupported, typeof(LoadControlStationDevice).ToString());
        }
    }

    /// <summary>
    /// The index overloads insert at the given position instead of appending.
    /// </summary>
    internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
    {
        switch (childObjectType)
        {
            case ObjectType.DeviceSwitchLeg:
                return ChildDeviceSwitchLegs.InsertNewDeviceSwitchLeg(index);

            case ObjectType.DeviceZone:
                return ChildDeviceZones.InsertNewDeviceZone(index);

            default:
                throw new BelridorInvalidArgumentException(
                    I18NStringKey.ErrorMessageExceptionLTLoadControlStationDeviceObjectNotSupported,
                    typeof(LoadControlStationDevice).ToString());
        }
    }

    internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
    {
        switch (childObjectType)
        {
            case ObjectType.DeviceSwitchLeg:
                return ChildDeviceSwitchLegs.InsertNewDeviceSwitchLeg(index, name);

            case ObjectType.DeviceZone:
                return ChildDeviceZones.InsertNewDeviceZone(index, name);

            default:
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorMessageExceptionLTLoadControlStationDeviceObjectNotSupported, typeof(LoadControlStationDevice).ToString());
        }
    }

    /// <summary>
    /// Adds only this device's own Id to the processor map.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
        ObjectToProcessorMap.Add(Id);
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Calls the base first so the control-station setup exists before zones and switch legs are
    /// added.
    /// </summary>
    protected override void CreateDescendants(ModelInfo modelInfo, bool isModelInfoChanged, ModelInfo sourceModelInfo)
    {
        // Setup for Controlstation.
        base.CreateDescendants(modelInfo, isModelInfoChanged, sourceModelInfo);

        // GroupBy keeps groups in the order each zone number first appears, not in numeric order.
        // Example: entries (zone 2, 1 load), (zone 0, 1 load), (zone 2, 2 loads) give a group for
        // 2 holding three loads, then a group for 0.
        var groupZoneNumberLoadsInfo = modelInfo.DeviceLoadInfoList.GroupBy(loadInfo => loadInfo.ZoneNumber);

        foreach (var zoneNumberLoadsInfo in groupZoneNumberLoadsInfo)
        {
            DeviceZone deviceZone = null;
            // A key of zero or less creates no zone; its switch legs are still created but left
            // unassigned.
            if (zoneNumberLoadsInfo.Key > 0) // There is a physical zone associated with this information.
            {
                deviceZone = (DeviceZone)AddNewChildInternal(ObjectType.DeviceZone);
            }
            
            foreach (DeviceLoadInfo loadInfo in zoneNumberLoadsInfo)
            {
                // One switch leg per load, so an entry with NumberOfLoads of zero adds none,
                // though the group's zone is still created.
                for(int i = 0; i < loadInfo.NumberOfLoads; i++)
                {
                    DeviceSwitchLeg deviceSWL = (DeviceSwitchLeg)AddNewChildInternal(ObjectType.DeviceSwitchLeg);
                    deviceSWL.GetFixtureAssignments().ToList()
                        .ForEach(fa =>
                        {
                            fa.AssignedFixture.LoadType = loadInfo.LoadType;
                            // Ballast data is copied only when the entry has some and the fixture
                            // uses dimming properties, checked after the load type is set above.
                            if (loadInfo.BallastInfo != null && fa.AssignedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.DimmingLoadProperties)
                                fa.AssignedFixture.BallastInfo = loadInfo.BallastInfo.ModelInfo;
                        });

                    if (deviceZone != null)
                        deviceZone.AssignZonable(deviceSWL);
                }  
            }
        }
    }

    /// <summary>
    /// Runs the base deletion first, then empties the zone list and the switch-leg list; either
    /// list is fetched first if it was never read.
    /// </summary>
    protected override void DeleteDescendants()
    {
        base.DeleteDescendants();
        ChildDeviceZones.DeleteAll();
        ChildDeviceSwitchLegs.DeleteAll();
    }

    internal override void OnAncestorAreaUpdated(Area oldParent, Area newParent)
    {
        base.OnAncestorAreaUpdated(oldParent, newParent);

        // Passes the old and new area to each zone and then to each switch leg, after the device
        // itself; ToList copies each read-only collection so ForEach can be used.
        GetDeviceZones().ToList()
            .ForEach(deviceZone => deviceZone.OnAncestorAreaUpdated(oldParent, newParent));

        GetDeviceSwitchLegs().ToList()
            .ForEach(deviceSWL => deviceSWL.OnAncestorAreaUpdated(oldParent, newParent));
    }

    /// <summary>
    /// Gathers the device's own links and those of every zone; the final Distinct removes a link
    /// reported by both the device and a zone.
    /// </summary>
    public override IEnumerable<Link> GetLinksAssignedTo()
    {
        List<Link> links = new List<Link>();
        links.AddRange(base.GetLinksAssignedTo());
        
        //from zones
            links.AddRange(ChildDeviceZones
                .SelectMany(zone => zone.GetLinksAssignedTo())
                .Distinct());
        
           
        return links.Distinct();
    }

    #endregion

    #region Overriden Methods

    protected override void AddMappingForClonedChilds(DomainObjectBase parent)
    {
        base.AddMappingForClonedChilds(parent);
        // Throws InvalidCastException unless the passed object is a LoadControlStationDevice.
        LoadControlStationDevice parentDevice = (LoadControlStationDevice)parent;

        // Pairs children by position: the i-th zone and i-th switch leg here map to the i-th of
        // the passed device, so both devices need matching counts and order.
        for (int i = 0; i < ChildDeviceZones.Count; i++)
        {
            ClipboardContext.Instance.Cache.Add(ChildDeviceZones[i], parentDevice.ChildDeviceZones[i]);
        }
        for (int i = 0; i < ChildDeviceSwitchLegs.Count; i++)
        {
            ClipboardContext.Instance.Cache.Add(ChildDeviceSwitchLegs[i], parentDevice.ChildDeviceSwitchLegs[i]);
        }
    }

    public override IEnumerable<IConnectable> GetConnectables()
    {
        // Returns the base connectables plus every fixture assignment of every switch leg, in
        // switch-leg order.
        List<IConnectable> connectables = base.GetConnectables().ToList();
        
        // Add SWL Fixture Assignments
        connectables.AddRange(GetDeviceSwitchLegs().SelectMany(swl => swl.ObservableFixtureAssignments));
        
        return connectables;
    }

    #endregion
}
