/*
 * Provides static filters that decide which zones, switch legs and sensors can be offered for
 * assignment to the object selected in an area. FilterZonesAndSwitchlegsForSelectedObject gathers
 * zones that still hold assignable switch legs after per-zone filtering. It then adds zoneless
 * switch legs, either those compatible with a selected switch-leg controller or those eligible for
 * a selected link or enclosure assignment. FilterQSMWirelessSensors selects wireless and
 * contact-closure sensors for a selected sensor-connection association, using the compatibility
 * and assignment helpers below. Both filters also write a list into the area's
 * FilteredAssignableObjectCollection, which can differ from the sequence they return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.ModelViews {
   public partial class InputOutputOptionFilter:TypeSafeEnum  {
         /// <summary>
         /// Builds the candidate list in three stages: zones, then controller-compatible loose
         /// switch legs, then link switch legs. The area's stored collection is a narrower,
         /// unassigned-only view of the same candidates.
         /// </summary>
         private static IEnumerable FilterZonesAndSwitchlegsForSelectedObject(FilterArgs args)
        {
            AreaModelView selectedArea = args.Area;
            ModelViewBase assignableTargetAsSource = args.SelectedObject as ModelViewBase;
            SwitchLegControllerModelView selectedSwitchLegController = args.SelectedObject as SwitchLegControllerModelView;
            List<DomainObjectModelViewBase> zoneAndSwitchLegModelViews = new List<DomainObjectModelViewBase>();
            // Each zone is refiltered by UpdateSwitchlegsForZone with the zone put into the
            // arguments. The count check reads AssignableSwitchLegModelViewCollection after that
            // call, so the call must come first. A zone is kept only when at least one assignable
            // leg remains.
            foreach (ZoneModelView zone in selectedArea.AssignableZonesCollection)
            {
                UpdateSwitchlegsForZone(new FilterArgs(zone, args.DisplayMode, assignableTargetAsSource,args.TargetAssignmentType));
                if (zone.AssignableSwitchLegModelViewCollection != null && zone.AssignableSwitchLegModelViewCollection.Count > 0)
                {
                    zoneAndSwitchLegModelViews.Add(zone);
                }
            }
            // Runs only for a selected switch-leg controller, and not when the target is
            // ZonesWithAssociatedSwitchLegs. Candidates are legs outside any zone that are not
            // shade legs and whose LoadType is among the controller's compatible loads. In the two
            // unassigned modes, legs already on a controller are dropped.
            // FilterSwitchLegBasedOnSwitchLegController then gets the controller wrapped in a
            // one-item list.
            if (selectedSwitchLegController != null && args.TargetAssignmentType != AssignmentTypeEnum.ZonesWithAssociatedSwitchLegs)
            {
                List<SwitchLegModelView> compatibleSwitchLegs = selectedArea.SwitchLegModelViewCollection.
                Where(swl => swl.AssociatedZone == null).ToList();
                List<LoadType> compatibleLoads = GetCompatibleLoadsForSwitchLegController(selectedSwitchLegController);
                compatibleSwitchLegs = compatibleSwitchLegs.Where(swl => !(swl is ShadeSwitchLegModelView) && compatibleLoads.Contains(swl.LoadType)).ToList();
                if (args.DisplayMode == AssignmentDisplayMode.UnassignedCompatible || args.DisplayMode == AssignmentDisplayMode.UnassignedCompatibleAndIncompatible)
                {
                    compatibleSwitchLegs = compatibleSwitchLegs.Where(swl => swl.SwitchLegControllerAssignedTo == null).ToList();
                }
                FilterSwitchLegBasedOnSwitchLegController(new List<SwitchLegControllerModelView> { selectedSwitchLegController }, compatibleSwitchLegs).ForEach(switchLeg => zoneAndSwitchLegModelViews.Add(switchLeg));
            }
            // An enclosure assignment takes precedence and supplies its own link. Otherwise the
            // selected object itself is tried as a link. Either way, a null link skips link
            // handling.
            EnclosureAssignment enclAssignment = args.SelectedObject as EnclosureAssignment;
            LinkModelView link = null;
            List<SwitchLegModelView> filteredLinkSwitchLegs = null;
            if(enclAssignment!=null)
            {
                link = enclAssignment.LinkModelView;
            }
            else
            {
                link=args.SelectedObject as LinkModelView;
            }
            if (link != null)
            {
                // Link candidates start from the area's switch legs that have no associated zone,
                // before the link-specific filter narrows them.
                filteredLinkSwitchLegs = selectedArea.SwitchLegModelViewCollection.Where(switchleg => switchleg.AssociatedZone == null).ToList();
                filteredLinkSwitchLegs = FilterSwitchLegBasedOnLinkModelView(link, filteredLinkSwitchLegs);
            }
            // Runs only when the arguments carry no zone and the area is a leaf. The stored
            // collection keeps switch legs with no controller and zones whose
            // display-option-filtered leg collection is non-empty. In modes that include assigned
            // legs, a controller-assigned leg can therefore be returned but not stored.
            if (args.ZoneModelView == null && zoneAndSwitchLegModelViews != null && selectedArea.IsLeaf)
            {
                selectedArea.FilteredAssignableObjectCollection = zoneAndSwitchLegModelViews.Where
                    (load =>
                    CheckIsSwitchLegAssignedOrZoneWithFilteredSwitchlegs(load)
                    ).ToList();

            }
            if(filteredLinkSwitchLegs!=null)
            {
                // The stored collection receives only link legs with no controller, whatever the
                // display mode. Union skips items already present under the element type's
                // equality.
                selectedArea.FilteredAssignableObjectCollection = selectedArea.FilteredAssignableObjectCollection.Union(filteredLinkSwitchLegs.Where(p => p.SwitchLegControllerAssignedTo == null).OfType<DomainObjectModelViewBase>().ToList()).ToList();
                // All and UnassignedAndAssignedCompatible return every link leg. The two
                // unassigned modes return only link legs with no controller. Any other mode falls
                // through to the plain zone and controller list.
                switch(args.DisplayMode)
                {
                    case AssignmentDisplayMode.All:
                    case AssignmentDisplayMode.UnassignedAndAssignedCompatible:
                        return zoneAndSwitchLegModelViews.Union(filteredLinkSwitchLegs.OfType<DomainObjectModelViewBase>().ToList()).AsEnumerable();
                    case AssignmentDisplayMode.UnassignedCompatible:
                    case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                        return zoneAndSwitchLegModelViews.Union(filteredLinkSwitchLegs.Where(switchleg => (switchleg.SwitchLegControllerAssignedTo == null)).OfType<DomainObjectModelViewBase>().ToList()).AsEnumerable();

                }
              
            }

            return zoneAndSwitchLegModelViews.AsEnumerable();
        }

         /// <summary>
         /// A switch leg passes only when no controller holds it. A zone passes only when its
         /// display-filtered leg collection has entries. Any other item type yields false.
         /// </summary>
         private static bool CheckIsSwitchLegAssignedOrZoneWithFilteredSwitchlegs(DomainObjectModelViewBase load)
         {
             SwitchLegModelView switchLeg = load as SwitchLegModelView;
             if (switchLeg != null && switchLeg.SwitchLegControllerAssignedTo == null)
             {
                 return true;
             }
             ZoneModelView zone = load as ZoneModelView;
             if (zone != null && zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Count > 0)
             {
                 return true;
             }
             return false;
         }

         /// <summary>
         /// Returns true when nothing ties the sensor to a link. That is the case when its parent
         /// control station device has no link nodes, or its first link node has no LinkAssignedTo.
         /// It is also true for parents that are an area, sensor group or enclosure device. Any
         /// other parent yields false.
         /// </summary>
         private static bool IsAssignedOnLink(SensorBaseModelView sensorModelView)
         {
             bool isAssignable = false;
             ControlStationDeviceModelView controlStationDevice = sensorModelView.ParentModelView as ControlStationDeviceModelView;
             if ((controlStationDevice != null &&
                  (controlStationDevice.LinkNodeModelViewCollection.Count == 0 ||
                   controlStationDevice.LinkNodeModelViewCollection[0].LinkAssignedTo == null)) ||
                 sensorModelView.ParentModelView is AreaModelView ||
                 sensorModelView.ParentModelView is SensorGroupModelView ||
                 sensorModelView.ParentModelView is EnclosureDeviceModelView)
             {
                 isAssignable = true;
             }
             return isAssignable;
         }

         /// <summary>
         /// Scans every device sensor association on the same parent device. The sensor types count
         /// as compatible when any association's flags share at least one bit with the given flags,
         /// so a bitwise AND above zero means a match.
         /// </summary>
         private static bool IsSensorTypeCompatibleWithDeviceSensorAssociation(DeviceSensorAssociationModelView deviceSensorAssociation, SensorTypes sensorTypes)
         {
             return (deviceSensorAssociation.ParentModelView as DeviceModelViewBase).DeviceSensorAssociationModelViewCollection
                 .FirstOrDefault(deviceSensorAssociationModelView => (deviceSensorAssociationModelView.DeviceSensorAssociationInfo.SensorTypes & sensorTypes) > 0) != null;
         }

         /// <summary>
         /// Uses only the first device of the associated device group. Matches when any of its
         /// sensor connections shares a SensorTypes flag with the given types.
         /// </summary>
         private static bool IsSensorTypeCompatibleWithDeviceSensorAssociation(SensorSensorConnectionAssociationModelView sensorConnectionAssociationModelView, SensorTypes sensorTypes)
         {
             return sensorConnectionAssociationModelView.AssociatedDeviceGroup.DeviceModelViewCollection[0].SensorConnectionModelViewCollection
                 .FirstOrDefault(sensorConnection => (sensorConnection.SensorConnectionDetailInfo.SensorTypes & sensorTypes) > 0) != null;
         }

         /// <summary>
         /// Any sensor other than a sensor group with a secondary sensor is accepted. Such a group
         /// needs a primary child sensor and a SensorTypes overlap with the connection.
         /// </summary>
         private static bool SensorGroupSensorCompatible(SensorBaseModelView sensorModelView, SensorConnectionModelViewBase sensorConnection)
         {
             bool isCompatible = true;
             SensorGroupModelView sensorGroup = sensorModelView as SensorGroupModelView;
             if (sensorGroup != null && sensorGroup.HasSecondarySensor)
             {
                 isCompatible = sensorGroup.ChildSensors.Any(sensor => sensor.IsPrimarySensor) &&
                                IsSensorTypeCompatibleWithSensorConnection(sensorConnection, sensorModelView);
             }
             return isCompatible;
         }

         private static bool IsSensorTypeCompatibleWithSensorConnection(SensorConnectionModelViewBase sensorConnection, SensorBaseModelView sensor)
         {
             return (sensorConnection.SensorConnectionDetailInfo.SensorTypes & sensor.SensorTypes) > 0;
         }

         /// <summary>
         /// Operator precedence groups the test as: Quantum-or-MyRoom with a first family category
         /// of WirelessSensor, or any standalone product, and in either case a mode that includes
         /// assigned items. The precedence rule is that &amp;&amp; binds tighter than ||. When this
         /// holds, a sensor is blocked only if it is already associated with this association's
         /// parent device.
         /// </summary>
         private static bool CanAssignWirelessSensor(SensorBaseModelView sensorModelView, DeviceSensorAssociationModelView deviceSensorAssociation, AssignmentDisplayMode assignmentDisplayMode)
         {
             bool canAssign;
             ProductType productType = GulliverConfiguration.Instance.ProductType;
             if ((productType.IsQuantumOrMyRoomProduct() &&
                  sensorModelView.ModelInfo.FamilyCategoryInfoList.Count > 0 &&
                  sensorModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.WirelessSensor ||
                  productType.IsStandAloneProduct()) &&
                 (assignmentDisplayMode == AssignmentDisplayMode.All || assignmentDisplayMode == AssignmentDisplayMode.UnassignedAndAssignedCompatible))
             {
                 canAssign = sensorModelView.DeviceSensorAssociationModelView
                     .FirstOrDefault(association => association.ParentModelView == deviceSensorAssociation.ParentModelView) == null;
             }
             else
             {
                 // Strict rule for every other case. The sensor may have no device associations at
                 // all. It also may not be connected to a sensor connection whose parent differs
                 // from its own parent.
                 canAssign = sensorModelView.DeviceSensorAssociationModelView.Count() == 0 &&
                             sensorModelView.SensorSensorConnectionAssociationCollection
                                 .Count(sc => !sc.AssociatedSensorConnection.ParentModelView.Equals(sensorModelView.ParentModelView)) == 0;
             }
             return canAssign;
         }

         /// <summary>
         /// Unlike the overload above, this checks ProductType for exact equality with Quantum
         /// rather than using a product-group helper. In assigned-including modes, a sensor is
         /// blocked only if it is already connected to a connection on the group's first device.
         /// Otherwise it falls back to the same strict rule as the other overload.
         /// </summary>
         private static bool CanAssignWirelessSensor(SensorBaseModelView sensorModelView, SensorSensorConnectionAssociationModelView sensorSensorConnectionAssociation, AssignmentDisplayMode assignmentDisplayMode)
         {
             bool canAssign;
             if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum &&
                 (assignmentDisplayMode == AssignmentDisplayMode.All || assignmentDisplayMode == AssignmentDisplayMode.UnassignedAndAssignedCompatible))
             {
                 canAssign = sensorModelView.SensorSensorConnectionAssociationCollection
                     .FirstOrDefault(association => association.AssociatedSensorConnection.ParentModelView == sensorSensorConnectionAssociation.AssociatedDeviceGroup.DeviceModelViewCollection[0]) == null;
             }
             else
             {
                 canAssign = sensorModelView.SensorSensorConnectionAssociationCollection
                                 .Count(sc => !sc.AssociatedSensorConnection.ParentModelView.Equals(sensorModelView.ParentModelView)) == 0 &&
                             sensorModelView.DeviceSensorAssociationModelView.Count() == 0;
             }
             // Overrides a positive result. A SensorModelView whose sensor cannot allow multiple
             // input connections is refused once it has any sensor-connection association, even in
             // assigned-including modes.
             SensorModelView sensor = sensorModelView as SensorModelView;
             if (canAssign && sensor != null &&
                 !sensor.Sensor.CanAllowMultipleConnections(ConnectionType.Input) &&
                 sensorModelView.SensorSensorConnectionAssociationCollection.Count() > 0)
             {
                 canAssign = false;
             }
             return canAssign;
         }
       
         /// <summary>
         /// True only when the parent is a control station device whose DeviceClassType is
         /// SystemPico. Any other parent gives false.
         /// </summary>
         private static bool IsStichbirdPico(SensorBaseModelView sensorModelView)
         {
             ControlStationDeviceModelView controlStationDevice = sensorModelView.ParentModelView as ControlStationDeviceModelView;
             return controlStationDevice != null && controlStationDevice.DeviceClassType ==
                    DeviceClass.SystemPico;
         }

         /// <summary>
         /// By default, a wired sensor is assignable only if no sensor connection holds it. For
         /// Quantum, standalone or MyRoom products, a contact-closure sensor with an association
         /// given is judged differently. It is allowed unless it is already associated with that
         /// association's parent device, so an assigned sensor can still be offered for another
         /// device.
         /// </summary>
         private static bool CanAssignWiredSensor(SensorModelView sensorModelView, DeviceSensorAssociationModelView deviceSensorAssociation)
         {
             bool canAssign = sensorModelView.SensorConnectionAssignedTo == null;
             if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() &&
                 (sensorModelView.SensorInfo.SensorTypes & SensorTypes.ContactClosureInput) > 0 &&
                 deviceSensorAssociation != null)
             {
                 canAssign = sensorModelView.DeviceSensorAssociationModelViewCollection
                     .FirstOrDefault(association => association.ParentModelView == deviceSensorAssociation.ParentModelView) == null;
             }
             return canAssign;
         }

         /// <summary>
         /// Each candidate passes either the wireless branch or the contact-closure branch. The
         /// wireless branch requires the Wireless system type, excludes the sensor named by
         /// IsStichbirdPico, and requires a type match with the group's first device, MyRoom light
         /// or IR eligibility and freedom from link assignment. The contact-closure branch depends
         /// only on the sensor connections of the group's first device.
         /// </summary>
         private static IEnumerable FilterQSMWirelessSensors(FilterArgs args)
         {
             AreaModelView selectedArea = args.Area;
             IEnumerable<SensorBaseModelView> sensors = null;
             SensorSensorConnectionAssociationModelView sensorSensorConnectionAssociation = args.SelectedObject as SensorSensorConnectionAssociationModelView;
             List<DomainObjectModelViewBase> filteredSensors = new List<DomainObjectModelViewBase>();
             switch (args.DisplayMode)
             {
                 case AssignmentDisplayMode.UnassignedCompatible:
                 case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                     // In unassigned modes, CanAssignWirelessSensor applies only to the wireless
                     // branch. A contact-closure sensor passes only if no connection on the first
                     // device has any association yet. At least one connection must also have
                     // SensorTypes exactly equal to ContactClosure, which is an equality test
                     // rather than a flag overlap.
                     sensors = selectedArea.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                         (sensorModelView.ModelInfo.SystemTypes.HasFlag(SystemTypes.Wireless) &&
                          !IsStichbirdPico(sensorModelView) &&
                          IsSensorTypeCompatibleWithDeviceSensorAssociation(sensorSensorConnectionAssociation, sensorModelView.SensorTypes) &&
                          CanAssignLightOrIRSensorOnMyRoomLink(sensorModelView, args.SelectedObject as DomainObjectModelViewBase) &&
                          CanAssignWirelessSensor(sensorModelView, sensorSensorConnectionAssociation, args.DisplayMode) &&
                          IsAssignedOnLink(sensorModelView)) ||
                         ((sensorModelView.SensorTypes & SensorTypes.ContactClosureInput) > 0 &&
                          !sensorSensorConnectionAssociation.AssociatedDeviceGroup.DeviceModelViewCollection[0].SensorConnectionModelViewCollection
                              .Any(conn => conn.SensorSensorConnectionAssociationModelViewCollection.Count() != 0) &&
                          sensorSensorConnectionAssociation.AssociatedDeviceGroup.DeviceModelViewCollection[0].SensorConnectionModelViewCollection
                              .Any(conn => conn.SensorConnectionDetailInfo.SensorTypes.Equals(SensorTypes.ContactClosureInput))));
                     // ToList takes a snapshot for the stored collection, while sensors itself
                     // stays a deferred query.
                     filteredSensors = sensors.OfType<DomainObjectModelViewBase>().ToList();
                     break;
                 case AssignmentDisplayMode.All:
                 case AssignmentDisplayMode.UnassignedAndAssignedCompatible:
                     // In assigned-including modes, the contact-closure branch drops the
                     // no-existing-association check. CanAssignWirelessSensor is applied
                     // afterwards, so it affects contact-closure sensors too, and it does so only
                     // in the stored list.
                     sensors = selectedArea.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                         (sensorModelView.ModelInfo.SystemTypes.HasFlag(SystemTypes.Wireless) &&
                          !IsStichbirdPico(sensorModelView) &&
                          IsSensorTypeCompatibleWithDeviceSensorAssociation(sensorSensorConnectionAssociation, sensorModelView.SensorTypes) &&
                          CanAssignLightOrIRSensorOnMyRoomLink(sensorModelView, args.SelectedObject as DomainObjectModelViewBase) &&
                          IsAssignedOnLink(sensorModelView)) ||
                         ((sensorModelView.SensorTypes & SensorTypes.ContactClosureInput) > 0 &&
                          sensorSensorConnectionAssociation.AssociatedDeviceGroup.DeviceModelViewCollection[0].SensorConnectionModelViewCollection
                              .Any(conn => conn.SensorConnectionDetailInfo.SensorTypes.Equals(SensorTypes.ContactClosureInput))));
                     filteredSensors = sensors
                         .Where(sensorModelView => CanAssignWirelessSensor(sensorModelView, sensorSensorConnectionAssociation, args.DisplayMode))
                         .OfType<DomainObjectModelViewBase>()
                         .ToList();
                     break;
             }
             // Only leaf areas store the list. For a display mode matched by neither case, the
             // stored list is the empty list created above.
             if (selectedArea.IsLeaf)
             {
                 selectedArea.FilteredAssignableObjectCollection = filteredSensors;
             }
             // The returned value is the deferred query, re-evaluated whenever it is enumerated.
             // In assigned-including modes it has not passed CanAssignWirelessSensor. For an
             // unmatched display mode it is null.
             return sensors;
         }
    }
}
