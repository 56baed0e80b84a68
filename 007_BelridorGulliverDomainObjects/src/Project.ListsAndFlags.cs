/*
 * Written here from the callers: the project's child lists, its detail objects and the flags
 * that the other pieces of Project, the model and 033/047 use and no piece declared. Lists are built and
 * fetched on first read, as ChildFixtures is; the feature flags are project preferences, as IsOnPremProject is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Project
    {
        #region Child lists
        private DomainList Domains
        {
            get
            {
                if (this.domains == null)
                {
                    this.domains = new DomainList(this, "Domains");
                    this.domains.Fetch();
                }
                return this.domains;
            }
        }

        private NaturalShowList ChildNaturalShows
        {
            get
            {
                if (this.childNaturalShows == null)
                {
                    this.childNaturalShows = new NaturalShowList(this, "ChildNaturalShows");
                    this.childNaturalShows.Fetch();
                }
                return this.childNaturalShows;
            }
        }

        private ContentTemplateList ChildContentTemplates
        {
            get
            {
                if (this.childContentTemplates == null)
                {
                    this.childContentTemplates = new ContentTemplateList(this, "ChildContentTemplates");
                    this.childContentTemplates.Fetch();
                }
                return this.childContentTemplates;
            }
        }
        #endregion

        /// <summary>Handed out once per project; CleanUp releases it (Project.Operations.cs).</summary>
        public IAutoLinkAssigmentManager AutoLinkAssigmentManager
        {
            get
            {
                if (this.autoLinkAssigmentManager == null)
                {
                    this.autoLinkAssigmentManager = new AutoLinkAssigmentManager();
                }
                return this.autoLinkAssigmentManager;
            }
        }

        /// <summary>
        /// The place identifiers of the project, read on first use (a new project has none stored); a change
        /// marks the project dirty through PlaceIntegrationDetails_PropertyChanged.
        /// </summary>
        public PlaceIntegrationDetails PlaceIntegrationDetails
        {
            get
            {
                if (this.placeIntegrationDetails == null)
                {
                    this.placeIntegrationDetails = IsNew ? new PlaceIntegrationDetails(Id) : PlaceIntegrationDetails.Fetch(Id);
                    this.placeIntegrationDetails.PropertyChanged += PlaceIntegrationDetails_PropertyChanged;
                }
                return this.placeIntegrationDetails;
            }
        }

        public bool IsNetworkByBelridor
        {
            get { return this.isNetworkByBelridor; }
            set { SetProperty("IsNetworkByBelridor", value); }
        }

        public uint LastTweakTimestamp
        {
            get { return this.lastTweakTimestamp; }
            set { SetProperty("LastTweakTimestamp", value); }
        }

        public bool SuppressNotificationsForUnactivatedDevices
        {
            get { return this.suppressNotificationsForUnactivatedDevices; }
            set { SetProperty("SuppressNotificationsForUnactivatedDevices", value); }
        }

        public bool IsAreaNameSuggestionsEnabled
        {
            get { return ((bool?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsAreaNameSuggestionsEnabled, PreferenceTypes.Project)).GetValueOrDefault(); }
            set { SetProperty("IsAreaNameSuggestionsEnabled", value); }
        }

        public bool ShouldHideAWNNaturalShowMinimumFWVersionAlert
        {
            get { return ((bool?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.AWN_NaturalShow_Minimum_Firmware_Version_Alert, PreferenceTypes.Project)).GetValueOrDefault(); }
            set { SetProperty("ShouldHideAWNNaturalShowMinimumFWVersionAlert", value); }
        }

        #region Feature flags kept as project preferences
        public bool IsHospitalityDevicesFeatureEnabled
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.HospitalityDevicesFeature); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.HospitalityDevicesFeature, value, "IsHospitalityDevicesFeatureEnabled"); }
        }

        public bool IsMDUProcessorVisible
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.MDUProcessorVisible); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.MDUProcessorVisible, value, "IsMDUProcessorVisible"); }
        }

        public bool Is512LoadsOnDMXFeatureEnabled
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.DMXWith512LoadsFeatureEnabled); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.DMXWith512LoadsFeatureEnabled, value, "Is512LoadsOnDMXFeatureEnabled"); }
        }

        public bool IsTransferAsMyRoomEnabled
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.MyRoomPrimeTransfer); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.MyRoomPrimeTransfer, value, "IsTransferAsMyRoomEnabled"); }
        }

        // named by 033 (ProjectModelView), kept as project preferences like the flags above
        public bool IsPalladiumThermostatEnabled
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.PalladiumThermostatFeatureEnabled); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.PalladiumThermostatFeatureEnabled, value, "IsPalladiumThermostatEnabled"); }
        }

        public bool IsVingCardFeatureEnabled
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.VingCardFeatureEnabled); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.VingCardFeatureEnabled, value, "IsVingCardFeatureEnabled"); }
        }

        public bool IsQSGEcoDaliFeatureEnabled
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.QSGEcoDaliFeatureEnabled); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.QSGEcoDaliFeatureEnabled, value, "IsQSGEcoDaliFeatureEnabled"); }
        }

        public bool IsGRXAndGXIFeatureEnabled
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.GRXAndGXIFeatureEnabled); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.GRXAndGXIFeatureEnabled, value, "IsGRXAndGXIFeatureEnabled"); }
        }

        public bool IsBACnetReportFeatureEnabled
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.BACnetReportEnabled); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.BACnetReportEnabled, value, "IsBACnetReportFeatureEnabled"); }
        }

        public bool IsCircuitSelectorPanelVisible
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.CircuitSelectorPanelVisiblity); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.CircuitSelectorPanelVisiblity, value, "IsCircuitSelectorPanelVisible"); }
        }

        public bool IsDRPPanelAndModuleFeatureEnabled
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.DRPPanelsAndModulesFeatureEnabled); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.DRPPanelsAndModulesFeatureEnabled, value, "IsDRPPanelAndModuleFeatureEnabled"); }
        }

        public bool HideDeviceLocationsWithoutEngraving
        {
            get { return GetProjectPreferenceFlag(PreferenceInfoType.HideDeviceLocationsWithoutEngraving); }
            set { SetProjectPreferenceFlag(PreferenceInfoType.HideDeviceLocationsWithoutEngraving, value, "HideDeviceLocationsWithoutEngraving"); }
        }

        // named by 033 (ProjectModelView): whether the project has a QS DBI or power panel link
        public bool IsQSDbiOrPowerPanelLinkTypesInProject
        {
            get { return GetRootAreaParent().GetLinks(InfoObjects.ModelInfo.LinkType.Dbi, InfoObjects.ModelInfo.LinkType.PowerPanel).Count > 0; }
        }

        private static bool GetProjectPreferenceFlag(PreferenceInfoType preference)
        {
            return ((bool?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(preference, PreferenceTypes.Project)).GetValueOrDefault();
        }

        private void SetProjectPreferenceFlag(PreferenceInfoType preference, bool value, string propertyName)
        {
            if (GetProjectPreferenceFlag(preference) != value)
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(preference, PreferenceTypes.Project, value);
                OnPropertyChanged(propertyName);
            }
        }
        #endregion

        /// <summary>Whether a changed area integration id is passed on to the area's children (on unless the views turn it off).</summary>
        public static bool GenerateIntegrationIdForChildren
        {
            get { return generateIntegrationIdForChildren; }
            set { generateIntegrationIdForChildren = value; }
        }

        /// <summary>The transfer path named by the configuration's communication mode (Online when it names none).</summary>
        internal static TransferMode CommunicationMode
        {
            get
            {
                return Enum.TryParse(GulliverConfiguration.Instance.CommunicationMode, true, out TransferMode mode) ? mode : TransferMode.Online;
            }
        }

        /// <summary>The project's RF channels that no Clear Connect link uses yet.</summary>
        public IEnumerable<byte> FreeRFChannels
        {
            get
            {
                List<byte> usedChannels = GetCcaLinks().Where(link => link.SystemRFChannel.HasValue).Select(link => link.SystemRFChannel.Value).ToList();
                return DefaultRFChannels.Select(channel => channel.Channel).Where(channel => !usedChannels.Contains(channel)).ToList();
            }
        }

        /// <summary>The project's fixture group that holds the fixture, or null.</summary>
        internal static FixtureGroup FindFixtureGroupWithFixtureId(uint fixtureId)
        {
            return Fetch().ChildFixtureGroups.FirstOrDefault(group => group.GetAssignedFixtures().Any(fixture => fixture.Id == fixtureId));
        }

        /// <summary>
        /// Panels with processors or PoE switches changed: the views that show the PoE budget (system data,
        /// quote) are told to recalculate.
        /// </summary>
        internal void UpdatePoEWarnings()
        {
            OnPropertyChanged("PoEWarnings");
        }

        /// <summary>
        /// PoE warnings (020's unassigned icon on PoE devices) apply once the project holds a panel
        /// that supplies Power over Ethernet.
        /// </summary>
        public bool IsPoEWarningApplicable()
        {
            return GetRootArea().GetAllEnclosures().Any(enclosure => enclosure.IsPowerOverEthernetSupported);
        }
    }
}
