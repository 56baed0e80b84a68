/*
 * Routes named property writes on a project to backing fields, quotation details or project-scope
 * preferences, and builds device toolboxes for a design action. SetPropertyInternal first runs
 * business-rule pre-validation. It then runs a per-name case that usually returns early on an
 * unchanged value, stores the new value, resets derived caches, runs follow-up updates that keep
 * related settings consistent, and raises a change notification. Every case returns the previous
 * value, and unknown names go to the base class. GetDeviceToolbox reuses a toolbox the project
 * already has for an action; otherwise it copies one from application data bucket by bucket, or
 * falls back to reference info, with events suppressed throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Engraving;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects {
    /// <summary>
    /// A project is a container for one customer. It sets up a context for all the project's design data.
    /// </summary>
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData> {
        #region IGlobalPreferences (Project-scope Preferences)

        /// <summary>
        /// Reads at global scope, whereas the setters below write project-scope preferences; being
        /// static, it touches no project instance state.
        /// </summary>
        private static PreferenceDomainObjectBase GetGlobalPreference(PreferenceInfoType preferenceInfoType) {
            return GetPreference(preferenceInfoType, PreferenceTypes.Global);
        }

        /// <summary>
        /// Same lookup as GetGlobalPreference but returns only the stored value as an untyped
        /// object, which callers must cast or convert themselves.
        /// </summary>
        private static object GetGlobalPreferenceValue(PreferenceInfoType preferenceInfoType) {
            return GetPreferenceValue(preferenceInfoType, PreferenceTypes.Global);
        }

        #endregion

        #region DomainObject Overrides

        /// <summary>
        /// Always throws NotImplementedException with a localized message naming this class and
        /// method, so any deletion path that reaches a project's descendants stops here.
        /// </summary>
        protected override void DeleteDescendants() {
            throw new NotImplementedException(stringManager.GetExceptionString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.NotImplemented, ClassName, "DeleteDescendants"));
        }

        /// <summary>
        /// Applies one named property and returns its previous value, even when nothing changed.
        /// Most casts are strict unboxing: a bool case given null, or a uint case given a boxed int
        /// such as 5, throws InvalidCastException. Only Latitude and Longitude convert loosely
        /// through Convert.ToInt32.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue) {
            // Called before the switch for every name, including names handed to the base class,
            // so pre-validation sees the new value before any field, preference or cache changes.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName) {
                // The location cases, SelectedState through TimeZone, assign through their
                // properties with no equality check, so whatever those setters do runs even for an
                // unchanged value.
                case "SelectedState": {
                        var oldValue = SelectedState;
                        this.SelectedState = (LocationState)propertyValue;
                        return oldValue;
                    }
                case "SelectedCityName": {
                        var oldValue = SelectedCityName;
                        // Cleared before the new city is assigned. The same cache is also reset on
                        // voltage, plug, demo, RF frequency and temperature-unit changes, but
                        // never on amperage changes.
                        this.allFilteredCSDModelInfos = null;
                        this.SelectedCityName = (string)propertyValue;
                        return oldValue;
                    }
                case "Latitude": {
                        var oldValue = Latitude;
                        // Convert.ToInt32 accepts numeric values or integer strings and rounds
                        // fractions to the nearest even integer: 41.5 becomes 42, 42.5 also
                        // becomes 42, and null becomes 0.
                        this.Latitude = Convert.ToInt32(propertyValue);
                        return oldValue;
                    }
                case "Longitude": {
                        var oldValue = Longitude;
                        this.Longitude = Convert.ToInt32(propertyValue);
                        return oldValue;
                    }
                case "TimeZone": {
                        var oldValue = TimeZone;
                        this.TimeZone = (LocationTimeZone)propertyValue;
                        return oldValue;
                    }
                case "Number": {
                        var oldValue = Number;
                        if (oldValue == (string)propertyValue) {
                            return oldValue;
                        }
                        // The number lives in ProjectQuotationDetails rather than in a field of
                        // this class; QuotationNumber and QuotationRevisionId below are kept there
                        // the same way.
                        this.ProjectQuotationDetails.ProjectNumber = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("Number");
                        return oldValue;
                    }
                case "ProjectType": {
                        var oldValue = ProjectType;
                        // The value is compared after unboxing to ProjectType but stored via
                        // Convert.ToByte, so it must unbox as ProjectType and also fit in a byte.
                        if (ProjectType == (ProjectType)propertyValue) {
                            return oldValue;
                        }
                        projectType = (ProjectType)Convert.ToByte(propertyValue);
                        RaisePropertyChangeAndMarkDirty("ProjectType");
                        return oldValue;
                    }
                case "Name": {
                        var oldValue = this.Name;
                        var nameValue = (string)propertyValue;
                        if (this.Name == nameValue) {
                            return oldValue;
                        }
                        // The base class stores the name, and the first domain's root area is then
                        // renamed to match. This step expects the project to have at least one
                        // domain.
                        base.SetPropertyInternal("Name", nameValue);
                        this.GetDomains()[0].RootArea.SetPropertyInternal("Name", nameValue); // for QuantityCompare
                        //while changing name of the project, change the project name of primary installer, again for QuantityCompare
                        var InstallerInformation = this.ObservableContactInformations.FirstOrDefault(contactInfo => contactInfo.IsPrimaryInstaller);
                        // Only the first primary installer found is notified. Its ProjectName
                        // change is raised without setting any value on it, and nothing happens
                        // when no contact is a primary installer.
                        if (InstallerInformation != null) {
                            InstallerInformation.RaisePropertyChangeAndMarkDirty("ProjectName");
                        }
                        return oldValue;
                    }
                case "QuotationNumber": {
                        var oldValue = QuotationNumber;
                        if (QuotationNumber == (string)propertyValue) {
                            return oldValue;
                        }
                        this.ProjectQuotationDetails.QuotationNumber = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("QuotationNumber");
                        return oldValue;
                    }
                case "QuotationRevisionId": {
                        var oldValue = QuotationRevisionId;
                        if (QuotationRevisionId == (string)propertyValue) {
                            return oldValue;
                        }
                        this.ProjectQuotationDetails.QuotationRevisionId = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("QuotationRevisionId");
                        return oldValue;
                    }
                // The MyProjects ids and DocumentRevision are plain string fields. Ordinal string
                // equality decides whether anything changes, and null is accepted as a value.
                case "MyProjectsRequestId": {
                        var oldValue = MyProjectsRequestId;
                        if (MyProjectsRequestId == (string)propertyValue) {
                            return oldValue;
                        }
                        myProjectsRequestId = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MyProjectsRequestId");
                        return oldValue;
                    }
                case "MyProjectsProjectId": {
                        var oldValue = MyProjectsProjectId;
                        if (MyProjectsProjectId == (string)propertyValue) {
                            return oldValue;
                        }
                        myProjectsProjectId = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MyProjectsProjectId");
                        return oldValue;
                    }
                case "DocumentRevision": {
                        var oldValue = DocumentRevision;
                        if (DocumentRevision == (string)propertyValue) {
                            return oldValue;
                        }
                        documentRevision = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DocumentRevision");
                        return oldValue;
                    }
                case "ProjectPhase": {
                        var oldValue = ProjectPhase;
                        if (ProjectPhase == (ProjectPhaseType)propertyValue) {
                            return oldValue;
                        }
                        this.projectPhase = (ProjectPhaseType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ProjectPhase");
                        return oldValue;
                    }
                case "ReCalculateDeviceNumbering": {
                        var oldValue = this.ReCalculateDeviceNumbering;
                        if (ReCalculateDeviceNumbering == (bool)propertyValue) {
                            return oldValue;
                        }
                        reCalculateDeviceNumbering = (bool)propertyValue;
                        // The field is updated first, then device numbers for all links are
                        // recomputed on every change, whether the flag turns on or off, before the
                        // notification is raised.
                        DeviceNumberManager.RecalculateDeviceNumbersForAllTheLinks();
                        RaisePropertyChangeAndMarkDirty("ReCalculateDeviceNumbering");
                        return oldValue;
                    }
                case "MostCommonVoltage": {
                        var oldValue = this.MostCommonVoltage;
                        if (MostCommonVoltage == (VoltageTypes)propertyValue) {
                            return oldValue;
                        }
                        mostCommonVoltage = (VoltageTypes)propertyValue;
                        this.allFilteredCSDModelInfos = null;
                        RaisePropertyChangeAndMarkDirty("MostCommonVoltage");
                        return oldValue;
                    }
                case "MostCommonAmperage": {
                        var oldValue = this.MostCommonAmperage;
                        if (MostCommonAmperage == (BreakerSizeTypes)propertyValue) {
                            return oldValue;
                        }
                        mostCommonAmperage = (BreakerSizeTypes)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MostCommonAmperage");
                        return oldValue;
                    }
                case "AlternateAmperage": {
                        var oldValue = AlternateAmperage;
                        if (AlternateAmperage == (BreakerSizeTypes)propertyValue) {
                            return oldValue;
                        }
                        this.alternateAmperage = (BreakerSizeTypes)propertyValue;
                        // The project-scope preference is written only if that preference is
                        // defined, so the field always changes but the preference may not.
                        // Alternate voltage, the demo flag and temperature units follow the same
                        // pattern.
                        if (Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.PreferredAmperages)) {
                            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.PreferredAmperages, PreferenceTypes.Project, alternateAmperage);
                        }
                        RaisePropertyChangeAndMarkDirty("AlternateAmperage");
                        return oldValue;
                    }
                case "AlternateVoltage": {
                        var oldValue = AlternateVoltage;
                        if (AlternateVoltage == (VoltageTypes)propertyValue) {
                            return oldValue;
                        }
                        this.alternateVoltage = (VoltageTypes)propertyValue;
                        this.allFilteredCSDModelInfos = null;
                        if (Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.PreferredVoltages)) {
                            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.PreferredVoltages, PreferenceTypes.Project, alternateVoltage);
                        }
                        RaisePropertyChangeAndMarkDirty("AlternateVoltage");
                        return oldValue;
                    }
                case "TransformerPlug": {
                        var oldValue = TransformerPlug;
                        if (TransformerPlug == (TransformerType)propertyValue) {
                            return oldValue;
                        }
                        transformerPlug = (TransformerType)propertyValue;
                        // The cache is reset before ApplyPlugToAllDevices runs, so the device
                        // update happens with the new plug stored and the old filtered list
                        // already gone.
                        allFilteredCSDModelInfos = null;
                        ApplyPlugToAllDevices();
                        RaisePropertyChangeAndMarkDirty("TransformerPlug");
                        RaisePropertyChangeAndMarkDirty("ShowTransformerPlug");
                        // The cached programming unit is dropped because FetchMyRoomProgrammerUnit
                        // looks it up by TransformerPlug, so a unit found for the old plug no
                        // longer matches.
                        myRoomProgrammingUnit = null;
                        RaisePropertyChangeAndMarkDirty("MyRoomProgrammingUnit");
                        return oldValue;
                    }
                case "IsDemoProject": {
                        var oldValue = IsDemoProject;
                        if (IsDemoProject == (bool)propertyValue) {
                            return oldValue;
                        }
                        this.isDemoProject = (bool)propertyValue;
                        allFilteredCSDModelInfos = null;
                        if (Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.DemoProject)) {
                            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.DemoProject, PreferenceTypes.Project, IsDemoProject);
                        }
                        // Besides the model cache, the filtered plug list is cleared and the
                        // default face plate system group colors are recreated for the new demo
                        // state.
                        filteredTransformerPlugs = null;
                        CreateDefaultFacePlateSystemGroupColors();
                        RaisePropertyChangeAndMarkDirty("IsDemoProject");
                        return oldValue;
                    }
                case "RfProductFrequency": {
                        var oldValue = RfProductFrequency;
                        if (RfProductFrequency == (RFFrequencyType)propertyValue) {
                            return oldValue;
                        }
                        rfProductFrequency = (RFFrequencyType)propertyValue;
                        this.allFilteredCSDModelInfos = null;
                        // Default RF channels are fetched only when switching to US915_0_9W; no
                        // channel call is made for any other frequency.
                        if (rfProductFrequency == RFFrequencyType.US915_0_9W) {
                            GetDefaultRFChannels();
                        }
                        RaisePropertyChangeAndMarkDirty("RfProductFrequency");
                        return oldValue;
                    }
                case "LineFrequency": {
                        var oldValue = LineFrequency;
                        if (LineFrequency == (FrequencyType)propertyValue) {
                            return oldValue;
                        }
                        lineFrequency = (FrequencyType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("LineFrequency");
                        return oldValue;
                    }
                case "LastTweakTimestamp": {
                        var oldValue = LastTweakTimestamp;
                        if (LastTweakTimestamp == (uint)propertyValue) {
                            return oldValue;
                        }
                        lastTweakTimestamp = (uint)propertyValue;
                        RaisePropertyChangeAndMarkDirty("LastTweakTimestamp");
                        return oldValue;
                    }
                case "StartupWarrantyAndDurationInfo": {
                        var oldValue = StartupWarrantyAndDurationInfo;
                        if (StartupWarrantyAndDurationInfo == (StartupWarrantyAndDurationInfo)propertyValue) {
                            return oldValue;
                        }
                        this.startupAndWarrantyDurationInfo = (StartupWarrantyAndDurationInfo)propertyValue;
                        // A change to startup warranty info may also change the maintenance and
                        // service plan, and that happens before this property's own notification.
                        UpdateMaintenanceAndServicePlanIfRequired();
                        this.RaisePropertyChangeAndMarkDirty("StartupWarrantyAndDurationInfo");
                        return oldValue;
                    }
                case "MaintenanceAndServicePlanType": {
                        var oldValue = MaintenanceAndServicePlanType;
                        if (MaintenanceAndServicePlanType == (MaintenanceAndServicePlanType)propertyValue) {
                            return oldValue;
                        }
                        this.maintenanceAndServicePlanType = (MaintenanceAndServicePlanType)propertyValue;
                        // Once the new plan is stored, dependent settings are updated in this
                        // order: warranty and service options, response time, duration, then
                        // add-on service type. If any of these write back through this method, the
                        // unchanged-value checks at the top of each case stop further work.
                        UpdateWarrantyAndServiceOptionsIfRequired();
                        UpdateServiceResponseTimeIfRequired();
                        UpdateMaintenanceAndServiceDuartionIfRequired();
                        UpdateAddOnServiceTypeIfRequired();
                        RaisePropertyChangeAndMarkDirty("MaintenanceAndServicePlanType");
                        return oldValue;
                    }
                case "MaintenanceAndServiceDuration": {
                        var oldValue = MaintenanceAndServiceDuration;
                        if (MaintenanceAndServiceDuration == (uint)propertyValue) {
                            return oldValue;
                        }
                        this.maintenanceAndServiceDuration = (uint)propertyValue;
                        // A new duration may update the prorated flag, and the prorated case below
                        // may in turn update the duration. Each case stores its own value before
                        // calling the other helper.
                        UpdateIsProratedSelectedIfRequired();
                        RaisePropertyChangeAndMarkDirty("MaintenanceAndServiceDuration");
                        return oldValue;
                    }
                case "SoftwareMaintenanceDuration": {
                        var oldValue = SoftwareMaintenanceDuration;
                        if (SoftwareMaintenanceDuration == (uint)propertyValue) {
                            return oldValue;
                        }
                        // No field is set here. The duration is written to the project-scope
                        // Reports preference as an int, while the comparison above needs a boxed
                        // uint: for example, 3u passes and is stored as 3.
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue("Reports", "SoftwareMaintenanceDuration", Convert.ToInt32(propertyValue), PreferenceTypes.Project);
                        RaisePropertyChangeAndMarkDirty("SoftwareMaintenanceDuration");
                        return oldValue;
                    }
                case "AddOnServiceType": {
                        var oldValue = AddOnServiceType;
                        if (AddOnServiceType == (AddOnServiceType)propertyValue) {
                            return oldValue;
                        }
                        this.addOnServiceType = (AddOnServiceType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("AddOnServiceType");
                        return oldValue;
                    }
                case "ServiceResponseTimeType": {
                        var oldValue = ServiceResponseTimeType;
                        if (ServiceResponseTimeType == (ServiceResponseTimeType)propertyValue) {
                            return oldValue;
                        }
                        this.serviceResponseTimeType = (ServiceResponseTimeType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ServiceResponseTimeType");
                        return oldValue;
                    }
                case "AnnualMaintenanceVisit": {
                        var oldValue = AnnualMaintenanceVisit;
                        // The value must be a boxed ushort; a boxed int of the same number fails
                        // the unboxing.
                        if (AnnualMaintenanceVisit == (ushort)propertyValue) {
                            return oldValue;
                        }
                        this.annualMaintenanceVisit = (ushort)propertyValue;
                        RaisePropertyChangeAndMarkDirty("AnnualMaintenanceVisit");
                        return oldValue;
                    }
                case "IsProratedYearsSelected": {
                        var oldValue = IsProratedYearsSelected;
                        if (oldValue == (bool)propertyValue) {
                            return oldValue;
                        }
                        this.isProratedYearsSelected = (bool)propertyValue;
                        UpdateMaintenanceAndServiceDuartionIfRequired();
                        RaisePropertyChangeAndMarkDirty("IsProratedYearsSelected");
                        return oldValue;
                    }
                case "TemperatureUnits": {
                        var oldValue = TemperatureUnits;
                        if (TemperatureUnits == (TemperatureUnitType)propertyValue) {
                            return oldValue;
                        }
                        this.temperatureUnits = (TemperatureUnitType)propertyValue;
                        this.allFilteredCSDModelInfos = null;
                        if (Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.ProjectOption_TemperatureUnits)) {
                            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ProjectOption_TemperatureUnits, PreferenceTypes.Project, temperatureUnits);
                        }
                        RaisePropertyChangeAndMarkDirty("TemperatureUnits");
                        return oldValue;
                    }
                case "IsNetworkByBelridor": {
                        var oldValue = IsNetworkByBelridor;
                        if (IsNetworkByBelridor == (bool)propertyValue) {
                            return oldValue;
                        }
                        this.isNetworkByBelridor = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("IsNetworkByBelridor");
                        return oldValue;
                    }
                // Case labels such as RFIIDPRoperty are constants, and the same constants are
                // reused as the names of the raised notifications.
                case RFIIDPRoperty: {
                        var oldValue = RFIID;
                        if (RFIID == (string)propertyValue) {
                            return oldValue;
                        }
                        this.rfiID = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty(RFIIDPRoperty);
                        return oldValue;
                    }
                case "PlaceFirstSystemName": {
                        var oldValue = PlaceFirstSystemName;
                        if (PlaceFirstSystemName == (string)propertyValue) {
                            return oldValue;
                        }
                        this.placeFirstSystemName = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("PlaceFirstSystemName");
                        return oldValue;
                    }
                case DateOfRequestPRoperty: {
                        var oldValue = DateOfRequest;
                        // The nullable comparison treats two nulls as equal and null versus a date
                        // as different. Casting null to DateTime? succeeds, so clearing a date
                        // counts as a change.
                        if (oldValue == (DateTime?)propertyValue) {
                            return oldValue;
                        }
                        this.dateOfRequest = (DateTime?)propertyValue;
                        RaisePropertyChangeAndMarkDirty(DateOfRequestPRoperty);
                        return oldValue;
                    }
                case RequestReplyDatePRoperty: {
                        var oldValue = RequestReplyDate;
                        if (oldValue == (DateTime?)propertyValue) {
                            return oldValue;
                        }
                        this.requestReplyDate = (DateTime?)propertyValue;
                        RaisePropertyChangeAndMarkDirty(RequestReplyDatePRoperty);
                        return oldValue;
                    }
                case UserIdProperty: {
                        // Compares and returns the userId field directly rather than going through
                        // a property.
                        var oldValue = userId;
                        if (userId == (string)propertyValue) {
                            return oldValue;
                        }
                        this.userId = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty(UserIdProperty);
                        return oldValue;
                    }
                case BACNetAreaPropertiesName: {
                        // Compared by enum value against the field itself, which is also what gets
                        // returned as the old value.
                        var oldValue = bACNetAreaProperties;
                        if (bACNetAreaProperties == (BACnetAreaPropertyType)propertyValue) {
                            return oldValue;
                        }
                        this.bACNetAreaProperties = (BACnetAreaPropertyType)propertyValue;
                        RaisePropertyChangeAndMarkDirty(BACNetAreaPropertiesName);
                        return oldValue;
                    }
                case BACNetScaleFactorPropertiesName: {
                        var oldValue = bacnetScaleFactor;
                        // The value must be a boxed byte; a boxed int such as 10 fails the
                        // unboxing.
                        var newValue = (byte)propertyValue;
                        if (bacnetScaleFactor == newValue) {
                            return oldValue;
                        }
                        this.bacnetScaleFactor = newValue;
                        RaisePropertyChangeAndMarkDirty(BACNetScaleFactorPropertiesName);
                        return oldValue;

                    }
                case "AreELCDsAllowedInProjectPreference": {
                        var oldValue = this.AreELCDsAllowedInProjectPreference;
                        if (oldValue == (bool?)propertyValue) {
                            return oldValue;
                        }
                        // The setting is stored only in the project-scope preference. ALCR for
                        // switchlegs is updated afterwards, and OnPropertyChanged is called
                        // instead of RaisePropertyChangeAndMarkDirty.
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.AreELCDsAllowedInProject, PreferenceTypes.Project, propertyValue);
                        UpdateALCRForSwitchlegsInProject();
                        OnPropertyChanged("AreELCDsAllowedInProjectPreference");
                        return oldValue;
                    }
                case "IsProcessorAutoFirmwareUpgradeEnabled": {
                        var oldValue = isProcessorAutoFirmwareUpgradeEnabled;
                        var newValue = (bool)propertyValue;
                        if (isProcessorAutoFirmwareUpgradeEnabled == newValue) {
                            return oldValue;
                        }
                        this.isProcessorAutoFirmwareUpgradeEnabled = newValue;
                        RaisePropertyChangeAndMarkDirty("IsProcessorAutoFirmwareUpgradeEnabled");
                        return oldValue;
                    }
                case "LoggingEndTime": {
                        var oldValue = loggingEndTime;
                        // DateTime equality compares ticks only, so two values that differ only in
                        // Kind count as equal and nothing is changed.
                        if (loggingEndTime == (DateTime)propertyValue) {
                            return oldValue;
                        }
                        this.loggingEndTime = (DateTime)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("LoggingEndTime");
                        return oldValue;
                    }
                case "HoursLogged": {
                        var oldValue = hoursLogged;
                        // Exact double equality is used, so 1.0 and 1.0000001 differ and even a
                        // tiny rounding difference counts as a change.
                        if (hoursLogged == (double)propertyValue) {
                            return oldValue;
                        }
                        this.hoursLogged = (double)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("HoursLogged");
                        return oldValue;
                    }
                case "EnableCloudSync": {
                        var oldValue = EnableCloudSync;
                        if (oldValue == (bool?)propertyValue) {
                            return oldValue;
                        }
                        // Stored as a project-scope preference. Setting false also forces
                        // EnableUsageTrackingFromPlaceAPI off, while setting true leaves usage
                        // tracking as it is.
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsCloudSyncEnabled, PreferenceTypes.Project, propertyValue);
                        // turn off place project usage tracking when cloud sync is disabled
                        if (!(bool)propertyValue) {
                            this.EnableUsageTrackingFromPlaceAPI = false;
                        }
                        OnPropertyChanged(propertyName);
                        return oldValue;
                    }
                case "IsOnPremProject": {
                        var oldValue = IsOnPremProject;
                        if (IsOnPremProject == (bool)propertyValue) {
                            return oldValue;
                        }
                        // The flag is written to the project-scope preference before any dependent
                        // setting is changed.
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsOnPremProject, PreferenceTypes.Project, propertyValue);
                        // Turning the flag on clears usage tracking and cloud sync only when the
                        // configured product type is not WeatherStation. Turning it off never
                        // re-enables either one.
                        if ((bool)propertyValue
                            && GulliverConfiguration.Instance.ProductType != ProductType.WeatherStation) {
                            // turn off product cloud connectivity and place project usage tracking when OnPremProject is enabled
                            this.EnableUsageTrackingFromPlaceAPI = false;
                            this.EnableCloudSync = false;
                        }
                        OnPropertyChanged(propertyName);
                        return oldValue;
                    }
                case "IsAreaNameSuggestionsEnabled": {
                        var oldValue = IsAreaNameSuggestionsEnabled;
                        if (IsAreaNameSuggestionsEnabled == (bool?)propertyValue) {
                            return oldValue;
                        }
                        // These nullable flags live only in project-scope preferences and raise
                        // OnPropertyChanged with the incoming name; no field of this class
                        // changes.
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsAreaNameSuggestionsEnabled, PreferenceTypes.Project, propertyValue);
                        OnPropertyChanged(propertyName);
                        return oldValue;
                    }

                case "ShouldHideAWNNaturalShowMinimumFWVersionAlert": {
                        var oldValue = ShouldHideAWNNaturalShowMinimumFWVersionAlert;
                        if (ShouldHideAWNNaturalShowMinimumFWVersionAlert == (bool?)propertyValue) {
                            return oldValue;
                        }
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.AWN_NaturalShow_Minimum_Firmware_Version_Alert, PreferenceTypes.Project, propertyValue);
                        OnPropertyChanged(propertyName);
                        return oldValue;
                    }

                case "SuppressNotificationsForUnactivatedDevices": {
                        var oldValue = SuppressNotificationsForUnactivatedDevices;
                        if (SuppressNotificationsForUnactivatedDevices == (bool?)propertyValue) {
                            return oldValue;
                        }
                        // Unlike the preference-backed flags above, this one is compared as bool?
                        // but stored in a plain bool field and announced through
                        // RaisePropertyChangeAndMarkDirty.
                        this.suppressNotificationsForUnactivatedDevices = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("SuppressNotificationsForUnactivatedDevices");
                        return oldValue;
                    }
                default:
                    // Names with no case here go to the base implementation, whose returned old
                    // value is passed through unchanged.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        #endregion

        #region _project Helpers

        /// <summary>
        /// Looks up the programming unit for the current TransformerPlug, passed as its int value.
        /// Every row with a non-null ModelInfoId replaces the previous result, so the last such row
        /// wins, and no rows or only null ids give null. The provider is disposed when the using
        /// block ends.
        /// </summary>
        private ModelInfo FetchMyRoomProgrammerUnit() {
            ModelInfo modelInfo = null;
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("GetProgrammerUnitForTransformerPlug", true)) {
                dbProvider.Add("@SourceTransformerPlugType", (int)this.TransformerPlug);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read()) {
                    uint? nullableModelInfoId = reader.GetUInt32("ModelInfoId");
                    if (nullableModelInfoId != null && nullableModelInfoId.HasValue) {
                        modelInfo = ModelInfoController.GetController().GetModelInfo(nullableModelInfoId.Value);
                    }
                }
            }
            return modelInfo;
        }

        /// <summary>
        /// Returns the project's existing toolbox for the action if there is one. Otherwise it
        /// builds one from the application-data toolbox for that action, or from reference info
        /// when application data has none. SuppressEvent is set for the whole lookup and build,
        /// then set to false at the end rather than restored to its earlier value.
        /// </summary>
        public DeviceToolbox GetDeviceToolbox(DesignAction designAction) {
            SuppressEvent = true;
            DeviceToolbox deviceToolbox = null;
            deviceToolbox = ChildDeviceToolboxes.GetToolboxForActionId(designAction);
            if (deviceToolbox == null) {
                // The application-level toolbox is not used directly; its name, action id and
                // buckets are copied into a new project toolbox.
                AppDeviceToolbox appDeviceToolBox = ApplicationData.ApplicationData.Fetch().GetAppDeviceToolboxForDesignAction(designAction);
                if (appDeviceToolBox != null) {
                    deviceToolbox = CreateProjectToolboxFromDeviceToolbox(appDeviceToolBox);
                } else {
                    deviceToolbox = InitializeDeviceToolboxFromReferenceInfo(designAction);
                }
            }
            SuppressEvent = false;
            return deviceToolbox;
        }

        /// <summary>
        /// Builds a toolbox for the action holding two buckets made by the parameterless
        /// AddNewDeviceBucket, with no names or placeholders copied from any source.
        /// </summary>
        private DeviceToolbox CreateDefaultToolbox(DesignAction designAction) {
            DeviceToolbox newToolbox = AddNewDeviceToolbox(designAction);
            newToolbox.AddNewDeviceBucket();
            newToolbox.AddNewDeviceBucket();
            return newToolbox;
        }

        /// <summary>
        /// Copies only the name and action id of the source toolbox, then rebuilds its buckets. It
        /// takes any IDeviceToolbox, and GetDeviceToolbox passes it an AppDeviceToolbox.
        /// </summary>
        private DeviceToolbox CreateProjectToolboxFromDeviceToolbox(IDeviceToolbox objDeviceToolbox) {
            DeviceToolbox newProjectToolBox = AddNewDeviceToolbox(objDeviceToolbox.Name, objDeviceToolbox.ActionId);
            CreateProjectDeviceBucketFromApplicationDeviceBucket(newProjectToolBox, objDeviceToolbox.DeviceBuckets);
            return newProjectToolBox;
        }

        /// <summary>
        /// Mirrors a list of application buckets into the given project toolbox, dropping buckets
        /// whose copy ends with no placeholders.
        /// </summary>
        private void CreateProjectDeviceBucketFromApplicationDeviceBucket(DeviceToolbox deviceToolbox, IList<IDeviceBucket> appDeviceBucketList) {
            // An empty source list adds nothing, leaving the toolbox with no buckets.
            if (appDeviceBucketList.Count > 0) {
                DeviceBucket projectDeviceBucket = null;
                foreach (IDeviceBucket objDeviceBucketReferenceInfo in appDeviceBucketList) {
                    // Each source bucket yields a project bucket with the same type and name,
                    // filled with copied placeholders. A copy left with none is deleted unless it
                    // reports IsFilteredEmptyDeviceBucket.
                    projectDeviceBucket = deviceToolbox.AddNewDeviceBucket(objDeviceBucketReferenceInfo.BucketType, objDeviceBucketReferenceInfo.Name);
                    CreateProjectFamilyCategoryPlaceholderFromApplicationFamilyCategoryPlaceholder(projectDeviceBucket, objDeviceBucketReferenceInfo.FamilyCategoryPlaceholders);
                    if (!projectDeviceBucket.IsFilteredEmptyDeviceBucket && projectDeviceBucket.ObservableFamilyCategoryPlaceholders.Count == 0) {
                        projectDeviceBucket.Delete();
                    }
                }
                // If every bucket was deleted, one is re-added from the first source bucket's name
                // and placeholders, and kept even if empty, but only when that source is an
                // AppDeviceBucket; its bucket type is not passed. Example: three source buckets
                // whose copies all end with no placeholders leave zero buckets after the loop,
                // then one bucket named after the first is added.
                if (appDeviceBucketList.Count > 0 && deviceToolbox.ObservableDeviceBuckets.Count == 0) {
                    if (appDeviceBucketList[0] as AppDeviceBucket != null) {
                        projectDeviceBucket = deviceToolbox.AddNewDeviceBucket(appDeviceBucketList[0].Name);
                        CreateProjectFamilyCategoryPlaceholderFromApplicationFamilyCategoryPlaceholder(projectDeviceBucket, (appDeviceBucketList[0] as AppDeviceBucket).FamilyCategoryPlaceholders);
                    }
                }
            }
        }
        #endregion

    }
}
