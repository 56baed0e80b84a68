/*
 * Opens, reloads and closes a project file through AsBuiltUtility, and turns the project's domain
 * objects into transfer objects for callers. Progress during loading comes back through two step
 * callbacks. Each callback computes a capped percentage and raises
 * OnProjectLoadingProgressChanged. The constructor subscribes a handler that forwards every such
 * event to other processes. InitializeProjectFile must run first: it stores the path, and through
 * the SetDisposeHandle callback it receives the recovery-disable handle that ReloadDataProvider
 * and CloseDataProvider later pass back to the utility. The public query methods fetch an area,
 * group, link, sheet or device by id and map the objects they reach to DTOs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AsBuilt.DTO;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;

#region Alias
using Belridor.Gulliver.CoreInfrastructure;
#endregion

namespace Belridor.Gulliver.DomainObjects.AsBuilt
{
    /// <summary>
    /// AsBuiltDomainObjectProvider
    /// </summary>
    public class LDPlusDomainObjectProvider : ILDPlusDomainObjectProvider
    {
        #region Private members
        /// <summary>
        /// Set once in the constructor and exposed read-only through the Guid property, so each
        /// provider instance carries its own identifier for its whole lifetime.
        /// </summary>
        private Guid dataProviderGuid;
        /// <summary>
        /// Starts empty and is assigned by InitializeProjectFile. ReloadDataProvider passes
        /// whatever value is here, and progress events report it through the ProjectFilePath
        /// getter.
        /// </summary>
        private string projectFilePath = String.Empty;
        /// <summary>
        /// Filled only when the utility calls SetDisposeHandle during InitializeProjectFile, so it
        /// stays null until then. Reload and close pass the current value to AsBuiltUtility as it
        /// stands.
        /// </summary>
        private DisposableHandle projectRecoveryDisableHandle;
        #endregion
        #region Events
        /// <summary>
        /// To fire after closing dataprovider
        /// </summary>
        public event Action OnCloseDataProvider;
        /// <summary>
        /// Raised by both step callbacks. The constructor always attaches its own forwarding
        /// subscriber, so the null checks in those callbacks pass for any instance built through
        /// the constructor.
        /// </summary>
        public event ProjectLoadingProgressEventHandler OnProjectLoadingProgressChanged;
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public LDPlusDomainObjectProvider()
        {
            // A fresh identifier per instance, so two providers created in the same process never
            // share the value returned by Guid.
            dataProviderGuid = Guid.NewGuid();
            // Subscribing here means every progress report is sent across processes, even when no
            // in-process listener has attached to the event.
            OnProjectLoadingProgressChanged += new ProjectLoadingProgressEventHandler(AsBuiltDomainObjectProvider_OnProjectLoadingProgressChanged);
        }
        #endregion
        /// <summary>
        /// Reads the same backing field that InitializeProjectFile assigns. The progress callbacks
        /// read the path through this getter when they build their event arguments.
        /// </summary>
        public string ProjectFilePath { get => projectFilePath; private set => projectFilePath = value; }


        /// <summary>
        /// Guid
        /// </summary>
        public Guid Guid
        {
            get { return dataProviderGuid; }
        }
        /// <summary>
        /// InitializeProjectFile
        /// </summary>
        /// <param name="projectFilePath"></param>
        public void InitializeProjectFile(string projectFilePath, ProductType productType = ProductType.Combined)
        {
            // The path is stored before the utility call because the progress callbacks read
            // ProjectFilePath. Progress events raised during initialization therefore already
            // carry the new path.
            this.projectFilePath = projectFilePath;
            // Hands the utility three callbacks and the product type. SetDisposeHandle captures
            // the recovery-disable handle, and the two step callbacks report the pre-conversion
            // and post-conversion phases. The product type defaults to Combined.
            AsBuiltUtility.InitializeProjectFile(projectFilePath, SetDisposeHandle, OnConversionStepDone, OnPostConversionStepDone, productType);
        }
        /// <summary>
        /// ReloadDataProvider
        /// </summary>
        public void ReloadDataProvider()
        {
            // Reuses the path and handle captured by InitializeProjectFile, and reports progress
            // through the same two callbacks. Calling it before initialization passes an empty
            // path and a null handle.
            AsBuiltUtility.ReloadDataProvider(projectFilePath, projectRecoveryDisableHandle, OnConversionStepDone, OnPostConversionStepDone);
        }
        /// <summary>
        /// To close the dataprovider
        /// </summary>
        public void CloseDataProvider()
        {
            // Gives the utility the stored handle and the OnCloseDataProvider delegate, which is
            // null when nobody subscribed. The handle field itself is left unchanged here.
            AsBuiltUtility.CloseDataProvider(projectRecoveryDisableHandle, OnCloseDataProvider);
        }

        //To fire events outside the process
        private void OnConversionStepDone(int doneSteps, int totalSteps)
        {
            // Percentage is doneSteps*100/totalSteps in integer division, capped at 100. For
            // example, 3 of 8 gives 300/8 = 37. 9 of 8 gives 112, which is capped to 100. The
            // stage is PreConversion, and totalSteps is passed on unchanged.
            if (OnProjectLoadingProgressChanged != null)
            {
                //Fire event
                int percentageDone = Math.Min((doneSteps * 100) / totalSteps, 100);

                //Intimate outside
                OnProjectLoadingProgressChanged(new LoadingProgressEventArgs(ProgressStage.PreConversion, ProjectFilePath, percentageDone, totalSteps));
            }
        }

        /// <summary>
        /// Same arithmetic as OnConversionStepDone, but the stage is PostConversion so listeners
        /// can tell the two loading phases apart. For example, 5 of 5 gives exactly 100.
        /// </summary>
        private void OnPostConversionStepDone(int doneSteps, int totalSteps)
        {
            if (OnProjectLoadingProgressChanged != null)
            {
                //Fire event
                int percentageDone = Math.Min((doneSteps * 100) / totalSteps, 100);

                //Intimate outside
                OnProjectLoadingProgressChanged(new LoadingProgressEventArgs(ProgressStage.PostConversion, ProjectFilePath, percentageDone, totalSteps));
            }
        }
        /// <summary>
        /// Stores the handle the utility supplies and returns that same handle. The assignment
        /// expression both updates the field and gives the utility back the value it passed in.
        /// </summary>
        private DisposableHandle SetDisposeHandle(DisposableHandle projectRecoveryDisableHandle)
        {
            return this.projectRecoveryDisableHandle = projectRecoveryDisableHandle;
        }
        /// <summary>
        /// Constructor-attached subscriber that relays each local progress event to other
        /// processes.
        /// </summary>
        private void AsBuiltDomainObjectProvider_OnProjectLoadingProgressChanged(LoadingProgressEventArgs progressUpdateEventArgs)
        {
            // The event is identified by its name and the declaring provider type. The argument is
            // wrapped as a type and value tuple, so the receiving side is told the argument's type
            // along with the value.
            InterProcessCommunicationUtility.EventNotificationSender.RaiseEvent(nameof(OnProjectLoadingProgressChanged), typeof(LDPlusDomainObjectProvider),
                new Tuple<Type, object>(typeof(LoadingProgressEventArgs), progressUpdateEventArgs));
        }
        #region Public Methods
        /// <summary>
        /// Get the list of RFI
        /// </summary>
        /// <returns>Returns RFIDTO list</returns>
        public List<RFIDTO> GetProjectRFIs()
        {
            // Uses the project's root area, so the result is exactly what GetAssociatedRFIs
            // returns for that area.
            Project project = Project.Fetch();
            Area rootArea = project.GetRootArea();
            return GetRFIDTOs(rootArea);
        }

        /// <summary>
        /// Get Device TempateList
        /// </summary>
        /// <returns></returns>
        public List<DeviceTemplateReadOnlyDTO> GetDeviceTemplateReadOnlyList()
        {
            var deviceTemplateReadOnlyDTOList = new List<DeviceTemplateReadOnlyDTO>();
            // Each template is converted in two steps: the constructor first, then SetParameters
            // with the same template object, before the DTO is added.
            var deviceTemplateReadOnlyCollection = AsBuiltUtility.GetAllDeviceTemplates();
            foreach (DeviceTemplateReadOnly deviceTemplateReadOnly in deviceTemplateReadOnlyCollection)
            {
                DeviceTemplateReadOnlyDTO deviceTemplateReadOnlyDTO = new DeviceTemplateReadOnlyDTO(deviceTemplateReadOnly);
                deviceTemplateReadOnlyDTO.SetParameters(deviceTemplateReadOnly);
                deviceTemplateReadOnlyDTOList.Add(deviceTemplateReadOnlyDTO);
            }
            return deviceTemplateReadOnlyDTOList;
        }

        /// <summary>
        /// Get the list of RFI
        /// </summary>
        /// <returns>Returns RFIDTO list</returns>
        public List<RFIDTO> GetRFIsForGraphicalSheet(uint sheetID)
        {
            // A fetched object that is not a GraphicalSheet makes this cast throw
            // InvalidCastException. A null result casts without error but then fails on the next
            // line when the associated area is read.
            GraphicalSheet graphicalSheet = (GraphicalSheet)AsBuiltUtility.FetchDomainObject(ObjectType.GraphicalSheet, sheetID);
            // The sheet's associated area becomes the root for the RFI lookup, so the RFIs
            // returned are those attached to the area this sheet represents.
            Area rootArea = graphicalSheet.AssociatedDomainObject;

            return GetRFIDTOs(rootArea);
        }

        /// <summary>
        /// Get Leaf area list
        /// </summary>
        /// <returns>Returns AreaDTO list</returns>
        public List<AreaDTO> GetLeafAreaDTOs(uint sheetID)
        {
            List<AreaDTO> leafAreaDTOList = new List<AreaDTO>();
            // One DTO per leaf area of the given sheet, in the order the utility returns them.
            foreach (Area area in AsBuiltUtility.GetLeafAreas(sheetID))
            {
                AreaDTO areaDTO = new AreaDTO(area);
                // Each area DTO is given its own RFI list, so this costs one GetRFIDTOs call per
                // leaf area.
                areaDTO.RFIs = GetRFIDTOs(area);
                leafAreaDTOList.Add(areaDTO);
            }
            return leafAreaDTOList;
        }

        /// <summary>
        /// Get All Motorized Fixtures
        /// </summary>
        /// <returns></returns>
        public List<ShadeFixtureDTO> GetAllShadeFixtures()
        {
            var shadeFixtureDTOList = new List<ShadeFixtureDTO>();
            // OfType keeps only ShadeFixture instances and drops nulls and any other element types
            // before mapping.
            var shadeFixtures = AsBuiltUtility.GetAllShadeFixtures().OfType<ShadeFixture>();
            foreach (ShadeFixture shadeFixture in shadeFixtures)
            {
                shadeFixtureDTOList.Add(new ShadeFixtureDTO(shadeFixture));
            }
            return shadeFixtureDTOList;
        }
        /// <summary>
        /// Get the scene controller of the area
        /// </summary>
        /// <returns>Returns SceneControllerDTO</returns>
        public SceneControllerDTO GetSceneController(uint areaID)
        {
            // The area is fetched only to read its scene controller's id. When the area has no
            // scene controller, reading SceneController.Id throws NullReferenceException.
            Area area = ((Area)AsBuiltUtility.FetchDomainObject(ObjectType.Area, areaID));
            // The scene controller is fetched again by that id through the utility, and the result
            // is cast, before the DTO is built.
            SceneController sceneController = (SceneController)AsBuiltUtility.FetchDomainObject(ObjectType.SceneController, area.SceneController.Id);
            return new SceneControllerDTO(sceneController);
        }
        /// <summary>
        /// Get the list of Light switch leg
        /// </summary>
        /// <returns>Returns SwitchLegDTO list</returns>
        public List<SwitchLegDTO> GetLightingSwitchLegs(uint areaID)
        {
            List<SwitchLegDTO> switchLegDTOList = new List<SwitchLegDTO>();
            Area area = (Area)AsBuiltUtility.FetchDomainObject(ObjectType.Area, areaID);
            // Two filters apply. The area helper first leaves out shade and HVAC switch legs. The
            // Where clause then drops receptacle loads, so the list holds only lighting switch
            // legs.
            List<SwitchLeg> switchLegsFilteredByLoadTypeInArea = area.GetNonShadeNonHVACSwitchLegs().Where(swl => !swl.LoadType.IsReceptacleLoad()).ToList();
            foreach (SwitchLeg switchLeg in switchLegsFilteredByLoadTypeInArea)
            {
                SwitchLegDTO switchLegDTO = new SwitchLegDTO(switchLeg);
                switchLegDTOList.Add(switchLegDTO);
            }
            return switchLegDTOList;
        }
        /// <summary>
        /// Get Associated Zones
        /// </summary>
        /// <param name="switchLegGroupID">switchLegGroupID</param>
        /// <returns>Returns ZoneDTO list</returns>
        public List<ZoneDTO> GetAssociatedZones(uint switchLegGroupID)
        {
            List<ZoneDTO> zoneDTOList = new List<ZoneDTO>();
            // Fetched directly through SwitchLegGroup.Fetch rather than
            // AsBuiltUtility.FetchDomainObject. GetAssociatedSwitchLegs further down uses the same
            // lookup.
            SwitchLegGroup switchLegGroup = SwitchLegGroup.Fetch(switchLegGroupID);
            List<Zone> zones = switchLegGroup.GetAssociatedZones();
            foreach (Zone zone in zones)
            {
                zoneDTOList.Add(new ZoneDTO(zone));
            }
            return zoneDTOList;
        }
        /// <summary>
        /// Get Fixture List
        /// </summary>
        /// <param name="fixtureGroupID">fixtureGroupID</param>
        /// <returns>Returns FixtureDTO list</returns>
        public List<FixtureDTO> GetFixturesList(uint fixtureGroupID)
        {
            List<FixtureDTO> fixtureDTOList = new List<FixtureDTO>();
            FixtureGroup fixtureGroup = FixtureGroup.Fetch(fixtureGroupID);
            // Only the fixtures assigned to the group are mapped, one DTO each, in the order the
            // group returns them.
            List<Fixture> fixtures = fixtureGroup.GetAssignedFixtures().ToList();
            foreach (Fixture fixture in fixtures)
            {
                FixtureDTO fixtureDTO = new FixtureDTO(fixture);
                fixtureDTOList.Add(fixtureDTO);
            }
            return fixtureDTOList;
        }
        /// <summary>
        /// Get Associated SwitchLegs
        /// </summary>
        /// <param name="switchLegGroupID">switchLegGroupID</param>
        /// <returns>Returns SwitchLegDTO list</returns>
        public List<SwitchLegDTO> GetAssociatedSwitchLegs(uint switchLegGroupID)
        {
            List<SwitchLegDTO> switchLegDTOList = new List<SwitchLegDTO>();
            SwitchLegGroup switchLegGroup = SwitchLegGroup.Fetch(switchLegGroupID);
            // Same group lookup as GetAssociatedZones. Here the group's switch legs are mapped
            // instead of its zones.
            List<SwitchLeg> switchLegs = switchLegGroup.GetAssociatedSwitchLegs().ToList();
            foreach (SwitchLeg switchLeg in switchLegs)
            {
                SwitchLegDTO switchLegDTO = new SwitchLegDTO(switchLeg);
                switchLegDTOList.Add(switchLegDTO);
            }
            return switchLegDTOList;
        }
        /// <summary>
        /// Get the list of Zones
        /// </summary>
        /// <param name="areaID">areaID</param>
        /// <returns>Returns ZoneDTO list</returns>
        public List<ZoneDTO> GetLightingZones(uint areaID)
        {
            List<ZoneDTO> zonesDTOList = new List<ZoneDTO>();
            // Same two-stage filter as GetLightingSwitchLegs, applied to zones: shade, HVAC and
            // receptacle loads are all excluded.
            List<Zone> zonesFilteredByLoadTypeInArea = ((Area)AsBuiltUtility.FetchDomainObject(ObjectType.Area, areaID)).GetNonShadeNonHVACZones().Where(zone => !zone.LoadType.IsReceptacleLoad()).ToList();
            foreach (Zone zone in zonesFilteredByLoadTypeInArea)
            {
                ZoneDTO zoneDTO = new ZoneDTO(zone);
                // Construction alone does not fill in the assigned switch legs.
                // SetAssignedSwitchLegs reads them from the same zone object.
                zoneDTO.SetAssignedSwitchLegs(zone);
                zonesDTOList.Add(zoneDTO);
            }
            return zonesDTOList;
        }
        /// <summary>
        /// To Get ShadeGroups of Area
        /// </summary>
        /// <param name="areaID">areaID</param>
        /// <returns></returns>
        public List<ShadeGroupDTO> GetShadeGroups(uint areaID)
        {
            List<ShadeGroupDTO> shadeGroupDTOList = new List<ShadeGroupDTO>();
            Area area = (Area)AsBuiltUtility.FetchDomainObject(ObjectType.Area, areaID);
            List<ShadeGroup> shadeGroups = area.GetAllShadeGroups().ToList();
            // The list is copied with ToList before iterating, so the loop walks over a snapshot
            // rather than the list the area returned.
            foreach (ShadeGroup shadeGroup in shadeGroups.ToList())
            {
                ShadeGroupDTO shadeGroupDTO = new ShadeGroupDTO(shadeGroup);
                shadeGroupDTOList.Add(shadeGroupDTO);
            }
            return shadeGroupDTOList;
        }
        /// <summary>
        /// GetSensors
        /// </summary>
        /// <param name="areaID">areaID</param>
        /// <returns></returns>
        public List<SensorBaseDTO> GetSensors(uint areaID)
        {
            List<SensorBaseDTO> sensorDTOList = new List<SensorBaseDTO>();
            // The sensors are the ones the utility finds for the given area id. Each is mapped
            // through the base SensorBaseDTO, whatever its concrete sensor type.
            var sensors = AsBuiltUtility.GetAllSensorsInArea(areaID);
            foreach (SensorBase sensor in sensors)
            {
                SensorBaseDTO sensorDTO = new SensorBaseDTO(sensor);
                sensorDTOList.Add(sensorDTO);
            }
            return sensorDTOList;
        }       
        /// <summary>
        /// GetNonBallastEnclosures
        /// </summary>
        /// <param name="areaID">areaID</param>
        /// <returns></returns>
        public List<EnclosureDTO> GetNonBallastEnclosures(uint areaID)
        {
            List<EnclosureDTO> enclosureDtoList = new List<EnclosureDTO>();
            var enclosures = AsBuiltUtility.GetAllEnclosuresInArea(areaID);
            // Enclosures flagged IsAutoGeneratedBallast are excluded. Only the remaining
            // enclosures of the area become DTOs.
            var enclosuresWithNoBallast = enclosures.Where(en => !en.IsAutoGeneratedBallast).ToList();

            foreach (Enclosure enclosure in enclosuresWithNoBallast)
            {
                EnclosureDTO enclosureDto = new EnclosureDTO(enclosure);
                enclosureDtoList.Add(enclosureDto);
            }
            return enclosureDtoList;
        }
        /// <summary>
        /// Get the list of TLinkNode
        /// </summary>
        /// <returns>Returns TLinkNodeDTO list</returns>
        public List<TLinkNodeDTO> GetChildTLinkNodes(uint tLinkID)
        {
            List<TLinkNodeDTO> tLinkNodeDTOList = new List<TLinkNodeDTO>();
            // The link is fetched by id, and only its child nodes are mapped. Each node becomes
            // one TLinkNodeDTO in list order.
            List<TLinkNode> tLinkNodes = TLink.Fetch(tLinkID).GetChildTLinkNodes().ToList();
            tLinkNodes.ForEach(tLinkNode =>
            {
                TLinkNodeDTO linkDTO = new TLinkNodeDTO(tLinkNode);
                tLinkNodeDTOList.Add(linkDTO);
            });
            return tLinkNodeDTOList;
        }
        /// <summary>
        /// Get Ownerless Links
        /// </summary>
        /// <returns></returns>
        public List<LinkDTO> GetOwnerlessLinks()
        {
            var linkDTOList = new List<LinkDTO>();
            // Ownerless link connection infos come from the utility. Each becomes one LinkDTO.
            var ownerlessLinkConnectionInfos = AsBuiltUtility.GetAllOwnerlessLinkConnectionInfos();

            foreach (OwnerlessLinkConnectionInfo ownerlessLinkConnectionInfo in ownerlessLinkConnectionInfos)
            {
                linkDTOList.Add(new LinkDTO(ownerlessLinkConnectionInfo));
            }

            return linkDTOList;
        }
        /// <summary>
        /// Get PowerSupplyOutput assigned to device
        /// </summary>
        /// <returns></returns>
        public PowerSupplyOutputDTO GetPowerSupplyOutputAssignedTo(ObjectType deviceObjectType, uint deviceID)
        {
            PowerSupplyOutputDTO retVal = null;
            // The as cast yields null when the fetched object is not a DomainDeviceBase. The
            // null-conditional check then skips DTO creation.
            DomainDeviceBase deviceDomainObjectBase = AsBuiltUtility.FetchDomainObject(deviceObjectType, deviceID) as DomainDeviceBase;
            // Null is returned both when the object is not a device and when the device has no
            // power supply output assigned, so callers must handle null.
            if (deviceDomainObjectBase?.PowerSupplyOutputAssignedTo != null)
            {
                retVal = new PowerSupplyOutputDTO(deviceDomainObjectBase.PowerSupplyOutputAssignedTo);
            }
            return retVal;
        }
        /// <summary>
        /// Get ControlStations
        /// </summary>
        /// <param name="areaID">areaID</param>
        /// <returns></returns>
        public List<ControlStationDTO> GetControlStations(uint areaID)
        {
            List<ControlStationDTO> controlStationDTOList = new List<ControlStationDTO>();
            // Every control station the utility finds in the area becomes one DTO, with no
            // filtering.
            var controlStations = AsBuiltUtility.GetAllControlStationsInArea(areaID);
            foreach (ControlStation controlStation in controlStations)
            {
                ControlStationDTO controlStationDTO = new ControlStationDTO(controlStation);                
                controlStationDTOList.Add(controlStationDTO);
            }
            return controlStationDTOList;
        }
      
        /// <summary>
        /// Get the EnclosureDevice with all link information
        /// </summary>
        /// <returns>Returns EnclosureDeviceDTO object with all LinkNodes from EnclosureDevice</returns>
        public EnclosureDeviceDTO GetEnclosureDeviceWithConnections(uint enclosureDeviceID)
        {
            EnclosureDevice enclosureDevice = (EnclosureDevice)AsBuiltUtility.FetchDomainObject(ObjectType.EnclosureDevice, enclosureDeviceID);

            EnclosureDeviceDTO enclosureDeviceDTO = new EnclosureDeviceDTO(enclosureDevice);
            //the comparison is for collection messages, as for RF enabled collection messages
            //it stores the connection owner information in collection base
            //if the linktype is RF control link and the collection base is not link owner
            //then correspond to the code it gets the connected device information
            //workaround for all other link types

            if (enclosureDevice.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.Collection &&
                enclosureDevice.LinkNodeOnControllingProcessor?.LinkType == Belridor.Gulliver.InfoObjects.ModelInfo.LinkType.RF_COLLECTION_LINK)
            {
                // An RF collection-link collection device gets only its device information, not
                // the combined device and connection information used in the other branch.
                enclosureDeviceDTO.ConnectionOwnerInfo = new DeviceConnectionInfo(Singleton<ReplaceDeviceContext>.Instance.GetDeviceInformation(enclosureDevice));
            }
            else
            {
                // Every other enclosure device type or link type takes this branch, which requests
                // both device and connection information.
                enclosureDeviceDTO.ConnectionOwnerInfo = new DeviceConnectionInfo(Singleton<ReplaceDeviceContext>.Instance.GetDeviceAndConnectionInformation(enclosureDevice));
            }


            return enclosureDeviceDTO;
        }
        /// <summary>
        /// Get the ControlStationDevice with all link information
        /// </summary>
        /// <returns>Returns ControlStationDeviceDTO object with all ControlStationDevice data</returns>
        public ControlStationDeviceDTO GetControlStationDeviceWithConnections(uint controlStationDeviceID)
        {
            ControlStationDevice controlStationDevice = (ControlStationDevice)AsBuiltUtility.FetchDomainObject(ObjectType.ControlStationDevice, controlStationDeviceID);

            ControlStationDeviceDTO controlStationDeviceDTO = new ControlStationDeviceDTO(controlStationDevice);
            // Unlike the enclosure device case, control station devices always get combined device
            // and connection information.
            controlStationDeviceDTO.ConnectionOwnerInfo = new DeviceConnectionInfo(Singleton<ReplaceDeviceContext>.Instance.GetDeviceAndConnectionInformation(controlStationDevice));
            
            return controlStationDeviceDTO;
        }

        /// <summary>
        /// Get the Wireless Processor with List of LinkNodeDTO
        /// </summary>
        /// <returns>Returns EnclosureDTO object with the connection information of the wireless processor</returns>
        public EnclosureDTO GetWirelessProcessorWithConnections(uint enclosureID)
        {
            Enclosure enclosure = (Enclosure)AsBuiltUtility.FetchDomainObject(ObjectType.Enclosure, enclosureID);            

            EnclosureDTO enclosureDTO = null;

            // True when any enclosure device of this enclosure has a link node that is both a link
            // owner and a wireless link connection.
            bool isLinkOwner = enclosure.GetEnclosureDevices().Any(ed => ed.GetLinkNodes().Any(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType.IsWirelessLinkConnection()));
            // Only link-owning enclosures produce a DTO. Otherwise the method returns null, so
            // callers must check for it.
            if (isLinkOwner)
            {
                enclosureDTO = new EnclosureDTO(enclosure);
                enclosureDTO.ConnectionOwnerInfo = new DeviceConnectionInfo(Singleton<ReplaceDeviceContext>.Instance.GetDeviceAndConnectionInformation(enclosure));
            }



            return enclosureDTO;
        }

        /// <summary>
        /// Get the Child TLinks
        /// </summary>
        /// <returns>Returns TLinkDTO list</returns>
        public List<TLinkDTO> GetChildTLinks(uint tLinkNodeID)
        {
            List<TLinkDTO> tLinkDTOList = new List<TLinkDTO>();
            // The link node is fetched by id, and each of its child links becomes one TLinkDTO.
            List<TLink> tLinks = TLinkNode.Fetch(tLinkNodeID).GetChildTLinks().ToList();
            foreach (TLink tLink in tLinks)
            {
                tLinkDTOList.Add(new TLinkDTO(tLink));
            }
            return tLinkDTOList;
        }

        /// <summary>
        /// Get All Graphical Sheets
        /// </summary>
        /// <returns></returns>
        public List<GraphicalSheetDTO> GetGraphicalSheets()
        {
            var graphicalSheetDTOList = new List<GraphicalSheetDTO>();

            // Each floor returned by the utility is treated as a GraphicalSheet in the foreach and
            // mapped to a sheet DTO.
            var floors = AsBuiltUtility.GetFloors();
            foreach (GraphicalSheet floor in floors)
            {
                GraphicalSheetDTO graphicalSheetDTO = new GraphicalSheetDTO(floor);
                graphicalSheetDTOList.Add(graphicalSheetDTO);
            }
            return graphicalSheetDTOList;
        }
        #endregion  

        #region Private methods

        /// <summary>
        /// Fetch any domain object DTO with the data
        /// </summary>
        /// <param name="objectType">ObjectType</param>
        /// <param name="id">Id of the object</param>
        /// <returns>Returns Domain object DTO</returns>
        public AsBuiltDomainObjectsBaseDTO FetchDomainObjectDTO(ObjectType objectType, uint id)
        {
            // Only three object types are dispatched. Every other type returns null, and the
            // Receptacle case can return null too.
            switch (objectType)
            {
                case ObjectType.Project:
                    return GetProjectInfo(id);

                case ObjectType.ReceptacleControlStationDevice:
                    return GetReceptacleControlStationDevice(id);

                case ObjectType.GraphicalSheet:
                    return GetGraphicalSheet(id);

                default:
                    return null;
            }
        }
        /// <summary>
        /// Get the list of ReceptacleControlStationDevice
        /// </summary>
        /// <returns>Returns ReceptacleControlStationDeviceDTO list</returns>
        public List<ReceptacleControlStationDeviceDTO> GetReceptacleControlStationDevices(uint switchLegID)
        {
            List<ReceptacleControlStationDeviceDTO> receptacleControlStationDeviceDTOList = new List<ReceptacleControlStationDeviceDTO>();
            SwitchLeg switchLeg = SwitchLeg.Fetch(switchLegID);
            // SelectMany flattens the receptacle devices of every fixture assignment on the switch
            // leg. It does not remove duplicates, so a device associated with several assignments
            // appears once per assignment.
            List<ReceptacleControlStationDevice> receptacleControlStationDevices = switchLeg.GetFixtureAssignments().SelectMany(fa => fa.GetAssociatedReceptacleDevices()).ToList();
            foreach (ReceptacleControlStationDevice receptacleControlStationDevice in receptacleControlStationDevices)
            {
                receptacleControlStationDeviceDTOList.Add(new ReceptacleControlStationDeviceDTO(receptacleControlStationDevice));
            }
            return receptacleControlStationDeviceDTOList;
        }
        /// <summary>
        /// To fetch the LD+ReceptacleControlStation info by looking into PCD object
        /// </summary>
        /// <param name="ldReceptacleID">Receptacle control station device id</param>
        /// <returns>returns the receptacle control station device DTO</returns>
        private ReceptacleControlStationDeviceDTO GetReceptacleControlStationDevice(uint ldReceptacleID)
        {
            ReceptacleControlStationDeviceDTO retVal = null;
            ReceptacleControlStationDevice ldReceptacleControlStationDevice = (ReceptacleControlStationDevice)AsBuiltUtility.FetchDomainObject(ObjectType.ReceptacleControlStationDevice, ldReceptacleID);
            // Only receptacle devices with a default assigned graphical object produce a DTO.
            // Otherwise null is returned through FetchDomainObjectDTO.
            if (ldReceptacleControlStationDevice.DefaultAssignedGraphicalObject != null)
            {
                retVal = new ReceptacleControlStationDeviceDTO(ldReceptacleControlStationDevice);
            }
            return retVal;
        }

        /// <summary>
        /// To fetch the LD+Sheet info by looking into PCD object
        /// </summary>
        /// <param name="id">Sheet id</param>
        /// <returns>return the sheet DTO</returns>
        private GraphicalSheetDTO GetGraphicalSheet(uint id)
        {
            // The cast throws InvalidCastException when the fetched object is not a
            // GraphicalSheet.
            GraphicalSheet ldSheet = (GraphicalSheet)AsBuiltUtility.FetchDomainObject(ObjectType.GraphicalSheet, id);
            return new GraphicalSheetDTO(ldSheet);
        }
        /// <summary>
        /// To fetch the PCD info to create LD+ project info
        /// </summary>
        /// <param name="projectId">Project id</param>
        /// <returns>returns the project info DTO</returns>
        private ProjectInfoDTO GetProjectInfo(uint projectId)
        {

            // The fetched object is cast to Project and wrapped directly. The id passed through
            // FetchDomainObjectDTO selects which project is fetched.
            ProjectInfoDTO projectInfoDTO = new ProjectInfoDTO((Project)AsBuiltUtility.FetchDomainObject(ObjectType.Project, projectId));
            return projectInfoDTO;
        }

        /// <summary>
        /// Shared by GetProjectRFIs, GetRFIsForGraphicalSheet and GetLeafAreaDTOs. It is static
        /// because it reads no instance state.
        /// </summary>
        private static List<RFIDTO> GetRFIDTOs(Area area)
        {          
            // Only the RFIs that GetAssociatedRFIs returns for the given area are mapped, whether
            // that area is the root or a leaf.
            var rfisAssociatedWithRootArea = area.GetAssociatedRFIs();
            List<RFIDTO> rfiDTOList = new List<RFIDTO>();
            foreach (RFI item in rfisAssociatedWithRootArea)
            {
                rfiDTOList.Add(new RFIDTO(item));
            }
            return rfiDTOList;
        }
        #endregion
    }
}
