/*
 * Read-only contract that supplies an as-built project's data as DTOs rather than live domain
 * objects, on top of the base IDomainObjectProvider. Every lookup is keyed by a uint ID, so
 * callers walk the project from the outside in. They start from the graphical sheets, use a sheet
 * ID to reach its leaf areas and RFIs, and then use an area ID to reach zones, switch legs, shade
 * groups, sensors, control stations and enclosures. Group, enclosure and device IDs then lead to
 * fixtures, associated zones and switch legs, and devices with their connections.
 * FetchDomainObjectDTO is the single generic entry point when only the ObjectType and ID are
 * known.
 */
using System.Collections.Generic;
using AsBuilt.DTO;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.AsBuilt
{
    /// <summary>
    /// This interface provides the domainobject information for Ldplus project.
    /// </summary>
    public interface ILDPlusDomainObjectProvider : IDomainObjectProvider
    {
        /// <summary>
        /// Project-wide RFI list. It takes no key, unlike GetRFIsForGraphicalSheet, which narrows
        /// the same DTO type to a single sheet.
        /// </summary>
        List<RFIDTO> GetProjectRFIs();

        /// <summary>
        /// Takes the same sheet ID that GetLeafAreaDTOs accepts, so one sheet key gives both the
        /// sheet's areas and its RFIs.
        /// </summary>
        List<RFIDTO> GetRFIsForGraphicalSheet(uint sheetID);

        /// <summary>
        /// Takes no argument, so the template list is not scoped to a sheet or area. The DTOs are
        /// the read-only template form.
        /// </summary>
        List<DeviceTemplateReadOnlyDTO> GetDeviceTemplateReadOnlyList();

        /// <summary>
        /// Gets the list of graphical sheet information for the current project.
        /// </summary>
        /// <returns>The list of graphical sheet DTOs.</returns>
        List<GraphicalSheetDTO> GetGraphicalSheets();

        /// <summary>
        /// Gets the list of leaf areas for base leaf area on the specified graphical sheet.
        /// </summary>
        /// <param name="sheetID">The graphical sheet ID.</param>
        /// <returns>The list of leaf area DTOs.</returns>
        List<AreaDTO> GetLeafAreaDTOs(uint sheetID);

        /// <summary>
        /// Get the list of shade fixtures for the project.
        /// </summary>
        /// <returns>The list of shadefixture dtos</returns>
        List<ShadeFixtureDTO> GetAllShadeFixtures();

        /// <summary>
        /// Get the list of Receptacle control stations for base switch leg.
        /// </summary>
        /// <param name="switchLegID">The switch leg ID.</param>
        /// <returns>The list of receptacle control station dtos.</returns>
        List<ReceptacleControlStationDeviceDTO> GetReceptacleControlStationDevices(uint switchLegID);

        /// <summary>
        /// Get the enclosure device with its connections.
        /// </summary>
        /// <param name="enclosureDeviceID">The enclosure device ID.</param>
        /// <returns>The Enclosure Device Dto.</returns>
        EnclosureDeviceDTO GetEnclosureDeviceWithConnections(uint enclosureDeviceID);

        /// <summary>
        /// Get the Wireless processor.
        /// </summary>
        /// <param name="enclosureID">The enclosure ID.</param>
        /// <returns>The enclosure dto.</returns>
        EnclosureDTO GetWirelessProcessorWithConnections(uint enclosureID);

        /// <summary>
        /// Get the control station device with its connections.
        /// </summary>
        /// <param name="controlStationDeviceID">Control station device ID.</param>
        /// <returns>The control station device.</returns>
        ControlStationDeviceDTO GetControlStationDeviceWithConnections(uint controlStationDeviceID);

        /// <summary>
        /// Gets the scene controller for the specified area.
        /// </summary>
        /// <param name="areaID">Area ID.</param>
        /// <returns>The scene controller if exists else returns null.</returns>
        SceneControllerDTO GetSceneController(uint areaID);

        /// <summary>
        /// Gets the switch legs for the specified area ID.
        /// </summary>
        /// <param name="areaID">Area ID.</param>
        List<SwitchLegDTO> GetLightingSwitchLegs(uint areaID);

        /// <summary>
        /// Get the Associated zones list.
        /// </summary>
        /// <param name="switchLegGroupID">SwitchLeg Group ID.</param>
        /// <returns>The list of zones.</returns>
        List<ZoneDTO> GetAssociatedZones(uint switchLegGroupID);

        /// <summary>
        /// Get the fixture list.
        /// </summary>
        /// <param name="fixtureGroupID">Fixture Group ID.</param>
        /// <returns>The list of fixture.</returns>
        List<FixtureDTO> GetFixturesList(uint fixtureGroupID);

        /// <summary>
        /// Get the associated switch list.
        /// </summary>
        List<SwitchLegDTO> GetAssociatedSwitchLegs(uint switchLegGroupID);

        /// <summary>
        /// Get the Lighting Zones for the given Area.
        /// </summary>
        /// <returns>The list of Zones.</returns>
        List<ZoneDTO> GetLightingZones(uint areaID);

        /// <summary>
        /// Gets the shadegroups for the specified areaID
        /// </summary>
        List<ShadeGroupDTO> GetShadeGroups(uint areaID);

        /// <summary>
        /// Get the sensors list.
        /// </summary>
        /// <param name="areaID">Area ID.</param>
        /// <returns>The list of sensors.</returns>
        List<SensorBaseDTO> GetSensors(uint areaID);

        /// <summary>
        /// Get the enclosures.
        /// </summary>
        /// <param name="areaID">Area ID</param>
        /// <returns>The list of ballast enclosure DTO.</returns>
        List<EnclosureDTO> GetNonBallastEnclosures(uint areaID);
        /// <summary>
        /// Maps a T-link ID to its child nodes. GetChildTLinks goes the other way, from a node ID
        /// to its child T-links, so alternating the two calls walks the link tree one level at a
        /// time.
        /// </summary>
        List<TLinkNodeDTO> GetChildTLinkNodes(uint tLinkID);

        /// <summary>
        /// Gets the set of links that doesn't have an owner.
        /// </summary>
        /// <returns>The list of ownerless links.</returns>
        List<LinkDTO> GetOwnerlessLinks();

        /// <summary>
        /// Gets the powersupplyoutput to which device is assigned.
        /// </summary>
        ///<param name="deviceObjectType">Device Object Type.</param>
        /// <returns>The PowerSupplyOutputDTO.</returns>
        ///<param name="deviceID">Id of the device to be search.</param>
        PowerSupplyOutputDTO GetPowerSupplyOutputAssignedTo(ObjectType deviceObjectType, uint deviceID);

        /// <summary>
        /// Scoped by area ID, the same key used by GetSensors and GetLightingZones. A single
        /// station's device and its connections come from GetControlStationDeviceWithConnections
        /// instead.
        /// </summary>
        List<ControlStationDTO> GetControlStations(uint areaID);

        /// <summary>
        /// The node-to-link half of the tree walk described at GetChildTLinkNodes. It takes a
        /// T-link node ID, not a T-link ID.
        /// </summary>
        List<TLinkDTO> GetChildTLinks(uint tLinkNodeID);
        /// <summary>
        /// Generic lookup that returns the base DTO type. The caller must know from the ObjectType
        /// it passed which concrete DTO to cast the result to.
        /// </summary>
        AsBuiltDomainObjectsBaseDTO FetchDomainObjectDTO(ObjectType objectType, uint id);
    }
}
