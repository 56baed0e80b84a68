/*
 * Works out which zones, or which thermostat keypad buttons, a selected control may be assigned
 * to. The selection is a keypad button, slider, DMX channel or switch leg controller, and the
 * result feeds an assignment list. Each filter builds its candidates from an area's collections
 * and narrows them in three stages: load-type compatibility, then device-type rules, then existing
 * assignments. The filter returns the list it built, and for leaf areas it also stores a second,
 * sometimes narrower list in the area's FilteredAssignableObjectCollection. The filters also
 * change state on the zones they accept, either clearing or replacing their switch-leg
 * collections, so the order in which filters run matters.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
  /// <summary>
  /// Definition of Input-Output Options Type
  /// </summary>
  public partial class InputOutputOptionFilter : TypeSafeEnum
  {
    #region private Methods

    /// <summary>
    /// This method filters the keypad buttons for See Temp and Palladiom thermostat control
    /// keypads.
    /// </summary>
    /// <param name="area">AreaModelView</param>
    /// <param name="swlc">Switch Leg Controller</param>
    /// <returns>List of ZoneControlUIModelView</returns>
    private static List<ZoneControlUIModelView> FilterseeTempAndPalladiomThermostatKeypads(
      AreaModelView area,
      SwitchLegControllerModelView swlc)
    {
      // A null tpd means the controller's parent is not a third-party device, so control falls
      // through to the general query at the end of the method.
      var tpd = swlc.ParentModelView as ThirdPartyDeviceModelView;
      HVACZoneModelView hvacZoneModelView = (swlc.AssociatedZone as HVACZoneModelView);

      // Residential HVAC devices split the candidate buttons by zone configuration type. Every
      // branch uses hvacZoneModelView.IsCompatibleWithDevice to decide which devices qualify.
      if (tpd != null && tpd.IsResidentialHVAC)
      {
        // first section of the IFs  or second section of IF based on if zone is assigned to keypads.
        if (tpd.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType
            == ZoneConfigurationTypes.VirtualZonePerStagePerIEM)
        {
          // With one virtual zone per stage, only devices configured for split zones are used, and
          // from them only the buttons not reserved for the cool zone.
          return area.ControlStationModelViewCollection
            .SelectMany(t => t.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>())
            .Where(d => d.IsConfiguredForSplitZone && hvacZoneModelView.IsCompatibleWithDevice(d))
            .SelectMany(device => device.ZoneControlUIModelViewCollection
            .Where(zcui => !zcui.IsConfiguredOnlyForCoolZone)).ToList();
        }
        else if (tpd.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType
                 == ZoneConfigurationTypes.SeparateCoolingZoneGroupPerIEM)
        {
          // With separate cooling zone groups, the result is the complement of the previous
          // branch: buttons on split-zone devices that are configured only for the cool zone.
          return area.ControlStationModelViewCollection
            .SelectMany(t => t.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>())
            .Where(d => d.IsConfiguredForSplitZone && hvacZoneModelView.IsCompatibleWithDevice(d)).SelectMany(
              device => device.ZoneControlUIModelViewCollection.Where(zcui => zcui.IsConfiguredOnlyForCoolZone))
            .ToList();
        }

        // Any other configuration type takes every button, but only from devices that are not
        // configured for split zones.
        return area.ControlStationModelViewCollection
          .SelectMany(t => t.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>())
          .Where(d => !d.IsConfiguredForSplitZone && hvacZoneModelView.IsCompatibleWithDevice(d))
          .SelectMany(device => device.ZoneControlUIModelViewCollection).ToList();
      }


      // Non-residential or non-third-party controllers take every button on every compatible
      // device in the area, with no split-zone test.
      return area.ControlStationModelViewCollection
        .SelectMany(t => t.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>())
        .Where(d => hvacZoneModelView.IsCompatibleWithDevice(d))
        .SelectMany(device => device.ZoneControlUIModelViewCollection).ToList();
    }

    /// <summary>
    /// This method filters zones for left have mode.
    /// </summary>
    /// <param name="args">args</param>
    /// <returns>filtered zones</returns>
    private static IEnumerable FilterZones(FilterArgs args)
    {
      AreaModelView area = args.Area;
      ZoneControlUIModelView zoneControlUIModelView = args.SelectedObject as ZoneControlUIModelView;
      // editFilteredZones becomes the return value, and removedFilteredZones becomes the area's
      // list. A display mode that matches no case leaves both lists empty.
      List<DomainObjectModelViewBase> editFilteredZones = new List<DomainObjectModelViewBase>();
      List<DomainObjectModelViewBase> removedFilteredZones = new List<DomainObjectModelViewBase>();
      List<LoadType> compatibleLoadtypes = new List<LoadType>();

      // Load-type filtering happens only for these kinds of button. For any other button
      // compatibleLoadtypes stays empty, and the later load check is skipped entirely.
      if ((zoneControlUIModelView.AssignedSwitchLegControllerModelView != null) ||
          (args.SelectedObject is SliderZoneControlUIModelView) ||
          args.SelectedObject is DMXChannelZoneControlUIModelView ||
          zoneControlUIModelView.ParentControlStationDeviceType == ControlStationDeviceType.GrafikTControlStationDevice)
      {
        compatibleLoadtypes = GetCompatibleLoatTypes(zoneControlUIModelView);
      }

      var allEligibleZones = new List<ZoneModelView>();
      // Stairwell load zones are never offered, in any display mode.
      allEligibleZones = (from p in area.ZoneModelViewCollection where p.IsStairwellLoadZone != true select p).ToList();

      if (compatibleLoadtypes.Count > 0)
      {
        // A zone survives only if the first fixture of every one of its zonables has a load type
        // in the list. One mismatching zonable drops the whole zone. A zone with no zonables
        // passes, because All is true on an empty collection.
        allEligibleZones = (from zone in allEligibleZones
                            where zone.AssociatedZonableModelViewCollection.All(zonable =>
                              compatibleLoadtypes.Contains(zonable.GetAssociatedFixtures().First().LoadType)
                            )
                            select zone).ToList();
      }

      switch (args.DisplayMode)
      {
        // Both "not assigned" modes share the same logic. In these modes the area receives exactly
        // the returned list.
        case AssignmentDisplayMode.NotAssignedToZoneInCurrentDevice:
        case AssignmentDisplayMode.NotAssignedToZoneInCurrentSystem:
          ControlStationDeviceType deviceType = zoneControlUIModelView.ParentControlStationDeviceType;

          // Remote dimmers and switches are judged by a single device-type rule, with none of the
          // per-button checks below.
          if (deviceType.IsRemoteDimmerOrSwitch())
          {
            foreach (var zone in allEligibleZones)
            {
              if (CanZoneBeAssignedOnRemoteDimmerAndSwitch(zone, deviceType))
              {
                editFilteredZones.Add(zone);
                ClearAssignmentCollectionsForZone(zone);
              }
            }
          }
          else if (zoneControlUIModelView.ParentControlStationDeviceType == ControlStationDeviceType.DMXSceneController)
          {
            // DMX scene controllers reject any zone already controlled from an EchoLink-family
            // device, and apply the full CanAssignZone validation (prevalidateAllRules defaults to
            // true).
            foreach (var zone in allEligibleZones)
            {
              if (CanAssignZoneOnDMXInputDevice(zone, zoneControlUIModelView))
              {
                editFilteredZones.Add(zone);
                ClearAssignmentCollectionsForZone(zone);
              }
            }
          }
          else
          {
            foreach (var zone in allEligibleZones)
            {
              // A zone is considered if at least one of its zonables has no controller yet, or if
              // the button is a remote zone. A remote zone skips the free-zonable test.
              if ((zone.AssociatedZonableModelViewCollection.Count(p => p.ZonableControllerModelView == null) > 0) ||
                  zoneControlUIModelView.IsRemoteZone)
              {
                // The lighter CanAssignZone check runs first. DMX channels must then also pass the
                // full check with prevalidateAllRules set to true.
                if (zoneControlUIModelView.CanAssignZone(zone, false))
                {
                  if (zoneControlUIModelView is DMXChannelZoneControlUIModelView)
                  {
                    if (zoneControlUIModelView.CanAssignZone(zone, true))
                    {
                      editFilteredZones.Add(zone);
                      ClearAssignmentCollectionsForZone(zone);
                    }
                  }
                  //If no button is assigned to zone, add it to the filter collection.
                  else if (zone.AssociatedZoneControlUIModelViewCollection.Count == 0)
                  {
                    editFilteredZones.Add(zone);
                    ClearAssignmentCollectionsForZone(zone);
                  }
                  else if (zone.AssociatedZoneControlUIModelViewCollection.Count > 0)
                  {
                    // A zone qualifies here when every button already on it belongs to a device
                    // that can control zones on other devices and sits on a different parent from
                    // this button. For example, one existing button on another keypad whose device
                    // cannot control other devices fails this test.
                    if (zone
                          .AssociatedZoneControlUIModelViewCollection.Count(zoneControl =>
                            !zoneControl.DeviceModelView.CanControlZonesAssignedOnOtherDevices()
                            || zoneControl.ParentModelView == zoneControlUIModelView.ParentModelView) ==
                        0)
                    {
                      editFilteredZones.Add(zone);
                      ClearAssignmentCollectionsForZone(zone);
                    }
                    else if (zoneControlUIModelView.DeviceModelView.CanControlZonesAssignedOnOtherDevices())
                    {
                      //If device has no button is assigned to zone, add it to the filter collection.
                      if (zone.AssociatedZoneControlUIModelViewCollection.Count(zoneControl =>
                            zoneControl.ParentModelView == zoneControlUIModelView.ParentModelView) == 0)
                      {
                        // In that case it is enough that no existing button shares this button's
                        // parent, so one keypad never gets two buttons on the same zone.
                        editFilteredZones.Add(zone);
                        ClearAssignmentCollectionsForZone(zone);
                      }
                    }
                  }
                }
              }
            }
          }

          // Both names now refer to the same list instance. Any later change to one would show in
          // the other.
          removedFilteredZones = editFilteredZones;
          break;
        case AssignmentDisplayMode.AlreadyAssignedToZoneInCurrentSystem:
        // The "already assigned" modes return every zone that passes CanAssignZone. The list for
        // the area is then narrowed according to whether the button is remote.
        case AssignmentDisplayMode.AlreadyAssignedToZoneInCurrentDevice:
          ControlStationDeviceType deviceControlType = zoneControlUIModelView.ParentControlStationDeviceType;

          if (deviceControlType.IsRemoteDimmerOrSwitch())
          {
            foreach (var zone in allEligibleZones)
            {
              // This is the same device-type rule as in the "not assigned" modes, and here too the
              // area receives the same list that is returned.
              if (CanZoneBeAssignedOnRemoteDimmerAndSwitch(zone, zoneControlUIModelView.ParentControlStationDeviceType))
              {
                editFilteredZones.Add(zone);
                ClearAssignmentCollectionsForZone(zone);
              }
            }

            removedFilteredZones = editFilteredZones;
          }
          else if (zoneControlUIModelView.ParentControlStationDeviceType == ControlStationDeviceType.DMXSceneController)
          {
            foreach (var zone in allEligibleZones)
            {
              // Passing false skips the rules for multiple buttons and schedules, so zones that
              // already have controls still appear.
              if (CanAssignZoneOnDMXInputDevice(zone, zoneControlUIModelView, false))
              {
                editFilteredZones.Add(zone);
                ClearAssignmentCollectionsForZone(zone);
              }
            }

            // Only a remote DMX channel on a device that can control other devices' zones fills
            // the area list here. Otherwise the area's list stays empty for DMX scene controllers
            // in this mode.
            if (zoneControlUIModelView.IsRemoteZone && zoneControlUIModelView.DeviceModelView != null &&
                zoneControlUIModelView.DeviceModelView.CanControlZonesAssignedOnOtherDevices() &&
                zoneControlUIModelView.ObjectType == ObjectType.DMXChannelZoneControlUI)
            {
              //This would prefilter the zone based on Remote and have mode since remote device or zone that is oly involved in sequence operation
              // can only be assigned to remote keypad\ devices and also can be assigned multiple control button.
              removedFilteredZones = editFilteredZones
                .Where(zone => ((ZoneModelView)zone).AssociatedZoneControlUIModelViewCollection
                  .All(zoneControl =>
                    zoneControl.ParentModelView != zoneControlUIModelView.ParentModelView &&
                    zoneControl.ObjectType != ObjectType.DMXChannelZoneControlUI)).ToList();
            }
          }
          else
          {
            foreach (var zone in allEligibleZones)
            {
              // The lighter validation lets zones that are already assigned through.
              if (zoneControlUIModelView.CanAssignZone(zone, false))
              {
                editFilteredZones.Add(zone);
                ClearAssignmentCollectionsForZone(zone);
              }
            }

            if (zoneControlUIModelView.IsRemoteZone)
            {
              if (zoneControlUIModelView.DeviceModelView != null &&
                  zoneControlUIModelView.DeviceModelView.CanControlZonesAssignedOnOtherDevices())
              {
                if (zoneControlUIModelView.ObjectType == ObjectType.DMXChannelZoneControlUI)
                {
                  //This would prefilter the zone based on Remote and have mode since remote device or zone that is oly involved in sequence operation
                  // can only be assigned to remote keypad\ devices and also can be assigned multiple control button.
                  removedFilteredZones = editFilteredZones
                    .Where(zone => ((ZoneModelView)zone).AssociatedZoneControlUIModelViewCollection
                      .All(zoneControl =>
                        zoneControl.ParentModelView != zoneControlUIModelView.ParentModelView &&
                        zoneControl.ObjectType != ObjectType.DMXChannelZoneControlUI)).ToList();
                }
                else
                {
                  // Other remote buttons on such devices see zones that have no button on the same
                  // parent, whatever the existing buttons are.
                  removedFilteredZones = editFilteredZones
                    .Where(zone => ((ZoneModelView) zone).AssociatedZoneControlUIModelViewCollection
                      .Count(zoneControl =>
                        zoneControl.ParentModelView == zoneControlUIModelView.ParentModelView) == 0).ToList();
                }
              }
              else
              {
                // A remote button on a device that cannot control other devices' zones sees zones
                // that have no remote button from another device of that kind.
                removedFilteredZones = editFilteredZones
                  .Where(p => ((ZoneModelView) p).AssociatedZoneControlUIModelViewCollection.Count(zone =>
                    zone.IsRemoteZone && !zone.DeviceModelView.CanControlZonesAssignedOnOtherDevices()) == 0).ToList();
              }
            }
            else
            {
              // A local button sees zones that have no local buttons and still have at least one
              // assigned switch leg without a controller.
              removedFilteredZones =
                editFilteredZones.OfType<ZoneModelView>()
                  .Where(p => p.AssociatedZoneControlUIModelViewCollection.Count(zone => !zone.IsRemoteZone) == 0 &&
                              p.GetAssignedSwitchLegModelViews().Count(swl =>
                                swl.SwitchLegControllerAssignedTo == null) > 0).OfType<DomainObjectModelViewBase>()
                  .ToList();
            }
          }

          break;
      }

      // Only leaf areas receive the narrowed list. The caller gets editFilteredZones either way.
      if (args.Area.IsLeaf)
      {
        args.Area.FilteredAssignableObjectCollection = removedFilteredZones;
      }

      return editFilteredZones;
    }

    /// <summary>
    /// This method filters whether a DMX zone's associated zonable model view objects are associated to the same DMX device type, only if zone assignment is not a device monitor.
    /// </summary>
    /// <param name="zone">ZoneModelView</param>
    /// <param name="zoneControlUI">ZoneControlUIModelView</param>
    /// <param name="prevalidateAllRules"> "prevalidateAllRules" parameter is used to check if multiple button or schedule featyures are used</param>
    /// <returns></returns>
    // ReSharper disable once InconsistentNaming
    private static bool CanAssignZoneOnDMXInputDevice(ZoneModelView zone, ZoneControlUIModelView zoneControlUI, bool prevalidateAllRules=true)
    {
      // Operator precedence groups this as (collection not null and any EchoLink parent) or failed
      // CanAssignZone. A null collection therefore skips only the EchoLink test.
      if ((zone.AssociatedZoneControlUIModelViewCollection != null) && zone.AssociatedZoneControlUIModelViewCollection.Any(z => (z.ParentControlStationDevice != null) && z.ParentControlStationDevice.DeviceFamilyType == DeviceFamily.EchoLinkDevice) ||
        !zoneControlUI.CanAssignZone(zone, prevalidateAllRules))
      {
        return false;
      }
      return true;
    }
    //Invoke this method before updating the UI. We do not want to update the ComboBox or the the master detail treeview with the filtered arguments.
    /// <summary>
    /// This method clears assignment collections for zone.
    /// </summary>
    /// <param name="zone">ZoneModelView</param>
    private static void ClearAssignmentCollectionsForZone(ZoneModelView zone)
    {
      // Zones accepted by FilterZones lose any one-element switch-leg lists that
      // FilterZonesWithoutSwitchlegs may have set on them earlier.
      zone.AssignableSwitchLegModelViewCollection = null;
      zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection = null;
    }

    /// <summary>
    /// This method filters zones without switch legs.
    /// </summary>
    /// <param name="args">args</param>
    /// <returns>filtered switch legs from zones</returns>
    private static IEnumerable FilterZonesWithoutSwitchlegs(FilterArgs args)
    {
      var area = args.Area;
      var swlcModelView = args.SelectedObject as SwitchLegControllerModelView;
      var allEligibleZones = new List<DomainObjectModelViewBase>();
      var editFilteredZones = new List<DomainObjectModelViewBase>();
      // Candidates are limited to the area's assignable zones whose LoadType is in the list this
      // call returns.
      var compatibleLoadtypes = GetCompatibleLoadsForSwitchLegController(swlcModelView);

      var zones = (from p in area.AssignableZonesCollection
                   where compatibleLoadtypes.Contains(p.LoadType)
                   select p).ToList();

      switch (args.DisplayMode)
      {
        case AssignmentDisplayMode.NotAssignedToZoneInCurrentSystem:
        case AssignmentDisplayMode.NotAssignedToZoneInCurrentDevice:
          {
            // zone && LoadType check for Remote, zone && LoadType check for AdvancedMode DualCircuit
            foreach (var zone in zones)
            {
              // Only each zone's first assigned switch leg is examined. It must have no controller
              // yet and must pass the lighter CanAssignSwitchLeg check.
              if (zone.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo == null &&
                  swlcModelView.CanAssignSwitchLeg(zone.GetAssignedSwitchLegModelViews().First(), false))
              {
                editFilteredZones.Add(zone);
                // Each accepted zone gets two separate new collections, each holding just that
                // first switch leg. Whatever these properties held before is replaced.
                zone.AssignableSwitchLegModelViewCollection =
                  new ObservableCollection<SwitchLegModelView>(
                    new List<SwitchLegModelView>
                    {
                      zone.GetAssignedSwitchLegModelViews()
                        .First()
                    });
                zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection =
                  new ObservableCollection<SwitchLegModelView>(
                    new List<SwitchLegModelView>
                    {
                      zone.GetAssignedSwitchLegModelViews()
                        .First()
                    });
              }
            }

            // In these modes the area list and the returned list are the same instance.
            allEligibleZones = editFilteredZones;
          }
          break;
        case AssignmentDisplayMode.AlreadyAssignedToZoneInCurrentSystem:
        case AssignmentDisplayMode.AlreadyAssignedToZoneInCurrentDevice:
          {
            // zone && LoadType check for Local, zone && LoadType check for AdvancedMode DualCircuit
            //swlcModelView not null scenario occurs for combo box filter
            foreach (var zone in zones)
            {
              //ddon't show switch legs in conbobox that are associated with swithception modules
              if (!DoesSwitchlegHasAutoAddedDevice(zone.GetAssignedSwitchLegModelViews().First()))
              {
                // Here the switch leg may already belong to a controller. Only legs with an
                // auto-added device are excluded, in the check above.
                if (swlcModelView.CanAssignSwitchLeg(zone.GetAssignedSwitchLegModelViews().First(), false))
                {
                  editFilteredZones.Add(zone);

                  zone.AssignableSwitchLegModelViewCollection =
                    new ObservableCollection<SwitchLegModelView>(
                      new List<SwitchLegModelView>
                      {
                        zone.GetAssignedSwitchLegModelViews()
                          .First()
                      });
                  zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection =
                    new ObservableCollection<SwitchLegModelView>(
                      new List<SwitchLegModelView>
                      {
                        zone.GetAssignedSwitchLegModelViews()
                          .First()
                      });
                }
              }
            }

            // The area list keeps only zones whose first switch leg is still free. The returned
            // list also includes zones already assigned to a controller.
            allEligibleZones = editFilteredZones.Where(p =>
                (p as ZoneModelView).GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo == null)
              .ToList();
            break;
          }
      }

      // As in FilterZones, only leaf areas store the narrowed list.
      if (area.IsLeaf)
      {
        area.FilteredAssignableObjectCollection = allEligibleZones;
      }

      return editFilteredZones;
    }

    /// <summary>
    /// This method retrieve the list of compatible load type list for output option.
    /// </summary>
    /// <param name="zoneControlUI">zone control ui</param>
    /// <returns>Compatible load type list</returns>
    private static List<LoadType> GetCompatibleLoatTypes(ZoneControlUIModelView zoneControlUI)
    {
      List<LoadType> loadTypes = new List<LoadType>();

      // The base list depends on whether the button is remote (see
      // GetCompatibleLoadTypeForZoneControlUi).
      loadTypes = GetCompatibleLoadTypeForZoneControlUi(zoneControlUI);
      {
        var deviceModelView = zoneControlUI.DeviceModelView as ControlStationDeviceModelView;
        if (deviceModelView != null)
        {
          var deviceType = (ControlStationDeviceType)deviceModelView.DeviceType;
          // These wireless, processor and repeater device types, and any device in the MqttRemote
          // family, can widen the list, but only when the device is in auto mode.
          if (deviceModelView.DeviceFamilyType == DeviceFamily.MqttRemote || deviceType == ControlStationDeviceType.MaestroWirelessDimmer ||
            deviceType == ControlStationDeviceType.MaestroWirelessSwitch || deviceType.IsMaestroWirelessDimmerSwitchSensor() ||
            deviceType == ControlStationDeviceType.RadioRa3Processor || deviceType == ControlStationDeviceType.RadioRa2Select ||
            deviceType == ControlStationDeviceType.RadioMasterRepeater || deviceType == ControlStationDeviceType.RnRRepeater)
          {
            // Union adds the auto-dimmer load types without duplicates. Types already in the base
            // list appear once.
            if (deviceModelView.IsAuto)
            {
              //Collate output tyoe for input side of dimmers.
              loadTypes = loadTypes.Union(GetAllCompatibleLoadTypeForAutoDimmer(deviceModelView)).ToList();
            }
          }
        }
      }

      return loadTypes;
    }

    /// <summary>
    /// This method gets the compatible load type for zone control ui.
    /// </summary>
    /// <param name="zoneControlUI">zone control ui</param>
    /// <returns>list of load types</returns>
    private static List<LoadType> GetCompatibleLoadTypeForZoneControlUi(ZoneControlUIModelView zoneControlUI)
    {
      List<LoadType> loadTypes = new List<LoadType>();

      // Remote buttons are not tied to a controller, so their list is built by testing every
      // LoadType enum value against a device-specific predicate.
      if (zoneControlUI.IsRemoteZone)
      {
        if ((zoneControlUI.DeviceModelView as ControlStationDeviceModelView).ControlStationDeviceInfo
            .ControlStationDeviceType == ControlStationDeviceType.GrafikTControlStationDevice)
        {
          // GrafikT devices keep only the values that IsLoadAssignableOnGrafikTDevice accepts.
          var grafikLoadTypes = Enum.GetValues(typeof(LoadType));

          foreach (LoadType loadType in grafikLoadTypes)
          {
            if (loadType.IsLoadAssignableOnGrafikTDevice())
            {
              loadTypes.Add(loadType);
            }
          }
        }
        else
        {
          // All other remote devices keep the values that IsRemoteAssignableLightingLoadType
          // accepts.
          var deviceLoadTypes = Enum.GetValues(typeof(LoadType));

          foreach (LoadType loadType in deviceLoadTypes)
          {
            if (loadType.IsRemoteAssignableLightingLoadType())
            {
              loadTypes.Add(loadType);
            }
          }
        }
      }
      else
      {
        // Local buttons take a copy of the assigned controller's controllable load types, so the
        // Union below does not change the controller's own list.
        loadTypes = zoneControlUI.AssignedSwitchLegControllerModelView.ControllableLoadTypeList.ToList();

        //Check for Loadtype specified for adm (analog dimmer module) device.
        if (zoneControlUI.AssignedSwitchLegControllerModelView.SwitchLegControllerInfo != null &&
            zoneControlUI.AssignedSwitchLegControllerModelView.SwitchLegControllerInfo.CompatibleLoadInterfaceList
            .Count > 0)
        {
          // Controllers whose info lists any compatible load interfaces add the load types derived
          // from those interfaces. Union keeps each type once.
          loadTypes = loadTypes.Union(
            GetCompatibleLoadTypeFromLoadInterfaceForSwitchLegControllerInfo(zoneControlUI
              .AssignedSwitchLegControllerModelView.SwitchLegControllerInfo)).ToList();
        }
      }

      return loadTypes;
    }

    #endregion
  }
}
