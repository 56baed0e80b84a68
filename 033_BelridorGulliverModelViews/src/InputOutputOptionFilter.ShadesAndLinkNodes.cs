/*
 * Builds, for a selected sensor association, power supply output, link or zone, the lists of area
 * objects that may be assigned to it, with the choice depending on AssignmentDisplayMode. Every
 * method reads its inputs from FilterArgs: Area, SelectedObject, DisplayMode and, for emitters,
 * ZoneModelView. Assign and UnAssign always share one branch, and so do Review and ReviewAll. The
 * filters usually return one collection and, only when the area is a leaf, write a second, often
 * narrower list into the area's FilteredAssignableObjectCollection, so the two results can differ.
 * UpdateEmittersForZone returns nothing and stores its result on the ChromaZoneModelView instead.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Provides a namespace for the combo box options for the lists of Inputs
    /// and Outputs that can be assigned to or from a given device or port.
    /// </summary>
    /// <remarks>
    /// This class, which is used internally by the LAP, exists for two
    /// reasons: 1) It provides an opaque type over which we can adhear to a
    /// common interface (namely, the ItemsSource, which allows us to bind
    /// wndows in the UI View to this type without them having any knowledge of
    /// which views or models are actually going to be in the combo box. 2) It
    /// allows us to provide what amounts to early binding of the process which
    /// returns an IEnumerable containing the possible objects to be assigned to
    /// or assigned from, based on the type of the device/port context from
    /// whence the user is coming. By considering these and other such
    /// heterogenous collections first, we remove the kind of sparse
    /// implementation we arrived at in the initial development of the feature.
    /// </remarks>
    public partial class InputOutputOptionFilter : TypeSafeEnum
    {
        #region Private Static Selector Methods

        #region FilterWirelessSensors

        /// <summary>
        /// The method responsible for retrieving a collection of potential
        /// sensor objects to be assigned to assign to or assigned from a given
        /// Occupancy Sensor Input or Temperature Sensor Input.
        /// </summary>
        /// <param name="args">
        /// An object containing all necessary parameters from which to
        /// deduce/derive the desired return value.
        /// </param>
        /// <returns></returns>
        private static IEnumerable FilterWirelessSensors(FilterArgs args)
        {
            // The area supplies every candidate list; it also receives the filtered list at the
            // end, but only if it is a leaf.
            AreaModelView areaModelView = args.Area;
            // This is what the method returns; it stays null if DisplayMode matches none of the
            // cases below.
            IEnumerable collection = null;

            // Every branch below reads DeviceSensorAssociationInfo or ParentModelView from this
            // value, so SelectedObject is expected to be a DeviceSensorAssociationModelView.
            DeviceSensorAssociationModelView deviceSensorAssociation = args.SelectedObject as DeviceSensorAssociationModelView;
            // Starts empty, so a DisplayMode that matches no case still leaves a leaf area with an
            // empty list rather than a stale one.
            List<DomainObjectModelViewBase> assignableObjectCollection = new List<DomainObjectModelViewBase>();

            //
            // Reach out to the HAL to get the filtered list of occupancy sensors available for assignment...
            //
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.Assign:
                case AssignmentDisplayMode.UnAssign:
                    // For temperature sensing, the candidates depend on the kind of device that
                    // owns the association.
                    if (deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes.IsTemperatureSensor())
                    {
                        if (deviceSensorAssociation.ParentModelView is ThirdPartyDeviceModelView)
                        {
                            // For a residential HVAC third-party device, a temperature sensor
                            // qualifies if it has no associations or if all of them belong to
                            // other parents. One sensor can therefore serve several devices, but
                            // it is never offered twice to the same one.
                            if ((deviceSensorAssociation.ParentModelView as ThirdPartyDeviceModelView).IsResidentialHVAC)
                            {
                                collection = areaModelView.TemperatureSensorsModelViewCollection.Where(sensorModelView =>
                                {
                                    return sensorModelView.DeviceSensorAssociationModelView.Count() == 0
                                        || sensorModelView.DeviceSensorAssociationModelView.All(a => a.ParentModelView != deviceSensorAssociation.ParentModelView);
                                }
                            );
                            }
                            else
                            {
                                // For any other third-party device the rule is exclusive: only
                                // control station devices with HasTempSensor whose sensor has no
                                // association at all. The cast assumes every such device is a
                                // ControlStationDeviceModelView.
                                collection = areaModelView.ControlStationModelViewCollection
                                                          .SelectMany(t => t.DeviceModelViewCollection)
                                                          .Where(d => d.HasTempSensor && (d as ControlStationDeviceModelView).SensorModelView.DeviceSensorAssociationModelView.Count() == 0).ToList();
                            }

                        }
                        else
                        {
                            // When the owner is not a third-party device, only keypads qualify,
                            // and only if their sensor is not yet associated with anything.
                            collection = areaModelView.ControlStationModelViewCollection
                                                      .SelectMany(t => t.DeviceModelViewCollection)
                                                      .Where(d => d.DeviceClassType == DeviceClass.Keypad && (d as ControlStationDeviceModelView).SensorModelView.DeviceSensorAssociationModelView.Count() == 0).ToList();
                        }

                    }
                    else
                    {
                        // A sensor passes by either of two routes. The first needs a Homeworks or
                        // PhantomHybrid system type, not IsStichbirdPico, a compatible sensor
                        // type, CanAssignWirelessSensor and IsAssignedOnLink. The second needs the
                        // PhantomButtons flag on both the sensor and the association and requires
                        // the sensor to be unassociated. A PhantomButtons sensor that already has
                        // one association fails the second route but may still pass the first.
                        collection = areaModelView.SensorsAndCSDSensorsModelViewCollection
                                                  .Where(sensorModelView =>
                                                        ((sensorModelView.ModelInfo.SystemTypes == SystemTypes.Homeworks || sensorModelView.ModelInfo.SystemTypes == SystemTypes.PhantomHybrid)
                                                        && !IsStichbirdPico(sensorModelView)
                                                        && IsSensorTypeCompatibleWithDeviceSensorAssociation(deviceSensorAssociation, sensorModelView.SensorTypes)
                                                        && CanAssignWirelessSensor(sensorModelView, deviceSensorAssociation, args.DisplayMode)
                                                        && IsAssignedOnLink(sensorModelView))
                                                        || ((sensorModelView.SensorTypes & SensorTypes.PhantomButtons) > 0 && sensorModelView.DeviceSensorAssociationModelView.Count() == 0 && (deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes & SensorTypes.PhantomButtons) > 0))
                                                  .ToList();
                    }

                    // OfType keeps only DomainObjectModelViewBase items, so in these modes the
                    // returned list and the area's list normally hold the same sensors.
                    assignableObjectCollection = collection.OfType<DomainObjectModelViewBase>().ToList();
                    break;

                //
                // Build the complete collection of occupancy sensors currently used/assigned in the current project...
                //
                case AssignmentDisplayMode.Review:
                // Review modes return a broader list and leave the narrowing to the area's list.
                case AssignmentDisplayMode.ReviewAll:
                    if (deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes.IsTemperatureSensor())
                    {
                        if (deviceSensorAssociation.ParentModelView is ThirdPartyDeviceModelView)
                        {
                            if ((deviceSensorAssociation.ParentModelView as ThirdPartyDeviceModelView).IsResidentialHVAC)
                            {
                                // The returned list is the whole temperature sensor collection,
                                // while the area's list keeps only sensors passing the same
                                // per-parent test used when assigning.
                                collection = areaModelView.TemperatureSensorsModelViewCollection;

                                assignableObjectCollection = collection.OfType<SensorModelView>()
                                                                       .Where(d => d.DeviceSensorAssociationModelView.Count() == 0
                                                                                   || d.DeviceSensorAssociationModelView.All(a => a.ParentModelView != deviceSensorAssociation.ParentModelView)).OfType<DomainObjectModelViewBase>().ToList();
                            }
                            else
                            {
                                // All control station devices with HasTempSensor are returned,
                                // associated or not.
                                collection = areaModelView.ControlStationModelViewCollection
                                                          .SelectMany(t => t.DeviceModelViewCollection)
                                                          .Where(d => d.HasTempSensor).ToList();

                                // The area's list keeps only devices whose sensor has no
                                // association.
                                assignableObjectCollection = collection.OfType<DomainObjectModelViewBase>().Where(d => (d as ControlStationDeviceModelView).SensorModelView.DeviceSensorAssociationModelView.Count() == 0).ToList();
                            }

                        }
                        else
                        {
                            // Keypads are returned regardless of association; the next line
                            // narrows the area's list to unassociated ones.
                            collection = areaModelView.ControlStationModelViewCollection
                                                      .SelectMany(t => t.DeviceModelViewCollection)
                                                      .Where(d => d.DeviceClassType == DeviceClass.Keypad).ToList();

                            assignableObjectCollection = collection.OfType<DomainObjectModelViewBase>().Where(d => (d as ControlStationDeviceModelView).SensorModelView.DeviceSensorAssociationModelView.Count() == 0).ToList();
                        }

                    }
                    else
                    {
                        // This query differs from the Assign one: CanAssignWirelessSensor is left
                        // out, and the PhantomButtons route does not require the sensor to be
                        // unassociated. It has no ToList, so it is re-evaluated on each enumeration.
                        collection = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                        ((sensorModelView.ModelInfo.SystemTypes == SystemTypes.Homeworks || sensorModelView.ModelInfo.SystemTypes == SystemTypes.PhantomHybrid)
                                                        && !IsStichbirdPico(sensorModelView)
                                                        && IsSensorTypeCompatibleWithDeviceSensorAssociation(deviceSensorAssociation, sensorModelView.SensorTypes)
                                                        && IsAssignedOnLink(sensorModelView))
                                                        || ((sensorModelView.SensorTypes & SensorTypes.PhantomButtons) > 0 && (deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes & SensorTypes.PhantomButtons) > 0));

                        // CanAssignWirelessSensor narrows only the area's list, so in review the
                        // caller sees sensors that the area list excludes.
                        assignableObjectCollection = collection.OfType<DomainObjectModelViewBase>().Where(sensorModelView => CanAssignWirelessSensor(sensorModelView as SensorBaseModelView, deviceSensorAssociation, args.DisplayMode)).ToList();
                    }
                    break;
            }

            // A non-leaf area keeps whatever FilteredAssignableObjectCollection it already had.
            if (areaModelView.IsLeaf)
            {
                //
                // Apply filtering...
                //
                areaModelView.FilteredAssignableObjectCollection = assignableObjectCollection;
            }

            // Returns the broad collection, not the area's list.
            return collection;
        }

        #endregion

        #region FilterShades
        /// <summary>
        /// The method responsible for retrieving a collection of potential
        /// shade objects to be assigned to or assigned from a given
        /// ShadeOutput.
        /// </summary>
        /// <param name="args">
        /// An object containing all necessary parameters from which to
        /// deduce/derive the desired return value.
        /// </param>
        /// <returns></returns>
        private static IEnumerable FilterShades(FilterArgs args)
        {
            // Unlike the sensor filter, this method returns assignableObjectCollection itself.
            AreaModelView areaModelView = args.Area;
            List<DomainObjectModelViewBase> assignableObjectCollection = new List<DomainObjectModelViewBase>();
            // This empty list is replaced on the next line.
            IEnumerable<ZoneModelView> collection = new List<ZoneModelView>();

            // A deferred query over the area's zones, keeping only those whose LoadType is a shade
            // load type; both loops below enumerate it afresh.
            collection = areaModelView.ZoneModelViewCollection.Where(zoneModelView => LoadTypeExtensionMethods.IsShadeLoadType(zoneModelView.LoadType));

            //
            // Reach out to the HAL to get the filtered list of shades currently available for assignment...
            //
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.Assign:
                case AssignmentDisplayMode.UnAssign:
                    // SelectedObject must be a PowerSupplyOutputModelView whose parent is an
                    // EnclosureDeviceModelView. The enclosure's device type decides which shade
                    // communication rule applies.
                    EnclosureDeviceType psuType = ((((args.SelectedObject as PowerSupplyOutputModelView).ParentModelView)) as EnclosureDeviceModelView).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;

                    // Skips zones whose first assigned switch leg's controller device already has
                    // a power supply output. First() requires every shade zone to have at least
                    // one assigned switch leg.
                    foreach (ZoneModelView zone in collection.Where(z => z.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo == null))
                    {
                        //
                        // If a {ShadeInputType} only supports serial shade communication -and- the selected target device is a Cellular Repeater or Dry Contact Gate (cellular power supply)...
                        //...add the shade to the filtered list of available shades...
                        //
                        if (psuType.IsCellularPowerSupply())
                        {
                            // Cellular power supplies accept only shades whose fixture is in a
                            // Serial shade group.
                            if ((zone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeGroupType == ShadeGroupType.Serial)
                            {
                                assignableObjectCollection.Add(zone);
                            }
                        }
                        //
                        // A {ShadeInputType} either only supports wireless shade communication -or- the selected target device (either a sivoia bridge or an installer remote) supports both wired and wireless shade communication...
                        //...add the shade to the filtered list of available shades...
                        //
                        else
                        {
                            // This is an equality test, so a shade whose ShadeCommunicationType is
                            // WiredWireless is not added here.
                            if ((zone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.Wireless)
                            {
                                assignableObjectCollection.Add(zone);
                            }
                        }
                    }

                    if (areaModelView.IsLeaf)
                    {
                        // ToList gives the area its own copy, separate from the list that is
                        // returned.
                        areaModelView.FilteredAssignableObjectCollection = assignableObjectCollection.ToList();
                    }

                    break;

                // Review ignores the enclosure type entirely and does not check the power supply
                // output in the returned list.
                case AssignmentDisplayMode.Review:
                case AssignmentDisplayMode.ReviewAll:
                    //
                    // Retrieve a list of only those shades that support wireless shade communication...
                    //
                    foreach (ZoneModelView zone in collection)
                    {
                        // Every shade with wireless communication is collected, whether or not it
                        // is already powered.
                        if ((zone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.Wireless)
                        {
                            assignableObjectCollection.Add(zone);
                        }
                    }

                    if (areaModelView.IsLeaf)
                    {
                        // The area's list drops shades whose controller device already has a power
                        // supply output, using the same test as the Assign branch.
                        areaModelView.FilteredAssignableObjectCollection = assignableObjectCollection.Where(zone => (zone as ZoneModelView).GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo == null).ToList();
                    }

                    break;
            }

            // Stays empty for a DisplayMode that matches no case.
            return assignableObjectCollection;
        }
        #endregion

        #region UpdateEmittersForZone

        /// <summary>
        /// Refreshes AssignableEmitterModelViewCollection on the zone rather than returning a list.
        /// It requires ZoneModelView to be a ChromaZoneModelView, because the cast is unchecked,
        /// and SelectedObject to be a LinkModelView.
        /// </summary>
        private static void UpdateEmittersForZone(FilterArgs args)
        {
            // Holds the emitters that are compatible with the link, before the display mode
            // narrows them.
            List<EmitterModelView> assignableEmitterModelViews = null;

            LinkModelView link = args.SelectedObject as LinkModelView;


            IEnumerable<EmitterModelView> retVal = null;
            // If either the zone or the link is missing, the zone's emitter collection is left
            // unchanged.
            if (args.ZoneModelView != null && link != null)
            {
                IEnumerable<EmitterModelView> assignedEmitters = ((ChromaZoneModelView) args.ZoneModelView)
                                                                .GetAssignedEmitterModelViews();

                assignableEmitterModelViews = new List<EmitterModelView>();
                // Keeps emitters whose associated zone's load type lists the selected link's
                // LinkType among its compatible ballast link types.
                foreach (EmitterModelView emitterMV in assignedEmitters
                        .Where(emitterMV => emitterMV.AssociatedZone.LoadType
                                            .GetCompatibleBallastLinkTypes()
                                            .Contains(link.LinkType)))
                {
                    // Emitters that have an auto-associated controller are never offered.
                    if (emitterMV.Emitter.GetAutoAssociatedController() == null)
                    {
                        // An emitter already on some ballast link is kept without the
                        // CanAssignToLink check.
                        if (emitterMV.Emitter.AssociatedBallastLink != null
                            || emitterMV.Emitter.CanAssignToLink(link.Link))
                        {
                            assignableEmitterModelViews.Add(emitterMV);
                        }
                    }
                }

                // After this switch, a null or empty result is stored on the zone as null rather
                // than as an empty ObservableCollection, which includes the case where DisplayMode
                // matches no case.
                switch (args.DisplayMode)
                {
                    case AssignmentDisplayMode.Assign:
                    case AssignmentDisplayMode.UnAssign:
                        // Assign offers only emitters with no EmitterControllerModelView; the
                        // Where stays deferred until the ObservableCollection copies it.
                        retVal = assignableEmitterModelViews.Where(e => e.EmitterControllerModelView == null);
                        break;
                    case AssignmentDisplayMode.Review:
                    case AssignmentDisplayMode.ReviewAll:
                        // Review shows every compatible emitter, assigned or not.
                        retVal = assignableEmitterModelViews;
                        break;
                }

                ((ChromaZoneModelView) args.ZoneModelView).AssignableEmitterModelViewCollection =
                    retVal != null && retVal.Any()
                        ? new ObservableCollection<EmitterModelView>(retVal)
                        : null;

            }
        }

        #endregion

        /// <summary>
        /// The method responsible for retrieving a collection of potential
        /// devices/zones to be assigned to or assigned from a given link.
        /// </summary>
        /// <param name="args">
        /// An object containing all necessary parameters from which to
        /// deduce/derive the desired return value.
        /// </param>
        /// <returns></returns>
        private static IEnumerable FilterLinkNodes(FilterArgs args)
        {
            // Every branch reads this area's collections; the filtered list is written only when
            // the area is a leaf.
            AreaModelView areaModelView = args.Area;
            IEnumerable collection = null;
            // SelectedObject must be a LinkModelView, since LinkType is read immediately.
            LinkModelView link = args.SelectedObject as LinkModelView;

            // The link type picks the candidate kind: EnergyModule4 devices for ModbusSerialRTU,
            // wired-wireless shades for Hy07102MPM, and ballast switch legs for all others.
            if (link.LinkType == LinkType.ModbusSerialRTU)
            {
                switch (args.DisplayMode)
                {
                    case AssignmentDisplayMode.Assign:
                    case AssignmentDisplayMode.UnAssign:
                        // A device qualifies if it has ControlStationDeviceInfo of type
                        // EnergyModule4 and at least one link node whose first node is unassigned;
                        // only index 0 is checked. The query is deferred.
                        collection = areaModelView.ControlStationModelViewCollection
                                                  .SelectMany(t => t.DeviceModelViewCollection)
                                                  .Where(d => d.ModelInfo.ControlStationDeviceInfo != null
                                                        && d.ModelInfo.ControlStationDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.EnergyModule4
                                                        && d.LinkNodeModelViewCollection.Count != 0
                                                        && d.LinkNodeModelViewCollection[0].LinkAssignedTo == null);
                        // In these modes the area's list holds the same devices as the returned
                        // collection.
                        if (areaModelView.IsLeaf)
                        {
                            areaModelView.FilteredAssignableObjectCollection = collection.OfType<DomainObjectModelViewBase>().ToList();
                        }

                        break;

                    case AssignmentDisplayMode.Review:
                    case AssignmentDisplayMode.ReviewAll:
                        // Review returns all EnergyModule4 devices that have link nodes, assigned
                        // or not.
                        collection = areaModelView.ControlStationModelViewCollection
                                                  .SelectMany(t => t.DeviceModelViewCollection)
                                                  .Where(d => d.ModelInfo.ControlStationDeviceInfo != null
                                                        && d.ModelInfo.ControlStationDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.EnergyModule4
                                                        && d.LinkNodeModelViewCollection.Count != 0);
                        if (areaModelView.IsLeaf)
                        {
                            // The area's list keeps only those devices whose first link node has
                            // no link.
                            areaModelView.FilteredAssignableObjectCollection = collection.OfType<DomainObjectModelViewBase>().Where(d => (d as DeviceModelViewBase).LinkNodeModelViewCollection[0].LinkAssignedTo == null).ToList();
                        }

                        break;
                }
            }
            else if (link.LinkType == LinkType.Hy07102MPM)
            {
                // The whole branch runs only for leaf areas; for a non-leaf area the method
                // returns null.
                if (areaModelView.IsLeaf)
                {
                    switch (args.DisplayMode)
                    {
                        case AssignmentDisplayMode.Assign:
                        case AssignmentDisplayMode.UnAssign:
                            // A shade zone qualifies if its fixture is WiredWireless and the
                            // enclosure holding its first switch leg's controller has its first
                            // link node unassigned.
                            collection = areaModelView.ZoneModelViewCollection
                                                      .Where(zoneModelView => LoadTypeExtensionMethods.IsShadeLoadType(zoneModelView.LoadType))
                                                      .Where(zone => (zone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.WiredWireless
                                                                     && ((zone.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.ParentModelView) as EnclosureDeviceModelView).LinkNodeModelViewCollection[0].LinkAssignedTo == null);

                            // The returned collection and the area's list come from the same
                            // deferred query.
                            areaModelView.FilteredAssignableObjectCollection = collection.OfType<DomainObjectModelViewBase>().ToList();

                            break;

                        case AssignmentDisplayMode.Review:
                        case AssignmentDisplayMode.ReviewAll:
                            // Review returns all WiredWireless shade zones without checking the
                            // enclosure's link node.
                            collection = areaModelView.ZoneModelViewCollection.Where(zoneModelView => LoadTypeExtensionMethods.IsShadeLoadType(zoneModelView.LoadType))
                                                      .Where(zone => (zone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.WiredWireless);

                            // OfType<ShadeZoneModelView> also drops any shade-load zone that is
                            // not of that type before the link node check is made.
                            areaModelView.FilteredAssignableObjectCollection = collection.OfType<ShadeZoneModelView>()
                                  .Where(zone => ((zone.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.ParentModelView) as EnclosureDeviceModelView).LinkNodeModelViewCollection[0].LinkAssignedTo == null)
                                  .OfType<DomainObjectModelViewBase>().ToList();
                            break;
                    }
                }
            }
            else
            {
                // Stays null unless the link type is a ballast type; then the returned collection
                // is null and the area's list is not touched.
                List<SwitchLegModelView> ballastPortCollection = null;

                if (link.LinkType.IsLinkTypeBallast())
                {
                    // Shade switch legs are excluded, and a leg must have a load type whose
                    // compatible ballast link types include this link's type.
                    ballastPortCollection = areaModelView.SwitchLegModelViewCollection
                                                         .Where(p => !(p is ShadeSwitchLegModelView)
                                                                     && p.LoadType.GetCompatibleBallastLinkTypes().Contains(link.LinkType)).ToList();
                }

                switch (args.DisplayMode)
                {
                    case AssignmentDisplayMode.Assign:
                    case AssignmentDisplayMode.UnAssign:
                        // The null-conditional keeps collection null when no ballast list was
                        // built.
                        collection = ballastPortCollection?.Where(p => p.SwitchLegControllerAssignedTo == null).ToList();
                        break;
                    case AssignmentDisplayMode.Review:
                    case AssignmentDisplayMode.ReviewAll:
                        // Review returns every compatible switch leg, including those with a
                        // controller.
                        collection = ballastPortCollection?.ToList();
                        break;
                }

                if (ballastPortCollection != null && areaModelView.IsLeaf)
                {
                    // In every mode the area's list holds only switch legs that have no controller
                    // assigned.
                    areaModelView.FilteredAssignableObjectCollection = ballastPortCollection.Where(p => p.SwitchLegControllerAssignedTo == null)
                    .OfType<DomainObjectModelViewBase>().ToList();
                }
            }

            // May be null for a non-ballast link type, for a Hy07102MPM link in a non-leaf area,
            // or for a DisplayMode that matches no case.
            return collection;
        }

        #endregion
    }
}
