/*
 * Forwards every as-built query and lifecycle call to a remote provider over inter-process
 * communication, and returns whatever the remote side sends back, typed by the generic argument.
 * Each public method packs its arguments as ordered pairs of declared type and value. It then
 * hands them, with a method name string, to PrivateRemoteInvoke, the single point of contact with
 * the ProxyRemoteCommunicationManager. Progress flows the other way: the remote side reports
 * loading progress through RaiseEvent, which re-raises it to local subscribers.
 * InitializeProjectFile records the project path and opens the project remotely, so it is expected
 * first; CloseDataProvider ends the session.
 */
using AsBuilt.DTO;
using InterProcessCommunicationClient;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;


namespace Belridor.Gulliver.DomainObjects.AsBuilt
{
    /// <summary>
    /// Acts both as the as-built data provider and as a receiver of events pushed from the remote
    /// process, so one instance carries both request and notification traffic.
    /// </summary>
    public class ProxyLDPlusDomainObjectProvider : ILDPlusDomainObjectProvider, InterProcessCommunicationUtility.IEventNotificationReceiver
    {
        #region Class Members

        /// <summary>
        /// Holds only the path passed to InitializeProjectFile and is empty until then; it is a
        /// local record and is never read back from the remote side.
        /// </summary>
        string projectFilePath = string.Empty;
        public string ProjectFilePath
        {
            get
            {
                return projectFilePath;
            }
            private set
            {
                projectFilePath = value;
            }
        }

        public event ProjectLoadingProgressEventHandler OnProjectLoadingProgressChanged;

        /// <summary>
        /// Set once in the constructor and used by every remote call; this class neither creates
        /// nor disposes it.
        /// </summary>
        private readonly InterProcessCommunicationClient.ProxyRemoteCommunicationManager proxyRemoteCommunicationManager;

        /// <summary>
        /// A fresh value per instance, so two proxies over the same remote process still have
        /// different identities; ProjectResolver uses it to pick the AsBuiltCache that belongs to
        /// this provider.
        /// </summary>
        private Guid dataProviderGuid;
        public Guid Guid
        {
            get
            {
                return dataProviderGuid;
            }
        }

        #endregion

        #region Constructors

        public ProxyLDPlusDomainObjectProvider(InterProcessCommunicationClient.ProxyRemoteCommunicationManager proxyRemoteCommunicationManager)
        {
            this.dataProviderGuid = Guid.NewGuid();
            this.proxyRemoteCommunicationManager = proxyRemoteCommunicationManager;
            if (OnProjectLoadingProgressChanged != null)
            {
                OnProjectLoadingProgressChanged.Invoke(new LoadingProgressEventArgs(ProgressStage.LoadingProject, "", 10, 2));
            }
        }
        
        #endregion

        #region IDomainObjectProvider Implementation
        /// <summary>
        /// The path is stored before the remote call, so ProjectFilePath holds the requested path
        /// even if the remote invocation throws. The bool result of the remote call is discarded.
        /// </summary>
        public void InitializeProjectFile(string projectFilePath, ProductType productType = ProductType.Unknown)
        {
            ProjectFilePath = projectFilePath;
            this.PrivateRemoteInvoke<bool>("InitializeProjectFile", new Tuple<Type, object>(typeof(string), projectFilePath), new Tuple<Type, object>(typeof(ProductType), productType));
        }

        /// <summary>
        /// Like the other queries below, sends the ID as a uint paired with its declared type, so
        /// the remote side receives the type explicitly rather than only a boxed value.
        /// </summary>
        public List<AreaDTO> GetLeafAreaDTOs(uint sheetID)
        {
            return PrivateRemoteInvoke<List<AreaDTO>>("GetLeafAreaDTOs", new Tuple<Type, object>(typeof(uint), sheetID));
        }

        public List<SwitchLegDTO> GetAssociatedSwitchLegs(uint switchLegGroupID)
        {
            return PrivateRemoteInvoke<List<SwitchLegDTO>>("GetAssociatedSwitchLegs", new Tuple<Type, object>(typeof(uint), switchLegGroupID));
        }

        public List<ZoneDTO> GetAssociatedZones(uint switchLegGroupID)
        {
            return PrivateRemoteInvoke<List<ZoneDTO>>("GetAssociatedZones", new Tuple<Type, object>(typeof(uint), switchLegGroupID));
        }

        public List<TLinkNodeDTO> GetChildTLinkNodes(uint tLinkID)
        {
            return PrivateRemoteInvoke<List<TLinkNodeDTO>>("GetChildTLinkNodes", new Tuple<Type, object>(typeof(uint), tLinkID));
        }

        public List<ZoneDTO> GetLightingZones(uint areaID)
        {
            return PrivateRemoteInvoke<List<ZoneDTO>>("GetLightingZones", new Tuple<Type, object>(typeof(uint), areaID));
        }

        public List<RFIDTO> GetRFIsForGraphicalSheet(uint sheetID)
        {
            return PrivateRemoteInvoke<List<RFIDTO>>("GetRFIsForGraphicalSheet", new Tuple<Type, object>(typeof(uint), sheetID));
        }

        /// <summary>
        /// Parameterless queries send an empty argument array through the params parameter.
        /// </summary>
        public List<RFIDTO> GetProjectRFIs()
        {
            return PrivateRemoteInvoke<List<RFIDTO>>("GetProjectRFIs");
        }

        public List<ControlStationDTO> GetControlStations(uint areaID)
        {
            return PrivateRemoteInvoke<List<ControlStationDTO>>("GetControlStations", new Tuple<Type, object>(typeof(uint), areaID));
        }

        public List<DeviceTemplateReadOnlyDTO> GetDeviceTemplateReadOnlyList()
        {
            return PrivateRemoteInvoke<List<DeviceTemplateReadOnlyDTO>>("GetDeviceTemplateReadOnlyList");
        }

        public List<EnclosureDTO> GetNonBallastEnclosures(uint areaID)
        {
            return PrivateRemoteInvoke<List<EnclosureDTO>>("GetNonBallastEnclosures", new Tuple<Type, object>(typeof(uint), areaID));
        }

        public List<FixtureDTO> GetFixturesList(uint fixtureGroupID)
        {
            return PrivateRemoteInvoke<List<FixtureDTO>>("GetFixturesList", new Tuple<Type, object>(typeof(uint), fixtureGroupID));
        }

        public List<GraphicalSheetDTO> GetGraphicalSheets()
        {
            return PrivateRemoteInvoke<List<GraphicalSheetDTO>>("GetGraphicalSheets");
        }

        public List<ReceptacleControlStationDeviceDTO> GetReceptacleControlStationDevices(uint switchLegID)
        {
            return PrivateRemoteInvoke<List<ReceptacleControlStationDeviceDTO>>("GetReceptacleControlStationDevices", new Tuple<Type, object>(typeof(uint), switchLegID));
        }

        public EnclosureDeviceDTO GetEnclosureDeviceWithConnections(uint enclosureDeviceID)
        {
            return PrivateRemoteInvoke<EnclosureDeviceDTO>("GetEnclosureDeviceWithConnections", new Tuple<Type, object>(typeof(uint), enclosureDeviceID));
        }

        public ControlStationDeviceDTO GetControlStationDeviceWithConnections(uint controlStationDeviceID)
        {
            return PrivateRemoteInvoke<ControlStationDeviceDTO>("GetControlStationDeviceWithConnections", new Tuple<Type, object>(typeof(uint), controlStationDeviceID));
        }

        public EnclosureDTO GetWirelessProcessorWithConnections(uint enclosureID)
        {
            return PrivateRemoteInvoke<EnclosureDTO>("GetWirelessProcessorWithConnections", new Tuple<Type, object>(typeof(uint), enclosureID));
        }

        public SceneControllerDTO GetSceneController(uint areaID)
        {
            return PrivateRemoteInvoke<SceneControllerDTO>("GetSceneController", new Tuple<Type, object>(typeof(uint), areaID));
        }

        public List<SensorBaseDTO> GetSensors(uint areaID)
        {
            return PrivateRemoteInvoke<List<SensorBaseDTO>>("GetSensors", new Tuple<Type, object>(typeof(uint), areaID));
        }

        public List<ShadeGroupDTO> GetShadeGroups(uint areaID)
        {
            return PrivateRemoteInvoke<List<ShadeGroupDTO>>("GetShadeGroups", new Tuple<Type, object>(typeof(uint), areaID));
        }

        public List<SwitchLegDTO> GetLightingSwitchLegs(uint areaID)
        {
            return PrivateRemoteInvoke<List<SwitchLegDTO>>("GetLightingSwitchLegs", new Tuple<Type, object>(typeof(uint), areaID));
        }

        /// <summary>
        /// The object type is sent first and the ID second; the pairs reach the remote side in
        /// exactly this order.
        /// </summary>
        public PowerSupplyOutputDTO GetPowerSupplyOutputAssignedTo(ObjectType deviceObjectType, uint deviceID)
        {
            return PrivateRemoteInvoke<PowerSupplyOutputDTO>("GetPowerSupplyOutputAssignedTo", new Tuple<Type, object>(typeof(ObjectType), deviceObjectType), new Tuple<Type, object>(typeof(uint), deviceID));
        }

        public List<LinkDTO> GetOwnerlessLinks()
        {
           return PrivateRemoteInvoke<List<LinkDTO>>("GetOwnerlessLinks");
        }

        public List<ShadeFixtureDTO> GetAllShadeFixtures()
        {
            return PrivateRemoteInvoke<List<ShadeFixtureDTO>>("GetAllShadeFixtures");
        }

        public  List<TLinkDTO> GetChildTLinks(uint tLinkNodeID)
        {
            return PrivateRemoteInvoke<List<TLinkDTO>>("GetChildTLinks", new Tuple<Type, object>(typeof(uint), tLinkNodeID));
        }

        /// <summary>
        /// Lifecycle calls ask for a bool result, but the returned value is never checked here.
        /// </summary>
        public void ReloadDataProvider()
        {
            PrivateRemoteInvoke<bool>("ReloadDataProvider");
        }

        /// <summary>
        /// Returns the base DTO type, so callers cast to the concrete DTO for the requested object
        /// type, as ProjectResolver does with ProjectInfoDTO for ObjectType.Project.
        /// </summary>
        public AsBuiltDomainObjectsBaseDTO FetchDomainObjectDTO(ObjectType objectType, uint id)
        {
            return PrivateRemoteInvoke<AsBuiltDomainObjectsBaseDTO>("FetchDomainObjectDTO", new Tuple<Type, object>(typeof(ObjectType), objectType), new Tuple<Type, object>(typeof(uint), id));
        }

        public void CloseDataProvider()
        {
            PrivateRemoteInvoke<bool>("CloseDataProvider");
        }

        /// <summary>
        /// Central funnel for all remote calls. It always sends
        /// typeof(ProxyLDPlusDomainObjectProvider) as the target type and the given string as the
        /// method name. The string, not the name of the calling C# method, is therefore what the
        /// remote side sees, and the argument pairs are forwarded unchanged and in order.
        /// </summary>
        private T PrivateRemoteInvoke<T>(string methodName, params Tuple<Type, object>[] methodArgs)
        {
            return proxyRemoteCommunicationManager.RemoteInvoke<T>(typeof(ProxyLDPlusDomainObjectProvider), methodName, methodArgs);
        }
        #endregion

        #region IEventNotificationReceiver
        /// <summary>
        /// Only the progress event name is recognised; any other event name is silently ignored.
        /// When a handler is attached, args[0] is cast directly to LoadingProgressEventArgs, so a
        /// different payload type throws InvalidCastException and an empty array throws
        /// IndexOutOfRangeException. With no handler attached, args is never read.
        /// </summary>
        public void RaiseEvent(string eventName, object[] args)
        {
            if ("OnProjectLoadingProgressChanged" == eventName)
            {
                if (OnProjectLoadingProgressChanged != null)
                {
                    LoadingProgressEventArgs eventArgs = (LoadingProgressEventArgs)args[0];
                    OnProjectLoadingProgressChanged.Invoke(eventArgs);
                }
            }
        }
        #endregion IEventNotificationReceiver
    }
}
