/*
 * Builds the lists an area view binds to: zones, devices, sensors, shade groups, presets,
 * passwords and timeclock events. Each list is rebuilt on every read from the area domain object
 * (Item/Area), its device model views and its graphical area. ZoneModelViewCollection is the hub:
 * most zone-based lists filter it, and the upset-limit and shade-range counters walk it, so each
 * of these reads repeats its work and its side effects. The counters ask a given ProcessorSystem
 * to classify each level, and the repairing variants write the group's upset limit back into the
 * domain object. Every panel-control visibility decision goes through ShouldShowPanelControlsN,
 * and the alter actions are empty virtual methods, so any behavior comes from an override.
 */
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows.Threading;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Drawing;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews;

public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport, 
  IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, ISharedSceneParentModelView
{
  /// <summary>
  /// Builds a new list of riser model views on every call. It has entries only when Item is a
  /// GraphicalArea with risers; any other area, or one with no risers, gets an empty list rather
  /// than null. Each riser's model view comes from ModelViewFactory, keyed on the graphical area's
  /// project model, with this area as parent.
  /// </summary>
  public virtual IList<RiserModelView> GetRiserCollection()
  {
    var graphicalArea = Item as GraphicalArea;
    var risers = graphicalArea?.Risers;
    IList<RiserModelView> riserModelViews = new List<RiserModelView>();
    if (risers != null && !risers.IsNullOrEmpty())
    {
      foreach (var riser in risers)
        riserModelViews.Add(ModelViewFactory.GetModelView<AreaModelView, RiserModelView>(graphicalArea.ProjectModel, riser, this));
    }

    return riserModelViews;
  }

  /// <summary>
  /// Returns zone model views of areas under current processor
  /// </summary>
  public IEnumerable<ZoneModelView> ZoneModelViewCollectionInCurrentProcessor
  {
    get
    {
      // Without a processor system the area's zones are returned unfiltered. Otherwise each zone
      // is looked up through the processor system, and zones it returns no model view for are
      // dropped by AddIfNotNull.
      var curProcessorSystem = ProcessorSystem;
      if (curProcessorSystem == null)
      {
        return ZoneModelViewCollection;
      }
      var returnZoneModelViews = new List<ZoneModelView>();
      foreach (var zoneModelView in ZoneModelViewCollection)
      {
        returnZoneModelViews.AddIfNotNull(curProcessorSystem.GetModelView<ZoneModelView>(zoneModelView.Zone));
      }
      return returnZoneModelViews;
    }
  }

  public IEnumerable<OccupancySensor> OccupancySensorCollection
  {
    get
    {
      // The type test runs before the projection and again after it, so the Cast cannot fail.
      // Sensor model views whose Sensor is null or of another type are skipped.
      return SensorModelViewCollection.Where(p => p.Sensor is OccupancySensor).Select(p => p.Sensor).Where(x => x is OccupancySensor).Cast<OccupancySensor>();
    }
  }

  /// <summary>
  /// Overridable view of the occupancy sensors; by default it is exactly OccupancySensorCollection.
  /// </summary>
  public virtual IEnumerable<OccupancySensor> OccupancySensors
  {
    get
    {
      return OccupancySensorCollection;
    }
  }

  /// <summary>
  /// Returns 3rd part devices model
  /// </summary>
  public IEnumerable<ThirdPartyDeviceModelView> ThirdPartyDeviceModelViewCollection
  {
    get
    {
      // Filters by model view type, not domain object type, so only device model views that are
      // ThirdPartyDeviceModelView instances are returned.
      return DeviceModelViewCollection.OfType<ThirdPartyDeviceModelView>();
    }
  }

  public IEnumerable<InterfaceModelViewBase> InterfaceModelViewCollection
  {
    get
    {
      // Interfaces are taken from SystemModuleCollection rather than from the device model views.
      return SystemModuleCollection.OfType<InterfaceModelViewBase>();
    }
  }

  /// <summary>
  /// Returns link nodes in that area
  /// </summary>
  public IEnumerable<LinkNodeModelView> LinkNodeModelViewCollection
  {
    get
    {
      return GetModelViewAssociatedWithDomainObject<LinkNodeModelView>(Area.LinkNodes);
    }
  }


  public IEnumerable<Microcontroller> MicrocontrollerCollection
  {
    get
    {
      // Starts from the device model views matched to AssociatedDevices and applies the same
      // standalone-or-indirect rule as ControlStationModelViewCollection, without the pledge
      // filter. Only groups whose control station is a Microcontroller are kept; the final null
      // filter discards any entry where the cast did not hold.
      return GetModelViewAssociatedWithDomainObject<DeviceModelViewBase>(AssociatedDevices).OfType<ControlStationDeviceModelView>().
        Where(x => x.Device is ControlStationDevice controlStationDevice && (controlStationDevice.IsStandalone || !ProjectModelIndirectCollection.IsEmpty())).
        Where(x => x.DeviceGroupModelView is ControlStationModelView controlStation && controlStation.ControlStation is Microcontroller).
        Select(x => (x.DeviceGroupModelView as ControlStationModelView)?.ControlStation as Microcontroller).
        Where(x => x != null);
    }
  }

  public IEnumerable<SawbuckController> SawbuckControllerCollection
  {
    get
    {
      // Narrows the microcontroller sequence to SawbuckController instances; the filtering runs
      // when the result is enumerated.
      return MicrocontrollerCollection.OfType<SawbuckController>();
    }
  }

  /// <summary>
  /// Returns regular sensors (i.e. not ThirdPartyDevice or control station sensors)   in that area
  /// </summary>
  public IEnumerable<SensorModelView> RegularSensorModelViewCollection
  {
    get
    {
      // A sensor counts as regular unless its Sensor is itself a ControlStationBase or its device
      // model view is a ThirdPartyDeviceModelView.
      return SensorModelViewCollection.Where(x => !(x.Sensor is ControlStationBase) && !(x.DeviceModelView is ThirdPartyDeviceModelView));
    }
  }

  /// <summary>
  /// Returns third-party device sensor
  /// </summary>
  public IEnumerable<SensorModelView> ThirdPartySensorModelViewCollection
  {
    get
    {
      // Third-party sensors come from two places: third-party devices directly in the area and
      // third-party devices inside each enclosure. A device model view whose Device is null maps
      // to null and is filtered out before flattening, so DeviceSensorModelViewCollection is
      // called only with a real device.
      var deviceGroupThirdPartySensors = ThirdPartyDeviceModelViewCollection.Select(d => d.Device.IsNull() ? null : DeviceSensorModelViewCollection(d.Device)).Where(sensor => sensor != null).SelectMany(x => x);
      var enclosureThridPartySensors = EnclosureModelViewCollection.Select(p => p.EnclosureThirdPartyDeviceModelViewCollection.Select(d => d.Device.IsNull() ? null : DeviceSensorModelViewCollection(d.Device)).Where(sensor => sensor != null).SelectMany(k => k)).SelectMany(s => s);

      // Union drops sensors reached through both paths, by the sensor model views' default
      // equality.
      return deviceGroupThirdPartySensors.Union(enclosureThridPartySensors);
    }
  }


  /// <summary>
  /// Return only HVAC control station sensor model view
  /// </summary>
  public IEnumerable<SensorModelView> ControlStationHVACOnlySensorModelViewCollection
  {
    get
    {
      // Starts from the HVAC-type sensors and drops any that are also lighting-type, so a sensor
      // flagged both ways is not listed here.
      return ControlStationHVACSensorModelViewCollection.Where(p => !(p.Sensor as SensorBase).IsLightingSensorType);
    }
  }

  /// <summary>
  /// Return only lighting control station sensor model view
  /// </summary>
  public IEnumerable<SensorModelView> ControlStationLightingOnlySensorModelViewCollection
  {
    get
    {
      // Keeps the lighting-type sensors of the control station lighting sensor list.
      return ControlStationLightingSensorModelViewCollection.Where(p => (p.Sensor as SensorBase).IsLightingSensorType);
    }
  }


  /// <summary>
  /// Return Sensor Event handlers of an area
  /// </summary>
  public IEnumerable<SensorEventHandlerModelView> SensorEventHandlerModelViewCollection
  {
    get
    {
      return GetModelViewAssociatedWithDomainObject<SensorEventHandlerModelView>(Area.SensorEventHandlers);
    }
  }

  /// <summary>
  /// Returns third-party device and control station sensor model views
  /// </summary>
  public IEnumerable<SensorModelView> NonRegularSensorModelViewCollection
  {
    get
    {
      // Builds a concrete list, so both sources are read once here. Unlike the Union in
      // ThirdPartySensorModelViewCollection, AddRange keeps a sensor twice if both sources contain
      // it.
      List<SensorModelView> nonRegularSensors = new List<SensorModelView>();
      nonRegularSensors.AddRange(ThirdPartySensorModelViewCollection);
      nonRegularSensors.AddRange(ControlStationSensorModelViewCollection);
      return nonRegularSensors;
    }
  }

  #region Zone Collection Methods

  #endregion

  #region Device Collection Methods

  public IEnumerable<ProcessorModelView> ProcessorModelViewCollection
  {
    get
    {
      // Processors are picked from the device model views by model view type.
      return DeviceModelViewCollection.Where(p => p is ProcessorModelView).Cast<ProcessorModelView>();
    }
  }
  
  public IEnumerable<RepeaterModelView> RepeaterModelViewCollection
  {
    get
    {
      // Repeaters come from the area's associated device groups rather than from the device model
      // views.
      return GetModelViewAssociatedWithDomainObject<DeviceGroupModelViewBase>(Area.AssociatedDeviceGroups).Where(x => x is RepeaterModelView).Cast<RepeaterModelView>();
    }
  }


  #endregion

  /// <summary>
  /// Written only inside this class. DisableRDB reads it and is false while it is null.
  /// </summary>
  public IService Service { get; private set; }


  /// <summary>
  /// Column width collection by area category
  /// </summary>
  public string AreaCategoryPropertyColumn
  {
    get
    {
      // Returns the localized resource string as it is; nothing is computed here.
      return Properties.Resources.str_PTAreaCategoryPropertyColumn;
    }
  }

  /// <summary>
  /// Category column width
  /// </summary>
  public string AreaCategoryHeader
  {
    get
    {
      // Returns the localized header resource string as it is.
      return Properties.Resources.str_PTAreaCategoryHeader;
    }
  }

  /// <summary>
  /// Returns sensor model views assigned to control stations
  /// </summary>
  public IEnumerable<SensorModelView> ControlStationHVACSensorModelViewCollection
  {
    get
    {
      // Skips null control station devices, null sensor model views and sensor model views without
      // a Sensor before reading IsHVACSensorType.
      List<SensorModelView> controlStationHVACSensors = new List<SensorModelView>();
      // Reading ControlStationModelViewCollection reruns its standalone, pledge and Aura button
      // group logic.
      foreach (ControlStationModelView controlStationModelView in ControlStationModelViewCollection)
      {
        controlStationHVACSensors.AddRange(from controlStationDeviceModelView in controlStationModelView.ControlStationDeviceModelViewCollection where controlStationDeviceModelView != null from sensorModelView in controlStationDeviceModelView.DeviceSensorModelViewCollection where sensorModelView != null && sensorModelView.Sensor != null && (sensorModelView.Sensor as SensorBase).IsHVACSensorType select sensorModelView);
      }
      return controlStationHVACSensors;
    }
  }

  /// <summary>
  /// Return control stn lighting sensor model view
  /// </summary>
  public IEnumerable<SensorModelView> ControlStationLightingSensorModelViewCollection
  {
    get
    {
      // Same walk as the HVAC list, keeping lighting-type sensors. Null sensor model views and
      // missing Sensors are skipped; the device model views are not null-checked here.
      List<SensorModelView> controlStationLightingOnlySensors = new List<SensorModelView>();
      foreach (ControlStationModelView controlStationModelView in ControlStationModelViewCollection)
      {
        controlStationLightingOnlySensors.AddRange(from controlStationDeviceModelView in controlStationModelView.ControlStationDeviceModelViewCollection from sensorModelView in controlStationDeviceModelView.DeviceSensorModelViewCollection where sensorModelView != null && sensorModelView.Sensor != null && (sensorModelView.Sensor as SensorBase).IsLightingSensorType select sensorModelView);
      }
      return controlStationLightingOnlySensors;
    }
  }

  #region Design Item Collection Methods

  /// <summary>
  /// Returns graphical shade groups from current area
  /// </summary>
  public IEnumerable<ShadeGroupModelView> DesignItemShadeGroupModelViewCollection
  {
    get
    {
      // Reads the graphical area's canvas items and keeps the shade groups. GraphicalAreaModelView
      // is dereferenced without a check, so this property needs a graphical area.
      return GraphicalAreaModelView.CanvasDesignItemModelViews.Cast<CanvasDesignItemModelView>().Where(p => p is ShadeGroupModelView).Cast<ShadeGroupModelView>();
    }
  }

  #endregion

  /// <summary>
  /// Returns password model view for an area
  /// </summary>
  public IEnumerable<PasswordModelView> PasswordModelViewCollection
  {
    get
    {
      // With no associated passwords an empty list is returned rather than null.
      if (AssociatedPasswords != null)
        return GetModelViewAssociatedWithDomainObject<PasswordModelView>(AssociatedPasswords);
      return new List<PasswordModelView>();
    }
  }

  #region TimeclockEvent Collection

  /// <summary>
  /// Returns timeclock event
  /// </summary>
  public IEnumerable<TimeClockEventModelView> TimeclockEventModelViewCollection
  {
    get
    {
      // Timeclock events come from AssociatedTimeclockEvents, not from the Area object directly.
      return GetModelViewAssociatedWithDomainObject<TimeClockEventModelView>(AssociatedTimeclockEvents);
    }
  }

  #endregion


  /// <summary>
  /// Returns an IEnumerable of SwitchLegControllerModelViews associated with this area
  /// </summary>
  public IEnumerable<SwitchLegControllerModelView> SwitchLegControllerModelViewCollection => ZoneModelViewCollection.Where(x => x.Zone is SwitchLegController).Cast<SwitchLegControllerModelView>();

  /// <summary>
  /// Returns an IEnumerable of single switchleg device modelviews contained by this area
  /// </summary>
  public IEnumerable<SingleSwitchLegDeviceModelView> SingleSwitchLegDeviceModelViewCollection
  {
    get
    {
      // Only fixture switch legs contribute. Each contributes all of its commandable control
      // station devices, flattened into one sequence.
      return SwitchLegControllerModelViewCollection.Where(x => x.ZoneType == ZoneType.FixtureSwitchLeg).SelectMany(z => z.CommandableControlStationDeviceModelViewCollection);
    }
  }

  /// <summary>
  /// Returns an IEnumerable of 0-10V device modelviews contained by this area.
  /// </summary>
  public IEnumerable<DimmableFixtureModuleModelView> DimmableFixtureModuleModelViewCollection => ZoneModelViewCollection.Where(x => x.Zone is DimmableFixtureModule).Cast<DimmableFixtureModuleModelView>();

  /// <summary>
  /// Returns an IEnumerable of 1-10V device modelviews contained by this area.
  /// </summary>
  public IEnumerable<FluorescentDimmingModuleModelView> FluorescentDimmingModuleModelViewCollection => ZoneModelViewCollection.Where(x => x.Zone is FluorescentDimmingModule).Cast<FluorescentDimmingModuleModelView>();

  /// <summary>
  /// Returns an IEnumerable of HVAC device modelviews contained by this area.
  /// </summary>
  public IEnumerable<HVACZoneModelView> HVACZoneModelViewCollection
  {
    get
    {
      // Unlike the neighboring lists, HVAC zones are selected by model view type rather than by
      // the type of Zone.
      return ZoneModelViewCollection.Where(x => x is HVACZoneModelView).Cast<HVACZoneModelView>();
    }
  }

  /// <summary>
  /// Returns an IEnumerable of sensor model views assigned to control stations and third party device
  /// </summary>
  public IEnumerable<SensorModelView> CSandTPDevicesSensorViewCol
  {
    get
    {
      // Gathers the sensors of control station devices and of third-party devices placed directly
      // in the area. Unlike ThirdPartySensorModelViewCollection, this does not include enclosure
      // third-party devices and does not check Device for null. Union drops sensors found both
      // ways.
      var thirdParty = ThirdPartyDeviceModelViewCollection.Select(device => device.DeviceSensorModelViewCollection);
      var control = ControlStationModelViewCollection.SelectMany(x => x.ControlStationDeviceModelViewCollection);
      var controlSensors = control.SelectMany(x => x.DeviceSensorModelViewCollection);
      var thirdPartySensors = thirdParty.SelectMany(x => x);
      return controlSensors.Union(thirdPartySensors);
    }
  }

  /// <summary>
  /// Returns an IEnumerable of CCO and 3P zone model view
  /// </summary>
  public IEnumerable<ZoneModelView> CCOandTPZoneViewCol
  {
    get
    {
      // With no third-party device zones, the control station zones are returned without a Union;
      // otherwise Union merges the two and removes duplicates.
      IEnumerable<ZoneModelView> zoneViews = ZoneModelViewCollection.OfType<ThirdPartyDeviceZoneModelView>();
      if (zoneViews.IsNullOrEmpty())
      {
        return ControlStationZoneModelViewCollection;
      }
      return zoneViews.Union(ControlStationZoneModelViewCollection);
    }
  }

  /// <summary>
  /// Accepts switch-leg, zone raise/lower, smart lamp and preset shade group select control types,
  /// plus all Slave control types. ControlStationZoneModelViewCollection already limits its part to
  /// the non-Slave types, so Slave entries can come only from third-party device zones.
  /// </summary>
  public IEnumerable<ZoneModelView> SelectedZoneForSwitch =>
    CCOandTPZoneViewCol
        .Where(p => p.ControlType == ControlType.SwitchLegToggle ||
                    p.ControlType == ControlType.SwitchLegBPS ||
                    p.ControlType == ControlType.SwitchLegUp ||
                    p.ControlType == ControlType.SwitchLegDown ||
                    p.ControlType == ControlType.SwitchLegOff ||
                    p.ControlType == ControlType.SwitchLegOn ||
                    p.ControlType == ControlType.Trigger ||
                    p.ControlType == ControlType.ZoneLower ||
                    p.ControlType == ControlType.ZoneRaise ||
                    p.ControlType == ControlType.ZoneLowerUnlabeled ||
                    p.ControlType == ControlType.ZoneRaiseUnlabeled ||
                    p.ControlType == ControlType.PresetShadeGroupSelect ||
                    p.ControlType == ControlType.SmartLampRaiseLower ||
                    p.ControlType == ControlType.SmartLampRaise ||
                    p.ControlType == ControlType.SmartLampLower ||
                    p.ControlType == ControlType.SlaveRaiseLower ||
                    p.ControlType == ControlType.SlaveLightRaise ||
                    p.ControlType == ControlType.SlaveLightLower ||
                    p.ControlType == ControlType.SlaveOff ||
                    p.ControlType == ControlType.SlaveOn ||
                    p.ControlType == ControlType.SlaveToggle ||
                    p.ControlType == ControlType.SlaveBPS ||
                    p.ControlType == ControlType.SlaveShadeOpen ||
                    p.ControlType == ControlType.SlaveShadeClose ||
                    p.ControlType == ControlType.SlaveShadeToggle ||
                    p.ControlType == ControlType.SlaveShadeStop ||
                    p.ControlType == ControlType.SlaveOpen ||
                    p.ControlType == ControlType.SlaveClose ||
                    p.ControlType == ControlType.SlaveStop ||
                    p.ControlType == ControlType.SlaveScene ||
                    p.ControlType == ControlType.SlaveShadeGroupPreset ||
                    p.ControlType == ControlType.SlaveShadeGroupSelect ||
                    p.ControlType == ControlType.SlaveShadeGroupUp ||
                    p.ControlType == ControlType.SlaveShadeGroupDown);

  /// <summary>
  /// Only shade groups whose control type is ShadeGroupUp or ShadeGroupDown are kept.
  /// </summary>
  public IEnumerable<ShadeGroupModelView> ShadegroupShadegroupPreset =>
    ShadeGroupModelViewCollection
        .Where(p => p.ControlType == ControlType.ShadeGroupUp ||
                    p.ControlType == ControlType.ShadeGroupDown);

  public IEnumerable<ZoneModelView> ControlStationZoneModelViewCollection
  {
    get
    {
      // Two sources feed the result. The first is the commandable control station devices under
      // each switch leg controller in the area. The second is the commandable devices of each
      // switch leg group on the processor of each switch leg model view from
      // SwitchLegDeviceModelViewCollection. Both keep only devices whose processor has simulation
      // mode enabled, so with simulation off everywhere the result is empty.
      var zoneViews = SwitchLegControllerModelViewCollection.Select(p => p.CommandableControlStationDeviceModelViewCollection.Where(x => x.ProcessorModelView.IsSimulationModeEnabled));
      var controlStationDevices = SwitchLegDeviceModelViewCollection;
      // This source goes through each switch leg's processor model view and takes that processor's
      // switch leg groups.
      var switchLegDevice = controlStationDevices.Where(s => s != null).SelectMany(s => s.ProcessorModelView.SwitchLegGroupModelViewCollection.SelectMany(sw => sw.CommandableControlStationDeviceModelViewCollection));
      var zoneViewsControlStation = switchLegDevice.Where(cs => cs.ProcessorModelView.IsSimulationModeEnabled);
      // Each device is mapped to its DeviceSwitchLegModelView; devices whose switch leg view is
      // not a ZoneModelView drop out.
      var zoneModelViewsThirdParty = zoneViews.Select(p => p.Select(x => x.DeviceSwitchLegModelView as ZoneModelView).Where(c => c != null));
      var zoneModelViewsControlStation = zoneViewsControlStation.Select(p => p.DeviceSwitchLegModelView as ZoneModelView).Where(x => x != null);
      // Union merges both sources without duplicates. Only SwitchLegControllerModelView entries
      // with one of the listed control types are returned.
      var serviceModes = zoneModelViewsThirdParty.SelectMany(x => x).Union(zoneModelViewsControlStation);
      return serviceModes.OfType<SwitchLegControllerModelView>().Where(p => p.ControlType == ControlType.SwitchLegToggle ||
                    p.ControlType == ControlType.SwitchLegBPS ||
                    p.ControlType == ControlType.SwitchLegUp ||
                    p.ControlType == ControlType.SwitchLegDown ||
                    p.ControlType == ControlType.SwitchLegOff ||
                    p.ControlType == ControlType.SwitchLegOn ||
                    p.ControlType == ControlType.Trigger ||
                    p.ControlType == ControlType.ZoneLower ||
                    p.ControlType == ControlType.ZoneRaise ||
                    p.ControlType == ControlType.ZoneLowerUnlabeled ||
                    p.ControlType == ControlType.ZoneRaiseUnlabeled ||
                    p.ControlType == ControlType.PresetShadeGroupSelect ||
                    p.ControlType == ControlType.SmartLampRaiseLower ||
                    p.ControlType == ControlType.SmartLampRaise ||
                    p.ControlType == ControlType.SmartLampLower);
    }
  }

  private IEnumerable<SwitchLegModelView> SwitchLegDeviceModelViewCollection
  {
    get
    {
      // A device model view qualifies when it is a ControlStationDeviceModelView whose first
      // associated model view has a ControlStationDevice. That first associate is returned as a
      // SwitchLegModelView, or as null when it is of another type.
      var switchLeg = DeviceModelViewCollection.Where(dev => dev is ControlStationDeviceModelView && (dev.AssociateModelViews.FirstOrDefault() != null) &&
             dev.AssociateModelViews.FirstOrDefault().Device != null &&
             (dev.AssociateModelViews.FirstOrDefault().Device is ControlStationDevice));
      var switchleg = switchLeg.Select(k => k.AssociateModelViews.FirstOrDefault() as SwitchLegModelView);
      return switchleg;
    }
  }

  /// <summary>
  /// Returns an IEnumerable of designItem device modelviews contained by this area.
  /// </summary>
  public IEnumerable<CanvasDesignItemModelView> DesignItemDeviceModelViewCollection => GraphicalAreaModelView.CanvasDesignItemModelViews.Where(x => x is CanvasDesignItemModelView).Cast<CanvasDesignItemModelView>();

  public AreaFXNLockModelView AreaLockModelView
  {
    get
    {
      // Only the first matching lock model view is exposed; it is null when the area has no lock.
      return GetModelViewAssociatedWithDomainObject<AreaFXNLockModelView>(AssociatedAreaFXNLock).FirstOrDefault();
    }
  }


  /// <summary>
  /// Counts the number of area lighting attractor and bright view levels exceeding the system upset limits for the area
  /// </summary>
  /// <param name="processorSystem">Processor system to retrieve settings from</param>
  /// <returns>Count of settings outside the upset limits</returns>
  public int GetAreaLightingSettingsOutsideUpsetLimits(ProcessorSystem processorSystem)
  {
    // Each zone whose Zone is a ZonableObject can add up to two: one for its attractor level and
    // one for its bright view level, each judged by the processor system against its own level
    // group. Other zones are skipped. Example: three zones, one with both levels out of limits and
    // one with only its bright view level out, give 3.
    BelridorAssert.IsNotNull(processorSystem);
    int outOfUpsetLimitCount = 0;

    foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
    {
      ZonableObject zonableObject = zoneModelView.Zone as ZonableObject;

      if (zonableObject == null)
      {
        continue;
      }

      // Only the OutOfUpsetLimits classification is counted; any other result from
      // GetLightingLevel leaves the count unchanged.
      LightingLevel level = processorSystem.GetLightingLevel(zonableObject.AttractorLevelGroup, zonableObject.AttractorLevel);

      if (level == LightingLevel.OutOfUpsetLimits)
        outOfUpsetLimitCount++;

      level = processorSystem.GetLightingLevel(zonableObject.BrightViewLevelGroup, zonableObject.BrightViewLevel);

      if (level == LightingLevel.OutOfUpsetLimits)
        outOfUpsetLimitCount++;
    }

    return outOfUpsetLimitCount;
  }

  /// <summary>
  /// Counts the number of area lighting attractor and bright view levels exceeding the system upset limits
  /// starting below the area default and raising to upset limit
  /// </summary>
  /// <param name="processorSystem">Processor system to retrieve settings from</param>
  /// <returns>Count of settings outside the upset limits</returns>
  public int GetAreaLightingSettingsOutsideRaisedUpsetLimits(ProcessorSystem processorSystem, bool performRepair)
  {
    // Counts exactly as GetAreaLightingSettingsOutsideUpsetLimits does. With performRepair set, it
    // also sets each offending level to its group's UpsetLimitLevel. Each level is classified
    // before it is repaired, so the count tells how many levels were out of limits on entry.
    BelridorAssert.IsNotNull(processorSystem);
    int outOfUpsetLimitCount = 0;

    foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
    {
      ZonableObject zonableObject = zoneModelView.Zone as ZonableObject;

      if (zonableObject == null)
      {
        continue;
      }

      LightingLevel level = processorSystem.GetLightingLevel(zonableObject.AttractorLevelGroup, zonableObject.AttractorLevel);

      if (level == LightingLevel.OutOfUpsetLimits)
      {
        if (performRepair)
        {
          // Repair by setting the Attractor Level to the system upset limit
          zonableObject.AttractorLevel = zonableObject.AttractorLevelGroup.UpsetLimitLevel;
        }
        // Counted whether or not a repair was made.
        outOfUpsetLimitCount++;
      }

      // The bright view level is checked independently of the attractor level, so one zone can be
      // counted and repaired twice.
      level = processorSystem.GetLightingLevel(zonableObject.BrightViewLevelGroup, zonableObject.BrightViewLevel);

      if (level == LightingLevel.OutOfUpsetLimits)
      {
        if (performRepair)
        {
          // Repair by setting the Bright View Level to the system upset limit
          zonableObject.BrightViewLevel = zonableObject.BrightViewLevelGroup.UpsetLimitLevel;
        }
        outOfUpsetLimitCount++;
      }
    }

    return outOfUpsetLimitCount;
  }

  /// <summary>
  /// Counts the number of area lighting attractor and bright view levels exceeding the system upset limits
  /// starting above the area default and lowering to upset limit
  /// </summary>
  /// <param name="processorSystem">Processor system to retrieve settings from</param>
  /// <returns>Count of settings outside the upset limits</returns>
  public int GetAreaLightingSettingsOutsideLoweredUpsetLimits(ProcessorSystem processorSystem, bool performRepair)
  {
    // Runs the same per-zone checks and repairs as
    // GetAreaLightingSettingsOutsideRaisedUpsetLimits. A repair sets the level to the group's
    // UpsetLimitLevel without testing which side of the limit it was on.
    BelridorAssert.IsNotNull(processorSystem);
    int outOfUpsetLimitCount = 0;

    foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
    {
      ZonableObject zonableObject = zoneModelView.Zone as ZonableObject;

      if (zonableObject == null)
      {
        continue;
      }

      // Attractor level is judged against the attractor level group.
      LightingLevel level = processorSystem.GetLightingLevel(zonableObject.AttractorLevelGroup, zonableObject.AttractorLevel);

      if (level == LightingLevel.OutOfUpsetLimits)
      {
        if (performRepair)
        {
          // Repair by setting the Attractor Level to the system upset limit
          zonableObject.AttractorLevel = zonableObject.AttractorLevelGroup.UpsetLimitLevel;
        }
        outOfUpsetLimitCount++;
      }

      // Bright view level is judged against its own group, independently of the attractor result.
      level = processorSystem.GetLightingLevel(zonableObject.BrightViewLevelGroup, zonableObject.BrightViewLevel);

      if (level == LightingLevel.OutOfUpsetLimits)
      {
        if (performRepair)
        {
          // Repair by setting the Bright View Level to the system upset limit
          zonableObject.BrightViewLevel = zonableObject.BrightViewLevelGroup.UpsetLimitLevel;
        }
        outOfUpsetLimitCount++;
      }
    }

    return outOfUpsetLimitCount;
  }

  /// <summary>
  /// Counts the number of area shade control pair raise and lowers on continuous shades in shade groups and zones that exceed the system full active range
  /// </summary>
  /// <param name="processorSystem">Reference system with settings to retrieve lighting group ranges from</param>
  /// <returns>Count of number of control pairs outside the active range</returns>
  public int GetAreaContinuousShadeControlOutsideActiveRange(ProcessorSystem processorSystem)
  {
    // Sums the per-zone counts over all area zones and the per-shade-group counts over the
    // graphical area's shade groups. Shade groups come from
    // DesignItemShadeGroupModelViewCollection, so a graphical area is required here.
    int outsideActiveRangeCount = 0;
    IEnumerable<ZoneModelView> zoneModelViews = ZoneModelViewCollection.Where(x => x is ZoneModelView);
    foreach (ZoneModelView zoneModelView in zoneModelViews)
    {
      outsideActiveRangeCount += zoneModelView.GetZoneContinuousShadeControlOutsideActiveRangeCount(processorSystem);
    }
    IEnumerable<ShadeGroupModelView> shadeGroupModelViews = DesignItemShadeGroupModelViewCollection.Where(x => x is ShadeGroupModelView);
    foreach (ShadeGroupModelView shadeGroupModelView in shadeGroupModelViews)
    {
      // For shade groups the greater-than-maximum-active-range count is added, while zones use
      // their outside-active-range count.
      outsideActiveRangeCount += shadeGroupModelView.GetShadeGroupContinuousShadeControlGreaterThanMaximumActiveRangeCount(processorSystem);
    }
    return outsideActiveRangeCount;
  }

  public int GetAreaLegacyShadeScalingBelowPrecision(ProcessorSystem processorSystem)
  {
    // Returns 0 before examining any zone when the processor system, or its processor model view,
    // is missing.
    int returnverser = 0;
    ProcessorModelView processorModelView = processorSystem?.ProcessorModelView;
    if (processorModelView == null)
      return returnverser;
    // A zone is included when its Zone is one of the listed shade zone types or is not an SOA
    // zone, so every non-SOA zone is examined whatever its type. The selection is copied into a
    // List so the filter runs only once.
    IEnumerable<ZoneModelView> zonesPartOfGroup = new List<ZoneModelView>(ZoneModelViewCollection.Where(z => z.Zone is MarkII3PShadeZone
    || z.Zone is IlluminanceZone
    || z.Zone is MRGZone
    || z.Zone is CasetaHybridZone
    || z.Zone is ContinuousShadeZone
    || !z.Zone.IsSOAZone));
    // Shade groups are taken from the zone-assigned ShadeGroupModelViewCollection, not from the
    // graphical canvas.
    IEnumerable<ShadeGroupModelView> shadegroupsPartOfGroup = new List<ShadeGroupModelView>(ShadeGroupModelViewCollection.Where(sg => sg.ShadeGroup is MarkII3PShadeGroup
    || sg.ShadeGroup is MRGShadeGroup
    || sg.ShadeGroup is IlluminanceShadeGroup
    || sg.ShadeGroup is CasetaHybridShadeGroup
    || sg.ShadeGroup is ContinuousShadeGroup));
    foreach (var zoneModelView in zonesPartOfGroup)
    {
      Zone zone = zoneModelView.Zone as Zone;
      // Each zone adds its own below-precision count, computed against the processor model view.
      returnverser = returnverser + zoneModelView.GetLegacyShadeScalingBelowPrecisionCount(zone, processorModelView);
    }
    foreach(var shadegroupModelView in shadegroupsPartOfGroup)
    {
      ShadeGroup shadeGroup = shadegroupModelView.ShadeGroup as ShadeGroup;
      returnverser = returnverser + shadegroupModelView.GetLegacyShadeScalingBelowPrecisionCount(shadeGroup, processorModelView);
      // Illuminance and CasetaHybrid shade groups add one more when CheckForSaveChangeValidation
      // is false. Example: such a group with 2 below-precision settings and failing validation
      // contributes 3.
      if (shadeGroup is IlluminanceShadeGroup || shadeGroup is CasetaHybridShadeGroup)
      {
        returnverser = returnverser + (shadegroupModelView.CheckForSaveChangeValidation ? 0 : 1);
      }
    }
    return returnverser;
  }


  /// <summary>
  /// Returns an IEnumerable of the control station devices in this area.
  /// </summary>
  public IEnumerable<ControlStationDeviceModelView> ControlStationDeviceModelViewCollection
  {
    get
    {
      // Flattens the devices of every control station from ControlStationModelViewCollection,
      // including its Aura button group expansion.
      return ControlStationModelViewCollection.SelectMany(x => x.ControlStationDeviceModelViewCollection);
    }
  }

  /// <summary>
  /// Returns an IEnumerable of all zone model views associated with the area that can capture color scene information.
  /// </summary>
  public IEnumerable<ZoneModelView> ColorCapableZoneModelViewCollection
  {
    get
    {
      // A zone is color-capable when it is an expanded-gamut illumination device or a SmartLamp,
      // but not a switch leg controller. Third-party zones and switch leg participants are
      // excluded from this list and from the non-color list.
      return ZoneModelViewCollection.Where(x => (x.IsIlluminationLEDExpandedGamutDevice || x.Zone is SmartLamp) && !(x is SwitchLegControllerModelView) 
        && !(x.IsThirdPartyDevice) && !(x.IsSwitchLegParticipant));
    }
  }

  /// <summary>
  /// Returns an IEnumerable of all zone model views associated with the area that can capture non-color scene information.
  /// </summary>
  public IEnumerable<ZoneModelView> NonColorCapableZoneModelViewCollection
  {
    get
    {
      // Only the color test is negated, so every zone that is neither third-party nor a switch leg
      // participant lands in exactly one of the two lists. Example: a SwitchLegControllerModelView
      // over a SmartLamp fails the color test and is listed here.
      return ZoneModelViewCollection.Where(x => !((x.IsIlluminationLEDExpandedGamutDevice || x.Zone is SmartLamp) && !(x is SwitchLegControllerModelView)) 
      && !(x.IsThirdPartyDevice) && !(x.IsSwitchLegParticipant));
    }
  }

  /// <summary>
  /// Returns an IEnumerable of all zone model views associated with the area that have zone lights state as part of preset capture.
  /// </summary>
  public IEnumerable<ZoneModelView> StateCapturingZoneModelViewCollection
  {
    get
    {
      // Third-party device zones are the only ones left out of preset state capture.
      return ZoneModelViewCollection.Where(x => !(x.IsThirdPartyDevice));
    }
  }

  #region Panel Wizard

  /// <summary>
  /// IEnumerable of 3rd party shades.
  /// </summary>
  public ObservableCollection<ThirdPartyShadeGroupData> ThirdPartyShadeGroupDataCollection { get; set; }

  public string PanelName
  {
    get
    {
      return Item.Name;
    }
    set
    {
      // An unchanged name returns at once with no notifications.
      if (Item.Name.Equals(value))
        return;
      // A blank name is written straight to the item and validation is refreshed. The engraving
      // notice, the area controller rename and the open-view and permission renames are all
      // skipped.
      if (string.IsNullOrWhiteSpace(value))
      {
        Item.Name = value;
        SetDomainObjectValidationStatus();
        OnPropertyChanged(nameof(PanelName));
        return;
      }
      // The engraving manager is told of the change before the new name is written.
      EngravingChangesManager.EngravingItemChanged(this.Id);
      Item.Name = value;
      // The area controller renames by id after Item.Name already holds the new value.
      ProjectModel.GetController<AreaController>().RenameArea(Item.Id, value);
      SetDomainObjectValidationStatus();
      // Risers and other areas both rename the persistent open view and the permission entries.
      // Only non-riser areas also raise RenameDimensionsError, and only while
      // ShowRenameDimensionsError is set.
      if (Item is Riser)
      {
        ProjectModel.GetController<OpenViewsController>().RenameOpenViewPersistent(Item.Id, value);
        ProjectModel.GetController<LocationPermissionController>().RenameAreaNameInPermissions(Item.Id, value);
      }
      else
      {
        if (ShowRenameDimensionsError)
          OnPropertyChanged(nameof(RenameDimensionsError));
        ProjectModel.GetController<OpenViewsController>().RenameOpenViewPersistent(Item.Id, value);
        ProjectModel.GetController<LocationPermissionController>().RenameAreaNameInPermissions(Item.Id, value);
      }
      OnPropertyChanged(nameof(PanelName));
    }
  }

  #endregion

  #region PanelNameColor

  public Color PanelNameColor
  {
    get
    {
      return Item.PanelNameColor;
    }
    set
    {
      if (Item.PanelNameColor == value)
        return;
      // The engraving change is reported before the use case runs, so it is recorded even when
      // AlterUsingUseCaseWhereApplicable returns false. In that case no change notification is
      // raised.
      EngravingChangesManager.EngravingItemChanged(this.Id);
      if (!AlterUsingUseCaseWhereApplicable(Properties.Resources.strModifyEngravingProperty,Item.AlterPanelNameColor, value,this,seSensorUsesOnly: true))
        return;
      OnPropertyChanged(nameof(PanelNameColor));
    }
  }

  #endregion

  [PropertyGridPropertyForCategory("UICategory", "strPanelNameWithLocation")]
  public string PanelNameWithLocation
  {
    get
    {
      return Item.PanelNameWithLocation;
    }
    set
    {
      // An unchanged value returns without reporting an engraving change.
      if (Item.PanelNameWithLocation.Equals(value))
        return;
      EngravingChangesManager.EngravingItemChanged(this.Id);
      // Riser items go through the riser descriptor path and others through the space descriptor
      // path. Both receive the same label, the true flag and SuppressEventsMode.None.
      if (Item is Riser)
        AlterRiserDescriptor(Properties.Resources.strModifyEngravingProperty, value, true, SuppressEventsMode.None);
      else
        AlterSpaceDescriptor(Properties.Resources.strModifyEngravingProperty, value, true, SuppressEventsMode.None);
      OnPropertyChanged(nameof(PanelNameWithLocation));
    }
  }

  #region Engraving

  public bool IsEngravable
  {
    get
    {
      // Without an engraving manager the area counts as not engravable. The other engraving
      // members below call EngravingManager without this check.
      if (EngravingManager == null)
        return false;
      return EngravingManager.IsAreaEngravable(this);
    }
  }

  /// <summary>
  /// Asks the engraving manager by this model view's Id whether any engravable item exists.
  /// </summary>
  public bool HasEngravableLabels => EngravingManager.HasEngravableItem(this.Id);

  public bool IsAreaPanelNameVisible
  {
    get
    {
      // Panel name visibility is the engraving manager's answer for the PanelName text property.
      return EngravingManager.IsEngravable(this,EngravableTextProperties.PanelName);
    }
  }

  public bool IsPanelNameWithLocationVisible
  {
    get
    {
      // Same check for the PanelNameWithLocation text property.
      return EngravingManager.IsEngravable(this,EngravableTextProperties.PanelNameWithLocation);
    }
  }

  #endregion

  #region PanelControlsForSeriesController
  /// <summary>
  /// Each Show property below delegates to a virtual ShouldShow method, so its value follows any
  /// override.
  /// </summary>
  public bool ShowPanelControlsAlphabetControl
  {
    get
    {
      return ShouldShowPanelControlsAlphabetControl();
    }
  }

  /// <summary>
  /// Menu order is the CanvasEditorMenuItemRank value cast to int.
  /// </summary>
  public int PanelControlsAlphabetControlZOrder => (int)CanvasEditorMenuItemRank.PanelControlsAlphabet;

  public bool ShowPanelControlsAlphabetControlMenu
  {
    get
    {
      return ShouldShowPanelControlsAlphabetControlMenu();
    }
  }

  public bool ShowPanelControlsNumberingControl
  {
    get
    {
      return ShouldShowPanelControlsNumberingControl();
    }
  }

  public int PanelControlsNumberingControlZOrder => (int)CanvasEditorMenuItemRank.PanelControlsNumbering;

  public bool ShowPanelControlsNumberingControlMenu
  {
    get
    {
      return ShouldShowPanelControlsNumberingControlMenu();
    }
  }

  public int PanelControlsNumberingFormattingZOrder => (int)CanvasEditorMenuItemRank.PanelControlsNumberingFormatting;

  public bool ShowPanelControlsNumberingFormattingControl
  {
    get
    {
      return ShouldShowPanelControlsNumberingFormattingControl();
    }
  }

  public bool ShowPanelControlsNumberingFormattingMenu
  {
    get
    {
      return ShouldShowPanelControlsNumberingFormattingControlMenu();
    }
  }

  public int PanelControlsNumberingSetupZOrder => (int)CanvasEditorMenuItemRank.PanelControlsNumberingSetup;

  public bool ShowPanelControlsNumberingSetupControl
  {
    get
    {
      return ShouldShowPanelControlsNumberingSetupControl();
    }
  }

  public bool ShowPanelControlsNumberingSetupMenu
  {
    get
    {
      return ShouldShowPanelControlsNumberingSetupControlMenu();
    }
  }

  public int PanelControlsNumberingSkipsZOrder => (int)CanvasEditorMenuItemRank.PanelControlsNumberingSkips;

  public bool ShowPanelControlsNumberingSkipsControl
  {
    get
    {
      return ShouldShowPanelControlsNumberingSkipsControl();
    }
  }

  public bool ShowPanelControlsNumberingSkipsMenu
  {
    get
    {
      return ShouldShowPanelControlsNumberingSkipsControlMenu();
    }
  }

	/// <summary>
	/// Enable Scale Checker RDB for the last Processor in Area if there is atleast one Device in previous Processors.
	/// </summary>
  public bool DisableRDB
	{
    //If AuraControlPlusDEnabled, then Scale Checker features as LA area
    get => !Service.IsNull() && (Service.IsLightAppliance || (Service.Processor != null && Service.Processor.IsAuraControlPlusDEnabled) &&
        ProcessorSystem != null && ProcessorSystem.AreaModelViewsAssociatedInProcessorSystem().Last() == this?.Id);
    // The setter ignores the value and only raises a change notification, so any assignment makes
    // bindings re-read the computed getter. The getter is false while Service is null. Because &&
    // binds tighter than ||, it is true for a light appliance Service; otherwise it needs an
    // Aura-enabled processor, a processor system, and this area being the last in that system's
    // area list.
    set
    {
      OnPropertyChanged(nameof(this.DisableRDB));
    }
	}

	/// <summary>
	/// Common gate for all panel-control menus. Selected wallstations must belong to this area, and
	/// only then is the callback invoked, with true when add permission is not enabled.
	/// </summary>
	public bool ShouldShowPanelControlsN( CanvasEditorMenuItemRank  menuItemRank, Func<bool, bool> should)
  {
    return AreSelectedWallstationsPartOfSelectedArea() && should(!IsAddPermissionEnabled);
  }

  /// <summary>
  /// The callback ignores its read-only flag and answers with
  /// PanelControlsCanBeLabeledWithAlphabet.
  /// </summary>
  protected virtual bool ShouldShowPanelControlsAlphabetControl()
  {
    return ShouldShowPanelControlsN(CanvasEditorMenuItemRank.PanelControlsAlphabet, delegate (bool isReadOnly)
    {
      return PanelControlsCanBeLabeledWithAlphabet;
    });
  }

  /// <summary>
  /// Menu visibility follows control visibility unless an override separates them.
  /// </summary>
  protected virtual bool ShouldShowPanelControlsAlphabetControlMenu()
  {
    return ShouldShowPanelControlsAlphabetControl();
  }
 
  /// <summary>
  /// Empty by default; alphabet labeling changes anything only where a derived class overrides
  /// this.
  /// </summary>
  public virtual void AlterPanelControlsAlphabetPanelControlLabeling(bool value)
  {
  }

  /// <summary>
  /// Numbering needs only the wallstation gate and PanelControlsCanBeLabeledWithNumbers.
  /// </summary>
  protected virtual bool ShouldShowPanelControlsNumberingControl()
  {
    return ShouldShowPanelControlsN(CanvasEditorMenuItemRank.PanelControlsNumbering, delegate (bool isReadOnly)
    {
      return PanelControlsCanBeLabeledWithNumbers;
    });
  }

  protected virtual bool ShouldShowPanelControlsNumberingControlMenu()
  {
    return ShouldShowPanelControlsNumberingControl();
  }

  /// <summary>
  /// Empty by default; numbering setup has effect only through an override.
  /// </summary>
  public virtual void AlterPanelControlsNumberingSetup()
  {
  }

  protected virtual bool ShouldShowPanelControlsNumberingFormattingControl()
  {
    return ShouldShowPanelControlsN(CanvasEditorMenuItemRank.PanelControlsNumberingFormatting, delegate (bool isReadOnly)
    {
      // Formatting needs engraving settings with input data and a graphical area with button
      // engraving capabilities. Without any of these the control is hidden, whatever the numbering
      // support.
      if (EngravingManager.GetEngravingSettings(this) != null && EngravingManager.GetEngravingSettings(this).EngravingInputData != null && GraphicalAreaModelView != null && GraphicalAreaModelView.ButtonEngravingCapabilites != null)
        return PanelControlsCanBeLabeledWithNumbers;
      return false;
    });
  }

  protected virtual bool ShouldShowPanelControlsNumberingFormattingControlMenu()
  {
    return ShouldShowPanelControlsNumberingFormattingControl();
  }
  
  protected virtual bool ShouldShowPanelControlsNumberingSetupControl()
  {
    return ShouldShowPanelControlsN(CanvasEditorMenuItemRank.PanelControlsNumberingSetup, delegate (bool isReadOnly)
    {
      // Setup uses the same engraving prerequisites as formatting before checking number labeling.
      if (EngravingManager.GetEngravingSettings(this) != null && EngravingManager.GetEngravingSettings(this).EngravingInputData != null && GraphicalAreaModelView != null && GraphicalAreaModelView.ButtonEngravingCapabilites != null)
        return PanelControlsCanBeLabeledWithNumbers;
      return false;
    });
  }

  protected virtual bool ShouldShowPanelControlsNumberingSetupControlMenu()
  {
    return ShouldShowPanelControlsNumberingSetupControl();
  }

  protected virtual bool ShouldShowPanelControlsNumberingSkipsControl()
  {
    // Skips need no engraving prerequisites, only the gate and number labeling.
    return ShouldShowPanelControlsN(CanvasEditorMenuItemRank.PanelControlsNumberingSkips, delegate (bool isReadOnly)
    {
      return PanelControlsCanBeLabeledWithNumbers;
    });
  }

  protected virtual bool ShouldShowPanelControlsNumberingSkipsControlMenu()
  {
    return ShouldShowPanelControlsNumberingSkipsControl();
  }

  /// <summary>
  /// Empty by default, like the other alter hooks; it receives the numbering setup view model.
  /// </summary>
  public virtual void AlterPanelControlsNumberingNormalNumbering(PanelControlsNumberingSetupViewModel panelControlsNumberingSetupViewModel)
  {
  }

  /// <summary>
  /// Empty by default; formatting changes take effect only through an override.
  /// </summary>
  public virtual void AlterPanelControlsNumberingNumberingFormatting(PanelControlsNumberingSetupViewModel panelControlsNumberingSetupViewModel)
  {
  }

  /// <summary>
  /// Empty by default; skip changes take effect only through an override.
  /// </summary>
  public virtual void AlterPanelControlsNumberingSkips(PanelControlsNumberingSetupViewModel panelControlsNumberingSetupViewModel)
  {
  }

  public bool ShowExportLEAPDatabaseMenu
  {
    get
    {
      return ShouldShowExportLEAPDatabaseMenu();
    }
  }
  
  public int ExportLEAPDatabaseControlMenuZOrder => (int)CanvasEditorMenuItemRank.ExportToLEAPFormat;

  private bool ShouldShowExportLEAPDatabaseMenu()
	{
		// The export menu appears only for a StandardProcessor system that either has no subnet
		// processor system or is the controller root.
		return ProcessorSystem != null &&
					 ProcessorSystem.Processor is StandardProcessor &&
					 (ProcessorSystem.SubnetProcessorSystem.IsNull() || ProcessorSystem.IsControllerRoot);
	}

	#endregion
}
