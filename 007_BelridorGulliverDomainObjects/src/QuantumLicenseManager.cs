/*
 * Keeps one shared record of how many processors, servers, links and devices of each kind the
 * project holds, and keeps the project's software-license flags and service choices consistent
 * with that hardware. Each count is worked out from the project's root area or root-area parent
 * the first time it is read, kept in a nullable field, and then moved up or down by one through
 * the IsProjectContains... setters that callers invoke as hardware is added or removed. Those
 * setters call helpers that add or remove dependent licenses through
 * UpdateSelectedProjectLicenses. Every such change goes through the
 * SelectedRentaTiawareLicenses setter into OnRentaTiawareLicensesUpdated, which adjusts
 * dependent bits, writes the flags to project preferences, revalidates area items and raises
 * change notifications. Service, dashboard and user-license choices are read and written straight
 * through PreferenceManager project preferences.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.Preferences;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    #region License Manager
    /// <summary>
    /// This is the manager class for software licenses required for a project
    /// </summary>
    public class QuantumLicenseManager : INotifyPropertyChanged, IDisposable
    {
        #region Private Singleton Data

        /// <summary>
        /// Single instance of QuantumLicenseManager is maintained throughout the project life cycle.
        /// </summary>
        private static QuantumLicenseManager instance;

        /// <summary>
        /// Lock object used while creating the single instance.
        /// </summary>
        private static object syncLock = new object();

        #endregion Private Singleton Data

        #region Disposable

        /// <summary>
        /// Set once by Dispose(bool), so a second Dispose call finds it true and does nothing.
        /// </summary>
        private bool isDisposed;

        #endregion Disposable

        #region Private Members

        /// <summary>
        /// Cached counts. Null means not yet computed, and the matching property getter fills the
        /// field from the project on first read. After that the IsProjectContains... setters move
        /// it by one, so a cached count stays correct only while every add and remove of that
        /// hardware goes through those setters.
        /// </summary>
        private int? numberOfQuantumProcessorsInProject;
        private int? numberOfMyRoomProcessorsInProject;
        private int? numberOfViveProcessorsInProject;
        private int? numberOfAthenaProcessorsInProject;

        /// <summary>
        /// Link counts are taken from the links of the root-area parent, not from the area tree
        /// used for processors and devices.
        /// </summary>
        private int? numberOfQSLinkInProject;
        private int? numberOfStandaloneQSLinkInProject;
        private int? numberOfMyRoomPlusQSLinkInProject;
        private int? numberOfMyRoomPrimeLinkInProject;
        private int? numberOfPowerPanelLinkInProject;
        private int? numberOfDMXLinkInProject;
        private int? numberOfDMXInterfacesInProject;
        private int? numberOfViveDevicesInProject;
        private int? numberOfWallboxDevicesInProject;
        private int? numberOfServerInProject;
        private int? numberOfPMSServerInProject;
        private int? numberOfViveServerInProject;
        private int? numberOfPCDesktopInProject;
        #endregion Private Members

        #region Private License Members

        /// <summary>
        /// Null until the user sets the DALI emergency choice or LoadUserSettings pins it to false;
        /// while it holds false, ValidateCanAddLicense refuses to add the DaliEmergency bit.
        /// </summary>
        private bool? isDaliEmergencyLicenseSelected;

        /// <summary>
        /// Last results of the load-on-link checks. The public getters recompute and overwrite them
        /// on every read, and the private setters use them only to decide whether to raise a change
        /// notification.
        /// </summary>
        private bool? isNoLightingLoadOnStandaloneLink;
        private bool? isNoShadeLoadOnStandaloneLink;
        private bool? isLightingLoadOnmyRoomLink;
        private bool? isShadeLoadOnmyRoomLink;
        private bool? isHVACLoadOnmyRoomLink;

        /// <summary>
        /// Cached count of enclosure devices whose enclosure type is a quantum processor; backs
        /// IsProjectContainsLightingHub and is moved by one through its setter.
        /// </summary>
        private int? numberOfLightingHub;

        /// <summary>
        /// Current door-lock and PMS choices, each held as one bit of the license flags; the
        /// constructor reads them from the stored flags and the typed setters swap the bit in and
        /// out of the stored value.
        /// </summary>
        private RentaTiawareLicenseType selectedDoorLockLicenseType;
        private RentaTiawareLicenseType selectedPMSLicenseType;

        /// <summary>
        /// Contains a collection of door lock licenses
        /// </summary>
        private ReadOnlyCollection<RentaTiawareLicenseType> doorLockLicenses;

        /// <summary>
        /// Contains a collection of PMS licenses
        /// </summary>
        private ReadOnlyCollection<RentaTiawareLicenseType> pmsLicenses;

        #endregion Private License Members

        /// <summary>
        /// Number of quatnum processors allowed to enable mobile programming.
        /// </summary>
        public const int NumberOfQuantumProcessorsLimitForMobileProgramming = 16;

        /// <summary>
        /// Model info of software maintenance service.
        /// </summary>
        private const uint softwareMaintenanceModelInfoId = 2638;

        /// <summary>
        /// Service period written back when the last Athena or MyRoom processor is removed,
        /// alongside clearing the Athena dashboard selection.
        /// </summary>
        public const int DefaultAthenaDashboardServicePeriod = 1;

        /// <summary>
        /// For a favourable start, a new instance of QuantumLicenseManager will be created.
        /// </summary>
        private QuantumLicenseManager()
        {
            // Both calls read SelectedRentaTiawareLicenses from project preferences, so the
            // door-lock and PMS selections reflect whatever flags are stored when Instance is
            // first read. GetSelectedDoorLockLicense already assigns the field itself, and the
            // assignment here stores the same value.
            selectedDoorLockLicenseType = GetSelectedDoorLockLicense();
            SetSelectedPMSLicense();
        }
        #region Public Property

        /// <summary>
        /// Calculate the quantum processors count.
        /// </summary>
        public int QuantumProcessorsCount
        {
            get
            {
                // Counts once, from the root area's processors whose enclosure type is a quantum
                // processor; later changes arrive only through IsProjectContainsQuantumProcessor.
                if (!numberOfQuantumProcessorsInProject.HasValue)
                {
                    numberOfQuantumProcessorsInProject = GetRootArea().GetAllProcessors().Where(processor => processor.EnclosureType.IsQuantumProcessor()).Count();
                }
                return numberOfQuantumProcessorsInProject.Value;
            }
            // The private setter raises no notification; IsProjectContainsQuantumProcessor raises
            // QuantumProcessorsCount and the names derived from it after it has finished updating
            // licenses.
            private set
            {
                numberOfQuantumProcessorsInProject = value;
            }
        }

        /// <summary>
        /// Calculate the Vive processors count.
        /// </summary>
        public int ViveProcessorsCount
        {
            get
            {
                if (!numberOfViveProcessorsInProject.HasValue)
                {
                    // Vive processors are the root area's processors whose enclosure type passes
                    // IsEnergyTriPakHub.
                    numberOfViveProcessorsInProject = GetRootArea().GetAllProcessors().Count(processor => processor.EnclosureType.IsEnergyTriPakHub());
                }
                return numberOfViveProcessorsInProject.Value;
            }
            private set
            {
                numberOfViveProcessorsInProject = value;
                // IsProjectContainsViveHubOrViveServer is derived from this count and
                // ViveServerCount, so it is notified here; ValidateCanAddLicense reads it to
                // decide whether ViveVue may be added.
                OnPropertyChanged("IsProjectContainsViveHubOrViveServer");
            }
        }

        /// <summary>
        /// Gets or sets the count of Athena processors present in the project.
        /// This property is used to update calculate the count of Athena processors present in the project.
        /// </summary>
        public int AthenaProcessorsCount
        {
            get
            {
                if (!numberOfAthenaProcessorsInProject.HasValue)
                {
                    // Athena processors are counted by asking each processor of the root area
                    // whether it is an Athena processor.
                    numberOfAthenaProcessorsInProject = GetRootArea().GetAllProcessors().Count(processor => processor.IsAthenaProcessor());
                }
                return numberOfAthenaProcessorsInProject.Value;
            }
            // Unlike the other count setters this one is public and stores an absolute value
            // rather than a one-step change, and it notifies the three properties derived from the
            // Athena count.
            set
            {
                numberOfAthenaProcessorsInProject = value;
                OnPropertyChanged("DoesProjectContainAthenaProcessor");
                OnPropertyChanged("DoesProjectContainOnlyAthenaProcessor");
                OnPropertyChanged("IsBelridorSoftwareEnabled");
                // A count of zero or below clears the Athena dashboard selection and resets its
                // period to 1; clearing the dashboard through its setter also clears the SSO
                // selection.
                if (numberOfAthenaProcessorsInProject <= 0)
                {
                    IsAthenaDashboardServiceSelected = false;
                    SelectedAthenaDashBoardServicePeriod = DefaultAthenaDashboardServicePeriod;
                }
            }
        }

        /// <summary>
        /// Calculate the my room processors count.
        /// </summary>
        public int MyRoomProcessorsCount
        {
            get
            {
                if (!numberOfMyRoomProcessorsInProject.HasValue)
                {
                    // MyRoom processors are counted by asking each processor of the root area
                    // whether it is a MyRoom Hydra processor.
                    numberOfMyRoomProcessorsInProject = GetRootArea().GetAllProcessors().Count(processor => processor.IsMyRoomHydraProcessor());
                }
                return numberOfMyRoomProcessorsInProject.Value;
            }
            private set
            {
                numberOfMyRoomProcessorsInProject = value;
                OnPropertyChanged("IsProjectContainsGCUAndMyRoomServer");
                OnPropertyChanged("IsBelridorSoftwareEnabled");
                // The same dashboard reset runs whenever the MyRoom processor count reaches zero,
                // regardless of how many Athena processors remain.
                if (numberOfMyRoomProcessorsInProject <= 0)
                {
                    IsAthenaDashboardServiceSelected = false;
                    SelectedAthenaDashBoardServicePeriod = DefaultAthenaDashboardServicePeriod;
                }
            }
        }

        /// <summary>
        ///  Count the number of LTE modems in project.
        /// </summary>
        public int LTEModemCount
        {
            // Not cached: each read walks every enclosure of the root area again through
            // LTEModems.
            get { return LTEModems.Count<Enclosure>(); }
        }


        /// <summary>
        /// Gets LTE modems in project
        /// </summary>
        public IEnumerable<Enclosure> LTEModems
        {
            // Returns a deferred query, so each enumeration re-reads the current area tree and
            // sees enclosures added since the last call.
            get { return GetRootArea().GetAllEnclosures().Where(e => e.ModelInfo.IsLTEModem()); }
        }

        /// <summary>
        /// Calculate the QS link count.
        /// </summary>
        public int QSLinkCount
        {
            get
            {
                if (!numberOfQSLinkInProject.HasValue)
                {
                    // Counts QS_Link links once; later changes come only through
                    // IsProjectContainsQSLink.
                    numberOfQSLinkInProject = GetRootAreaParent().GetLinks(new LinkType[] { LinkType.QSLink }).Count;
                }
                return numberOfQSLinkInProject.Value;
            }
            private set
            {
                numberOfQSLinkInProject = value;
            }
        }

        /// <summary>
        /// Calculates the number of standalone QS links in the project.
        /// </summary>
        public int StandaloneQSLinkCount
        {
            get
            {
                if (!numberOfStandaloneQSLinkInProject.HasValue)
                {
                    // Only Ethernet_Sivoia_QS_Link links count as standalone, the same link type
                    // that the standalone load checks compare against.
                    numberOfStandaloneQSLinkInProject = GetRootAreaParent().GetLinks(new LinkType[] { LinkType.Ethernet_Sivoia_QS_Link }).Count;
                }
                return numberOfStandaloneQSLinkInProject.Value;
            }
            private set
            {
                numberOfStandaloneQSLinkInProject = value;
            }
        }

        /// <summary>
        /// Calculates the number of my room plus QS links in the project.
        /// </summary>
        public int MyRoomPlusQSLinkCount
        {
            get
            {
                if (!numberOfMyRoomPlusQSLinkInProject.HasValue)
                {
                    // Counts only MyRoom_Sivoia_QS_Link links, the link type the MyRoom load
                    // checks pass in.
                    numberOfMyRoomPlusQSLinkInProject = GetRootAreaParent().GetLinks(new LinkType[] { LinkType.MyRoom_Sivoia_QS_Link }).Count;
                }
                return numberOfMyRoomPlusQSLinkInProject.Value;
            }
            private set
            {
                numberOfMyRoomPlusQSLinkInProject = value;
            }
        }

        /// <summary>
        /// Calculates the number of my room prime links in the project.
        /// </summary>
        public int MyRoomPrimeLinkCount
        {
            get
            {
                if (!numberOfMyRoomPrimeLinkInProject.HasValue)
                {
                    numberOfMyRoomPrimeLinkInProject = GetRootAreaParent().GetLinks(new LinkType[] { LinkType.MyRoomPrimeLink }).Count;
                }
                return numberOfMyRoomPrimeLinkInProject.Value;
            }
            private set
            {
                numberOfMyRoomPrimeLinkInProject = value;
            }
        }

        /// <summary>
        /// Calculate the power panel link count.
        /// </summary>
        public int PowerPanelLinkCount
        {
            get
            {
                if (!numberOfPowerPanelLinkInProject.HasValue)
                {
                    // Both power-panel link types are counted together in one lookup, so a project
                    // with one link of each kind gives 2.
                    numberOfPowerPanelLinkInProject = GetRootAreaParent().GetLinks(new LinkType[] { LinkType.PowerPanel }).Count;
                }
                return numberOfPowerPanelLinkInProject.Value;
            }
            private set
            {
                numberOfPowerPanelLinkInProject = value;
            }
        }

        /// <summary>
        /// Calculate the DMX/RNet/KeypadBus or Link count.
        /// </summary>
        public int DMXLinkCount
        {
            get
            {
                if (!numberOfDMXLinkInProject.HasValue)
                {
                    // Only DMX_Link links are counted in this lookup.
                    numberOfDMXLinkInProject = GetRootAreaParent().GetLinks(new LinkType[] { LinkType.DmxLink }).Count;
                }
                return numberOfDMXLinkInProject.Value;
            }
            private set
            {
                numberOfDMXLinkInProject = value;
            }
        }

        /// <summary>
        /// Calculate the DMX/RNet/KeypadBus interfaces count.
        /// </summary>
        public int DMXInterfacesCount
        {
            get
            {
                if (!numberOfDMXInterfacesInProject.HasValue)
                {
                    // Counts enclosure devices of the root area whose EnclosureDeviceType is DMX.
                    numberOfDMXInterfacesInProject = GetRootArea().GetAllEnclosureDevices().Count(enclosureDevice => enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.Dmx);
                }
                return numberOfDMXInterfacesInProject.Value;
            }
            private set
            {
                numberOfDMXInterfacesInProject = value;
            }
        }

        /// <summary>
        /// Calculate the Vive device count.
        /// </summary>
        public int ViveDevicesCount
        {
            get
            {
                if (!numberOfViveDevicesInProject.HasValue)
                {
                    // Counts every device of the root area whose model info reports a Vive model.
                    numberOfViveDevicesInProject = GetRootArea().GetAllDevices().Count(d => d.ModelInfo.IsViveModel());
                }
                return numberOfViveDevicesInProject.Value;
            }
            private set
            {
                numberOfViveDevicesInProject = value;
            }
        }

        /// <summary>
        /// Cached count of devices whose model info reports a wallbox device;
        /// IsProjectContainsWallBoxDevices moves it by one only after it has been cached.
        /// </summary>
        public int WallboxDevicesCount
        {
            get
            {
                if (!numberOfWallboxDevicesInProject.HasValue)
                {
                    numberOfWallboxDevicesInProject = GetRootArea().GetAllDevices().Count(csd =>csd.ModelInfo.IsWallboxDevice());
                }
                return numberOfWallboxDevicesInProject.Value;
            }
            private set
            {
                numberOfWallboxDevicesInProject = value;
            }
        }

        /// <summary>
        /// Calculate the server count.
        /// </summary>
        public int ServerCount
        {
            get
            {
                if (!numberOfServerInProject.HasValue)
                {
                    // Counts only enclosure devices of type Commercial_Server, through
                    // GetAllCommercialServers; PC desktops are counted separately.
                    numberOfServerInProject = GetAllCommercialServers().Count();
                }
                return numberOfServerInProject.Value;
            }
            private set
            {
                numberOfServerInProject = value;
            }
        }

        /// <summary>
        /// Calculate the vive server count.
        /// </summary>
        public int ViveServerCount
        {
            get
            {
                if (!numberOfViveServerInProject.HasValue)
                {
                    // Enclosure devices without enclosure info are skipped before the type is
                    // compared, so devices lacking it never count as Vive servers.
                    numberOfViveServerInProject = GetRootArea().GetAllEnclosureDevices().Count(item => item.ModelInfo.EnclosureInfo != null && item.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ViveServer);
                }
                return numberOfViveServerInProject.Value;
            }
            private set
            {
                numberOfViveServerInProject = value;
                // Raised because IsProjectContainsViveHubOrViveServer combines this count with
                // ViveProcessorsCount.
                OnPropertyChanged("IsProjectContainsViveHubOrViveServer");
            }
        }

        /// <summary>
        /// Calculate the PMS server count.
        /// </summary>
        public int PMSServerCount
        {
            get
            {
                if (!numberOfPMSServerInProject.HasValue)
                {
                    // Counts enclosure devices of type PMS_Interface_Server through
                    // GetAllPMSServers.
                    numberOfPMSServerInProject = GetAllPMSServers().Count();
                }
                return numberOfPMSServerInProject.Value;
            }
            private set
            {
                numberOfPMSServerInProject = value;
                // IsProjectContainsGCUAndMyRoomServer needs both PMS servers and MyRoom
                // processors, so it is notified from this setter and from the MyRoom processor
                // setter.
                OnPropertyChanged("IsProjectContainsGCUAndMyRoomServer");
            }
        }

        /// <summary>
        /// Stored directly in project preferences under Product / IsDoorLockLicenseEnabled,
        /// separate from the license flags; the getter casts the stored object to bool.
        /// </summary>
        public bool IsDoorLockLicenseEnabled
        {
            get { return ((bool)PreferenceManager.Instance.GetPreferenceValue("Product", "IsDoorLockLicenseEnabled", PreferenceTypes.Project)); }
            set
            {
                // Only a real change writes the preference, notifies and revalidates MyRoom areas,
                // so setting the same value twice does nothing the second time.
                if (IsDoorLockLicenseEnabled != value)
                {
                 PreferenceManager.Instance.SetPreferenceValue("Product", "IsDoorLockLicenseEnabled", value, PreferenceTypes.Project);
                OnPropertyChanged("IsDoorLockLicenseEnabled");
                UpdateAreaItemsOnDoorLicenseChange();
                }
            }
        }

        public bool IsPMSLicensePresent
        {
            // Derived from the selected PMS type: any type other than None counts as present.
            get { return SelectedPMSLicenseType != RentaTiawareLicenseType.None; }
            set
            {
                if (IsPMSLicensePresent != value)
                {
                    // Turning it on always picks PMS, even if another PMS type had been
                    // chosen before it was turned off; the SelectedPMSLicenseType setter then
                    // swaps the bit in the stored flags.
                    if (value)
                    {
                        SelectedPMSLicenseType = RentaTiawareLicenseType.PMS;
                    }
                    else
                    {
                        SelectedPMSLicenseType = RentaTiawareLicenseType.None;
                    }
                    OnPropertyChanged("IsPMSLicensePresent");
                }
            }
        }

        //Vive Hub and Server are part of Vive Plus license, either one on the project would make Vive Plus license mandatory
        public bool IsProjectContainsViveHubOrViveServer
        {
            get { return ViveServerCount > 0 || ViveProcessorsCount > 0; }
        }

        public bool DoesProjectContainAthenaProcessor
        {
            get { return AthenaProcessorsCount > 0; }
        }

        public bool IsBelridorSoftwareEnabled
        {
            // True when either Athena or MyRoom processors are present; both count setters raise
            // its notification.
            get { return DoesProjectContainAthenaProcessor || IsProjectContainsMyRoomProcessor; }
        }


        public bool DoesProjectContainOnlyAthenaProcessor
        {
            // Needs at least one Athena processor and every processor of the root area to be
            // Athena; All is true for an empty list, so the count test keeps a project with no
            // processors false.
            get { return AthenaProcessorsCount > 0 && GetRootArea().GetAllProcessors().All(processor => processor.IsAthenaProcessor()); }
        }

        //Project should consist of Gateway Control Unit and My Room Server to use PMS license
        public bool IsProjectContainsGCUAndMyRoomServer
        {
            get
            {
                // Both counts must be above zero; e.g. two PMS servers with no MyRoom processor
                // give false.
                return PMSServerCount > 0 && MyRoomProcessorsCount > 0;
            }
        }

        /// <summary>
        /// Calculate the PC desktop count.
        /// </summary>
        public int PCDesktopCount
        {
            get
            {
                // Counted from enclosure devices of type PC_Desktop through GetAllPCDesktops.
                if (!numberOfPCDesktopInProject.HasValue)
                {
                    GetRootArea();
                    numberOfPCDesktopInProject = GetAllPCDesktops().Count();
                }
                return numberOfPCDesktopInProject.Value;
            }
            private set
            {
                numberOfPCDesktopInProject = value;
            }
        }


        /// <summary>
        /// Calculate the number of lighting hubs in a project.
        /// </summary>
        private int LightingHubCount
        {
            get
            {
                if (!numberOfLightingHub.HasValue)
                {
                    Area area = GetRootArea();
                    // Counts enclosure devices whose enclosure info has a quantum-processor
                    // enclosure type; devices without enclosure info are skipped.
                    numberOfLightingHub = area.GetAllEnclosureDevices().Count(item => (item.ModelInfo.EnclosureInfo != null && item.ModelInfo.EnclosureInfo.EnclosureType.IsQuantumProcessor()));
                }
                return numberOfLightingHub.Value;
            }
            set
            {
                numberOfLightingHub = value;
            }
        }

        public bool IsQuantumSelectProject
        {
            // Read from the fetched project on every access; the processor and lighting-hub
            // setters raise its notification so bound views reread it after hardware changes.
            get { return Project.Fetch().IsQuantumSelectProject; }
        }
        /// <summary>
        /// Double-checked lock: the outer null test avoids taking the lock once the instance
        /// exists, and the inner test stops two threads that both saw null from each building a
        /// manager. The first read runs the constructor, which loads the door-lock and PMS
        /// selections from the current project.
        /// </summary>
        public static QuantumLicenseManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncLock)
                    {
                        if (instance == null)
                        {
                            instance = new QuantumLicenseManager();
                        }
                    }
                }
                return instance;
            }
        }

        // Perform cleanup work for the singleton on application exit
        public static void Reset()
        {
            // Dispose clears the static instance, so the next Instance read builds a new manager
            // with empty count caches and freshly read selections; with no instance this does
            // nothing.
            if (instance != null)
            {
                instance.Dispose();
            }
        }
        #endregion Public Property

        #region File Licensing

        /// <summary>
        /// Calculate the Eco loops count.
        /// </summary>
        public int EcoLoopsCount
        {
            get
            {
                // Not cached. Counts Eco or DALI links whose owner is not a PowPak fixture
                // controller; each ConnectionOwner is cast to DomainDeviceBase, so an owner of
                // another type would throw here.
                return GetRootAreaParent().ObservableLinks.Where(link => link.LinkInfo.LinkType.IsEcoOrDaliLink() && !((DomainDeviceBase)link.ConnectionOwner).ModelInfo.IsPowPakFixtureControllerDevice()).Count();
            }
        }

        /// <summary>
        /// Calculate the TSeries loops count.
        /// </summary>
        public int TSeriesLoopsCount
        {
            get
            {
                // Same rule as EcoLoopsCount for TSeries links: PowPak fixture controller owners
                // are excluded, and the count is recomputed on every read.
                return GetRootAreaParent().ObservableLinks.Where(link => (link.LinkInfo.LinkType == LinkType.TSeries) && !((DomainDeviceBase)link.ConnectionOwner).ModelInfo.IsPowPakFixtureControllerDevice()).Count();
            }
        }

        public bool IsSMAServiceSelected
        {
            get
            {
                Project project = Project.Fetch(); ;
                // Selected only where SMA is supported and the project's stored maintenance
                // duration is nonzero; a duration of 0 reads as not selected.
                return IsSMAServiceSupported && project.SoftwareMaintenanceDuration != (uint)0;
            }
        }

        /// <summary>
        /// This flag determine whether the SMA service is supported for the given location
        /// </summary>
        public bool IsSMAServiceSupported
        {
            get
            {
                Project project = Project.Fetch();
                // Supported only for Quantum Select projects whose country lists the software
                // maintenance model id among its available licenses.
                return IsQuantumSelectProject && ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(softwareMaintenanceModelInfoId);
            }
        }

        public bool IsAnyMaintenanceServiceSelected
        {
            get
            {
                Project project = Project.Fetch();
                // Looks at the base plans available for the project's country that have proration
                // selected, and is true when one matches the project's response time type while
                // the project has prorated years selected; with no such plan it is false.
                return ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Where(servicePlan => servicePlan.IsBasePlan && servicePlan.IsProratedSelected).Any(sp => sp.ServiceResponseTimeType == project.ServiceResponseTimeType && project.IsProratedYearsSelected);
            }
        }

        public bool IsAnyTSPServiceSelected
        {
            get
            {
                Project project = Project.Fetch();
                // The TSP plan type is kept as a project preference; when it is None the condition
                // inside Any fails for every plan, so the result is false.
                MaintenanceAndServicePlanType tspWarrantyPlanType = (MaintenanceAndServicePlanType)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.TSPWarranty, PreferenceTypes.Project);
                // Only non-base plans are considered, and a match needs the plan's response time
                // type to equal the one the stored TSP type maps to.
                return ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Where(servicePlan => !servicePlan.IsBasePlan).Any
                    (tspServicePlan => (tspWarrantyPlanType != MaintenanceAndServicePlanType.None) && (tspServicePlan.ServiceResponseTimeType == tspWarrantyPlanType.GetServiceResponseTimeType()));
            }
        }

        public bool IsAuditWarrantyServiceSelected
        {
            get
            {
                MaintenanceAndServicePlanType tspWarrantyPlanType = (MaintenanceAndServicePlanType)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.TSPWarranty, PreferenceTypes.Project);
                Project project = Project.Fetch();
                // False when startup was skipped; otherwise true when the project plan is anything
                // other than PreventativeInspection or a TSP plan is chosen, e.g.
                // PreventativeInspection with TSP None gives false.
                return project.StartupWarrantyAndDurationInfo.StartupAndWarrantyType != StartupAndWarrantyType.Skip && (project.MaintenanceAndServicePlanType != MaintenanceAndServicePlanType.PreventativeInspection || tspWarrantyPlanType != MaintenanceAndServicePlanType.None);
            }
        }

        /// <summary>
        /// The whole license selection is one RentaTiawareLicenseType flags value in project
        /// preferences; every license bit below is tested against this stored value.
        /// </summary>
        public RentaTiawareLicenseType SelectedRentaTiawareLicenses
        {
            get
            {
                return (RentaTiawareLicenseType)PreferenceManager.Instance.GetPreferenceValue("Product", "SelectedRentaTiawareLicenses", PreferenceTypes.Project);
            }
            set
            {
                // Assignment does not store the value directly: OnRentaTiawareLicensesUpdated
                // may add or drop dependent bits before writing, so reading back can differ from
                // what was assigned.
                OnRentaTiawareLicensesUpdated(value);
            }
        }

        /// <summary>
        /// Property of QuantumLicenseManager contains a list of door lock license
        /// </summary>
        public ReadOnlyCollection<RentaTiawareLicenseType> DoorLockLicenses
        {
            get
            {
                if (doorLockLicenses == null)
                {
                    // Built once from every enum value that CheckDoorLockLicense accepts and kept
                    // for the manager's lifetime.
                    doorLockLicenses = Enum.GetValues(typeof(RentaTiawareLicenseType)).OfType<RentaTiawareLicenseType>().ToList<RentaTiawareLicenseType>().FindAll(license => CheckDoorLockLicense(license)).AsReadOnly();
                }
                return doorLockLicenses;
            }
        }

        /// <summary>
        /// Property of QuantumLicenseManager contains a list of PMS license
        /// </summary>
        public ReadOnlyCollection<RentaTiawareLicenseType> PMSLicenses
        {
            get
            {
                if (pmsLicenses == null)
                {
                    // Built once from every enum value for which IsPMSLicense is true, then kept.
                    pmsLicenses = Enum.GetValues(typeof(RentaTiawareLicenseType)).OfType<RentaTiawareLicenseType>().ToList<RentaTiawareLicenseType>().FindAll(license => license.IsPMSLicense()).AsReadOnly();
                }
                return pmsLicenses;
            }
        }

        /// <summary>
        /// This property gets and sets the selected door lock license of type RentaTiawareLicense enum
        /// </summary>
        public RentaTiawareLicenseType SelectedDoorLockLicenseType
        {
            get
        {
                return selectedDoorLockLicenseType;
            }
            set
            {
                if (selectedDoorLockLicenseType != value)
                {
                    // The old bit is cleared first and the new one set after, so switching
                    // door-lock types replaces the bit rather than adding a second. Each compound
                    // assignment goes through OnRentaTiawareLicensesUpdated, so one change runs
                    // two store-and-revalidate rounds.
                    SelectedRentaTiawareLicenses &= ~selectedDoorLockLicenseType;
                    selectedDoorLockLicenseType = value;
                    SelectedRentaTiawareLicenses |= selectedDoorLockLicenseType;
                    // Runs after the flags change; it does nothing when the new type is None.
                    UpdateAreaItemsOnDoorLicenseChange();
                    OnPropertyChanged("SelectedDoorLockLicenseType");
                }
            }
        }

        /// <summary>
        /// This property gets and sets the selectedPMsLicense of type RentaTiawareLicense enum
        /// </summary>
        public RentaTiawareLicenseType SelectedPMSLicenseType
        {
            get
            {
                return selectedPMSLicenseType;
            }
            set
            {
                if (selectedPMSLicenseType != value)
                {
                    // Same clear-then-set swap as the door-lock setter, so at most one PMS bit
                    // chosen through this setter stays in the stored flags.
                    SelectedRentaTiawareLicenses &= ~selectedPMSLicenseType;
                    selectedPMSLicenseType = value;
                    SelectedRentaTiawareLicenses |= selectedPMSLicenseType;
                    OnPropertyChanged("SelectedPMSLicenseType");
                }
            }
        }

        public int PersonnaPCUserLicenses
        {
            get
            {
                // Stored as an integer project preference with no license bit;
                // OnServerAddedInProjectChanges resets it to 0 when no commercial server remains.
                return (int)PreferenceManager.Instance.GetPreferenceValue("Product", "PersonnaPCUserLicenses", PreferenceTypes.Project);
            }
            set
            {
                if (PersonnaPCUserLicenses != value)
                {
                    PreferenceManager.Instance.SetPreferenceValue("Product", "PersonnaPCUserLicenses", value, PreferenceTypes.Project);
                    OnPropertyChanged("PersonnaPCUserLicenses");
                }
            }
        }

        public int MobileControlUserLicenses
        {
            get
            {
                // Stored as an integer project preference only; no license bit or area
                // revalidation depends on it.
                return (int)PreferenceManager.Instance.GetPreferenceValue("Product", "MobileControlUserLicenses", PreferenceTypes.Project);
            }
            set
            {
                if (MobileControlUserLicenses != value)
                {
	                PreferenceManager.Instance.SetPreferenceValue("Product", "MobileControlUserLicenses", value, PreferenceTypes.Project);
	                OnPropertyChanged("MobileControlUserLicenses");
                }
            }
        }

        public bool IsQuantumVueLicenseSelected
        {
            // The existence check keeps the getter false when the preference has not been created,
            // so the cast is reached only for a stored value.
            get { return PreferenceManager.Instance.DoesPreferenceExist(PreferenceInfoType.IsQuantumVueLicenseSelected) && (bool)PreferenceManager.Instance.GetPreferenceValueFromProjectPreferences(PreferenceInfoType.IsQuantumVueLicenseSelected); }
            set
            {
            if (IsQuantumVueLicenseSelected != value)
                {
                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IsQuantumVueLicenseSelected, PreferenceTypes.Project, value);
                OnPropertyChanged("IsQuantumVueLicenseSelected");

                // Runs after the preference write, so OnIsQuantumVueLicenseChanges reads the new
                // value through the getter.
                OnIsQuantumVueLicenseChanges();
                }
            }
        }

        public bool IsFixturesOnFloorplanLicenseSelected
        {
            get
            {
                // True only when every bit of FixturesOnFloorplan is set in the stored flags.
                if (((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.FixturesOnFloorPlan) == RentaTiawareLicenseType.FixturesOnFloorPlan))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (IsFixturesOnFloorplanLicenseSelected != value)
                {
                    // Routed through UpdateSelectedProjectLicenses, so an add passes
                    // ValidateCanAddLicense and the change reaches
                    // OnRentaTiawareLicensesUpdated.
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.FixturesOnFloorPlan, value);
                    OnPropertyChanged("IsFixturesOnFloorplanLicenseSelected");
                }
            }
        }

        public bool IsViveVueLicenseSelected
        {
            // Read-only here; the ViveVue bit is changed by the Vive processor and server setters
            // and by OnRentaTiawareLicensesUpdated.
            get { return ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.ViveVue) == RentaTiawareLicenseType.ViveVue); }
        }

        public bool IsSpaceUtilizationLicenseSelected
        {
            get
            {
                // True only when the SpaceUtilization bit is set; OnRentaTiawareLicensesUpdated
                // and OnIsQuantumVueLicenseChanges also drive this bit.
                if (((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.SpaceUtilization) == RentaTiawareLicenseType.SpaceUtilization))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (IsSpaceUtilizationLicenseSelected != value)
                {
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.SpaceUtilization, value);
                    OnPropertyChanged("IsSpaceUtilizationLicenseSelected");
                }
            }
        }

        public bool IsEnterpriseVueLicenseSelected
        {
            // True only when the EnterpriseVue bit is set in the stored flags.
            get { return ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.EnterpriseVue) == RentaTiawareLicenseType.EnterpriseVue); }
            set
            {
                if (IsEnterpriseVueLicenseSelected != value)
                {
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.EnterpriseVue, value);
                    OnPropertyChanged("IsEnterpriseVueLicenseSelected");
                }
            }
        }

        public bool BundleLicensesIntoPackage
        {
            // Reads false whenever CanAddBundleLicense is false, whatever the stored preference
            // holds, so the stored choice is kept while bundling is unavailable.
            get { return CanAddBundleLicense && (bool)PreferenceManager.Instance.GetPreferenceValueFromProjectPreferences(PreferenceInfoType.BundleLicensesIntoPackage); }
            set
            {
                if (BundleLicensesIntoPackage != value)
                {
                    PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.BundleLicensesIntoPackage, PreferenceTypes.Project, value);
                    OnPropertyChanged("BundleLicensesIntoPackage");
                }
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains a Vive controller.
        /// </summary>
        public bool IsProjectContainsViveProcessor
        {
            get
            {
                // True while the cached or computed Vive processor count is above zero.
                return ViveProcessorsCount > 0;
            }
            set
            {
                // The assigned value is a step, not a state: true adds one processor and false
                // removes one. At zero ViveVue is removed; otherwise, when a commercial server
                // exists, ViveVue is ORed straight into the flags without ValidateCanAddLicense.
                ViveProcessorsCount = value ? ViveProcessorsCount + 1 : ViveProcessorsCount - 1;
                if (ViveProcessorsCount == 0)
                {
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.ViveVue, false);
                }
                else if(IsProjectContainsServer)
                {
                    SelectedRentaTiawareLicenses |= RentaTiawareLicenseType.ViveVue;
                }
                OnPropertyChanged("IsProjectContainsViveProcessor");
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains a quantum processor.
        /// </summary>
        public bool IsProjectContainsQuantumProcessor
        {
            get
            {
                return QuantumProcessorsCount > 0;
            }
            set
            {
                // Read from the raw field, so it is 0 when the count had not been cached before
                // this call; the getter on the next line may still compute the count from the
                // project.
                var previousProcessorCount = numberOfQuantumProcessorsInProject.GetValueOrDefault();
                QuantumProcessorsCount = value ? QuantumProcessorsCount + 1 : QuantumProcessorsCount - 1;
                // Runs only when the count is above 16 now or was before. Since the count moves by
                // one it is then at least 16, so the flag passed below is false and the license is
                // removed when no commercial server exists; e.g. 17 to 16 and 16 to 17 both remove
                // it.
                if (QuantumProcessorsCount > NumberOfQuantumProcessorsLimitForMobileProgramming || previousProcessorCount > NumberOfQuantumProcessorsLimitForMobileProgramming)
                {
                    /* If project does not contain any server then only this license is required*/
	                if(!IsProjectContainsServer)
                        UpdateSelectedProjectLicenses(RentaTiawareLicenseType.MobileProgrammingLargeSystem, QuantumProcessorsCount < NumberOfQuantumProcessorsLimitForMobileProgramming);//Can Remove  Mobile Programming license if proessor count is less than 16
                }

                // Removing the last quantum processor drops the Floorplan,
                // MobileProgrammingLargeSystem and QuantumVue bits, each through its own round of
                // OnRentaTiawareLicensesUpdated.
                if (QuantumProcessorsCount == 0)
                {
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Floorplan, false);
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.MobileProgrammingLargeSystem, false);
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.QuantumVue, false);
                }
                // Load-based licenses are re-added or removed first, then PersonnaPC, then areas
                // are revalidated against the resulting flags, and QuantumVue is recomputed last
                // because it reads the Floorplan bit these steps may have changed.
                ReValidateLightingAndShadeLicense();
                UpdatePersonnaPCLicenseSelection();
                // Passing the same flags as old and new with isQuantumLicenseNotChanged set makes
                // every license-linked area item type revalidate; with old equal to new, oldValue
                // < newValue is false, so ValidateAreaItemType receives false first.
                UpdateAreaItemsOnLicensesChange(SelectedRentaTiawareLicenses, SelectedRentaTiawareLicenses, true);

                UpdateQVueLicenseSelection();

                // Notifies every property derived from the quantum processor count, including
                // bundle eligibility and SMA support.
                OnPropertyChanged("IsProjectContainsQuantumProcessor");
                OnPropertyChanged("IsProjectContainsMultipleQuantumProcessor");
                OnPropertyChanged("CanAddBundleLicense");
                OnPropertyChanged("IsQuantumSelectProject");
                OnPropertyChanged("IsSMAServiceSupported");
                OnPropertyChanged("QuantumProcessorsCount");
                OnPropertyChanged("IsExclusiveViveSystem");
            }
        }

        public bool IsProjectContainsMultipleQuantumProcessor
        {
            get
            {
                // Compares the raw nullable field; a null cache makes the comparison false, so
                // this reads false until QuantumProcessorsCount has been read or set.
                return numberOfQuantumProcessorsInProject > 1;
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains a coomercial server or a PC.
        /// </summary>
        public bool IsProjectContainsServer
        {
            get
            {
                // True while the commercial server count is above zero; PC desktops are tracked
                // separately.
                return ServerCount > 0;
            }
            set
            {
                // The assigned value is a step: true adds a server, false removes one. Adding a
                // server while Vive processors exist ORs ViveVue straight into the flags, then
                // OnServerAddedInProjectChanges strips server-only licenses if no server remains.
                ServerCount = value ? ServerCount + 1 : ServerCount - 1;
                if(value && IsProjectContainsViveProcessor)
                {
                    SelectedRentaTiawareLicenses |= RentaTiawareLicenseType.ViveVue;
                }
                OnServerAddedInProjectChanges();
                OnPropertyChanged("IsProjectContainsServer");
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains a PC.
        /// </summary>
        public bool IsProjectContainsPCDesktop
        {
            get
            {
                return PCDesktopCount > 0;
            }
            set
            {
                // Steps the PC desktop count, then recomputes QuantumVue, which needs a quantum
                // processor plus a server or PC.
                PCDesktopCount = value ? PCDesktopCount + 1 : PCDesktopCount - 1;
                OnPropertyChanged("IsProjectContainsPCDesktop");
                UpdateQVueLicenseSelection();
            }
        }

        /// <summary>
        /// Updates the count for the lighting hubs.
        /// </summary>
        public bool IsProjectContainsLightingHub
        {
            get
            {
                return LightingHubCount > 0;
            }
            set
            {
                // Steps the hub count by one and notifies IsQuantumSelectProject and
                // IsExclusiveViveSystem, which are read from the project and may change with it.
                LightingHubCount = value ? LightingHubCount + 1 : LightingHubCount - 1;
                OnPropertyChanged("IsProjectContainsLightingHub");
                OnPropertyChanged("IsQuantumSelectProject");
                OnPropertyChanged("IsExclusiveViveSystem");
            }
        }

        public bool IsServerPCOrHubsPresentInProject
        {
            // True with a quantum processor or with any server or PC enclosure found by a fresh
            // walk of the area tree.
            get { return IsProjectContainsQuantumProcessor || IsServerOrPcPresentInProject; }
        }

        public bool IsServerOrPcPresentInProject
        {
            get
            {
                // Not cached: walks every enclosure on each read and returns at the first whose
                // enclosure type is a server or PC.
                foreach (Enclosure enclosureItem in GetRootArea().GetAllEnclosures())
                {
                    if (enclosureItem.ModelInfo.EnclosureInfo.EnclosureType.IsServerOrPc())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Check whether limelight devices are present
        /// </summary>
        public bool IsLimelightDevicePresentInProject
        {
            get
            {
                // Not cached: walks every enclosure device on each read and returns at the first
                // limelight device.
                foreach (EnclosureDevice enclosureDevice in GetRootArea().GetAllEnclosureDevices())
                {
                    if (enclosureDevice.ModelInfo.IsLimelightDevice())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains PMS interface or IP GCU processor.
        /// </summary>
        public bool IsProjectContainsPMSServer
        {
            get
            {
                return PMSServerCount > 0;
            }
            set
            {
                // The old presence is captured before the count changes so UpdateMyRoomLicenses
                // can tell whether a PMS server was absent before this step.
                var oldvalue = IsProjectContainsPMSServer;
                PMSServerCount = value ? PMSServerCount + 1 : PMSServerCount - 1;
                //Project contains PMS Server
                UpdateMyRoomLicenses(oldvalue);
                OnPropertyChanged("IsProjectContainsPMSServer");
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains my room processor or not.
        /// </summary>
        public bool IsProjectContainsMyRoomProcessor
        {
            get
            {
                return MyRoomProcessorsCount > 0;
            }
            set
            {
                // Captured before the step for the same reason as in the PMS server setter; both
                // setters share UpdateMyRoomLicenses.
                var oldvalue = IsProjectContainsMyRoomProcessor;
                MyRoomProcessorsCount = value ? MyRoomProcessorsCount + 1 : MyRoomProcessorsCount - 1;
                // Project contains my room processor.
                UpdateMyRoomLicenses(oldvalue);
                OnPropertyChanged("IsProjectContainsMyRoomProcessor");
                OnPropertyChanged("IsExclusiveViveSystem");
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains QS link or not.
        /// </summary>
        public bool IsProjectContainsQSLink
        {
            get
            {
                return QSLinkCount > 0;
            }
            set
            {
                // Steps the count silently; no notification is raised for QS link changes.
                QSLinkCount = value ? QSLinkCount + 1 : QSLinkCount - 1;
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains standalone QS link or not.
        /// </summary>
        public bool IsProjectContainsStandaloneQSLink
        {
            get
            {
                return StandaloneQSLinkCount > 0;
            }
            set
            {
                // Steps the standalone QS link count and notifies IsExclusiveViveSystem, which
                // requires no standalone QS link.
                StandaloneQSLinkCount = value ? StandaloneQSLinkCount + 1 : StandaloneQSLinkCount - 1;
                OnPropertyChanged("IsProjectContainsStandaloneQSLink");
                OnPropertyChanged("IsExclusiveViveSystem");
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains my room plus QS link or not.
        /// </summary>
        public bool IsProjectContainsMyRoomPlusQSLink
        {
            get
            {
                return MyRoomPlusQSLinkCount > 0;
            }
            set
            {
                // Steps the count silently, like the QS link setter.
                MyRoomPlusQSLinkCount = value ? MyRoomPlusQSLinkCount + 1 : MyRoomPlusQSLinkCount - 1;
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains my room prime QS link or not.
        /// </summary>
        public bool IsProjectContainsMyRoomPrimeLink
        {
            get
            {
                return MyRoomPrimeLinkCount > 0;
            }
            set
            {
                // Only steps the count once it has been cached; before that the call is ignored
                // and the first read counts links from the project.
                if (numberOfMyRoomPrimeLinkInProject.HasValue)
                {
                    MyRoomPrimeLinkCount = value ? MyRoomPrimeLinkCount + 1 : MyRoomPrimeLinkCount - 1;
                    OnPropertyChanged("IsProjectContainsMyRoomPrimeLink");
                    OnPropertyChanged("IsExclusiveViveSystem");
                }
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains any QS Link.
        /// </summary>
        public bool IsProjectContainsQSControlLink
        {
            get
            {
                // True when any of the four QS link kinds is present; each check may trigger its
                // own first-time link lookup.
                return IsProjectContainsQSLink ||
                        IsProjectContainsStandaloneQSLink ||
                        IsProjectContainsMyRoomPlusQSLink ||
                        IsProjectContainsMyRoomPrimeLink ;
            }
        }

        public bool IsProjectContainsLEDZeroToTenElecOffLoad
        {
            // True when some enclosure device has a switch-leg controller whose assigned switch
            // leg has load type LED_ZeroTo10V_Elec_Offset; controllers without an assigned leg are
            // skipped.
            get { return GetRootArea().GetAllEnclosureDevices().Any(slc => slc.ObservableSwitchLegControllers.Any(sl => (sl.AssignedSwitchLeg != null) && (sl.AssignedSwitchLeg.LoadType == LoadType.LED_ZeroTo10V_Elec_Offset))); }
        }

        public bool IsProjectElligibleForWiringNotes
        {
            // The loop counts are recomputed on each read, so this walks the links again every
            // time the link checks alone are false.
            get { return IsProjectContainsQSControlLink || IsProjectContainsPowerPanelLink || EcoLoopsCount > 0 || TSeriesLoopsCount > 0; }
        }

        /// <summary>
        /// Boolean to track whether the project contains power panel link or not.
        /// </summary>
        public bool IsProjectContainsPowerPanelLink
        {
            get
            {
                return PowerPanelLinkCount > 0;
            }
            set
            {
                // Steps the count silently; IsProjectElligibleForWiringNotes reads it.
                PowerPanelLinkCount = value ? PowerPanelLinkCount + 1 : PowerPanelLinkCount - 1;
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains DMX link or not.
        /// </summary>
        public bool IsProjectContainsDMXLink
        {
            get
            {
                return DMXLinkCount > 0;
            }
            set
            {
                // Steps the DMX link count without raising a notification.
                DMXLinkCount = value ? DMXLinkCount + 1 : DMXLinkCount - 1;
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains DMX interface or not.
        /// </summary>
        public bool IsProjectContainsDMXInterface
        {
            get
            {
                return DMXInterfacesCount > 0;
            }
            set
            {
                // Steps the DMX interface count without raising a notification.
                DMXInterfacesCount = value ? DMXInterfacesCount + 1 : DMXInterfacesCount - 1;
            }
        }

        /// <summary>
        /// Boolean to track whether the project contains Vive device or not.
        /// </summary>
        public bool IsProjectContainsViveDevices
        {
            get
            {
                return ViveDevicesCount > 0;
            }
            set
            {
                // Ignored until the count has been cached, like the MyRoom prime link setter;
                // afterwards it steps by one and notifies IsExclusiveViveSystem.
                if (numberOfViveDevicesInProject.HasValue)
                {
                    ViveDevicesCount = value ? ViveDevicesCount + 1 : ViveDevicesCount - 1;
                    OnPropertyChanged("IsProjectContainsViveDevices");
                    OnPropertyChanged("IsExclusiveViveSystem");
                }
            }
        }


        public bool IsProjectContainsWallBoxDevices
        {
            get
            {
                return WallboxDevicesCount > 0;
            }
            set
            {
                // Ignored until the count has been cached; afterwards it steps by one and notifies
                // only its own name.
                if (numberOfWallboxDevicesInProject.HasValue)
                {
                    WallboxDevicesCount = value ? WallboxDevicesCount + 1 : WallboxDevicesCount - 1;
                    OnPropertyChanged("IsProjectContainsWallBoxDevices");
                
                }
            }
        }

        public bool IsExclusiveViveSystem
        {
            // Reads through the static Instance rather than this object. True when the project is
            // not Quantum Select, has no MyRoom processor, MyRoom prime link or standalone QS
            // link, and has at least one Vive device.
            get { return (!Instance.IsQuantumSelectProject && !Instance.IsProjectContainsMyRoomProcessor && !Instance.IsProjectContainsMyRoomPrimeLink && !Instance.IsProjectContainsStandaloneQSLink && Instance.IsProjectContainsViveDevices); }
        }
        public bool IsExclusiveWallboxSystem
        {
            // Same conditions as IsExclusiveViveSystem except that Vive devices must be absent and
            // wallbox devices present, so the two flags are never both true.
            get { return (!Instance.IsQuantumSelectProject && !Instance.IsProjectContainsMyRoomProcessor && !Instance.IsProjectContainsMyRoomPrimeLink && !Instance.IsProjectContainsStandaloneQSLink && !Instance.IsProjectContainsViveDevices && Instance.IsProjectContainsWallBoxDevices); }
        }

        public bool CanAddBundleLicense
        {
            get
            {
                bool canBase = false;
                // Only a project with exactly one quantum processor and no QuantumVue selection
                // qualifies; with two processors or QuantumVue selected the result is false.
                if (IsProjectContainsQuantumProcessor && (!IsQuantumVueLicenseSelected) && (!IsProjectContainsMultipleQuantumProcessor))
                {
                    // The first processor of the root area is used, and its parent is cast to
                    // Enclosure to read its enclosure type.
                    EnclosureInfo enclosureInfo = ((Enclosure)GetAllProcessors().First().BelridorParent).ModelInfo.EnclosureInfo;
                    if (enclosureInfo != null && enclosureInfo.EnclosureType.CanBeIncludedInQuantumSelectPackage())
                    {
                        // With a packageable enclosure, the bundle still needs Lights
                        // or Shades in the stored flags.
                        canBase = (SelectedRentaTiawareLicenses & RentaTiawareLicenseType.Lights) == RentaTiawareLicenseType.Lights || ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.Shades) == RentaTiawareLicenseType.Shades);
                    }
                }
                return canBase;
            }
        }

        public bool IsDaliEmergencyLicenseSelected
        {
            get
            {
                // Once the user has chosen, the stored choice wins over the flag bit, even if the
                // bit was changed since.
                if (isDaliEmergencyLicenseSelected.HasValue)
                { return isDaliEmergencyLicenseSelected.Value; }
                return ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.DaliEmergency) == RentaTiawareLicenseType.DaliEmergency);
            }
            set
            {
                // Compared against the nullable field, so the first assignment always runs, even
                // when it equals what the getter showed; e.g. null != true holds.
                if (isDaliEmergencyLicenseSelected != value)
                {
                    isDaliEmergencyLicenseSelected = value;
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.DaliEmergency, value);
                    OnPropertyChanged("IsDaliEmergencyLicenseSelected");
                }
            }
        }

        public bool IsNoLightingLoadOnStandaloneLink
        {
            get
            {
                // Recomputed and stored on every read without a notification; only the private
                // setter, used when licenses or loads change, raises one.
                isNoLightingLoadOnStandaloneLink = GetIsAnyLoadNotOnLink(GetAllLightingLoads(), LinkType.Ethernet_Sivoia_QS_Link);
                return isNoLightingLoadOnStandaloneLink.Value;
            }
            private set
            {
                if (isNoLightingLoadOnStandaloneLink != value)
                {
                    isNoLightingLoadOnStandaloneLink = value;
                    OnPropertyChanged("IsNoLightingLoadOnStandaloneLink");
                }
            }
        }

        public bool IsLightingLoadOnmyRoomLink
        {
            get
            {
                // True when the communications master of the first load assigned to a controller
                // or remote zone UI is on a MyRoom link; that one load decides.
                isLightingLoadOnmyRoomLink = GetIsAnyLoadOnLink(GetAllLightingLoads(), LinkType.MyRoom_Sivoia_QS_Link);
                return isLightingLoadOnmyRoomLink.Value;
            }
            private set
            {
                if (isLightingLoadOnmyRoomLink != value)
                {
                    isLightingLoadOnmyRoomLink = value;
                    OnPropertyChanged("IsLightingLoadOnmyRoomLink");
                }
            }
        }

        public bool IsNoShadeLoadOnStandaloneLink
        {
            get
            {
                // Recomputed on every read from the current shade loads; true when they exist and
                // the deciding device is not on the standalone QS link.
                isNoShadeLoadOnStandaloneLink = GetIsAnyLoadNotOnLink(GetAllShadeLoads(), LinkType.Ethernet_Sivoia_QS_Link);
                return isNoShadeLoadOnStandaloneLink.Value;
            }
            private set
            {
                if (isNoShadeLoadOnStandaloneLink != value)
                {
                    isNoShadeLoadOnStandaloneLink = value;
                    OnPropertyChanged("IsNoShadeLoadOnStandaloneLink");
                }
            }
        }

        public bool IsShadeLoadOnmyRoomLink
        {
            get
            {
                // Same single-device rule as the lighting check, applied to shade loads.
                isShadeLoadOnmyRoomLink = GetIsAnyLoadOnLink(GetAllShadeLoads(), LinkType.MyRoom_Sivoia_QS_Link);
                return isShadeLoadOnmyRoomLink.Value;
            }
            private set
            {
                if (isShadeLoadOnmyRoomLink != value)
                {
                    isShadeLoadOnmyRoomLink = value;
                    OnPropertyChanged("IsShadeLoadOnmyRoomLink");
                }
            }
        }

        public bool IsHVACLoadOnmyRoomLink
        {
            get
            {
                // Same single-device rule, applied to HVAC loads.
                isHVACLoadOnmyRoomLink = GetIsAnyLoadOnLink(GetAllHVACLoads(), LinkType.MyRoom_Sivoia_QS_Link);
                return isHVACLoadOnmyRoomLink.Value;
            }
            private set
            {
                if (isHVACLoadOnmyRoomLink != value)
                {
                    isHVACLoadOnmyRoomLink = value;
                    OnPropertyChanged("IsHVACLoadOnmyRoomLink");
                }
            }
        }

        public bool IsGraphicalFloorPlanViewSelected
        {
            // Reads false when the preference does not exist, so the cast runs only on a stored
            // value.
            get { return PreferenceManager.Instance.DoesPreferenceExist(PreferenceInfoType.IsGraphicalFloorPlanViewLicenseSelected) && (bool)PreferenceManager.Instance.GetPreferenceValueFromProjectPreferences(PreferenceInfoType.IsGraphicalFloorPlanViewLicenseSelected); }
            set
            {
                if (IsGraphicalFloorPlanViewSelected != value)
                {
                    bool isAdded = true;
                    // The preference is written first. The GraphicalFloorplan bit is then removed
                    // only when turning the view off with no MyRoom Vue license; in every other
                    // case it is added, so turning the view off keeps the bit while a MyRoom Vue
                    // license exists.
                    PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IsGraphicalFloorPlanViewLicenseSelected, PreferenceTypes.Project, value);
                    if (!value && !RentaTiawareLicenseTypeExtensions.MyRoomVueLicenseExist(SelectedRentaTiawareLicenses))
                    {
                        isAdded = false;
                    }
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.GraphicalFloorPlan, isAdded);
                    OnPropertyChanged("IsGraphicalFloorPlanViewSelected");

                }
            }
        }

        public int SelectedAthenaDashBoardServicePeriod
        {
            // The period is an integer project preference; the processor count setters write
            // DefaultAthenaDashboardServicePeriod back into it.
            get { return (int)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.AthenaDashBoardServicePeriodInYears, PreferenceTypes.Project); }
            set
            {
                if(SelectedAthenaDashBoardServicePeriod != value)
                {
                    PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.AthenaDashBoardServicePeriodInYears, PreferenceTypes.Project, value);
                OnPropertyChanged("SelectedAthenaDashBoardServicePeriod");
            }
        }
        }

        public bool IsAthenaDashboardServiceSelected
        {
            get { return (bool)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.IsAthenaDashboardServiceSelected, PreferenceTypes.Project); }
            set
            {
                // Deselecting the dashboard first deselects SSO; selecting it leaves SSO as it
                // was. It writes and notifies even when the value has not changed.
                if (!value)
                {
                    IsSSoServiceSelected = false;
                }
                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IsAthenaDashboardServiceSelected, PreferenceTypes.Project, value);
                OnPropertyChanged("IsAthenaDashboardServiceSelected");
            }
        }

        public bool IsSSoServiceSelected
        {
            get { return (bool)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.IsSSoServiceSelected, PreferenceTypes.Project); }
            set
            {
                // Writes and notifies unconditionally; the dashboard setter calls it with false
                // whenever the dashboard is deselected.
                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IsSSoServiceSelected, PreferenceTypes.Project, value);
                OnPropertyChanged("IsSSoServiceSelected");
            }
        }
        #endregion File Licensing

        #region Private License Methods

        /// <summary>
        /// Gets the selected door lock license
        /// </summary>
        /// <returns></returns>
        private RentaTiawareLicenseType GetSelectedDoorLockLicense()
        {
            // Checked in fixed order, so if several door-lock bits are set the first match wins:
            // SALTO_DCU64, then SALTO_DCU10, then SmartPointDCU; with none set it returns None.
            RentaTiawareLicenseType to_return = RentaTiawareLicenseType.None;

            if ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.SALTO_DCU64) == RentaTiawareLicenseType.SALTO_DCU64)
            {
                to_return = RentaTiawareLicenseType.SALTO_DCU64;
            }
            else if ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.SALTO_DCU10) == RentaTiawareLicenseType.SALTO_DCU10)
            {
                to_return = RentaTiawareLicenseType.SALTO_DCU10;
            }
            else if ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.SmartPointDCU) == RentaTiawareLicenseType.SmartPointDCU)
            {
                to_return = RentaTiawareLicenseType.SmartPointDCU;
            }

            // Also stores the result in the field, so the call both refreshes the selection and
            // returns it.
            selectedDoorLockLicenseType = to_return;
            return to_return;
        }

        /// <summary>
        /// Gets the selected PMS Interface license
        /// </summary>
        private void SetSelectedPMSLicense()
        {
            // Starts at None and takes the first PMS bit found in the order PMS, PMSFlex,
            // PMSLightForIP, PMSUnlimited.
            selectedPMSLicenseType = RentaTiawareLicenseType.None;

            if (((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.PMS) == RentaTiawareLicenseType.PMS))
            {
                selectedPMSLicenseType = RentaTiawareLicenseType.PMS;
            }
            else if (((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.PMSFlex) == RentaTiawareLicenseType.PMSFlex))
            {
                selectedPMSLicenseType = RentaTiawareLicenseType.PMSFlex;
            }
            else if (((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.PMSLightForIP) == RentaTiawareLicenseType.PMSLightForIP))
            {
                selectedPMSLicenseType = RentaTiawareLicenseType.PMSLightForIP;
            }
            else if (((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.PMSUnlimited) == RentaTiawareLicenseType.PMSUnlimited))
            {
                selectedPMSLicenseType = RentaTiawareLicenseType.PMSUnlimited;
            }
        }

        /// <summary>
        /// Checks whether the given license type is DoorLockLicense
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        private bool CheckDoorLockLicense(RentaTiawareLicenseType licenseType)
        {
            // Only the three door-lock values SALTO_DCU64, SALTO_DCU10 and SmartPointDCU give
            // true; every other value, including None, gives false.
            bool flag = false;
            switch (licenseType)
            {
                case RentaTiawareLicenseType.SALTO_DCU64:
                    flag = true;
                    break;
                case RentaTiawareLicenseType.SALTO_DCU10:
                    flag = true;
                    break;
                case RentaTiawareLicenseType.SmartPointDCU:
                    flag = true;
                    break;
            }
            return flag;
        }

        /// <summary>
        /// Updates the QuantumVue license flag depending on the processor and server count.
        /// </summary>
        private void UpdateQVueLicenseSelection()
        {
            // Without the Floorplan bit, QuantumVue follows the hardware: on exactly when a
            // quantum processor and a server or PC are present. With Floorplan set, QuantumVue and
            // FixturesOnFloorplan are both turned off. Both setters act only on real changes, so
            // repeated calls with the same outcome do nothing.
            if (!((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.Floorplan) == RentaTiawareLicenseType.Floorplan))
            {
                IsQuantumVueLicenseSelected = IsProjectContainsQuantumProcessor && (IsProjectContainsServer || IsProjectContainsPCDesktop);
            }
            else
            {
                IsQuantumVueLicenseSelected = false;
                IsFixturesOnFloorplanLicenseSelected = false;
            }
        }

        /// <summary>
        /// Updates the graphical floorpalan license flag depending on the floorplan license.
        /// </summary>
        private void UpdateGrapicalFloorPlanLicenseSelection()
        {
            // Only turns the view off when Floorplan is missing; it never turns the view on.
            if (!((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.Floorplan) == RentaTiawareLicenseType.Floorplan))
            {
                IsGraphicalFloorPlanViewSelected = false;
            }
        }

        /// <summary>
        /// Updates the selection of PersonnaPC license
        /// </summary>
        private void UpdatePersonnaPCLicenseSelection()
        {
            // PersonnaPC is removed once no quantum processor remains; its presence is never added
            // here.
            if (!IsProjectContainsQuantumProcessor)
            {
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.PersonnaPC, false);
            }
        }

        private IEnumerable<SwitchLeg> GetAllLightingLoads()
        {
            // Deferred query over the root area's switch legs: keeps legs that are not deleted,
            // have at least one non-deleted fixture assignment, and whose load type's required
            // properties are lighting.
            return GetRootArea().GetAllSwitchLegs().Where(swlg =>
            {
                if (!swlg.IsDeleted && swlg.GetFixtureAssignments().Any(item => !item.IsDeleted))
                {
                    return swlg.LoadType.RequiredLoadTypePropertiesType().IsLighting();
                }
                return false;
            });
        }

        private IEnumerable<SwitchLeg> GetAllShadeLoads()
        {
            // Same filter as GetAllLightingLoads, keeping shade load types instead.
            return GetRootArea().GetAllSwitchLegs().Where(swlg =>
            {
                if (!swlg.IsDeleted && swlg.GetFixtureAssignments().Any(item => !item.IsDeleted))
                {
                    return swlg.LoadType.IsShadeLoadType();
                }
                return false;
            });
        }

        private IEnumerable<SwitchLeg> GetAllHVACLoads()
        {
            // Same filter as GetAllLightingLoads, keeping HVAC load types instead.
            return GetRootArea().GetAllSwitchLegs().Where(swlg =>
            {
                if (!swlg.IsDeleted && swlg.GetFixtureAssignments().Any(item => !item.IsDeleted))
                {
                    return swlg.LoadType.IsHvac();
                }
                return false;
            });
        }

        /// <summary>
        /// The answer rests on one device, the communications master found for the first qualifying
        /// load. For a MyRoom link type any MyRoom link on that device counts; for the standalone
        /// QS type only an exact match does. Any other link type always gives false.
        /// </summary>
        private bool GetIsAnyLoadOnLink(IEnumerable<SwitchLeg> switchlegs, LinkType linkType)
        {
            bool retVal = false;
            var dev = GetCommunicationMasterDevice(switchlegs);
            if (linkType.IsMyRoomLink())
            {
                if (dev != null && dev.LinkToCommunicationsMasterDevice != null &&
                    dev.LinkToCommunicationsMasterDevice.LinkInfo.LinkType.IsMyRoomLink())
                {
                    retVal = true;
                }
            }
            else if (linkType == LinkType.Ethernet_Sivoia_QS_Link)
            {
                if (dev != null && dev.LinkToCommunicationsMasterDevice != null &&
                    dev.LinkToCommunicationsMasterDevice.LinkInfo.LinkType ==
                    LinkType.Ethernet_Sivoia_QS_Link)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Empty or null input gives false. Otherwise true when no master device was found, it has
        /// no link, or its link is not of the asked kind; e.g. loads that are all unassigned give a
        /// null device and so true.
        /// </summary>
        private bool GetIsAnyLoadNotOnLink(IEnumerable<SwitchLeg> switchlegs, LinkType linkType)
        {
            if (switchlegs == null || !switchlegs.Any())
            {return false;}
            bool retVal = false;
            var dev = GetCommunicationMasterDevice(switchlegs);
            if (linkType.IsMyRoomLink())
            {
                if (dev == null || dev.LinkToCommunicationsMasterDevice == null ||
                   !dev.LinkToCommunicationsMasterDevice.LinkInfo.LinkType.IsMyRoomLink())
                {
                    retVal = true;
                }
            }
            else if (linkType == LinkType.Ethernet_Sivoia_QS_Link)
            {
                if (dev == null || dev.LinkToCommunicationsMasterDevice == null ||
                    dev.LinkToCommunicationsMasterDevice.LinkInfo.LinkType !=
                    LinkType.Ethernet_Sivoia_QS_Link)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Takes the first load, in enumeration order, that has a zonable controller or a zone with
        /// remotely assigned zone-control UIs, and returns that controller's or first UI's
        /// communications master; null when no load qualifies.
        /// </summary>
        private DomainDeviceBase GetCommunicationMasterDevice(IEnumerable<SwitchLeg> switchlegs)
        {
            DomainDeviceBase dev = null;
            foreach (SwitchLeg switchLeg in switchlegs)
            {
                if (switchLeg.ZonableControllerAssignedTo != null)
                {
                    dev = switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice;
                    break;
                }
                else if (switchLeg.AssociatedZone != null && switchLeg.AssociatedZone.GetRemotelyAssignedZoneControlUIs().Count > 0)
                {
                    dev = switchLeg.AssociatedZone.GetRemotelyAssignedZoneControlUIs()[0].CommunicationsMasterDevice;
                    break;
                }
            }
            return dev;
        }

        /// <summary>
        /// Updates the project license preference and licenses the areaitems responsible to the license.
        /// </summary>
        /// <param name="newValue"></param>
        private void OnRentaTiawareLicensesUpdated(RentaTiawareLicenseType newValue)
        {
            // Compared with the stored flags; when nothing changes all the work is skipped and
            // only the CanAddBundleLicense notification at the end is raised.
            RentaTiawareLicenseType oldValue = SelectedRentaTiawareLicenses;
            if (oldValue != newValue)
            {
                // PremiumVue brings MyRoomVue with it when the stored flags lack MyRoomVue.
                if ((newValue & RentaTiawareLicenseType.PremiumVue) == RentaTiawareLicenseType.PremiumVue && !((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.MyRoomVue) == RentaTiawareLicenseType.MyRoomVue))
                    newValue |= RentaTiawareLicenseType.MyRoomVue;
                //MyRoomVue is bydefault Selected in project when PREMIUM Vue license is Selected.

                if (((oldValue & RentaTiawareLicenseType.MyRoomVue) == RentaTiawareLicenseType.MyRoomVue) && ((newValue & RentaTiawareLicenseType.MyRoomVue) != RentaTiawareLicenseType.MyRoomVue) && CanRemoveGraphicalFloorPlanWhenMyRoomVueLicenseIsRemoved())
                    newValue = newValue & ~RentaTiawareLicenseType.GraphicalFloorPlan;

                // Adding MyRoomVue also adds GraphicalFloorplan; removing it drops
                // GraphicalFloorplan only when
                // CanRemoveGraphicalFloorPlanWhenMyRoomVueLicenseIsRemoved allows.
                if (((oldValue & RentaTiawareLicenseType.MyRoomVue) != RentaTiawareLicenseType.MyRoomVue) && ((newValue & RentaTiawareLicenseType.MyRoomVue) == RentaTiawareLicenseType.MyRoomVue))
                    newValue |= RentaTiawareLicenseType.GraphicalFloorPlan;

                // First-time EnterpriseVue pulls in SpaceUtilization. The setter call re-enters
                // this method before the outer value is stored, so the nested call stores the
                // older flags plus SpaceUtilization; the outer write later overwrites them with
                // newValue, which also carries the bit.
                if (!IsSpaceUtilizationLicenseSelected && (oldValue & RentaTiawareLicenseType.EnterpriseVue) != RentaTiawareLicenseType.EnterpriseVue && (newValue & RentaTiawareLicenseType.EnterpriseVue) == RentaTiawareLicenseType.EnterpriseVue)
                {
                    IsSpaceUtilizationLicenseSelected = true;
                    newValue |= RentaTiawareLicenseType.SpaceUtilization;
                }

                // While EnterpriseVue is stored, dropping SpaceUtilization or ViveVue drops
                // EnterpriseVue too, again through a nested setter call that runs before the outer
                // write.
                if (IsEnterpriseVueLicenseSelected)
                {
                    /*If Space Utilization or Vive Vue license is selected with Enterprise Vue then Enterprise Vue will be deselected*/
                    if (((oldValue & RentaTiawareLicenseType.SpaceUtilization) == RentaTiawareLicenseType.SpaceUtilization) && ((newValue & RentaTiawareLicenseType.SpaceUtilization) != RentaTiawareLicenseType.SpaceUtilization) || ((oldValue & RentaTiawareLicenseType.ViveVue) == RentaTiawareLicenseType.ViveVue) && ((newValue & RentaTiawareLicenseType.ViveVue) != RentaTiawareLicenseType.ViveVue))
                    {
                        IsEnterpriseVueLicenseSelected = false;
                        newValue &= ~RentaTiawareLicenseType.EnterpriseVue;
                    }
                }
                // Stored before area revalidation and the later checks, because those read the
                // stored flags back through the properties.
                PreferenceManager.Instance.SetPreferenceValue("Product", "SelectedRentaTiawareLicenses", newValue, PreferenceTypes.Project);
                OnPropertyChanged("SelectedRentaTiawareLicenses");

                // Without isQuantumLicenseNotChanged only area item types linked to bits that
                // differ between old and new are revalidated.
                UpdateAreaItemsOnLicensesChange(oldValue, newValue);

                // Raised whenever the ViveVue bit flips in either direction.
                if (((oldValue & RentaTiawareLicenseType.ViveVue) == RentaTiawareLicenseType.ViveVue) && ((newValue & RentaTiawareLicenseType.ViveVue) != RentaTiawareLicenseType.ViveVue) || ((oldValue & RentaTiawareLicenseType.ViveVue) != RentaTiawareLicenseType.ViveVue) && ((newValue & RentaTiawareLicenseType.ViveVue) == RentaTiawareLicenseType.ViveVue))
                {
                    OnPropertyChanged("IsViveVueLicenseSelected");
                }

                // Raised only when DaliEmergency is added; a removal raises no notification here.
                if (((oldValue & RentaTiawareLicenseType.DaliEmergency) != RentaTiawareLicenseType.DaliEmergency) && ((newValue & RentaTiawareLicenseType.DaliEmergency) == RentaTiawareLicenseType.DaliEmergency))
                {
                    OnPropertyChanged("IsDaliEmergencyLicenseSelected");
                }

                // Adding Lights refreshes the standalone lighting-load flag, which
                // notifies only if it changed; removing Lights clears
                // FixturesOnFloorplan.
                if (((oldValue & RentaTiawareLicenseType.Lights) != RentaTiawareLicenseType.Lights) && ((newValue & RentaTiawareLicenseType.Lights) == RentaTiawareLicenseType.Lights))
                {
                    IsNoLightingLoadOnStandaloneLink = GetIsAnyLoadNotOnLink(GetAllLightingLoads(), LinkType.Ethernet_Sivoia_QS_Link);
                }
                if (((oldValue & RentaTiawareLicenseType.Lights) == RentaTiawareLicenseType.Lights) && ((newValue & RentaTiawareLicenseType.Lights) != RentaTiawareLicenseType.Lights))
                {
                    IsFixturesOnFloorplanLicenseSelected = false;
                }
                if (((oldValue & RentaTiawareLicenseType.Shades) != RentaTiawareLicenseType.Shades) && ((newValue & RentaTiawareLicenseType.Shades) == RentaTiawareLicenseType.Shades))
                {
                    // Adding Shades refreshes the standalone shade-load flag in the same
                    // way.
                    IsNoShadeLoadOnStandaloneLink = GetIsAnyLoadNotOnLink(GetAllShadeLoads(), LinkType.Ethernet_Sivoia_QS_Link);
                }

                // Any change of the Floorplan bit recomputes QuantumVue and may turn off the
                // graphical floor plan view.
                if((oldValue & RentaTiawareLicenseType.Floorplan) != (newValue & RentaTiawareLicenseType.Floorplan))
                {
                    UpdateQVueLicenseSelection();
                    UpdateGrapicalFloorPlanLicenseSelection();
                }

                if (((oldValue & RentaTiawareLicenseType.Biometrics) != RentaTiawareLicenseType.Biometrics) && ((newValue & RentaTiawareLicenseType.Biometrics) == RentaTiawareLicenseType.Biometrics))
                {
                    // Adding Biometrics switches BACNet on in the shared quantum processor value
                    // object, and BiometricsMyRoom does the same for the MyRoom entry; the
                    // dictionary is indexed directly, so each entry must exist when its bit
                    // changes.
                    ProcessorValueObjectProvider.GetInstance.ValueObjectDictionary[ProcessorType.QuantumProcessor].IsBACNetEnabled = true;
                }

                if (((oldValue & RentaTiawareLicenseType.BiometricsMyRoom) != RentaTiawareLicenseType.BiometricsMyRoom) && ((newValue & RentaTiawareLicenseType.BiometricsMyRoom) == RentaTiawareLicenseType.BiometricsMyRoom))
                {
                    ProcessorValueObjectProvider.GetInstance.ValueObjectDictionary[ProcessorType.MyRoomProcessor].IsBACNetEnabled = true;
                }

                if (((oldValue & RentaTiawareLicenseType.Biometrics) == RentaTiawareLicenseType.Biometrics) && ((newValue & RentaTiawareLicenseType.Biometrics) != RentaTiawareLicenseType.Biometrics))
                {
                    // Removing either biometrics bit switches BACNet off for the matching
                    // processor type.
                    ProcessorValueObjectProvider.GetInstance.ValueObjectDictionary[ProcessorType.QuantumProcessor].IsBACNetEnabled = false;
                }

                if (((oldValue & RentaTiawareLicenseType.BiometricsMyRoom) == RentaTiawareLicenseType.BiometricsMyRoom) && ((newValue & RentaTiawareLicenseType.BiometricsMyRoom) != RentaTiawareLicenseType.BiometricsMyRoom))
                {
                    ProcessorValueObjectProvider.GetInstance.ValueObjectDictionary[ProcessorType.MyRoomProcessor].IsBACNetEnabled = false;
                }
            }
            // Raised on every call, even when nothing changed, since bundle eligibility reads
            // these flags.
            OnPropertyChanged("CanAddBundleLicense");
        }

        private void UpdateAreaItemsOnDoorLicenseChange()
        {
            // Nothing happens when no door-lock type is selected. Otherwise each distinct area
            // that owns a link and contains a MyRoom processor revalidates its guest presence
            // detection items against IsDoorLockLicenseEnabled.
            if (SelectedDoorLockLicenseType != RentaTiawareLicenseType.None)
            {
                var areaList = GetRootAreaParent().GetLinks().Where(link => link.AssociatedArea != null && link.AssociatedArea.ContainsMyRoomProcessor) //to get only myroom links
                                    .Select(link => link.AssociatedArea).Distinct();

                foreach (var area in areaList)
                {
                    area.ValidateAreaItemType(IsDoorLockLicenseEnabled, AreaItemType.GuestPresenceDetection);
                }

            }
        }

        private void UpdateAreaItemsOnLicensesChange(RentaTiawareLicenseType oldValue, RentaTiawareLicenseType newValue, bool isQuantumLicenseNotChanged = false)
        {
            bool areAreasLicenseStatusChanged = false;
            // Runs only for Quantum, standalone or MyRoom products, as reported by the configured
            // product type.
            if (ProductTypeExtensionMethods.IsQuantumOrStandAloneOrMyRoomProduct(GulliverConfiguration.Instance.ProductType))
            {
                foreach (Area area in GetRootArea().GetAllLeafAreas(false))
                {
                    // Every enum value is tried for every leaf area; values with no linked area
                    // item type are skipped.
                    foreach (RentaTiawareLicenseType licenseType in (RentaTiawareLicenseType[])Enum.GetValues(typeof(RentaTiawareLicenseType)))
                    {
                        AreaItemType areaItemType = AreaItemTypeHelperMethods.GetAreaItemTypeForRentaTiawareLicenseType(licenseType);
                        if (areaItemType != AreaItemType.None)
                        {
                            // XOR marks the bits that differ; e.g. old = A|B and new = A|C gives
                            // B|C, so items linked to B and C are revalidated but not those linked
                            // to A. With isQuantumLicenseNotChanged every linked type is
                            // revalidated.
                            if (isQuantumLicenseNotChanged || ((oldValue ^ newValue) & licenseType) != 0)
                            {
                                areAreasLicenseStatusChanged = true;
                                // oldValue < newValue compares the numeric values of the flags:
                                // e.g. going from 4 to 3, one bit removed and two added, passes
                                // false.
                                area.ValidateAreaItemType(oldValue < newValue, true, areaItemType);
                            }
                        }
                    }
                }

                if (areAreasLicenseStatusChanged)
                {
                    // One asynchronous property-changed raise for all areas at render priority,
                    // made only after at least one area was revalidated.
                    DomainObjectUtilities.RaisePropertyChangedEventForAllAreasAsync("IsAreaTemplateValid", DispatcherPriority.Render);
                }
            }
        }

        private void OnIsQuantumVueLicenseChanges()
        {
            if (IsQuantumVueLicenseSelected)
            {
                // If GraphicalFloorplan is already set, adding it would change nothing and
                // OnRentaTiawareLicensesUpdated would skip revalidation, so that case is
                // handled in the else branch.
                if ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.GraphicalFloorPlan) == 0)
                {
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.GraphicalFloorPlan, true);
                }
                else
                {
                    /*When Project already Contains FloorPlan license than we need to explicitly update the AreaItems*/
                    foreach (Area area in GetRootArea().GetAllLeafAreas(false))
                    {
                        area.ValidateAreaItemType(IsQuantumVueLicenseSelected, AreaItemType.FloorPlan);
                    }
                }
            }
            else
            {
                //QuantumVue license is removed from project.
                if (((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.GraphicalFloorPlan) == RentaTiawareLicenseType.GraphicalFloorPlan) && (!RentaTiawareLicenseTypeExtensions.MyRoomVueLicenseExist(SelectedRentaTiawareLicenses)))
                {
                    // Deselecting QuantumVue drops the view and the GraphicalFloorplan bit unless
                    // a MyRoom Vue license still needs them.
                    IsGraphicalFloorPlanViewSelected = false;
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.GraphicalFloorPlan, false);
                }
            }
            // EnterpriseVue with QuantumVue keeps SpaceUtilization on; without QuantumVue both
            // SpaceUtilization and EnterpriseVue are cleared, each through its own license update.
            if (IsEnterpriseVueLicenseSelected && IsQuantumVueLicenseSelected)
            {
                IsSpaceUtilizationLicenseSelected = true;
            }
            else if (!IsQuantumVueLicenseSelected)
            {
                IsSpaceUtilizationLicenseSelected = false;
                IsEnterpriseVueLicenseSelected = false;
            }
            OnPropertyChanged("CanAddBundleLicense");
        }

        private void OnServerAddedInProjectChanges()
        {
            // When no commercial server remains, QuantumVue, PersonnaPC, MyRoomVue and PremiumVue
            // are removed in one combined call, and the PC user license count is reset to 0.
            if (!IsProjectContainsServer)
            {
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.QuantumVue | RentaTiawareLicenseType.PersonnaPC | RentaTiawareLicenseType.MyRoomVue | RentaTiawareLicenseType.PremiumVue, false);
                //Remove PersonnaPCLicenses
                PersonnaPCUserLicenses = 0;
                // Above 16 quantum processors, count < 16 is false here, so
                // MobileProgrammingLargeSystem is removed; e.g. 20 processors pass false.
                if (QuantumProcessorsCount > NumberOfQuantumProcessorsLimitForMobileProgramming)
                {
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.MobileProgrammingLargeSystem, QuantumProcessorsCount < NumberOfQuantumProcessorsLimitForMobileProgramming);
                }
            }
            // Recomputed whether or not a server remains, since QuantumVue depends on server
            // presence.
            UpdateQVueLicenseSelection();
        }

        private Area GetRootArea()
        {
            // Fetches the project and its root area on every call, so every count or query uses
            // the current project.
            return Project.Fetch().GetRootArea();
        }

        private IRootAreaParent GetRootAreaParent()
        {
            return Project.Fetch().GetRootAreaParent();
        }
        /// <summary>
        /// Gets all processors in Project
        /// </summary>
        /// <returns>All processors</returns>
        public ReadOnlyCollection<Processor> GetAllProcessors()
        {
            // Returns the root area's processors of every kind; CanAddBundleLicense takes the
            // first of them.
            return GetRootArea().GetAllProcessors();
        }

        /// <summary>
        /// Gets all commerical servers in Project
        /// </summary>
        /// <returns>Commerial servers</returns>
        public IEnumerable<EnclosureDevice> GetAllCommercialServers()
        {
            // Deferred query; devices without enclosure info are filtered out before their type is
            // compared.
            return GetRootArea().GetAllEnclosureDevices().Where(item => item.ModelInfo.EnclosureInfo != null &&  item.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Commercial_Server);
        }

        /// <summary>
        /// Gets all PMS serers in Project
        /// </summary>
        /// <returns>PMS servers</returns>
        public IEnumerable<EnclosureDevice> GetAllPMSServers()
        {
            return GetRootArea().GetAllEnclosureDevices().Where(item => item.ModelInfo.EnclosureInfo != null && item.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PMS_Interface_Server);
        }

        /// <summary>
        /// Gets all PC desktop in Project
        /// </summary>
        /// <returns>PC Dektops</returns>
        public IEnumerable<EnclosureDevice> GetAllPCDesktops()
        {
            return GetRootArea().GetAllEnclosureDevices().Where(item => item.ModelInfo.EnclosureInfo != null && item.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PCDesktop);
        }
        #endregion Private License Methods

        #region Public License Methods

        /// <summary>
        /// This method updates the project software license given an old license, new license and flag to determine if its to be updated or removed from the licnese
        /// </summary>
        /// <param name="license"></param>
        /// <param name="isAdded"></param>
        public void UpdateSelectedProjectLicenses(RentaTiawareLicenseType license, bool isAdded)
        {
            // Adds go through ValidateCanAddLicense and are dropped without notice when refused;
            // removals are never checked. license may hold several bits, and a removal clears them
            // all.
            if (isAdded)
            {
                if (ValidateCanAddLicense(license))
                    SelectedRentaTiawareLicenses |= license;
            }
            else
            {
                SelectedRentaTiawareLicenses &= ~license;
            }
        }

        /// <summary>
        /// Validates the the given license can be added on not.
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool ValidateCanAddLicense(RentaTiawareLicenseType newValue)
        {
            // Rules are tried in order and only the first rule whose bits match decides, so a
            // combined value is judged by that rule alone; values matching no rule are always
            // allowed.
            bool shouldAdd = true;

            if ((newValue & RentaTiawareLicenseType.DaliEmergency) == RentaTiawareLicenseType.DaliEmergency)
            {
                // Only an explicit false blocks DaliEmergency; a null choice lets the add through.
                if (isDaliEmergencyLicenseSelected.HasValue && !isDaliEmergencyLicenseSelected.Value)
                {
                    shouldAdd = false;
                }
            }
            else if ((newValue & RentaTiawareLicenseType.Lights) == RentaTiawareLicenseType.Lights || (newValue & RentaTiawareLicenseType.Shades) == RentaTiawareLicenseType.Shades)
            {
                // Lights and Shades need a quantum processor; the counts behind
                // it may be computed here for the first time.
                shouldAdd = IsProjectContainsQuantumProcessor;
            }
            else if ((newValue & RentaTiawareLicenseType.BiometricsMyRoom) == RentaTiawareLicenseType.BiometricsMyRoom)
            {
                shouldAdd = IsProjectContainsMyRoomProcessor;
            }
            else if ((newValue & RentaTiawareLicenseType.PremiumVuePlus) == RentaTiawareLicenseType.PremiumVuePlus)
            {
                shouldAdd = IsProjectContainsGCUAndMyRoomServer;
            }
            else if ((newValue & RentaTiawareLicenseType.MyRoomVue) == RentaTiawareLicenseType.MyRoomVue)
            {
                shouldAdd = IsProjectContainsGCUAndMyRoomServer;
            }
            else if ((newValue & RentaTiawareLicenseType.ViveVue) == RentaTiawareLicenseType.ViveVue)
            {
                // ViveVue needs a Vive hub or Vive server; the Vive processor and server setters
                // OR ViveVue straight into the flags and do not reach this check.
                shouldAdd = IsProjectContainsViveHubOrViveServer;
            }

            return shouldAdd;
        }


        public void UpdateBACNetOnProcessorDeleted(RentaTiawareLicenseType rentaTiawareLicenseType)
        {
            // Only the two biometrics types remove anything; other values are ignored. The removal
            // then switches BACNet off in OnRentaTiawareLicensesUpdated.
            if (rentaTiawareLicenseType == RentaTiawareLicenseType.Biometrics)
            {
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Biometrics, false);
            }
            else if (rentaTiawareLicenseType == RentaTiawareLicenseType.BiometricsMyRoom)
            {
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.BiometricsMyRoom, false);
            }
        }

        /// <summary>
        /// This method is responsible to synchronize the biometrics DCU license and dali emergency license
        /// </summary>
        public void LoadUserSettings()
        {
            // When DALI emergency loads exist but the stored flags lack DaliEmergency, the choice
            // is pinned to false, so later automatic adds of DaliEmergency are refused until the
            // user sets it.
            if (GetRootArea().GetAllSwitchLegs().Any(swlg => swlg.LoadType.IsDALIEmergency()) && ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.DaliEmergency) == 0))
            {
                isDaliEmergencyLicenseSelected = false;
            }
        }

        /// <summary>
        /// This method reevaluates the license when load type is changed/changed to deleted/ undo the deletion of load
        /// </summary>
        /// <param name="loadType"></param>
        public void ReEvaluateLicenseForLoadType(LoadType loadType)
        {
            // Shade load types refresh the shade flag and lighting types the lighting flag; the
            // license revalidation then runs for every load type.
            if (loadType.IsShadeLoadType())
            {
                IsNoShadeLoadOnStandaloneLink = GetIsAnyLoadNotOnLink(GetAllShadeLoads(), LinkType.Ethernet_Sivoia_QS_Link);
            }
            else if (loadType.RequiredLoadTypePropertiesType().IsLighting())
            {
                IsNoLightingLoadOnStandaloneLink = GetIsAnyLoadNotOnLink(GetAllLightingLoads(), LinkType.Ethernet_Sivoia_QS_Link);
            }

            ReValidateLightingAndShadeLicense();
        }

        /// <summary>
        /// Validate the lighting and shade loads whether it should be SivoiaQed/MC4 or both.
        /// </summary>
        private void ReValidateLightingAndShadeLicense()
        {
            /*Project contains sivoia qs/tq/tp/tr/vq link then only shade license is required*/
            if (IsNoShadeLoadOnStandaloneLink && (SelectedRentaTiawareLicenses & RentaTiawareLicenseType.Shades) != RentaTiawareLicenseType.Shades)
            {
                // Shades is added when some shade load is off the standalone QS link and
                // the bit is missing; ValidateCanAddLicense refuses it without a quantum
                // processor.
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Shades, true);
            }
            // && binds tighter than ||: Lights is asked for when a lighting load is off
            // the standalone link and the bit is missing, or when neither shade nor lighting loads
            // are off that link. E.g. a project with no loads gives false for both load checks and
            // so asks for the add.
            if (IsNoLightingLoadOnStandaloneLink && ((SelectedRentaTiawareLicenses & RentaTiawareLicenseType.Lights) != RentaTiawareLicenseType.Lights)
                || !IsNoShadeLoadOnStandaloneLink && !GetIsAnyLoadNotOnLink(GetAllLightingLoads(), LinkType.Ethernet_Sivoia_QS_Link))
            {
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Lights, true);
            }

            // Without a quantum processor both bits are removed, matching ValidateCanAddLicense,
            // which would have refused them above.
            if (!IsProjectContainsQuantumProcessor)
            {
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Shades, false);
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Lights, false);
            }
        }

        /// <summary>
        /// oldValue is the presence before the count step. If it was absent, PMS is turned on and
        /// MyRoomVue and GraphicalFloorplan are set to whether a PMS server and a MyRoom
        /// processor now both exist.
        /// </summary>
        private void UpdateMyRoomLicenses(bool oldValue)
        {
            if (!oldValue)
            { //Project contains PMS Server
                // E.g. adding the first MyRoom processor with no PMS server turns PMS on here and
                // the check below turns it off again.
                IsPMSLicensePresent = true;
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.MyRoomVue, IsProjectContainsGCUAndMyRoomServer);
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.GraphicalFloorPlan, IsProjectContainsGCUAndMyRoomServer);
            }
            // If either count is zero, PMS and door-lock are switched off and, since the flag
            // passed is then false, PremiumVuePlus and MyRoomVue are removed.
            if (PMSServerCount == 0 || MyRoomProcessorsCount == 0)
            {
                //Remove DoorLockLicense
                IsPMSLicensePresent = false;
                IsDoorLockLicenseEnabled = false;
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.PremiumVuePlus, IsProjectContainsGCUAndMyRoomServer);
                UpdateSelectedProjectLicenses(RentaTiawareLicenseType.MyRoomVue, IsProjectContainsGCUAndMyRoomServer);

                // GraphicalFloorplan is removed only when neither the floor plan view nor
                // QuantumVue keeps it, as decided by
                // CanRemoveGraphicalFloorPlanWhenMyRoomVueLicenseIsRemoved.
                if (CanRemoveGraphicalFloorPlanWhenMyRoomVueLicenseIsRemoved())
                {
                    UpdateSelectedProjectLicenses(RentaTiawareLicenseType.GraphicalFloorPlan, IsProjectContainsGCUAndMyRoomServer);
                }
            }
        }

        /// <summary>
        /// Gets the permissions to remove MyRoomVue license.
        /// </summary>
        /// <returns></returns>
        private bool CanRemoveGraphicalFloorPlanWhenMyRoomVueLicenseIsRemoved()
        {
            // With obsolete licenses selected, removal is allowed unless the graphical floor plan
            // view is on; without them, unless QuantumVue is selected.
            if (RentaTiawareLicenseTypeExtensions.IsObsoleteLicensesSelected(SelectedRentaTiawareLicenses) && (!IsGraphicalFloorPlanViewSelected))
            {
                return true;
            }
            if ((!RentaTiawareLicenseTypeExtensions.IsObsoleteLicensesSelected(SelectedRentaTiawareLicenses)) && (!IsQuantumVueLicenseSelected))
            {
                return true;
            }
            return false;
        }

        public bool IsPreventiveMaintenanceServiceSelected()
        {
            Project project = Project.Fetch();
            uint currentMaintenanceVisitCount = project.AnnualMaintenanceVisit;
            MaintenanceAndServicePlanType warrantyTypeTSP = (MaintenanceAndServicePlanType)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.TSPWarranty, PreferenceTypes.Project);
            int tspMaintenanceVisitCount = (int)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.TSPAnnualMaintenanceVisit, PreferenceTypes.Project);
            // A stored visit count above 10 is reduced by 10 before comparing; e.g. 12 becomes 2,
            // while 5 stays 5.
            uint maintenanceVisit = currentMaintenanceVisitCount > 10 ? currentMaintenanceVisitCount - 10 : currentMaintenanceVisitCount; // need to minus because we had already finalized this maintenance when generate the receipt

            // The base two- or four-times-per-year plans need at least one visit and their
            // five-year forms at least two; the TSP plan is checked only when the base plan does
            // not qualify, and of the one-year TSP plans only the four-times plan is tested.
            if (((project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.PreventativeInspectionTwoTimesPerYear) || (project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.PreventativeInspectionFourTimesPerYear)) && (maintenanceVisit >= 1))
                return true;//If service license is Twice/FourTime service plan then the visit time=1 in base plan
            else if (((project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.PreventativeInspectionTwoTimesPerYearFiveYear) || (project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.PreventativeInspectionFourTimesPerYearFiveYear)) && (maintenanceVisit >= 2))
                return true;// If service license is Twice/FourTimes service plan for 5 year then the visit time=2 in the base plan
            else if ((warrantyTypeTSP == MaintenanceAndServicePlanType.PreventativeInspectionFourTimesPerYear) && (tspMaintenanceVisitCount >= 1))
                return true;// if Tsp License is selected then the visit time =1 in tsp plan 
            else if (((warrantyTypeTSP == MaintenanceAndServicePlanType.PreventativeInspectionTwoTimesPerYearFiveYear) || (warrantyTypeTSP == MaintenanceAndServicePlanType.PreventativeInspectionFourTimesPerYearFiveYear)) && (tspMaintenanceVisitCount >= 2))
                return true;//If Service plan is Twice/Four time service 5 years then visit time = 2 in tsp plan         
            else
                return false;
        }

        #endregion Public License Methods

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised only when a handler is attached; CallerMemberName fills the name when omitted,
        /// but callers here pass names explicitly, often of other derived properties.
        /// </summary>
        internal void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Disposable Methods

        /// <summary>
        /// Dispose items in license manager.
        /// </summary>
        public void Dispose()
        {
            // Runs the cleanup and suppresses finalization; no finalizer is declared in this
            // class.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Perform which all the items need to be disposed off
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Detaches every handler and clears the static instance so the next Instance read
            // builds a fresh manager; isDisposed makes repeat calls do nothing. Cached counts are
            // not cleared, so code still holding this object keeps reading them.
            if (!isDisposed)
            {
                if (disposing)
                {
                    /* Perform the cleanup */
                    if (PropertyChanged != null)
                    {
                        foreach (var d in PropertyChanged.GetInvocationList())
                        {
                            PropertyChanged -= (PropertyChangedEventHandler)d;
                        }
                    }
                    instance = null;
                }

                isDisposed = true;
            }
        }
        #endregion
    }
    #endregion License Manager

}
