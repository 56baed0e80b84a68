/*
 * Answers questions about shapes on the floor-plan canvas by looking through each shape to its
 * associated domain object, its device templates' model info or its connection info, and returns a
 * plain flag, a related object or a collection. Most predicates pattern-match the shape or its
 * domain object and return false for anything that does not fit, while others cast directly and so
 * expect a shape of the matching item type. The connection helpers gather connectables and
 * cross-floor connections; they follow cross-sheet reference notes and T-link nodes to reach
 * objects drawn on other sheets. The snap and rotation helpers supply steps, zones and permissions
 * for rotating and middle-snapping shapes. The wireless-range pair measures the distance from a
 * shape to each processor hub it is linked to. The only shared state is the logger used when a
 * fixture shape lacks its domain object.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.FloorPlan;

/// <summary>
/// GraphicalDomainObjectExtension
/// </summary>
[BelridorLogging]
public static partial class GraphicalDomainObjectExtension
{
    /// <summary>
    /// Checks whether the device supports POE.
    /// </summary>
    /// <param name="graphicalObject">The graphical object for which support for POE is to be checked.</param>
    /// <returns>True if the device supports POE; otherwise, false.</returns>
    public static bool IsPowerOverEthernetSupported(this IGraphicalDomainObject graphicalObject)
    {
        // Stays false for shapes that are not GraphicalDomainObjectBase or whose item type is not
        // a device, so GetDeviceModelInfo is only reached for device shapes.
        bool isPowerOverEthernetSupported = false;
        if (graphicalObject is GraphicalDomainObjectBase graphicalDomainObject && graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            InfoObjects.ModelInfo.ModelInfo deviceModelInfo = GetDeviceModelInfo(graphicalDomainObject);
            // GetDeviceModelInfo returns null when no template carries model info; the
            // null-conditional call then yields null, and comparing with true maps that to false.
            isPowerOverEthernetSupported = deviceModelInfo?.IsPowerOverEthernetSupported() == true;
        }

        return isPowerOverEthernetSupported;
    }

    /// <summary>
    /// Checks whether the enclosure is Shade Power supply
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsShadePowerSupplyDevice(this IGraphicalDomainObject graphicalObject)
    {
        bool isShadePowerSupplyDevice = false;

        // A null shape and a domain object that is not an Enclosure both leave the result false;
        // otherwise the answer is the enclosure's own IsShadePowerSupply flag.
        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure)
        {
            isShadePowerSupplyDevice = enclosure.IsShadePowerSupply;
        }

        return isShadePowerSupplyDevice;
    }

    /// <summary>
    /// Checks whether the graphical object represents a PoE switch or not.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>True if the graphical object represents a PoE switch, otherwise false.</returns>
    public static bool HasPoESwitch(this IGraphicalDomainObject graphicalObject)
    {
        // Only GraphicalEnclosure shapes can answer true, and any entry in ObservablePoESwitches
        // counts whatever its switch type; HasConnectionOwnerPoESwitch adds a switch-type test on
        // top.
        return graphicalObject is GraphicalEnclosure graphicalEnclosure
            && graphicalEnclosure.AssociatedDomainObject.ObservablePoESwitches.Any();
    }

    /// <summary>
    /// Checks whether the passed graphical object is threat as connection owner.  
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool HasConnectionOwnerPoESwitch(this IGraphicalDomainObject graphicalObject)
    {
        if (graphicalObject is GraphicalEnclosure graphicalEnclosure)
        {
            // True as soon as one switch's SwitchType passes CanBeConnectionOwner; an enclosure
            // with no PoE switches yields false because Any on an empty sequence is false.
            return graphicalEnclosure.AssociatedDomainObject.ObservablePoESwitches
            .Any(poESwitch => poESwitch.SwitchType.CanBeConnectionOwner());
        }

        return false;
    }

    /// <summary>
    /// Checks whether the enclosure is Quantum Door DinRail Processor with a POE Switch
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsQSDinRailPanelWithPoESwitch(this IGraphicalDomainObject graphicalObject)
    {
        // Short-circuits, so HasPoESwitch runs only for panels that IsQSDinRailPanel accepts; a
        // null shape stops at the first test and returns false.
        return graphicalObject.IsQSDinRailPanel() && graphicalObject.HasPoESwitch();
    }

    /// <summary>
    /// Checks whether the enclosure is Quantum Door DinRail Processor
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsQSDinRailPanel(this IGraphicalDomainObject graphicalObject)
    {
        bool isQSDinRailPanel = false;

        // A null shape or a non-enclosure domain object leaves the result false; only the
        // enclosure's IsQSDinRailPanel flag can make it true.
        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure)
        {
            isQSDinRailPanel = enclosure.IsQSDinRailPanel;
        }

        return isQSDinRailPanel;
    }

    /// <summary>
    /// Checks whether the enclosure is Quantum Door DinRail Processor or LV Door Din Rail
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsLVOrQSDinRailPanel(this IGraphicalDomainObject graphicalObject)
    {
        bool isLVDinRailOrQSDinRailPanel = false;

        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure)
        {
            // Either flag is enough, so this is true for every panel IsQSDinRailPanel accepts and
            // also for LV DIN-rail panels.
            isLVDinRailOrQSDinRailPanel = enclosure.IsLVDinRailPanel || enclosure.IsQSDinRailPanel;
        }

        return isLVDinRailOrQSDinRailPanel;
    }

    /// <summary>
    /// Checks whether the enclosure is a 120V Quantum Door DinRail Processor
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool Is120VQSDinRailPanel(this IGraphicalDomainObject graphicalObject)
    {
        bool is120VQSDinRailPanel = false;

        // Non-enclosure domain objects give false; for enclosures the answer is the
        // Is120VQSDinRailPanel flag, read unchanged.
        if (graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure)
        {
            is120VQSDinRailPanel = enclosure.Is120VQSDinRailPanel;
        }

        return is120VQSDinRailPanel;
    }

    /// <summary>
    /// Checks whether the graphical object represents a Processor or not.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>True if the graphical object represents a Processor, otherwise false.</returns>
    public static bool IsProcessor(this IGraphicalDomainObject graphicalObject)
    {
        bool isProcessor = false;

        // The answer comes from the enclosure's IsProcessor flag; control stations, sensors and
        // other domain objects give false.
        if (graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure)
        {
            isProcessor = enclosure.IsProcessor;
        }

        return isProcessor;
    }

    /// <summary>
    /// Checks whether the graphical object represents a ShadeFixture or not.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>True if the graphical object represents a ShadeFixture, otherwise false.</returns>
    public static bool IsShadeFixture(this IGraphicalDomainObject graphicalObject)
    {
        bool isShadeFixture = false;

        // Decided by runtime type alone: every GraphicalShadeSwitchLeg counts, whether drawn or
        // stamped, and its domain object is not consulted; null fails the type test.
        if (graphicalObject is GraphicalShadeSwitchLeg)
        {
            isShadeFixture = true;
        }

        return isShadeFixture;
    }

    /// <summary>
    /// Checks whether the graphical object represents a custom device or not.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>True if the graphical object represents a custom device, otherwise false.</returns>
    public static bool IsCustomControl(this IGraphicalDomainObject graphicalObject)
    {
        bool isCustomControl = false;

        if (graphicalObject is GraphicalControlStation graphicalControlStation)
        {
            // One custom device on the station is enough; shapes that are not control stations,
            // null included, stay false.
            isCustomControl = graphicalControlStation.AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd.IsCustomDevice);
        }

        return isCustomControl;
    }

    /// <summary>
    /// Checks whether the enclosure is Third party Panel
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsThirdPartyPanel(this IGraphicalDomainObject graphicalObject)
    {
        bool isThirdPartyPanel = false;

        // A null shape and a non-enclosure domain object both give false.
        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure)
        {
            isThirdPartyPanel = enclosure.IsThirdPartyPanel;
        }

        return isThirdPartyPanel;
    }

    /// <summary>
    /// Checks whether the enclosure is a third party protocol HVAC device
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsThirdPartyHVACDevice(this IGraphicalDomainObject graphicalObject)
    {
        // The null-conditional on the shape plus the ModelInfo and EnclosureInfo null checks mean
        // any missing link in the chain gives false; only the ThirdPartyProtocolHVAC enclosure
        // type gives true.
        if (graphicalObject?.GetAssociatedDomainObject() is Enclosure enclosure &&
           enclosure.ModelInfo is not null &&
           enclosure.ModelInfo.EnclosureInfo?.EnclosureType == InfoObjects.ModelInfo.EnclosureType.ThirdPartyProtocolHVAC)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Checks whether the enclosure is BACNet HVAC controller
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsBacNetHVACController(this IGraphicalDomainObject graphicalObject)
    {
        if (graphicalObject?.GetAssociatedDomainObject() is Enclosure enclosure &&
           enclosure.ModelInfo is not null)
        {
            // Once an enclosure with model info is found, the answer rests entirely on
            // IsFakeBacNetHvacController of that model info.
            return enclosure.ModelInfo.IsFakeBacNetHvacController();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Checks whether the control station is a receptacle control station.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsReceptacle(this IGraphicalDomainObject graphicalObject)
    {
        bool isReceptacle = false;

        // The Any guard skips stations with no devices; the inner Any would give false for them
        // anyway, so the outcome is the same. The inner test reads each device's ModelInfo until
        // the first match.
        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is ControlStation controlStation &&
            controlStation.ObservableControlStationDevices.Any())
        {
            isReceptacle = controlStation.ObservableControlStationDevices.Any(csd => csd.ModelInfo.IsReceptacleLoadDevice);
        }

        return isReceptacle;
    }

    /// <summary>
    /// Checks whether the control station is a downstream receptacle control station.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsDownStreamReceptacle(this IGraphicalDomainObject graphicalObject)
    {
        bool isReceptacle = false;

        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is ControlStation controlStation &&
            controlStation.ObservableControlStationDevices.Any())
        {
            // Same path as IsReceptacle, but tests each device's IsDownstreamReceptacle flag
            // instead of its model info.
            isReceptacle = controlStation.ObservableControlStationDevices.Any(csd => csd.IsDownstreamReceptacle);
        }

        return isReceptacle;
    }

    /// <summary>
    /// Checks whether the edit pop-up is supported or not.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>true or false</returns>
    public static bool IsEditFixturePopUpSupportedForReceptacle(this IGraphicalDomainObject graphicalObject)
    {
        bool isEditFixturePopUpSupported = false;
        // Only ReceptacleControlStationDevice entries are looked at, both in this existence test
        // and in the All test below; other device kinds on the station are ignored.
        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is ControlStation controlStation &&
            controlStation.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().Any())
        {
            // Every receptacle device must be a receptacle load device. The Any check above is
            // needed because All on an empty set is true, so a station with no receptacle devices
            // would otherwise enable the pop-up.
            if (controlStation.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().All(csd => csd.ModelInfo.IsReceptacleLoadDevice))
            {
                isEditFixturePopUpSupported = true;
            }
        }

        return isEditFixturePopUpSupported;
    }

    /// <summary>
    /// Checks whether the graphical object is control station and all receptacle switchleg from the control station.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>all the switch legs of output devices of the current control station.</returns>
    public static IEnumerable<SwitchLeg> GetAllAssociatedSwitchLegs(this IGraphicalDomainObject graphicalObject)
    {
        // Stays null, rather than empty, when the shape is null or not backed by a ControlStation,
        // so callers must test for null before enumerating.
        IEnumerable<SwitchLeg> switchLegs = null;
        ControlStation controlStation = null;
        if (graphicalObject is not null &&
            (controlStation = graphicalObject.GetAssociatedDomainObject() as ControlStation) is not null)
        {
            // Deferred query: the device collection is read when the caller enumerates. Distinct
            // merges receptacle devices sharing a leg, so three receptacle devices on two switch
            // legs yield two legs.
            switchLegs = controlStation.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().Select(rcsd => rcsd.AssociatedSwitchLeg).Distinct();
        }

        return switchLegs;
    }

    /// <summary>
    /// Checks whether the connection should created between the graphical object and the connectable.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <param name="connectable">IConnectable</param>
    /// <returns>true or false</returns>
    public static bool ShouldCreateConnection(this IGraphicalDomainObject graphicalObject, IConnectable connectable)
    {
        // Defaults to true, so a null shape or any shape and connectable pair not matched below
        // gets its connection.
        bool shouldCreateConnection = true;
        if (graphicalObject is not null)
        {
            // A fixture-assignment or switch-leg-group shape gets the connection only when its
            // drawing data is SinglePointData marked IsConnectionRepresentative; any other drawing
            // data leaves the default true.
            if (graphicalObject is GraphicalFixtureAssignment or GraphicalSwitchLegGroup)
            {
                if (graphicalObject.GetDrawingData() is SinglePointData singlePointData)
                {
                    shouldCreateConnection = singlePointData.IsConnectionRepresentative;
                }
            }
            else if (graphicalObject is GraphicalControlStation graphicalControlStation &&
                connectable is FixtureAssignment fixtureAssignment &&
                fixtureAssignment.GetAssociatedReceptacleDevices().Any())
            {
                // For a control station tied to a fixture assignment with receptacle devices, the
                // shared GraphicalDeviceConnectionDataManager singleton decides whether this
                // station shape represents the connection.
                shouldCreateConnection = Singleton<GraphicalDeviceConnectionDataManager>.Instance.IsGraphicalControlStationConnectionRepresentative(graphicalControlStation, fixtureAssignment);
            }
            else if (connectable is Sensor sensorDevice)
            {
                // Reached for any shape the earlier branches did not take, including a control
                // station whose connectable is not a fixture assignment with receptacles.
                // Temperature sensors and the RoomTemperature type never get a connection; other
                // sensors keep the default.
                if (sensorDevice.SensorTypes.IsTemperatureSensor() || sensorDevice.SensorTypes == SensorTypes.RoomTemperature)
                {
                    shouldCreateConnection = false;
                }
            }
        }

        return shouldCreateConnection;
    }

    /// <summary>
    /// Checks whether the graphical object is a thermostat or not.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>True if the graphical object is thermostat</returns>
    public static bool IsPalladiomThermostat(this IGraphicalDomainObject graphicalObject)
    {
        bool isPalladiomthermostat = false;

        // Only control-station shapes qualify; a station with a null domain object or no devices
        // stays false.
        if (graphicalObject is GraphicalControlStation graphicalControlStation)
        {
            ControlStation controlStation = graphicalControlStation.AssociatedDomainObject;

            if (controlStation is not null && controlStation.ObservableControlStationDevices.Any())
            {
                // A single device flagged IsPalladiomThermostat makes the whole station count.
                isPalladiomthermostat = controlStation.GetControlStationDevices().Any(csd => csd.IsPalladiomThermostat);
            }
        }

        return isPalladiomthermostat;
    }

    /// <summary>
    /// Checks whether the function is supported on the graphicalObject.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>true or false</returns>
    public static bool IsFunctionSupported(this IGraphicalDomainObject graphicalObject)
    {
        bool isFunctionSupported = false;

        // The domain object is read once and branched on: control stations and enclosures each
        // search their own device list for IsFunctionTemplateSupported, and any other kind or a
        // null object stays false.
        ProjectDomainObjectBase associatedDomainObject = graphicalObject.GetAssociatedDomainObject();

        if (associatedDomainObject is not null)
        {
            if (associatedDomainObject is ControlStation controlStation)
            {
                isFunctionSupported = controlStation.GetControlStationDevices().Any(device => device.IsFunctionTemplateSupported);
            }
            else if (associatedDomainObject is Enclosure enclosure)
            {
                isFunctionSupported = enclosure.GetEnclosureDevices().Any(device => device.IsFunctionTemplateSupported);
            }
        }

        return isFunctionSupported;
    }

    /// <summary>
    /// Checks whether the shade is drawable or not
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsShadeDrawable(this IGraphicalDomainObject graphicalObject)
    {
        bool isShadeDrawable = false;

        if (graphicalObject is GraphicalShadeSwitchLeg)
        {
            // The drawable flag lives on the ShadeFixture assigned to the shade's first fixture
            // assignment, so a shade reaching this point is expected to have at least one
            // assignment whose fixture is a ShadeFixture.
            ShadeSwitchLeg shade = (graphicalObject as GraphicalShadeSwitchLeg)?.AssociatedDomainObject;

            if (shade is not null)
            {
                isShadeDrawable = ((ShadeFixture)shade.ObservableFixtureAssignments.First().AssignedFixture).IsShadeDrawable;
            }
        }

        return isShadeDrawable;
    }

    /// <summary>
    /// Checks whether the given graphical object is a drawn shade or not.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>True, if the graphical object is a drawn shade, otherwise false.</returns>
    public static bool IsShadeDrawn(this GraphicalObjectBase graphicalObject)
    {
        // Non-shade shapes and null become null through the as and ?. chain, and comparing with
        // true turns that into false.
        return (graphicalObject as GraphicalShadeSwitchLeg)?.IsShadeDrawn == true;
    }

    /// <summary>
    /// Get the associated domain object from the graphical object.
    /// </summary>
    /// <param name="graphicalObject">The graphical object.</param>
    /// <returns>The domain object</returns>
    public static ProjectDomainObjectBase GetDomainObjectForGraphicalItem(this GraphicalObjectBase graphicalObject)
    {
        ProjectDomainObjectBase domainObject = null;
        // Dispatches on GraphicalItemType, not the runtime type, and relies on each item type
        // matching its class; only Enclosure, ControlStation and Sensor are mapped, every other
        // type returns null.
        switch (graphicalObject.GraphicalItemType)
        {
            case GraphicalItemType.Enclosure:
                domainObject = (graphicalObject as GraphicalEnclosure).AssociatedDomainObject;
                break;
            case GraphicalItemType.ControlStation:
                domainObject = (graphicalObject as GraphicalControlStation).AssociatedDomainObject;
                break;
            case GraphicalItemType.Sensor:
                domainObject = (graphicalObject as GraphicalSensor).AssociatedDomainObject;
                break;
        }

        return domainObject;
    }

    /// <summary>
    /// Checks whether the enclosure is device container
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsDeviceContainer(this IGraphicalDomainObject graphicalObject)
    {
        bool isDeviceContainer = false;

        // A null shape or non-enclosure domain object gives false.
        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure)
        {
            // Third-party panels qualify outright and skip the second test; otherwise the
            // enclosure type must pass IsMyRoomPanel, guarded by the EnclosureInfo null check
            // while ModelInfo itself is read directly.
            isDeviceContainer = enclosure.IsThirdPartyPanel ||
                (enclosure.ModelInfo.EnclosureInfo is not null && enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomPanel());
        }

        return isDeviceContainer;
    }

    /// <summary>
    /// Checks whether the graphical object represents Emergency Lighting Interface Panel or not.
    /// </summary>
    /// <returns>The answer yes or no.</returns>
    public static bool IsEmergencyLightingInterface(this IGraphicalDomainObject graphicalObject)
    {
        bool isEmergencyLightingInterface = false;

        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure)
        {
            // Here EnclosureInfo is read without a null test, so any enclosure reaching this line
            // is expected to carry both ModelInfo and EnclosureInfo.
            isEmergencyLightingInterface = enclosure.ModelInfo.EnclosureInfo.EnclosureType == InfoObjects.ModelInfo.EnclosureType.EmergencyLightingInterface;
        }

        return isEmergencyLightingInterface;
    }

    /// <summary>
    /// Checks whether the enclosure is QP2 with DBIs
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsQP2WithDBIs(this IGraphicalDomainObject graphicalObject)
    {
        bool isQP2WithDBIs = false;

        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure)
        {
            // Both parts are required: the QuantumProcessorWithDBIs enclosure type, then at least
            // one Phoenix6OutputPowerSupply device. The type test short-circuits the device scan.
            isQP2WithDBIs = enclosure.ModelInfo.EnclosureInfo.EnclosureType == InfoObjects.ModelInfo.EnclosureType.QuantumProcessorWithDBIs &&
                enclosure.ObservableEnclosureDevices.Any(device => device.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.Phoenix6OutputPowerSupply);
        }

        return isQP2WithDBIs;
    }

    /// <summary>
    /// Checks whether the enclosure is a MyRoom power supply
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsMyRoomPowerSupply(this IGraphicalDomainObject graphicalObject)
    {
        bool isMyRoomPowerSupply = false;

        // The enclosure type must be CeilingMountPower before the devices are examined; the
        // EnclosureInfo null check keeps enclosures without it at false.
        if (graphicalObject is not null &&
            graphicalObject.GetAssociatedDomainObject() is Enclosure enclosure &&
            enclosure.ModelInfo.EnclosureInfo is not null &&
            enclosure.ModelInfo.EnclosureInfo.EnclosureType == InfoObjects.ModelInfo.EnclosureType.CeilingMountPower)
        {
            // A ceiling-mount enclosure whose device types all fail IsMyRoomPowerSupply, or which
            // has no devices, still returns false.
            isMyRoomPowerSupply = enclosure.ObservableEnclosureDevices.Any(device => device.EnclosureDeviceType.IsMyRoomPowerSupply());
        }

        return isMyRoomPowerSupply;
    }

    /// <summary>
    ///  Checks whether the custom model number supported
    /// </summary>
    /// <param name="grapicalDomainObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsCustomModelNumberSupported(this GraphicalObjectBase grapicalDomainObject)
    {
        // Takes the broader GraphicalObjectBase and pattern-matches it to the domain-object
        // interface; shapes that do not implement it, and null, return false before either check
        // runs.
        return grapicalDomainObject is IGraphicalDomainObject iGraphicalDomainObject &&
            (iGraphicalDomainObject.IsThirdPartyPanel() || iGraphicalDomainObject.IsCustomControl());
    }

    /// <summary>
    /// Returns the connectables connected to the graphical object with specified  connection.
    /// If the connection is not specified, then all connected connectables are returned.
    /// </summary>
    /// <param name="graphicalObjectBase">The graphical object.</param>
    /// <param name="connection">The connection.</param>
    /// <returns>List of connectables</returns>
    public static IEnumerable<IConnectable> GetConnectedConnectables(this GraphicalObjectBase graphicalObjectBase, IConnection connection)
    {
        // Builds a list of shapes whose connection info is read, then flattens their connectables.
        // A null input or a shape that is neither a usable cross-sheet note nor a domain-object
        // shape leaves the list empty, so the result is empty, never null.
        List<IConnectable> connectedConnectables = [];

        if (graphicalObjectBase != null)
        {
            List<IGraphicalDomainObject> connectedGraphicalObjects = [];

            //Checks if the graphical object is a cross-sheet ref, if it is a cross-sheet ref, we need to check the multi-floor connections. 
            if (graphicalObjectBase.GraphicalItemType == GraphicalItemType.CrossSheetRefNote &&
                (graphicalObjectBase as GraphicalNote).BelridorParent is GraphicalDomainObjectBase graphicalCrossSheetRefNote)
            {
                List<ProjectDomainObjectBase> connectedCrossSheetRefProjectDomainObjects = graphicalCrossSheetRefNote.GetCrossSheetConnectedObjects().ToList();

                // Linked objects that have a default shape contribute that shape, and Distinct
                // stops one shape shared by several linked objects from being read twice.
                connectedGraphicalObjects.AddRange(connectedCrossSheetRefProjectDomainObjects.Select(crossConnection => crossConnection.DefaultAssignedGraphicalObject).OfType<IGraphicalDomainObject>().Distinct());
                // Lazy query, run by the AddRange below: each linked object lacking a shape is
                // replaced by its BelridorParent when that parent is a project domain object.
                IEnumerable<ProjectDomainObjectBase> domainObjectsWithoutGraphicalData = connectedCrossSheetRefProjectDomainObjects.Where(cs => cs.DefaultAssignedGraphicalObject == null).Select(cs => cs.BelridorParent).OfType<ProjectDomainObjectBase>();

                //In this case the domain object does not have a graphical object, so the graphical objects of its parent are used to find multi floor connections.
                connectedGraphicalObjects.AddRange(domainObjectsWithoutGraphicalData.Select(cs => cs.DefaultAssignedGraphicalObject).OfType<IGraphicalDomainObject>().Distinct());
            }
            else if (graphicalObjectBase is IGraphicalDomainObject graphicalDomainObject)
            {
                connectedGraphicalObjects.Add(graphicalDomainObject);
            }

            // With a null connection every connectable of each gathered shape is taken; otherwise
            // only those attached through that connection.
            foreach (IGraphicalDomainObject domainObject in connectedGraphicalObjects)
            {
                if (connection is null)
                {
                    connectedConnectables.AddRange(domainObject.ConnectionInfo.GetConnectedConnectables());
                }
                else
                {
                    connectedConnectables.AddRange(domainObject.ConnectionInfo.GetConnectedConnectables(connection));
                }
            }
        }

        // Distinct removes connectables reached through more than one gathered shape; it is
        // deferred, so it runs over the filled list each time the result is enumerated.
        return connectedConnectables.Distinct();
    }

    /// <summary>
    /// Gets all connected devices from the connections.
    /// </summary>
    /// <param name="graphicalObjectBase">The graphical object.</param>
    /// <param name="connection">The connection.</param>
    /// <returns>List of connected device</returns>
    public static IEnumerable<DomainDeviceBase> GetConnectedDevices(this GraphicalObjectBase graphicalObjectBase, IConnection connection)
    {
        // Each connectable is mapped to a device. OfType drops results that are not
        // DomainDeviceBase, nulls included, and Distinct merges a device reached through several
        // connectables.
        return graphicalObjectBase.GetConnectedConnectables(connection).Select(connectable =>
        {
            if (connectable is TLinkNode tLinkNode)
            {
                // A T-link node is resolved through its first child TLink and that link's first
                // child node without shades, so it is expected to have at least one of each.
                return tLinkNode.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades[0].GetAssociatedDevice();
            }

            return connectable.GetDeviceFromConnectable();
        }).OfType<DomainDeviceBase>().Distinct();
    }

    /// <summary>
    /// Gets the CrossFloor connections for the GraphicalObject.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>IConnection</returns>
    public static IEnumerable<IConnection> GetCrossFloorConnections(this IGraphicalDomainObject graphicalObject)
    {
        // Gathers the connections of this shape that reach objects on other floors. For each
        // linked object, candidate connections collect in connectedTo and candidate connectables
        // in connectedObjects; only those leading back to this shape or its owner's shape are
        // kept. A null shape returns an empty list.
        List<IConnection> crossFloorConnections = [];
        if (graphicalObject is null)
        {
            return crossFloorConnections;
        }

        // The direct cast expects a GraphicalDomainObjectBase; Distinct gives one pass per linked
        // object even if it is reported more than once.
        foreach (ProjectDomainObjectBase crossSheetConnectedObject in ((GraphicalDomainObjectBase)graphicalObject).GetCrossSheetConnectedObjects().Distinct())
        {
            // connectedTo is rebuilt for every linked object, while crossFloorConnections
            // accumulates over all of them.
            List<IConnection> connectedTo = [];

            if (crossSheetConnectedObject is IConnectionOwner connectionOwner)
            {
                // The list starts with everything the owner is connected to, and the steps below
                // widen it with objects reached on other floors and from shade power supply
                // outputs.
                List<IConnectable> connectedObjects = connectionOwner.GetConnectedObjects().ToList();

                if (connectionOwner.GetAssignedGraphicalObject() is IGraphicalDomainObject owner)
                {
                    // When this shape is the first device after a T-tap, as IsFirstDeviceAfterTTap
                    // defines it, the owner's processor wired links themselves become candidate
                    // connections.
                    if (IsFirstDeviceAfterTTap((GraphicalObjectBase)graphicalObject))
                    {
                        connectedTo.AddRange(owner.ConnectionInfo.GetProcessorWiredLinkConnections());
                    }

                    foreach (Link link in owner.ConnectionInfo.GetProcessorWiredLinkConnections())
                    {
                        // Sibling devices on other floors are looked up relative to the domain
                        // object that is the BelridorParent of the link's owner link node.
                        foreach (ProjectDomainObjectBase device in link.GetCrossFloorSiblingDevices((ProjectDomainObjectBase)((LinkNode)link.GetOwnerLinkNode()).BelridorParent))
                        {
                            DomainDeviceBase domainDevice = device as DomainDeviceBase;
                            IConnectable connectedObject = device as IConnectable;
                            // A non-processor device is represented by its link node to the
                            // communications master when it has one, so the ConnectedTo lookup
                            // below runs on that node; processors and other objects are added as
                            // themselves if they are connectables.
                            if (domainDevice is not null && !domainDevice.IsProcessor)
                            {
                                if (domainDevice.LinkNodeToCommunicationsMasterDevice is not null)
                                {
                                    connectedObject = domainDevice.LinkNodeToCommunicationsMasterDevice;
                                }
                                else
                                {
                                    connectedObject = device as IConnectable;
                                }
                            }

                            if (connectedObject is not null)
                            {
                                connectedObjects.Add(connectedObject);
                            }
                        }
                    }

                    // A shade power supply owner contributes, for each output with assigned
                    // power-drawn devices, only the first such device, and only when it is
                    // connectable.
                    if (owner.GetAssociatedDomainObject() is Enclosure shadePowerSupply && shadePowerSupply.IsShadePowerSupply)
                    {
                        foreach (EnclosureDevice powerSupplyDevice in shadePowerSupply.ObservableEnclosureDevices)
                        {
                            foreach (PowerSupplyOutput powerSupplyOutput in powerSupplyDevice.ObservablePowerSupplyOutputs.Where(item => item.ObservableAssignedPowerDrawnDevices.Any()))
                            {
                                if (powerSupplyOutput.ObservableAssignedPowerDrawnDevices.FirstOrDefault() is IConnectable connectedObject)
                                {
                                    connectedObjects.Add(connectedObject);
                                }
                            }
                        }
                    }
                }

                // Keeps connectables whose shape, after GetParentGraphicalDomainObject redirects
                // an auto-added enclosure to its fixture's shape, is this shape; from those it
                // takes the connections owned by the same shape as the cross-sheet owner.
                crossFloorConnections.AddRange(connectedObjects.Where(connectedObject => DomainObjectUtilities.GetGraphicalObject(connectedObject).GetParentGraphicalDomainObject() == graphicalObject)
                                                .SelectMany(connectedObject => connectedObject.ConnectedTo().Where(connectedTo => connectedTo.ConnectionOwner is not null && connectedTo.ConnectionOwner.GetAssignedGraphicalObject() == connectionOwner.GetAssignedGraphicalObject())));
            }

            // Objects that own connectables, directly or through a connectable's ConnectableOwner,
            // contribute every connection their connectables are attached to.
            IConnectableOwner connectableOwner = crossSheetConnectedObject as IConnectableOwner;
            if (connectableOwner is null && crossSheetConnectedObject is IConnectable connectable)
            {
                connectableOwner = connectable.ConnectableOwner;
            }

            if (connectableOwner is not null)
            {
                connectedTo.AddRange(connectableOwner.GetConnectables().SelectMany(connectable => connectable.ConnectedTo()));
            }

            // A processor assigned to a PoE port adds that port assignment as a candidate
            // connection.
            if (crossSheetConnectedObject is Processor processor && processor.PoEPortAssignedTo is not null)
            {
                connectedTo.Add(processor.PoEPortAssignedTo);
            }

            // When this shape is itself a connectable or a connectable owner, candidates also
            // attached to its own connectables are kept.
            if (graphicalObject.ConnectionInfo.Type.IsConnectableOwner() ||
                graphicalObject.ConnectionInfo.Type.IsConnectable())
            {
                crossFloorConnections.AddRange(connectedTo.Intersect(graphicalObject.ConnectionInfo.GetConnectedConnectables().SelectMany(connectable => connectable.ConnectedTo())).Distinct());
            }

            // Candidates owned by this shape are added as well, skipping those already present;
            // Contains scans the growing list once per candidate.
            crossFloorConnections.AddRange(connectedTo.Where(connectedTo =>
                                                            !crossFloorConnections.Contains(connectedTo) &&
                                                            connectedTo.ConnectionOwner is not null && connectedTo.ConnectionOwner.GetAssignedGraphicalObject() == graphicalObject));
        }

        return crossFloorConnections;
    }

    /// <summary>
    /// Get the Devices connected implicitly through TTap in Wireless Link. 
    /// </summary>
    /// <param name="graphicalDomainObject"> Graphical Domain Object</param>
    /// <returns>Project Domain Object</returns>
    public static List<ProjectDomainObjectBase> GetTTapDeviceConnectedObjects(this IGraphicalDomainObject graphicalDomainObject)
    {
        // For each connectable on a link that needs a T-tap, walks from the device's visible
        // T-link node to its nearest ancestor T-link node; when that ancestor has no device of its
        // own, the nearest devices before and after it on the ancestor's TLink are returned.
        List<ProjectDomainObjectBase> tTapDeviceConnectedObjects = new List<ProjectDomainObjectBase>();
        if (graphicalDomainObject is not null)
        {
            tTapDeviceConnectedObjects.AddRange(graphicalDomainObject.ConnectionInfo.GetConnectedConnectables().SelectMany(connectable =>
            {
                List<ProjectDomainObjectBase> tTapDevices = new List<ProjectDomainObjectBase>();
                // Only the first Link among the connectable's connections is examined; any further
                // Link connections are ignored.
                Link link = connectable.ConnectedTo().FirstOrDefault(connection => connection is Link) as Link;
                if (link is not null && link.RequiresTTapLink)
                {
                    DomainDeviceBase device = connectable.GetDeviceFromConnectable();
                    if (device is not null)
                    {
                        TLinkNode tlinkNode = device.GetVisibleTLinkNodeForDevice(link);
                        if (tlinkNode is not null)
                        {
                            // The search for the ancestor T-link node starts from the TLink that
                            // holds the visible node.
                            TLinkNode parentTlinkNode = (tlinkNode.BelridorParent as TLink).GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.TLinkNode) as TLinkNode;
                            if (parentTlinkNode is not null && parentTlinkNode.GetAssociatedDevice() is null)
                            {
                                TLink tlink = parentTlinkNode.BelridorParent as TLink;
                                if (tlink is not null)
                                {
                                    // Upstream is the last child in list order with a device and a
                                    // lower SortOrder. Example, children listed in ascending
                                    // SortOrder, devices at 1, 3 and 6, ancestor at 5: upstream is
                                    // 3, and the next query picks 6 as downstream.
                                    TLinkNode upstreamNode = tlink.ChildTLinkNodesWithoutShades.LastOrDefault(node => node.GetAssociatedDevice() is not null && node.SortOrder < parentTlinkNode.SortOrder);
                                    if (upstreamNode is not null)
                                    {
                                        tTapDevices.Add(upstreamNode.GetAssociatedDevice());
                                    }

                                    // Downstream is the first child in list order with a device
                                    // and a higher SortOrder; either neighbour may be missing, and
                                    // then only the other is added.
                                    TLinkNode downstreamNode = tlink.ChildTLinkNodesWithoutShades.FirstOrDefault(node => node.GetAssociatedDevice() is not null && node.SortOrder > parentTlinkNode.SortOrder);
                                    if (downstreamNode is not null)
                                    {
                                        tTapDevices.Add(downstreamNode.GetAssociatedDevice());
                                    }
                                }
                            }
                        }
                    }
                }

                return tTapDevices;
            }));
        }

        return tTapDeviceConnectedObjects;
    }

    /// <summary>
    /// Get if the device is first device after TTap in wireless link.
    /// </summary>
    /// <param name="graphicalDomainObject"> Graphical Domain Object</param>
    /// <returns>True if the device is the first device after a TTap, otherwise false.</returns>
    public static bool IsFirstDeviceAfterTTap(this GraphicalObjectBase graphicalDomainObject)
    {
        // Runs the same walk as GetTTapDeviceConnectedObjects, but answers true when a device's
        // visible node has SortOrder 0 under an ancestor node with no device; the loop stops at
        // the first such connectable.
        bool isDeviceAfterTTap = false;
        if (graphicalDomainObject is IGraphicalDomainObject gosb)
        {
            foreach (var data in gosb.ConnectionInfo.GetConnectedConnectables())
            {
                Link link = data.ConnectedTo().FirstOrDefault(connection => connection is Link) as Link;
                if (link is not null && link.RequiresTTapLink)
                {
                    DomainDeviceBase device = data.GetDeviceFromConnectable();
                    if (device is not null)
                    {
                        TLinkNode tlinkNode = device.GetVisibleTLinkNodeForDevice(link);
                        if (tlinkNode is not null)
                        {
                            TLinkNode parentTlinkNode = (tlinkNode.BelridorParent as TLink).GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.TLinkNode) as TLinkNode;
                            if (parentTlinkNode is not null && parentTlinkNode.GetAssociatedDevice() is null && tlinkNode.SortOrder == 0)
                            {
                                isDeviceAfterTTap = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        return isDeviceAfterTTap;
    }

    /// <summary>
    /// Returns whether the handler is supposed to support middle center snaps.
    /// Currently supporting for drawn shade, stamped shade and fixture.
    /// </summary>
    /// <param name="gdo">Graphical Object</param>
    /// <param name="handler">The handler in use.</param>
    /// <returns>True if middle center snaps are supported, otherwise false.</returns>
    public static bool IsMiddleSnapSupportedForHandler(this GraphicalObjectBase gdo, HandlerType handler)
    {
        // Each handler accepts one kind of shape: DrawShade needs a drawn shade, StampShade a
        // shade that is not drawn, Fixture any fixture item type. Other handlers and null give
        // false, and the as casts rely on the ShadeSwitchLeg item type meaning a
        // GraphicalShadeSwitchLeg.
        bool isMiddleSnapSupported = false;

        if (gdo is not null)
        {
            switch (handler)
            {
                case HandlerType.DrawShade:
                    isMiddleSnapSupported = gdo.GraphicalItemType == GraphicalItemType.ShadeSwitchLeg && (gdo as GraphicalShadeSwitchLeg).IsShadeDrawn;
                    break;
                case HandlerType.StampShade:
                    isMiddleSnapSupported = gdo.GraphicalItemType == GraphicalItemType.ShadeSwitchLeg && !(gdo as GraphicalShadeSwitchLeg).IsShadeDrawn;
                    break;
                case HandlerType.Fixture:
                    isMiddleSnapSupported = gdo.GraphicalItemType.IsFixture();
                    break;
                default: break;
            }
        }

        return isMiddleSnapSupported;
    }

    /// <summary>
    /// Returns whether the graphical object is supposed to support middle center snaps with shape passed.
    /// Currently, Similar shape e.g. Shade to Shade or Fixture to Fixture are supported without need of the shape passed.
    /// Passed shape is required to be drawn shade for non-drawn shade in case of shades.
    /// </summary>
    /// <param name="gdo">Graphical Object</param>
    /// <param name="gdoOfMovingShape">Graphical Object along which center plane exists.</param>
    /// <returns>True if middle center snaps are supported, otherwise false.</returns>
    public static bool IsMiddleSnapSupportedWithShape(this GraphicalObjectBase gdo, GraphicalObjectBase gdoOfMovingShape)
    {
        bool isMiddleSnapSupported = false;
        if (gdo is not null)
        {
            // First decides whether the two item types may snap at all, either the same type or
            // both fixture types.
            isMiddleSnapSupported = IsMiddleCenterSnappingSupported(gdo.GraphicalItemType, gdoOfMovingShape.GraphicalItemType);

            if (gdo.GraphicalItemType == GraphicalItemType.ShadeSwitchLeg && isMiddleSnapSupported)
            {
                // Shades must also agree on drawn versus stamped, so a drawn shade snaps only to
                // another drawn shade.
                isMiddleSnapSupported = (gdo as GraphicalShadeSwitchLeg).IsShadeDrawn == (gdoOfMovingShape as GraphicalShadeSwitchLeg).IsShadeDrawn;
            }
        }

        return isMiddleSnapSupported;
    }

    /// <summary>
    /// Checks whether the graphical object is the first hybrid repeater on the CCA link passed.
    /// </summary>
    /// <param name="gdo">Graphical Object</param>
    /// <param name="connection">The connection.</param>    
    /// <returns>True if the graphical object is the first repeater on the link, otherwise false.</returns>
    public static bool IsFirstRepeaterOnCCALink(this GraphicalObjectBase gdo, IConnection connection)
    {
        bool isCCARepeader = false;
        // Requires a Link connection and an enclosure shape whose model is a hybrid repeater; the
        // enclosure's first device must equal the link's first repeater on CCA, so at most that
        // one enclosure answers true for a given link.
        if (connection is Link link &&
           gdo is GraphicalEnclosure gEnclosure &&
           gEnclosure.AssociatedDomainObject.ModelInfo is not null &&
           gEnclosure.AssociatedDomainObject.ModelInfo.IsHybridRepeater())
        {
            isCCARepeader = (gEnclosure.AssociatedDomainObject.ObservableEnclosureDevices[0]).Equals(link.GetFirstRepeaterOnCCALink());
        }

        return isCCARepeader;
    }

    /// <summary>
    /// Gets the parent graphical object if the child is connected to the graphical object via auto-add connection.
    /// </summary>
    /// <param name="connectableGraphicalObject">Associated Graphical object</param>
    /// <returns>Parent Graphical Domain Object</returns>
    public static GraphicalObjectBase GetParentGraphicalDomainObject(this GraphicalObjectBase connectableGraphicalObject)
    {
        // Only auto-added enclosure shapes are redirected, to a shape of the first fixture
        // assignment connected to the enclosure's first device. Everything else, null included,
        // comes back unchanged.
        if (connectableGraphicalObject is not null &&
           connectableGraphicalObject.GraphicalItemType == GraphicalItemType.Enclosure &&
           connectableGraphicalObject.IsAutoAdded)
        {
            FixtureAssignment assignment = (connectableGraphicalObject as GraphicalEnclosure).AssociatedDomainObject.ObservableEnclosureDevices[0].GetConnectedObjects().OfType<FixtureAssignment>().FirstOrDefault();
            if (assignment is not null)
            {
                // When the assignment has no assigned shapes, FirstOrDefault gives null and null
                // is returned instead of the enclosure shape.
                connectableGraphicalObject = assignment.GetAssignedGraphicalObjects().FirstOrDefault();
            }
        }

        return connectableGraphicalObject;
    }

    /// <summary>
    /// Checks whether middle center snapping is supported between the target shape and the moving shape.
    /// </summary>
    /// <param name="graphicalItemTypeOfTargetShape">Graphical item type of the target shape.</param>
    /// <param name="graphicalItemTypeOfMovingShape">Graphical item type of the moving shape.</param>
    /// <returns>True if both are of the same type or both are fixtures, otherwise false.</returns>
    private static bool IsMiddleCenterSnappingSupported(GraphicalItemType graphicalItemTypeOfTargetShape, GraphicalItemType graphicalItemTypeOfMovingShape)
    {
        bool isMiddleCenterSnappingSupported = false;

        // Equal item types always snap; different types snap only when both pass IsFixture, and
        // every other pairing is refused.
        if (graphicalItemTypeOfTargetShape == graphicalItemTypeOfMovingShape)
        {
            isMiddleCenterSnappingSupported = true;
        }
        else if (graphicalItemTypeOfMovingShape.IsFixture() && graphicalItemTypeOfTargetShape.IsFixture())
        {
            isMiddleCenterSnappingSupported = true;
        }

        return isMiddleCenterSnappingSupported;
    }

    /// <summary>
    /// Gets the graphical object of the controller auto-associated with the fixture.
    /// </summary>
    /// <param name="graphicalObject">Device Graphical Object</param>
    /// <returns>Graphical Object</returns>
    public static GraphicalObjectBase GetAssociatedFixtureController(this GraphicalObjectBase graphicalObject)
    {
        ProjectDomainObjectBase domainObject = null;

        // A fixture-assignment shape reads its controller directly; other item types, apart from
        // the switch-leg-group case below, give null.
        if (graphicalObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
        {
            domainObject = (graphicalObject as GraphicalFixtureAssignment).AssociatedDomainObject.AutoAssociatedController as ProjectDomainObjectBase;
        }
        else if (graphicalObject.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
        {
            // A switch leg group takes the first fixture assignment of the switch leg in its first
            // association, so the group is expected to have at least one association.
            FixtureAssignment fixtureAssignment = (graphicalObject as GraphicalSwitchLegGroup).AssociatedDomainObject.ObservableSwitchLegGroupSwitchLegAssociations[0].AssociatedSwitchLeg.ObservableFixtureAssignments.FirstOrDefault();

            if (fixtureAssignment is not null &&  fixtureAssignment.AutoAssociatedController is not null)
            {
                domainObject = fixtureAssignment.AutoAssociatedController as ProjectDomainObjectBase;
            }
        }

        if (domainObject is not null)
        {
            // The controller is returned as its default shape, which may itself be null.
            return domainObject.DefaultAssignedGraphicalObject;
        }

        return null;
    }

    /// <summary>
    /// Get if the fixture-assignment assigned graphical object is white tuning or not
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>True if the graphical object is a white tunable fixture group, otherwise false.</returns>
    public static bool IsWhiteTuningGraphicalObject(this GraphicalObjectBase graphicalObject)
    {
        bool isWhiteTuningGraphicalObject = false;
        // Only switch leg groups are considered, and the answer comes from their
        // AssociatedFixtureGroup; every other shape gives false.
        if (graphicalObject is GraphicalSwitchLegGroup graphicalSwitchLegGroup)
        {
            isWhiteTuningGraphicalObject = graphicalSwitchLegGroup.AssociatedFixtureGroup.IsWhiteTunableFixtureGroup;
        }

        return isWhiteTuningGraphicalObject;
    }

    /// <summary>
    /// Fetches the angular snap step to ne used while rotating any graphical object using RotateThumb in floorplan canvas.
    /// </summary>
    /// <param name="graphicalObject">Instance of graphical object. Any shade object will result into a quicker snap interval (5 degrees).</param>
    /// <returns>Angular snap steps as per instantiated graphical object type to be utilised to rotate those graphical objects.</returns>
    public static short GetRotationStep(this GraphicalObjectBase graphicalObject)
    {
        // Every shape, null included, rotates in 15 degree steps except shade switch legs, which
        // use 5; the value is returned as a short.
        short rotationStep = 15;

        if (graphicalObject is not null && graphicalObject.GraphicalItemType == GraphicalItemType.ShadeSwitchLeg)
        {
            rotationStep = 5;
        }

        return rotationStep;
    }

    /// <summary>
    /// Provides the angular snap zones to be utilised to snap the graphical objects during rotation through RotateThumb.
    /// </summary>
    /// <param name="graphicalObject">Instance of graphical object object. Shade object will return a dense angular range of snapping intervals.</param>
    /// <returns>Angular range as per instantiated graphical object type to be utilised to rotate those graphical objects.</returns>
    public static IEnumerable<AngularSnapZone> GetAngularSnapZone(this GraphicalObjectBase graphicalObject)
    {
        // Non-shade shapes receive an empty collection, never null; only shade switch legs get the
        // default zones from AngularSnapZone.
        IList<AngularSnapZone> angularSnapZones = [];

        if (graphicalObject is not null && graphicalObject.GraphicalItemType == GraphicalItemType.ShadeSwitchLeg)
        {
            angularSnapZones = AngularSnapZone.GetDefaultAngularSnapZone();
        }

        return angularSnapZones;
    }

    /// <summary>
    /// Gets the graphical objects of associated receptacles.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>Graphical ObjectsBase</returns>
    public static IEnumerable<GraphicalDomainObjectBase> GetGraphicalObjectsOfAssociatedReceptacles(this GraphicalDomainObjectBase graphicalDomainObject)
    {
        List<GraphicalDomainObjectBase> graphicalObjectsOfAssociatedReceptacles = [];
        // Both the item-type test and the type pattern must pass; any other shape gives an empty
        // list.
        if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.ControlStation)
        {
            if (graphicalDomainObject is GraphicalControlStation graphicalControlStation)
            {
                // Walks receptacle devices to their switch legs, the legs to fixture assignments,
                // the assignments to receptacle devices, then each device to its default shape;
                // Distinct drops shapes reached more than once.
                graphicalObjectsOfAssociatedReceptacles.AddRange(graphicalControlStation.AssociatedDomainObject.
                        ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().
                        SelectMany(csd => csd.AssociatedSwitchLeg.GetFixtureAssignments()).
                        SelectMany(fa => fa.GetAssociatedReceptacleDevices()).Select(device => device.DefaultAssignedGraphicalObject).Distinct());
            }
        }

        return graphicalObjectsOfAssociatedReceptacles;
    }

    /// <summary>
    /// Checks whether the graphical domain object is lime light hub or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsLimelightHub(this GraphicalObjectBase graphicalDomainObject)
    {
        // Checks the item type before the direct cast; a missing domain object or EnclosureInfo
        // gives false, and only the LimelightHub enclosure type gives true.
        if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.Enclosure)
        {
            GraphicalEnclosure gDevice = (GraphicalEnclosure)graphicalDomainObject;
            if (gDevice.AssociatedDomainObject is not null && gDevice.AssociatedDomainObject.ModelInfo.EnclosureInfo is not null)
            {
                return gDevice.AssociatedDomainObject.ModelInfo.EnclosureInfo.EnclosureType == InfoObjects.ModelInfo.EnclosureType.LimelightHub;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks whether the graphical domain object is lime light fixture or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsLimelightFixture(this GraphicalObjectBase graphicalDomainObject)
    {
        if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
        {
            GraphicalFixtureAssignment gFIxture = (GraphicalFixtureAssignment)graphicalDomainObject;
            // A fixture-assignment shape without a domain object or assigned fixture gives false.
            if (gFIxture.AssociatedDomainObject is not null && gFIxture.AssociatedDomainObject.AssignedFixture is not null)
            {
                // The assigned fixture must have the ColorChangeFixture object type.
                return gFIxture.AssociatedDomainObject.AssignedFixture.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.ColorChangeFixture;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks whether the graphical domain object is lime light hub or Fixture.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsLimelightHubOrFixture(this GraphicalObjectBase graphicalDomainObject)
    {
        // The fixture test runs only when the hub test fails.
        return graphicalDomainObject.IsLimelightHub() || graphicalDomainObject.IsLimelightFixture();
    }

    /// <summary>
    /// Checks whether the graphical domain object is Oblania Hub or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsOblaniaHub(this GraphicalObjectBase graphicalDomainObject)
    {
        // Device shapes are answered through their associated templates; non-device shapes return
        // false without reading them.
        if (graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            // Any DeviceTemplateReadOnly whose model passes IsOblaniaHub is enough; templates of
            // other kinds are skipped by OfType.
            return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(template => template.ModelInfo.IsOblaniaHub());
        }

        return false;
    }

    /// <summary>
    /// Checks whether the graphical domain object is Clear Connect Type X Hub or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsClearConnectTypeXHub(this GraphicalObjectBase graphicalDomainObject)
    {
        if (graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            // Same template scan as IsOblaniaHub, skipping templates whose model has no
            // EnclosureInfo before testing the enclosure type.
            return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(
                 template => template.ModelInfo.EnclosureInfo is not null && template.ModelInfo.EnclosureInfo.EnclosureType.IsClearConnectTypeXHub());
        }

        return false;
    }

    /// <summary>
    /// Checks whether the graphical domain object is clear connect processor or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsAthenaHub(this GraphicalObjectBase graphicalDomainObject)
    {
        if (graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            // Same template scan, testing the enclosure type with IsAthenaProcessor after the
            // EnclosureInfo null check.
            return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(
                 template => template.ModelInfo.EnclosureInfo is not null && template.ModelInfo.EnclosureInfo.EnclosureType.IsAthenaProcessor());
        }

        return false;
    }

    /// <summary>
    /// Gets the model Info of the graphical domain object, if it's a device
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>Model Info, if applicable</returns>
    public static InfoObjects.ModelInfo.ModelInfo GetDeviceModelInfo(this GraphicalObjectBase graphicalDomainObject)
    {
        InfoObjects.ModelInfo.ModelInfo modelInfo = null;

        if (graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            // Takes the first template that has model info, so templates without it are passed
            // over rather than ending the search. The result is null for non-device shapes or when
            // no template has model info, and IsPowerOverEthernetSupported turns that null into
            // false.
            DeviceTemplateReadOnly template = ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().FirstOrDefault(t => t.ModelInfo is not null);
            if (template is not null)
            {
                modelInfo = template.ModelInfo;
            }
        }

        return modelInfo;
    }

    /// <summary>
    /// Checks whether the graphical domain object is an N3 or KitKat keypad
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsPegasusN3OrKitKatPowerSupply(this GraphicalObjectBase graphicalDomainObject)
    {
        if (graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            // Either model test on any one template makes the answer true.
            return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(
                template => template.ModelInfo.IsPegasusN3Device() || template.ModelInfo.IsKitKatPowerSupply());
        }

        return false;
    }

    /// <summary>
    /// Checks whether the graphical domain object represents a Sunnata device or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsSunnataDevice(this GraphicalObjectBase graphicalDomainObject)
    {
        if (graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            // Any template whose model passes IsSunnataDevice is enough.
            return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(
                template => template.ModelInfo.IsSunnataDevice());
        }

        return false;
    }

    /// <summary>
    /// Checks whether the graphical domain object is clear connect type x or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsClearConnectTypeXDevice(this GraphicalObjectBase graphicalDomainObject)
    {
        bool isClearConnectTypeX = false;

        if (graphicalDomainObject is not null)
        {
            if (graphicalDomainObject.GraphicalItemType.IsDevice())
            {
                // Device shapes use the template scan.
                isClearConnectTypeX = ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().
                                        Any(template => template.ModelInfo.IsClearConnectTypeXDevice());
            }
            else if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment &&
                ((GraphicalFixtureAssignment)graphicalDomainObject).AssociatedDomainObject.AutoAssociatedControllerDevice is DomainDeviceBase device)
            {
                isClearConnectTypeX = device.ModelInfo.IsClearConnectTypeXDevice();
            }
        }

        return isClearConnectTypeX;
    }

    /// <summary>
    /// Checks whether the graphical domain object is a Scarlet Macaw touchscreen keypad or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsScarletMacawTouchScreenKeypad(this GraphicalObjectBase graphicalDomainObject)
    {
        if (graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            // Same template scan, with IsScarletMacawTouchScreenKeypad as the model test.
            return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(
                template => template.ModelInfo.IsScarletMacawTouchScreenKeypad());
        }

        return false;
    }

    /// <summary>
    /// Checks whether the graphical domain object is a Coastal Source Via Node or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsCoastalSourceViaNode(this GraphicalObjectBase graphicalDomainObject)
    {
        if (graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            // Same template scan, with IsCoastalSourceViaNode as the model test.
            return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(
                template => template.ModelInfo.IsCoastalSourceViaNode());
        }

        return false;
    }

    /// <summary>
    /// Checks whether the graphical domain object is LTE Modem or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsLTEModem(this GraphicalObjectBase graphicalDomainObject)
    {
        if (graphicalDomainObject.GraphicalItemType.IsDevice())
        {
            // Same template scan, with IsLTEModem as the model test.
            return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(
                template => template.ModelInfo.IsLTEModem());
        }

        return false;
    }

    /// <summary>
    /// Checks whether the graphical domain object represents an Emergency Panel or not.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsEmergencyPanel(this GraphicalObjectBase graphicalDomainObject)
    {
        // Limited to the Enclosure item type rather than any device type before the templates are
        // scanned with IsEmergencyPanel.
        if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.Enclosure)
        {
            return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(
                template => template.ModelInfo.IsEmergencyPanel());
        }

        return false;
    }

    /// <summary>
    /// GetOblaniaCableData for the graphical object
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical domain object</param>
    /// <returns>OblaniaCableData</returns>
    public static OblaniaCableData GetOblaniaCableData(this GraphicalObjectBase graphicalDomainObject)
    {
        OblaniaCableData data = null;
        // Cable data is kept on the parent switch leg's graphical data as a list covering its
        // fixture shapes, so the shape must be a fixture assignment whose domain object sits under
        // a SwitchLeg.
        if (graphicalDomainObject is GraphicalFixtureAssignment fixtureShape &&
            fixtureShape.AssociatedDomainObject is FixtureAssignment fixtureAssignment &&
            fixtureAssignment.BelridorParent is SwitchLeg switchLeg)
        {
            // Returns the entry whose AssociatedGraphicalDomainObject is this shape, or null when
            // the switch leg has no graphical data or no entry matches.
            data = switchLeg.GraphicalData?.GetGraphicalData<IList<OblaniaCableData>>().FirstOrDefault(info => info.AssociatedGraphicalDomainObject == fixtureShape);
        }

        return data;
    }

    /// <summary>
    /// Checks whether the graphical domain object represents a oblania hub or oblania node.
    /// </summary>
    /// <param name="graphicalDomainObject">A graphical domain object.</param>
    /// <returns>True if the graphical domain object is a oblania hub or node, false otherwise.</returns>
    public static bool IsOblaniaNode(this GraphicalObjectBase graphicalDomainObject)
    {
        if (graphicalDomainObject is not null)
        {
            // Device shapes use the template scan with IsOblaniaNode.
            if (graphicalDomainObject.GraphicalItemType.IsDevice())
            {
                return ((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedTemplate().OfType<DeviceTemplateReadOnly>().Any(
                    template => template.ModelInfo.IsOblaniaNode());
            }
            else if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                // A fixture-assignment shape counts only when its fixture has a legacy load type
                // and a controller model; a legacy fixture without FixtureControllerModelInfo
                // gives false.
                Fixture fixture = ((GraphicalFixtureAssignment)graphicalDomainObject).AssociatedFixture;
                return fixture is not null && fixture.LoadType.IsLegacyOblania() && fixture.FixtureControllerModelInfo is not null;
            }
        }

        return false;
    }

    /// <summary>
    /// Check whether the graphical domain object represents smart lamp
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsSmartLamp(this GraphicalObjectBase graphicalDomainObject)
    {
        // Decided by item type alone: every PoweredCircuit shape counts as a smart lamp, and null
        // gives false.
        return graphicalDomainObject is not null && graphicalDomainObject.GraphicalItemType == GraphicalItemType.PoweredCircuit;
    }

    /// <summary>
    /// Determines if the specified FixtureAssignment is a Hercules FixtureAssignment.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>True if it is; otherwise, false.</returns>
    public static bool IsHerculesFixtureAssignment(this GraphicalObjectBase graphicalObject)
    {
        bool isHercules = false;

        if (graphicalObject is GraphicalFixtureAssignment fixtureAssignment)
        {
            // Each ?. step turns a missing domain object, controller device or model info into
            // null, which the comparison with true maps to false.
            isHercules = fixtureAssignment.AssociatedDomainObject?.AutoAssociatedControllerDevice?.ModelInfo?.IsHerculesController() == true;
            // A fixture shape without a domain object is logged at information level with its Id;
            // the result is still false.
            if (fixtureAssignment.AssociatedDomainObject == null)
            {
                Log.LogInformation("AssociatedDomainObject is null, graphicalObject ID: {GraphicalObjectId}", graphicalObject.Id);
            }
        }

        return isHercules;
    }

    /// <summary>
    /// Checks whether the graphical domain object is Oblania Hub or Oblania Node.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsOblaniaHubOrNode(this GraphicalObjectBase graphicalDomainObject)
    {
        // Hub is tested first; the node test runs only when that fails.
        return graphicalDomainObject.IsOblaniaHub() || graphicalDomainObject.IsOblaniaNode();
    }

    /// <summary>
    /// Checks whether the device is capable of CCX connection.
    /// </summary>
    /// <param name="graphicalDomainObject">Graphical Domain Object</param>
    /// <returns>true or false</returns>
    public static bool IsCompatibleWithCCXConnection(this GraphicalObjectBase graphicalDomainObject)
    {
        // Any one of the five checks is enough; they run in the listed order and stop at the first
        // true.
        return graphicalDomainObject.IsClearConnectTypeXHub() ||
                graphicalDomainObject.IsPegasusN3OrKitKatPowerSupply() ||
                graphicalDomainObject.IsSmartLamp() ||
                graphicalDomainObject.IsClearConnectTypeXDevice() ||
                graphicalDomainObject.IsSunnataDevice();
    }

    /// <summary>
    /// Checks whether device supports Oblania Label Connection.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool DoesSupportOblaniaLabelConnection(this GraphicalObjectBase graphicalObject)
    {
        // For fixture-assignment shapes the answer is DoesSupportCables on the product type of the
        // assigned fixture; the chain expects a domain object with an assigned fixture.
        return graphicalObject is not null
                    && graphicalObject.GraphicalItemType == GraphicalItemType.FixtureAssignment
                    && ((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject.AssignedFixture.FixtureProductType.DoesSupportCables();
    }

    /// <summary>
    /// Checks whether the fixutre supports replacement or not.
    /// </summary>
    /// <param name="graphicalObject">the graphical object.</param>
    /// <returns>true or false</returns>
    public static bool IsReplaceableFixture(this GraphicalObjectBase graphicalObject)
    {
        // Any fixture item type is a candidate; all other item types give false.
        if (graphicalObject.GraphicalItemType.IsFixture())
        {
            GraphicalFixtureAssignment fixtureShape = graphicalObject as GraphicalFixtureAssignment;
            // A fixture-type shape that is not a GraphicalFixtureAssignment is treated as
            // replaceable outright; an assignment shape needs a product type that supports
            // replacement and a load type that is not HVAC.
            return fixtureShape == null || (fixtureShape.AssociatedFixture.FixtureProductType.DoesSupportFixtureReplace() && !fixtureShape.AssociatedFixture.LoadType.IsHvac());
        }
        return false;
    }

    /// <summary>
    /// Enclosure shapes only; the enclosure type is read from the model's EnclosureInfo and tested
    /// with IsKitKatPowerSupply, so the model is expected to carry EnclosureInfo.
    /// </summary>
    public static bool IsKitKatPowerSupply(this GraphicalObjectBase graphicalObject)
    {
        return graphicalObject is not null &&
            graphicalObject.GraphicalItemType == GraphicalItemType.Enclosure &&
            (((GraphicalEnclosure)graphicalObject).AssociatedDomainObject.ModelInfo.EnclosureInfo.EnclosureType.IsKitKatPowerSupply());
    }

    /// <summary>
    /// Enclosure shapes only; the answer comes from IsOrvisFloorWashController on the enclosure's
    /// model info.
    /// </summary>
    public static bool IsOrvisFloorWashController(this GraphicalObjectBase graphicalObject)
    {
        return graphicalObject is not null &&
            graphicalObject.GraphicalItemType == GraphicalItemType.Enclosure &&
            (((GraphicalEnclosure)graphicalObject).AssociatedDomainObject.ModelInfo.IsOrvisFloorWashController());
    }

    /// <summary>
    /// A fixture-assignment shape qualifies when its assigned fixture's product type is
    /// SmartLampFixtureType.LightBarSlim.
    /// </summary>
    public static bool IsLS0Fixture(this GraphicalObjectBase graphicalObject)
    {
        return graphicalObject is not null &&
            graphicalObject.GraphicalItemType == GraphicalItemType.FixtureAssignment &&
            (((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject.AssignedFixture.FixtureProductType == SmartLampFixtureType.LightBarSlim);
    }

    /// <summary>
    /// Checks whether the enclosure is oblania load controller
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>true or false</returns>
    public static bool IsOblaniaLoadController(this GraphicalObjectBase graphicalObject)
    {
        // Enclosure shapes only, tested through the enclosure type with IsOblaniaLoadController.
        return graphicalObject is not null &&
            graphicalObject.GraphicalItemType == GraphicalItemType.Enclosure &&
            (((GraphicalEnclosure)graphicalObject).AssociatedDomainObject.ModelInfo.EnclosureInfo.EnclosureType.IsOblaniaLoadController());
    }

    /// <summary>
    /// Checks whether the connection cannot be crated between the two devices.
    /// </summary>
    /// <param name="graphicalDomainObject">Source device</param>
    /// <param name="destinationGraphicalDomainObject">Destination device</param>
    /// <returns>true or false</returns>
    public static bool IsConnectionNotImplemented(this IGraphicalDomainObject graphicalDomainObject, IGraphicalDomainObject destinationGraphicalDomainObject)
    {
        bool connectionNotImplemented = false;

        // Applies only when the configured product type lacks the advanced canvas features;
        // otherwise, or when the shape has no domain object, the answer is false.
        if (!GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() && graphicalDomainObject?.GetAssociatedDomainObject() is not null)
        {
            switch (graphicalDomainObject.GetAssociatedDomainObject())
            {
                case Enclosure enclosure:
                    // A cellular power supply enclosure may connect only to shade switch legs; any
                    // other destination, null included, makes the connection not implemented.
                    if (enclosure.ModelInfo.EnclosureDeviceInfo != null && enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsCellularPowerSupply())
                    {
                        connectionNotImplemented = destinationGraphicalDomainObject is not GraphicalShadeSwitchLeg; 
                    }
                    else
                    {
                        // Other enclosures are blocked only for the two listed model appearances.
                        connectionNotImplemented = enclosure.ModelAppearance is ModelAppearanceType.PNLKits.LoadScheduledPnlKit
                                                || enclosure.ModelAppearance is ModelAppearanceType.QuantumFrontEndTools.QpbAsystemInterface;
                    }

                    break;

                case ControlStation controlStation:
                    // A control station is blocked when every device has one of the three listed
                    // appearances; All on an empty list is true, so a station with no devices is
                    // blocked as well.
                    connectionNotImplemented = controlStation.ObservableControlStationDevices.All(csd =>
                                                csd.ModelAppearance is ModelAppearanceType.MaestroColorChangeKits.InFloorWcm ||
                                                csd.ModelAppearance is ModelAppearanceType.MaestroColorChangeKits.MaestroRfPll ||
                                                csd.ModelAppearance is ModelAppearanceType.MaestroColorChangeKits.PLL54);
                    break;
            }
        }

        return connectionNotImplemented;
    }

    /// <summary>
    /// Checks whether the graphical object is connected to a drawn shade. Intended for Grafik X devices.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>True or False</returns>
    public static bool IsConnectedToDrawnShade(this GraphicalObjectBase graphicalObject)
    {
        // True when any shape from GetAllConnectedGraphicalObjects is a drawn shade; stamped
        // shades and non-domain-object shapes give false.
        if (graphicalObject is GraphicalDomainObjectBase graphicalDomainObject)
        {
            return graphicalDomainObject.GetAllConnectedGraphicalObjects().OfType<GraphicalShadeSwitchLeg>().Any(shade => shade.IsShadeDrawn);
        }

        return false;
    }

    /// <summary>
    /// This function is used to check if the object should be considered for range 
    /// calculations or not.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>True or False</returns>
    public static bool IsValidForWirelessHubRangeWarning(this GraphicalDomainObjectBase graphicalObject)
    {
        // Lists the device kinds that take part in hub range checks; the checks run in order and
        // stop at the first match.
        return graphicalObject.IsOblaniaNode() ||
               graphicalObject.IsSmartLamp() ||
               graphicalObject.IsPegasusN3OrKitKatPowerSupply() ||
               graphicalObject.IsHerculesFixtureAssignment() ||
               graphicalObject.IsSunnataDevice() ||
               graphicalObject.IsCoastalSourceViaNode();
    }

    /// <summary>
    /// True when the enclosure has a wired Phoenix processor with a CCA link carrying more than one
    /// device and no hybrid repeater; enclosures without child processors give false.
    /// </summary>
    public static bool ShouldShowMissingRepeaterWarningForCCA(this GraphicalObjectBase graphicalObject)
    {
        bool shouldShow = false;
        if (graphicalObject is GraphicalEnclosure enclosure && enclosure.AssociatedDomainObject.GetChildProcessors().Any())
        {
            // Example: a CCA link with two devices, neither a hybrid repeater, gives true; a link
            // with a single device never does, whatever that device is.
            shouldShow = enclosure.AssociatedDomainObject.GetChildProcessors()
                .Where(proc => proc.DeviceClassType.IsWiredPhoenixProcessor())
                .SelectMany(proc => proc.GetOwnerLinkNodes(InfoObjects.ModelInfo.LinkType.CCA))
                .Select(ln => ln.LinkAssignedTo).Any
                (
                    link => link.DevicesOnLink.Count > 1 &&
                    !link.DevicesOnLink.Any(device => device.ModelInfo.IsHybridRepeater())
                );
        }
        return shouldShow;
    }

    /// <summary>
    /// Checks whether the topologies are visible in the graphical objects
    /// and they are not within wireless hub range.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <returns>Error String</returns>
    public static string ValidateIsInWirelessHubRange(this GraphicalDomainObjectBase graphicalObject)
    {
        string errorString = string.Empty;
        bool isInWirelessHubRange = true;
        // Looks at every link this object is assigned to and keeps the distinct owners that are
        // processor enclosure devices; one hub out of range is enough, so the loop stops there.
        foreach (var device in ((ProjectDomainObjectBase)graphicalObject).GetLinksAssignedTo()
                                .Select(l => (IConnectionOwner)l.ConnectionOwner).OfType<EnclosureDevice>()
                                .Where(ed => ed.IsProcessor).Distinct())
        {
            // The hub tested is the processor device's BelridorParent, cast to Enclosure.
            if (!graphicalObject.IsInWirelessHubRange((Enclosure)((DomainObjectBase)device).BelridorParent))
            {
                isInWirelessHubRange = false;
                break;
            }
        }

        // The message depends on the shape: IsOblaniaHubOrNode shapes get
        // DEV_SITR_WARNING_OUTSIDE_RANGE, CCX-compatible shapes get DEV_SITR_CX_OUTSIDE_RANGE, and
        // any other shape gets an empty string even when out of range. An empty string also means
        // every hub was in range.
        if (!isInWirelessHubRange)
        {
            if (graphicalObject.IsOblaniaHubOrNode())
            {
                errorString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DEV_SITR_WARNING_OUTSIDE_RANGE);
            }
            else if (graphicalObject.IsCompatibleWithCCXConnection())
            {
                errorString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DEV_SITR_CX_OUTSIDE_RANGE);
            }
        }

        return errorString;
    }

    /// <summary>
    /// Checks whether is in wireless hub range or not.
    /// </summary>
    /// <param name="graphicalObject">Graphical Object</param>
    /// <param name="wirelesshub">The wireless hub enclosure.</param>
    /// <returns>true or false</returns>
    public static bool IsInWirelessHubRange(this GraphicalDomainObjectBase graphicalObject, Enclosure wirelesshub)
    {
        // Defaults to in range, so a hub model with no sensor coverage info is never reported as
        // out of range.
        bool isInRange = true;

        GraphicalEnclosure gHub = (wirelesshub as ProjectDomainObjectBase).DefaultAssignedGraphicalObject as GraphicalEnclosure;

        // This shape's anchor point is one end of the distance measured below; the hub shape's
        // anchor point is the other.
        Point currentShapePoint = ((IShapeData)(graphicalObject as IGraphicalDomainObject).GetDrawingData()).GetAnchorPoint();

        var coverageinfos = wirelesshub.ModelInfo.SensorCoverageInfos;

        if (coverageinfos.Any())
        {
            //The hub must be drawn on the same floor plan as the graphical object.
            if (gHub == null || (gHub.BelridorParent != ((DomainObjectBase)graphicalObject).BelridorParent))
            {
                // Also taken when the hub has no shape at all.
                isInRange = false;
            }
            else
            {
                // Largest radius among the circular coverage patterns, scaled by FT_TO_IN_CONST;
                // other drawing data is ignored, and Max needs at least one circular pattern to be
                // present.
                double maxRadius = coverageinfos.
                                    SelectMany(sci => sci.CoverageDrawingInfos.Select(ci => ci.DrawingData)).OfType<CircularPatternDrawingData>().Max(d => d.Radius) * DomainObjectUtilities.FT_TO_IN_CONST;

                // Canvas distance between the two anchor points, scaled by FT_TO_IN_CONST and
                // divided by the floor scale factor of this object's default parent floor. Example
                // with constant c, scale factor s, radius 30 and canvas distance d: in range when
                // d·c/s ≤ 30·c, that is d ≤ 30·s.
                double distance = Point.Subtract(gHub.DrawingData.GetAnchorPoint(), currentShapePoint).Length * DomainObjectUtilities.FT_TO_IN_CONST / DomainObjectUtilities.GetFloorScaleFactor(((ProjectDomainObjectBase)graphicalObject).DefaultParentFloor);

                // A distance exactly equal to the radius still counts as in range.
                if (distance > maxRadius)
                {
                    isInRange = false;
                }
            }
        }
        return isInRange;
    }

    /// <summary>
    /// Evaluated on each access through BelridorLogging for LogT; only IsHerculesFixtureAssignment
    /// writes to it.
    /// </summary>
    private class LogT { }
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
}
